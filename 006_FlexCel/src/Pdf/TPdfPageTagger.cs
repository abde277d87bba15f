/*
 * Writes structure elements for marked content on one page and remembers which element owns each
 * marked-content id. AddContentTag saves a StructElem whose K is the mcid and whose Pg is this
 * page. WriteParentTree then writes the page's array, indexed by mcid.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FlexCel.Core;

namespace FlexCel.Pdf
{
	internal class TPdfPageTagger : TPdfTagger, IPdfPageTagger
	{
		private readonly int PageObjId;
		private readonly List<int> McidToObjId; //index is the local mcid, value is the obj id for it.
		public TPdfPageTagger(TPdfStream aDataStream, TXRefSection aXRef, TPdfStructureTreeRoot aStructTreeRoot, int aPageObjId) : base(aDataStream, aXRef, aStructTreeRoot)
		{
			PageObjId = aPageObjId;
			McidToObjId = new List<int>();
		}

		public void AddContentTag(int objId, int parentObjId, int childMcId, string name, string altText)
		{
			SaveTagObject(objId, parentObjId, name, altText, delegate()
			{
				TDictionaryRecord.SaveKey(DataStream, TPdfToken.K, childMcId);
				TDictionaryRecord.SaveKey(DataStream, TPdfToken.Pg, TIndirectRecord.GetCallObj(PageObjId));
			});
			// Pads the list up to childMcId. With 2 entries and mcid 4, indexes 2, 3 and 4 are
			// added, and 2 and 3 stay -1 unless tagged later.
			for (int i = McidToObjId.Count; i <= childMcId; i++)
			{
				McidToObjId.Add(-1);
			}
			McidToObjId[childMcId] = objId;
		}

		internal int WriteParentTree()
		{
			// Returns -1 and writes no object when the page has no tagged content.
			if (McidToObjId.Count <= 0) return -1;
			int objId = XRef.GetNewObject();
			TIndirectRecord.SaveHeader(XRef, DataStream, objId);
			TPdfBaseRecord.Write(DataStream, TPdfTokens.GetString(TPdfToken.OpenSquare));
			foreach (int o in McidToObjId)
			{
				// Gaps are written as null so that each array position still matches its mcid.
				if (o < 0)
				{
					TPdfBaseRecord.WriteLine(DataStream, TPdfTokens.GetString(TPdfToken.Null));
				}
				else
				{
					TIndirectRecord.CallObj(DataStream, o);
				}
			}
			TPdfBaseRecord.WriteLine(DataStream, TPdfTokens.GetString(TPdfToken.CloseSquare));
			TIndirectRecord.SaveTrailer(DataStream);
			return objId;
		}
	}
}
