namespace FlexCel.Core
{
	///<summary>Represents the method that will handle the <see cref="ExcelFile.HtmlFont"/> event.</summary>	
	public delegate void HtmlFontEventHandler(object sender, HtmlFontEventArgs e);

}
