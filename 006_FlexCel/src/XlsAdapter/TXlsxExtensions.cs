/*
 * Holds braced GUID strings as public const fields, grouped by blank lines. Because they are
 * const, each value is copied into the calling code when it compiles, so changing one here needs
 * the callers rebuilt. The strings are opaque identifiers, matched only as exact text.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal static class TXlsxExtensions
	{
        public const string XL2010PivotCachesUri = "{876F7934-8845-4945-9796-88D515C7AA90}";
        /// <summary>
        /// Several constants mix upper- and lower-case hex digits. C# string equality is ordinal
        /// and case-sensitive, so text read with different casing matches only under a
        /// case-insensitive comparison.
        /// </summary>
        public const string XL2010SlicerCacheUri = "{BBE1A952-AA13-448e-AADC-164F8A28A991}";
        public const string XL2013WorkbookPrUri = "{79F54976-1DA5-4618-B147-ACDE4B953A38}";
        /// <summary>
        /// This string differs from XL2013WorkbookPrUri in a single character, so the two never
        /// compare equal.
        /// </summary>
        public const string XL2013WorkbookPrActualUri = "{79F54976-1DA5-4618-B147-4CDE4B953A38}";
        public const string XL2013PivotCachesUri = "{841E416B-1EF1-43b6-AB56-02D37102CBD5}";
        public const string XL2013PivotTableReferencesUri = "{983426D0-5260-488c-9760-48F4B6AC55F4}";
        public const string XL2013TimelineCachePivotCacheUri = "{A2CB5862-8E78-49c6-8D9D-AF26E26ADB89}";
        public const string XL2013TimelineCacheUri = "{D0CA8CA8-9F24-4464-BF8E-62219DCF47F9}";
        public const string XL2013TableSlicerCacheUri = "{46BE6895-7355-4a93-B00E-2C351335B9C9}";
        public const string XL2010DataValidationUri = "{CCE6A557-97BC-4b89-ADB6-D9C93CAAB3DF}";

        public const string XL2010PivotSlicerUri = "{A8765BA9-456A-4dab-B4F3-ACF838C121DE}";
        public const string XL2013TableSlicerUri = "{3A4CF648-6AED-40f4-86FF-DC5316D8AED3}";
        public const string XL2013TimelineUri = "{7E03D99C-DC04-49d9-9315-930204A7B6E9}";

        public const string XL2010ConditionalFormatting = "{78C0D931-6437-407d-A8EE-F0AAD7539E65}";
        public const string XL2010ConditionalFormattingID = "{B025F937-C7B1-47D3-B67F-A62EFF666E3E}";

        public const string XL2010SparklineGroups = "{05C60535-1F16-4FD2-B633-F4F36F0B64E0}";
        public const string ShadowObscuredWrapperGuid = "{53640926-AAD7-44D8-BBD7-CCE9431645EC}";
        public const string CameraWrapperGuid = "{84589F7E-364E-4C9E-8A38-B11213B215E9}";
        public const string HiddenFillGuid = "{909E8E84-426E-40DD-AFC4-6F175D3DCCD1}";
        public const string HiddenLineGuid = "{91240B29-F687-4F45-9708-019B960494DF}";
        public const string ExtDLbl = "{CE6537A1-D6FC-4f65-9D91-7224C49458BB}";
        public const string ExtInvertSolidFillFmt = "{6F2FDCE9-48DA-4B69-8628-5D25D57E5C99}";
        public const string ExtDatalabelsRange = "{02D57815-91ED-43cb-92C2-25804820EDAC}";
        public const string ExtUniqueId = "{C3380CC4-5D6E-409C-BE32-E72D297353CC}";
        public const string ExtCreationId = "{FF2B5EF4-FFF2-40B4-BE49-F238E27FC236}";
	}

    
}
