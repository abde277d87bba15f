#pragma warning disable 1591
namespace FlexCel.Core
{
	/// <summary>
	/// Represents a Tag inside an Html document.
	/// </summary>
	[ToStruct]
	public class THtmlTag
	{
		private string FText;
		private int FPosition;


		/// <summary>
		/// Creates a new HtmlTag.
		/// </summary>
		public THtmlTag(int aPosition, string aText)
		{
            FPosition = aPosition;
			FText = aText;
		}

		/// <summary>
		/// Text contained inside the tag.
		/// </summary>
		public string Text
		{
			get {return FText;}
			set {FText = value;}
		}

		/// <summary>
		/// Position of the tag inside the html document where it was found.
		/// </summary>
		public int Position 
		{
			get {return FPosition;}
			set {FPosition = value;}
		}

	}

}

#pragma warning restore 1591
