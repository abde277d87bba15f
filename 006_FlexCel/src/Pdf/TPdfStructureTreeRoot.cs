/*
 * Collects top-level structure elements and writes the StructTreeRoot dictionary, the parent tree
 * and the role map, all inside one object stream that SaveToStream opens and closes. GetId
 * allocates the root's id only when first asked, so taggers can use it as a parent before the root
 * is saved. The parent tree maps each page's StructParents key to that page's array object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace FlexCel.Pdf
{
	internal class TPdfStructureTreeRoot
	{
		int StructTreeId = -1;
		readonly List<int> DirectChildren = new List<int>();

		public TPdfStructureTreeRoot()
		{
		}


		public void SaveToStream(TPdfStream DataStream, TXRefSection XRef, TPageTreeRecord PageTree, IPdfTagActions TagActions)
		{
			DataStream.CreateObjStream(XRef);
			// GetId sets StructTreeId if it is still negative, and SaveHeader on the next line
			// relies on that.
			int structTreeRootId = GetId(XRef);
			TIndirectRecord.SaveHeader(XRef, DataStream, StructTreeId);
			TDictionaryRecord.BeginDictionary(DataStream);
			SaveChildrenDef(DataStream, DirectChildren);
			// The parent tree and role map ids are reserved while the root dictionary is open so
			// that it can refer to them. Their objects are written after the root's trailer.
			int parentTreeId = XRef.GetNewObject();
			SaveParentTreeRef(DataStream, XRef, parentTreeId, PageTree.StructParentsCount + 1);
			int roleMapId = XRef.GetNewObject();
			SaveRoleMapRef(DataStream, XRef, roleMapId);
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.Type, TPdfToken.StructTreeRoot);
			TDictionaryRecord.EndDictionary(DataStream);
			TIndirectRecord.SaveTrailer(DataStream);
			SaveParentTreeDef(DataStream, XRef, parentTreeId, PageTree);
			SaveRoleMapDef(DataStream, XRef, roleMapId, TagActions);
			DataStream.CloseObjStream(XRef);
		}

		/// <summary>
		/// Writes the K entry. Null or empty input writes nothing, one child writes a single
		/// reference, and more children write an array. Each id is written one step late so that
		/// the bracket can be opened once a second child appears. For children 7 and 8, the first
		/// pass writes K, and the second writes "[" and the reference to 7. After the loop, the
		/// reference to 8 and "]" are written.
		/// </summary>
		internal static void SaveChildrenDef(TPdfStream DataStream, IEnumerable<int> Children)
		{
			if (Children == null) return;

			int state = 0;
			int prevObjId = 0;
			foreach (int id in Children)
			{
				if (state == 0) TPdfBaseRecord.Write(DataStream, TPdfTokens.GetString(TPdfToken.K));
				if (state > 0)
				{
					if (state == 1) TPdfBaseRecord.Write(DataStream, TPdfTokens.GetString(TPdfToken.OpenSquare));
					TPdfBaseRecord.WriteLine(DataStream, TIndirectRecord.GetCallObj(prevObjId));
				}

				prevObjId = id;
				state++;
			}
			// A lone reference follows K with no bracket between them, so a separator is written
			// here.
			if (state == 1) TPdfBaseRecord.Write(DataStream, " ");
			if (state > 0) TPdfBaseRecord.Write(DataStream, TIndirectRecord.GetCallObj(prevObjId));
			if (state > 1) TPdfBaseRecord.Write(DataStream, TPdfTokens.GetString(TPdfToken.CloseSquare));
		}

		private void SaveParentTreeRef(TPdfStream DataStream, TXRefSection XRef, int PerentTreeObjId, int NextKey)
		{
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.ParentTree, TIndirectRecord.GetCallObj(PerentTreeObjId));
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.ParentTreeNextKey, NextKey);
		}

		private void SaveParentTreeDef(TPdfStream DataStream, TXRefSection XRef, int ParentTreeObjId, TPageTreeRecord PageTree)
		{
			TIndirectRecord.SaveHeader(XRef, DataStream, ParentTreeObjId);
			TDictionaryRecord.BeginDictionary(DataStream);
			TPdfBaseRecord.Write(DataStream, TPdfTokens.GetString(TPdfToken.Nums));
			TPdfBaseRecord.Write(DataStream, TPdfTokens.GetString(TPdfToken.OpenSquare));

			for (int i = 0; i < PageTree.PageCount; i++)
			{
				TPageInfo page = PageTree[i];
				// Pages with a negative StructParents key or a negative array object id are left
				// out of Nums.
				if (page.StructParents >= 0 && page.StructParentsObjId >= 0)
				{
					TPdfBaseRecord.Write(DataStream, page.StructParents.ToString(CultureInfo.InvariantCulture) + " ");
					TPdfBaseRecord.WriteLine(DataStream, TIndirectRecord.GetCallObj(page.StructParentsObjId));
				}
			}
			TPdfBaseRecord.Write(DataStream, TPdfTokens.GetString(TPdfToken.CloseSquare));            
			TDictionaryRecord.EndDictionary(DataStream);
			TIndirectRecord.SaveTrailer(DataStream);
		}
	
		private void SaveRoleMapRef(TPdfStream DataStream, TXRefSection XRef, int RoleMapObjId)
		{
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.RoleMap, TIndirectRecord.GetCallObj(RoleMapObjId));
		}

		private void SaveRoleMapDef(TPdfStream DataStream, TXRefSection XRef, int RoleMapObjId, IPdfTagActions TagActions)
		{
			TIndirectRecord.SaveHeader(XRef, DataStream, RoleMapObjId);
			TDictionaryRecord.BeginDictionary(DataStream);
			// The callback writes its entries through TPdfRoleTag while this dictionary is open.
			TagActions.DefineRoles(new TPdfRoleTag(DataStream));
			TDictionaryRecord.EndDictionary(DataStream);
			TIndirectRecord.SaveTrailer(DataStream);
		}

		internal int GetId(TXRefSection XRef)
		{
			if (StructTreeId < 0)
				StructTreeId = XRef.GetNewObject();
			return StructTreeId;
		}

		internal void AddRootObject(int objId)
		{
			DirectChildren.Add(objId);
		}
	}
}
