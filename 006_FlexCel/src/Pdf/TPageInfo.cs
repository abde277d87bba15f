/*
 * Holds what is needed to write one page object: its id, contents, annotations and resources.
 */
namespace FlexCel.Pdf
{
	internal class TPageInfo	
	{
		internal TPageContents Contents;
		internal TAnnotList Annots;
		internal TPdfPageResources PageResources;
		
		/// <summary>
		/// A value of -1 means none; TPageRecord writes StructParents only when it is zero or more.
		/// </summary>
		internal int StructParents = -1;
		internal int StructParentsObjId = -1;

		private readonly int FId;

		internal TPageInfo(int aId, TPageContents aContents, TAnnotList aAnnots)
		{
			FId = aId;
			Contents = aContents;
			Annots = aAnnots;
			PageResources = new TPdfPageResources();
		}

		internal int Id { get {return FId;}}
	}
}
