/*
 * Copies a workbook's standard OLE document properties into plain public fields, mapping each OLE
 * property id onto a core-property field. FromOle2 creates a fresh instance and queries the
 * ExcelFile once per property. It converts text values with FlxConvert.ToString, and it accepts
 * date values only when they are really DateTime. Fields it does not fill keep their defaults, so
 * strings start as "" and dates as null.
 */
using System;

using FlexCel.Core;
namespace FlexCel.XlsAdapter
{
    internal class TCoreFileProps
    {
        public string Category = "";
        public string Status = "";
        public string Creator = "";
        public string LastModifiedBy = "";
        /// <summary>
        /// Null means the date was absent or was not stored as a DateTime in the source.
        /// </summary>
        public DateTime? CreationDate;
        public DateTime? ModifiedDate;
        public DateTime? LastPrintedDate;
        public string Description = "";
        public string Keywords = "";
        public string Revision = "";
        public string Subject = "";
        public string Title = "";
        public string Version = "";
        /// <summary>
        /// FromOle2 leaves these flags at false.
        /// </summary>
        public bool HasLastModified = false;
        public bool HasCreationDate = false;
        public bool HasModifiedDate = false;

        public string NameOfCreatingApplication = "";
        public bool HasNameOfCreatingApplication = false;

        internal static TCoreFileProps FromOle2(ExcelFile xls)
        {
            TCoreFileProps ret = new TCoreFileProps();
            ret.Category = FlxConvert.ToString(xls.GetStandardOLEProperty(TPropertyId.Category));
            ret.Status = FlxConvert.ToString(xls.GetStandardOLEProperty(TPropertyId.Status));
            // Author and LastAuthor map to Creator and LastModifiedBy, and Comments further down
            // maps to Description.
            ret.Creator = FlxConvert.ToString(xls.GetStandardOLEProperty(TPropertyId.Author));
            ret.LastModifiedBy = FlxConvert.ToString(xls.GetStandardOLEProperty(TPropertyId.LastAuthor));

			object v;
            v = xls.GetStandardOLEProperty(TPropertyId.LastPrinted);
			DateTime dtm;
			// Any value that is not a DateTime leaves LastPrintedDate null, and the same check
			// guards the creation and modified dates.
			if (FlxUtils.IsValType<DateTime>(v, out dtm)) ret.LastPrintedDate = dtm;
			
			ret.Description = FlxConvert.ToString(xls.GetStandardOLEProperty(TPropertyId.Comments));
            ret.Keywords = FlxConvert.ToString(xls.GetStandardOLEProperty(TPropertyId.Keywords));
            ret.Revision = FlxConvert.ToString(xls.GetStandardOLEProperty(TPropertyId.RevisionNumber));
            ret.Subject = FlxConvert.ToString(xls.GetStandardOLEProperty(TPropertyId.Subject));
            ret.Title = FlxConvert.ToString(xls.GetStandardOLEProperty(TPropertyId.Title));

			v = xls.GetStandardOLEProperty(TPropertyId.Created);
			if (FlxUtils.IsValType<DateTime>(v, out dtm)) ret.CreationDate = dtm;

			v = xls.GetStandardOLEProperty(TPropertyId.Modified);
			if (FlxUtils.IsValType<DateTime>(v, out dtm)) ret.ModifiedDate = dtm;

			ret.Version = FlxConvert.ToString(xls.GetStandardOLEProperty(TPropertyId.Version));
            v = xls.GetStandardOLEProperty(TPropertyId.NameOfCreatingApplication);
            // Checked for null so that a missing value keeps the "" default instead of whatever
            // FlxConvert.ToString returns for null.
            if (v != null) ret.NameOfCreatingApplication = FlxConvert.ToString(v);

            return ret;
        }



    }
}
