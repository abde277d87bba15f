/*
 * Keeps two static lookup tables that translate between TShapeType values and their camel-case
 * preset geometry names, one table for each direction. The forward table is filled from a
 * hand-written list of 186 pairs, numeric values 195 through 380. The reverse table is then
 * derived from it by walking the enum's defined values. Both tables are built once, when the type
 * is first touched, and are shared by every caller. The reverse table reads the forward one while
 * it is being built, so the order of the two field declarations matters.
 */
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Core
{
	/// <summary>
	/// Holds no instance data: the struct only holds the two shared tables, so a value of it gives
	/// nothing beyond what the static fields already offer.
	/// </summary>
	internal struct TDrawingPresetGeom
	{
		/// <summary>
		/// Forward table, from shape type to name. It is declared first because C# runs static
		/// field initializers in textual order, and CreateStringToShapeType reads this field. If
		/// the two declarations were swapped, that method would see null here and the type
		/// initializer would fail with a TypeInitializationException. Reading a value outside
		/// 195..380 through the indexer throws KeyNotFoundException; TryGetValue avoids that.
		/// </summary>
		internal static Dictionary<TShapeType, string> FromShapeType = CreateShapeTypeToString();
        /// <summary>
        /// Reverse table, from name to shape type, built with the default string comparer. Lookups
        /// are therefore ordinal and case-sensitive: "rect" yields (TShapeType)337, while "Rect" or
        /// "RECT" is not found.
        /// </summary>
        internal static Dictionary<string, TShapeType> FromString = CreateStringToShapeType();

        /// <summary>
        /// Builds the reverse table by walking the defined members of TShapeType, not the forward
        /// table's keys. A number that appears in the forward list but has no named enum member
        /// never gets a reverse entry.
        /// </summary>
        private static Dictionary<string, TShapeType> CreateStringToShapeType()
        {
            var ret = new Dictionary<string, TShapeType>();
            // The array comes from the platform helper, and this method assumes nothing about its
            // order beyond skipping the first slot.
            TShapeType[] vals = PlatformSpecific.EnumGetValues<TShapeType>();
            // Starts at index 1, so whatever value the helper returns at index 0 is never looked
            // up, even if the forward table has a name for it.
            for (int i = 1; i < vals.Length; i++)
            {
                TShapeType shape = vals[i];
                // Nil and Unknown are excluded whether or not the forward table has names for
                // them, so neither can ever be produced from a string.
                if (shape == TShapeType.Nil) continue;
                if (shape == TShapeType.Unknown) continue;
                string sName;
                // Values without a name are skipped without error. Add, unlike the indexer, throws
                // ArgumentException on a repeated key. If two shape types shared a name, building
                // this table would fail during type initialization instead of keeping one of them.
                if (FromShapeType.TryGetValue(shape, out sName))
                        ret.Add(sName, shape);
            }

            // Example: if 258 is a defined member, the forward lookup finds "ellipse" for it, so
            // this table ends up mapping "ellipse" back to (TShapeType)258.
            return ret;
        }

		/// <summary>
		/// Lists every shape type that has a name, as explicit numeric casts in ascending order
		/// with no gaps. Each name is the exact text the reverse table will match, so a spelling
		/// change here changes which strings parse.
		/// </summary>
		private static Dictionary<TShapeType, string> CreateShapeTypeToString()
		{
			var ret = new Dictionary<TShapeType, string>();
            // Each Add throws on a repeated key, so a second entry for the same number stops type
            // initialization rather than overwriting the first. The keys here run 195, 196, … 380,
            // each appearing once.
            ret.Add((TShapeType)195, @"accentBorderCallout1");
            ret.Add((TShapeType)196, @"accentBorderCallout2");
            ret.Add((TShapeType)197, @"accentBorderCallout3");
            ret.Add((TShapeType)198, @"accentCallout1");
            ret.Add((TShapeType)199, @"accentCallout2");
            ret.Add((TShapeType)200, @"accentCallout3");
            ret.Add((TShapeType)201, @"actionButtonBackPrevious");
            ret.Add((TShapeType)202, @"actionButtonBeginning");
            ret.Add((TShapeType)203, @"actionButtonBlank");
            ret.Add((TShapeType)204, @"actionButtonDocument");
            ret.Add((TShapeType)205, @"actionButtonEnd");
            ret.Add((TShapeType)206, @"actionButtonForwardNext");
            ret.Add((TShapeType)207, @"actionButtonHelp");
            ret.Add((TShapeType)208, @"actionButtonHome");
            ret.Add((TShapeType)209, @"actionButtonInformation");
            ret.Add((TShapeType)210, @"actionButtonMovie");
            ret.Add((TShapeType)211, @"actionButtonReturn");
            ret.Add((TShapeType)212, @"actionButtonSound");
            ret.Add((TShapeType)213, @"arc");
            ret.Add((TShapeType)214, @"bentArrow");
            ret.Add((TShapeType)215, @"bentConnector2");
            ret.Add((TShapeType)216, @"bentConnector3");
            ret.Add((TShapeType)217, @"bentConnector4");
            ret.Add((TShapeType)218, @"bentConnector5");
            ret.Add((TShapeType)219, @"bentUpArrow");
            ret.Add((TShapeType)220, @"bevel");
            ret.Add((TShapeType)221, @"blockArc");
            ret.Add((TShapeType)222, @"borderCallout1");
            ret.Add((TShapeType)223, @"borderCallout2");
            ret.Add((TShapeType)224, @"borderCallout3");
            ret.Add((TShapeType)225, @"bracePair");
            ret.Add((TShapeType)226, @"bracketPair");
            ret.Add((TShapeType)227, @"callout1");
            ret.Add((TShapeType)228, @"callout2");
            ret.Add((TShapeType)229, @"callout3");
            ret.Add((TShapeType)230, @"can");
            ret.Add((TShapeType)231, @"chartPlus");
            ret.Add((TShapeType)232, @"chartStar");
            ret.Add((TShapeType)233, @"chartX");
            ret.Add((TShapeType)234, @"chevron");
            ret.Add((TShapeType)235, @"chord");
            ret.Add((TShapeType)236, @"circularArrow");
            ret.Add((TShapeType)237, @"cloud");
            ret.Add((TShapeType)238, @"cloudCallout");
            ret.Add((TShapeType)239, @"corner");
            ret.Add((TShapeType)240, @"cornerTabs");
            ret.Add((TShapeType)241, @"cube");
            ret.Add((TShapeType)242, @"curvedConnector2");
            ret.Add((TShapeType)243, @"curvedConnector3");
            ret.Add((TShapeType)244, @"curvedConnector4");
            ret.Add((TShapeType)245, @"curvedConnector5");
            ret.Add((TShapeType)246, @"curvedDownArrow");
            ret.Add((TShapeType)247, @"curvedLeftArrow");
            ret.Add((TShapeType)248, @"curvedRightArrow");
            ret.Add((TShapeType)249, @"curvedUpArrow");
            ret.Add((TShapeType)250, @"decagon");
            ret.Add((TShapeType)251, @"diagStripe");
            ret.Add((TShapeType)252, @"diamond");
            ret.Add((TShapeType)253, @"dodecagon");
            ret.Add((TShapeType)254, @"donut");
            ret.Add((TShapeType)255, @"doubleWave");
            ret.Add((TShapeType)256, @"downArrow");
            ret.Add((TShapeType)257, @"downArrowCallout");
            ret.Add((TShapeType)258, @"ellipse");
            ret.Add((TShapeType)259, @"ellipseRibbon");
            ret.Add((TShapeType)260, @"ellipseRibbon2");
            ret.Add((TShapeType)261, @"flowChartAlternateProcess");
            ret.Add((TShapeType)262, @"flowChartCollate");
            ret.Add((TShapeType)263, @"flowChartConnector");
            ret.Add((TShapeType)264, @"flowChartDecision");
            ret.Add((TShapeType)265, @"flowChartDelay");
            ret.Add((TShapeType)266, @"flowChartDisplay");
            ret.Add((TShapeType)267, @"flowChartDocument");
            ret.Add((TShapeType)268, @"flowChartExtract");
            ret.Add((TShapeType)269, @"flowChartInputOutput");
            ret.Add((TShapeType)270, @"flowChartInternalStorage");
            ret.Add((TShapeType)271, @"flowChartMagneticDisk");
            ret.Add((TShapeType)272, @"flowChartMagneticDrum");
            ret.Add((TShapeType)273, @"flowChartMagneticTape");
            ret.Add((TShapeType)274, @"flowChartManualInput");
            ret.Add((TShapeType)275, @"flowChartManualOperation");
            ret.Add((TShapeType)276, @"flowChartMerge");
            ret.Add((TShapeType)277, @"flowChartMultidocument");
            ret.Add((TShapeType)278, @"flowChartOfflineStorage");
            ret.Add((TShapeType)279, @"flowChartOffpageConnector");
            ret.Add((TShapeType)280, @"flowChartOnlineStorage");
            ret.Add((TShapeType)281, @"flowChartOr");
            ret.Add((TShapeType)282, @"flowChartPredefinedProcess");
            ret.Add((TShapeType)283, @"flowChartPreparation");
            ret.Add((TShapeType)284, @"flowChartProcess");
            ret.Add((TShapeType)285, @"flowChartPunchedCard");
            ret.Add((TShapeType)286, @"flowChartPunchedTape");
            ret.Add((TShapeType)287, @"flowChartSort");
            ret.Add((TShapeType)288, @"flowChartSummingJunction");
            ret.Add((TShapeType)289, @"flowChartTerminator");
            ret.Add((TShapeType)290, @"foldedCorner");
            ret.Add((TShapeType)291, @"frame");
            ret.Add((TShapeType)292, @"funnel");
            ret.Add((TShapeType)293, @"gear6");
            ret.Add((TShapeType)294, @"gear9");
            ret.Add((TShapeType)295, @"halfFrame");
            ret.Add((TShapeType)296, @"heart");
            ret.Add((TShapeType)297, @"heptagon");
            ret.Add((TShapeType)298, @"hexagon");
            ret.Add((TShapeType)299, @"homePlate");
            ret.Add((TShapeType)300, @"horizontalScroll");
            ret.Add((TShapeType)301, @"irregularSeal1");
            ret.Add((TShapeType)302, @"irregularSeal2");
            ret.Add((TShapeType)303, @"leftArrow");
            ret.Add((TShapeType)304, @"leftArrowCallout");
            ret.Add((TShapeType)305, @"leftBrace");
            ret.Add((TShapeType)306, @"leftBracket");
            ret.Add((TShapeType)307, @"leftCircularArrow");
            ret.Add((TShapeType)308, @"leftRightArrow");
            ret.Add((TShapeType)309, @"leftRightArrowCallout");
            ret.Add((TShapeType)310, @"leftRightCircularArrow");
            ret.Add((TShapeType)311, @"leftRightRibbon");
            ret.Add((TShapeType)312, @"leftRightUpArrow");
            ret.Add((TShapeType)313, @"leftUpArrow");
            ret.Add((TShapeType)314, @"lightningBolt");
            ret.Add((TShapeType)315, @"line");
            ret.Add((TShapeType)316, @"lineInv");
            ret.Add((TShapeType)317, @"mathDivide");
            ret.Add((TShapeType)318, @"mathEqual");
            ret.Add((TShapeType)319, @"mathMinus");
            ret.Add((TShapeType)320, @"mathMultiply");
            ret.Add((TShapeType)321, @"mathNotEqual");
            ret.Add((TShapeType)322, @"mathPlus");
            ret.Add((TShapeType)323, @"moon");
            ret.Add((TShapeType)324, @"nonIsoscelesTrapezoid");
            ret.Add((TShapeType)325, @"noSmoking");
            ret.Add((TShapeType)326, @"notchedRightArrow");
            ret.Add((TShapeType)327, @"octagon");
            ret.Add((TShapeType)328, @"parallelogram");
            ret.Add((TShapeType)329, @"pentagon");
            ret.Add((TShapeType)330, @"pie");
            ret.Add((TShapeType)331, @"pieWedge");
            ret.Add((TShapeType)332, @"plaque");
            ret.Add((TShapeType)333, @"plaqueTabs");
            ret.Add((TShapeType)334, @"plus");
            ret.Add((TShapeType)335, @"quadArrow");
            ret.Add((TShapeType)336, @"quadArrowCallout");
            ret.Add((TShapeType)337, @"rect");
            ret.Add((TShapeType)338, @"ribbon");
            ret.Add((TShapeType)339, @"ribbon2");
            ret.Add((TShapeType)340, @"rightArrow");
            ret.Add((TShapeType)341, @"rightArrowCallout");
            ret.Add((TShapeType)342, @"rightBrace");
            ret.Add((TShapeType)343, @"rightBracket");
            ret.Add((TShapeType)344, @"round1Rect");
            ret.Add((TShapeType)345, @"round2DiagRect");
            ret.Add((TShapeType)346, @"round2SameRect");
            ret.Add((TShapeType)347, @"roundRect");
            ret.Add((TShapeType)348, @"rtTriangle");
            ret.Add((TShapeType)349, @"smileyFace");
            ret.Add((TShapeType)350, @"snip1Rect");
            ret.Add((TShapeType)351, @"snip2DiagRect");
            ret.Add((TShapeType)352, @"snip2SameRect");
            ret.Add((TShapeType)353, @"snipRoundRect");
            ret.Add((TShapeType)354, @"star10");
            ret.Add((TShapeType)355, @"star12");
            ret.Add((TShapeType)356, @"star16");
            ret.Add((TShapeType)357, @"star24");
            ret.Add((TShapeType)358, @"star32");
            ret.Add((TShapeType)359, @"star4");
            ret.Add((TShapeType)360, @"star5");
            ret.Add((TShapeType)361, @"star6");
            ret.Add((TShapeType)362, @"star7");
            ret.Add((TShapeType)363, @"star8");
            ret.Add((TShapeType)364, @"straightConnector1");
            ret.Add((TShapeType)365, @"stripedRightArrow");
            ret.Add((TShapeType)366, @"sun");
            ret.Add((TShapeType)367, @"swooshArrow");
            ret.Add((TShapeType)368, @"teardrop");
            ret.Add((TShapeType)369, @"trapezoid");
            ret.Add((TShapeType)370, @"triangle");
            ret.Add((TShapeType)371, @"upArrow");
            ret.Add((TShapeType)372, @"upArrowCallout");
            ret.Add((TShapeType)373, @"upDownArrow");
            ret.Add((TShapeType)374, @"upDownArrowCallout");
            ret.Add((TShapeType)375, @"uturnArrow");
            ret.Add((TShapeType)376, @"verticalScroll");
            ret.Add((TShapeType)377, @"wave");
            ret.Add((TShapeType)378, @"wedgeEllipseCallout");
            ret.Add((TShapeType)379, @"wedgeRectCallout");
            ret.Add((TShapeType)380, @"wedgeRoundRectCallout");
			// Values 195 to 380 give 186 entries in all. Any value outside that range has no name
			// here and no entry in the reverse table.
			return ret;
		}
	}
}
