/*
 * Base for writing structure elements into the PDF. SaveTagObject writes a StructElem dictionary
 * with Type, P, S and an optional Alt, then runs the caller's SaveSpecific to add the remaining
 * keys. AddStructTag uses it for elements whose K lists child element ids.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Pdf
{
	internal class TPdfTagger
	{
		[Borrower]protected TXRefSection XRef;
		[Borrower]protected TPdfStream DataStream;
		[Borrower]protected TPdfStructureTreeRoot StructTreeRoot;


		protected TPdfTagger(TPdfStream aDataStream, TXRefSection aXRef, TPdfStructureTreeRoot aStructTreeRoot)
		{
			DataStream = aDataStream;
			XRef = aXRef;
			StructTreeRoot = aStructTreeRoot;
		}

		protected void SaveTagObject(int objId, int parentObjId, string name, string altText, Action SaveSpecific)
		{
			// A parent id of zero or less marks a top-level element, so it becomes a direct child
			// of the structure tree root.
			if (parentObjId <= 0) StructTreeRoot.AddRootObject(objId);

            TIndirectRecord.SaveHeader(XRef, DataStream, objId);
			TDictionaryRecord.BeginDictionary(DataStream);
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.Type, TPdfToken.StructElem);

			// Top-level elements name the root as their parent, and GetId allocates the root's id
			// if this is the first request.
			int callObj = parentObjId <= 0 ? StructTreeRoot.GetId(XRef) : parentObjId;
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.P, TIndirectRecord.GetCallObj(callObj));
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.S, "/" + name);
			if (!string.IsNullOrEmpty(altText))
			{
				TDictionaryRecord.SaveUnicodeKey(DataStream, TPdfToken.Alt, altText);
			}
			// SaveSpecific runs inside the open dictionary, so it must write only keys.
			SaveSpecific();

			TDictionaryRecord.EndDictionary(DataStream);

			TIndirectRecord.SaveTrailer(DataStream);
		}

		/// <summary>
		/// Callers treat the result as the first of count consecutive ids and add offsets to it.
		/// </summary>
		public int GetObjectIds(int count)
		{
			return XRef.GetNewObjects(count);
		}

		public void AddStructTag(int objId, int parentObjId, IEnumerable<int> childrenObjIds, string name, string altText)
		{
			SaveTagObject(objId, parentObjId, name, altText, delegate()
			{
				TPdfStructureTreeRoot.SaveChildrenDef(DataStream, childrenObjIds);
 			});
		}
	}
}
