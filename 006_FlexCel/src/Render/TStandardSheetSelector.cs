using System;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;
using FlexCel.Core;

namespace FlexCel.Render
{
    /// <summary>
    /// Defines the styles used by <see cref="TStandardSheetSelector"/>.
    /// </summary>
    public class TStandardSheetSelectorStyles
    {
        /// <summary>
        /// Each style is a CSS declaration list; a null entry writes no rule.
        /// </summary>
        private string FMain;
        private string FActiveTab;
        private string FUnselectedTab;
        private string FUnselectedTabHover;
        private string FLinks;
        private string FActiveText;
        private string FList;

        /// <summary>
        /// Creates a new instance of <see cref="TStandardSheetSelectorStyles"/>/
        /// </summary>
        public TStandardSheetSelectorStyles()
        {
        }

        /// <summary>
        /// Apply to the box with all the tabs.
        /// </summary>
        public string Main
        {
            get { return FMain; } 
            set { FMain = value; }
        }

        /// <summary>
        /// Apply to the tab of the active sheet.
        /// </summary>
        public string ActiveTab
        {
            get { return FActiveTab; } 
            set { FActiveTab = value; }
        }

        /// <summary>
        /// Apply to the tab of unselected sheets.
        /// </summary>
        public string UnselectedTab
        {
            get { return FUnselectedTab; } 
            set { FUnselectedTab = value; }
        }

        /// <summary>
        /// Apply to all unselected tabs, when the mouse is over them.
        /// </summary>
        public string UnselectedTabHover
        {
            get { return FUnselectedTabHover; } 
            set { FUnselectedTabHover = value; }
        }

        /// <summary>
        /// Apply to tabs when not hover, or hovering of the active sheet, or unselected sheets.
        /// </summary>
        public string Links
        {
            get { return FLinks; } 
            set { FLinks = value; }
        }

        /// <summary>
        /// Apply to active sheet when hovering over.
        /// </summary>
        public string ActiveText
        {
            get { return FActiveText; } 
            set { FActiveText = value; }
        }

        /// <summary>
        /// Apply to &lt;li&gt; tags in the TabSelector.
        /// </summary>
        public string List
        {
            get { return FList; }
            set { FList = value; }
        }
    }


    /// <summary>
    /// This selector will show a tab control containing a list of sheets in the excel file.
    /// </summary>
    public class TStandardSheetSelector : TSheetSelector
    {
        /// <summary>
        /// The general styles apply at every position; the per-position sets add rules under their
        /// own position suffix.
        /// </summary>
        private readonly TStandardSheetSelectorStyles FCssGeneral;
        private readonly TStandardSheetSelectorStyles FCssWhenTop;
        private readonly TStandardSheetSelectorStyles FCssWhenLeft;
        private readonly TStandardSheetSelectorStyles FCssWhenBottom;
        private readonly TStandardSheetSelectorStyles FCssWhenRight;

        private string FCssStyleSheetContent;
        private string FCssStyleLayoutTable;

        private readonly Dictionary<string, string> FCssTags;
        private bool FLayoutTable;
        private bool FUseSheetTabColors;

		/// <summary>
		/// Raised for each sheet selector entry.
		/// </summary>
		[Category("Sheet Selector")]
        [Description("Use this event to customize the text and link on the individual tabs.")]
        public event SheetSelectorEntryEventHandler SheetSelectorEntry;

		/// <summary>
		/// Raises the <see cref="SheetSelectorEntry"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnSheetSelectorEntry(SheetSelectorEntryEventArgs e)
        {
            if (SheetSelectorEntry != null) SheetSelectorEntry(this, e);
        }

        /// <summary>
        /// CSS styles applied to the TabSelector, both for vertical and horizontal tabs.
        /// </summary>
        public TStandardSheetSelectorStyles CssGeneral
        {
            get { return FCssGeneral; }
        }

        /// <summary>
        /// CSS styles applied to the TabSelector, when it is on the left of the interval (vertical tabs).
        /// </summary>
        public TStandardSheetSelectorStyles CssWhenLeft
        {
            get { return FCssWhenLeft; }
        }

        /// <summary>
        /// CSS styles applied to the TabSelector, when it is on the top of the interval (horizontal tabs).
        /// </summary>
        public TStandardSheetSelectorStyles CssWhenTop
        {
            get { return FCssWhenTop; }
        }

        /// <summary>
        /// CSS styles applied to the TabSelector, when it is on the right of the interval (vertical tabs).
        /// </summary>
        public TStandardSheetSelectorStyles CssWhenRight
        {
            get { return FCssWhenRight; }
        }

        /// <summary>
        /// CSS styles applied to the TabSelector, when it is on the bottom of the interval (horizontal tabs).
        /// </summary>
        public TStandardSheetSelectorStyles CssWhenBottom
        {
            get { return FCssWhenBottom; }
        }

        /// <summary>
        /// CSS style sheet to apply to the page. This will be used when writing the headers.
        /// </summary>
        public string CssStyleSheetContent
        {
            get { return FCssStyleSheetContent; } 
            set { FCssStyleSheetContent = value; }
        }

        /// <summary>
        /// Default style of the table that holds all the sheets.
        /// </summary>
        public string CssStyleLayoutTable
        {
            get { return FCssStyleLayoutTable; } 
            set { FCssStyleLayoutTable = value; }
        }
  
        
        /// <summary>
        /// Macros used in the CSS styles.
        /// </summary>
        public Dictionary<string, string> CssTags
        {
            get { return FCssTags; }
        }

        /// <summary>
        /// If this is true, a table will be used to contain all tabs.
        /// </summary>
        public bool LayoutTable
        {
            get { return FLayoutTable; }
            set
			{ 
				FLayoutTable = value; 
			}
        }

        /// <summary>
        /// If true, the color of the sheet tabs in Excel will also apply to the sheet tabs on the Sheet Selector.
        /// </summary>
        public bool UseSheetTabColors
        {
            get
			{ 
				return FUseSheetTabColors; 
			}
			set
			{ 
				FUseSheetTabColors = value; 
			}
        }

		/// <summary>
		/// Creates a new instance of <see cref="TStandardSheetSelector"/>.
		/// </summary>
		/// <param name="position">Position of the Sheet Selector on the page.</param>
		public TStandardSheetSelector(TSheetSelectorPosition position) : base(position)
        {
            // Tab colors are on unless the caller turns them off.
            FUseSheetTabColors = true;
            FCssGeneral = new TStandardSheetSelectorStyles();
            FCssWhenLeft = new TStandardSheetSelectorStyles();
            FCssWhenTop = new TStandardSheetSelectorStyles();
            FCssWhenRight = new TStandardSheetSelectorStyles();
            FCssWhenBottom = new TStandardSheetSelectorStyles();
            // Every position gets its own set of defaults so tabs look right when placed
            // vertically or horizontally.
            CssWhenLeft.Main = "padding: 2px; border-width: 0px 1px 0px 1px; border-style: solid; border-color: black; background-color: #EEEEEE; height: 100%; vertical-align: bottom;";
            CssWhenRight.Main = "padding: 2px; border-width: 0px 1px 0px 1px; border-style: solid; border-color: black; background-color: #EEEEEE; height: 100%; vertical-align: bottom;";
            CssWhenTop.Main = "padding: 2px; border-width: 1px 0px 1px 0px; border-style: solid; border-color: black; white-space: nowrap; background-color: #EEEEEE; vertical-align: top; margin: 0;";
            CssWhenBottom.Main = "padding: 2px; border-width: 1px 0px 1px 0px; border-style: solid; border-color: black; white-space: nowrap; background-color: #EEEEEE height: 150%; vertical-align: top;";

            CssGeneral.ActiveTab = "background-color: #FFFFFF; border-color: black #CCCCCC black black; border-width: 1px 1px 1px 1px; margin:2px 0px; border-style: solid; text-decoration: none; cursor: inherit;";
            CssWhenLeft.ActiveTab = "-webkit-transform: rotate(180deg); -ms-transform: rotate(360deg); -o-transform: rotate(180deg); writing-mode: bt-lr;";
            CssWhenTop.ActiveTab = "border-bottom-color: white; border-style: solid solid none; border-width: 1px 1px 0 1px; -moz-border-radius: 4px 4px 0px 0px;";
            CssWhenRight.ActiveTab = "-webkit-transform: rotate(180deg); -ms-transform: rotate(360deg); -o-transform: rotate(180deg); writing-mode: bt-lr;";
            CssWhenBottom.ActiveTab = "border-top-color: white; border-style: none solid solid; border-width: 0 1px 1px 1px; -moz-border-radius: 0px 0px 4px 4px;";

            CssGeneral.UnselectedTab = "margin:2px 0px; background-color: transparent; border-width: 0px; border-style: none; border-collapse: separate; border-spacing: inherit; text-decoration: none; cursor: pointer;";
            CssWhenTop.UnselectedTab = "opacity:0.8; -khtml-opacity: 0.8; -moz-opacity: 0.8; filter: alpha(opacity=80);";
            CssWhenBottom.UnselectedTab = "border-color: black #eeeeee #eeeeee; border-style: bottom; border-width: 0px 1px 1px 1px; opacity:0.8; -khtml-opacity: 0.8; -moz-opacity: 0.8; filter: alpha(opacity=80);";
            CssWhenLeft.UnselectedTab = "-webkit-transform: rotate(180deg); -ms-transform: rotate(360deg); -o-transform: rotate(180deg); writing-mode: bt-lr;";
            CssWhenRight.UnselectedTab = "-webkit-transform: rotate(180deg); -ms-transform: rotate(360deg); -o-transform: rotate(180deg); writing-mode: bt-lr;";

            CssGeneral.UnselectedTabHover = "border-width:3px 1px 1px 1px; border-color: #B3C4BF;";
            CssGeneral.Links = "padding: 2px 2px 1px 2px; line-height:normal";
            CssGeneral.List = "padding: 0px; width:100%; display:block";
            CssWhenLeft.List = "height:100%;";
            CssWhenTop.List = "height:100%;";
            CssWhenRight.List = "height:100%;";
            CssWhenBottom.List = "height:100%";
            CssGeneral.ActiveText = "background-color: #FFFFFF; border-width: 1px 0px; border-color: black; border-style: solid; padding: 2px 2px 1px 2px;";
            CssWhenTop.ActiveText = "border-bottom-style : none;";
            CssWhenBottom.ActiveText = "border-top-style : none;";
            CssStyleSheetContent = "style=\"border-style: solid; border-color: black; border-width: 1px;cursor: pointer; right:10; position: fixed; font-weight: bold;display: none; margin: 0px; padding: 2px;\"";
            CssStyleLayoutTable = "style=\"width: 100%;\"";

            // Macro names are matched exactly, case included.
            FCssTags = new Dictionary<string, string>(StringComparer.Ordinal);
            FCssTags.Add("onclick", "onclick=\"document.styleSheets[0].cssRules[(document.styleSheets[0].cssRules.length - 1)].style.display='inline';  return false;\"");
            FCssTags.Add("onclickout", "onclick=\"document.styleSheets[0].cssRules[(document.styleSheets[0].cssRules.length - 1)].style.display='none';\"");
            FCssTags.Add("SheetSiblingSelectorEdge", "nub + .sst2CssTagst2");
            FCssTags.Add("SheetSiblingSelectorNub", "edge + .sst2CssTagst2");
            FCssTags.Add("IEOnlySheetSiblingSelectorEdge", "li + li");
            FCssTags.Add("IEOnlySheetSiblingSelectorNub", "li:last-child");
            FCssTags.Add("ArrowRight", "%[FlexCelBaseUrl]Img/kReverseLeftArrowHorizontal%");
            FCssTags.Add("ArrowLeft", "%[FlexCelBaseUrl]Img/kLeftArrowReverseHorizontal%");
        }

        /// <summary>
        /// Gives each element the base class plus a position class, for example "Links" and "top"
        /// give class="Links Linksst2_top".
        /// </summary>
        private static string GetClass(string Selector, string TabPos)
        {
            return String.Format(CultureInfo.InvariantCulture, " class=\"{0} {1}\"", Selector, Selector + "st2_" + TabPos);
        }

        /// <summary>
        /// Applies a macro. Macros should be included on %[MacroName]% between &lt;/&gt; for headers, and %[MacroName]% in classes.
        /// Dashes (-) are not allowed on macro names, otherwise part of the macro would match a CSS class.
        /// </summary>
        protected string ReplaceMacros(string s)
        {
            return FlexCelHtmlExport.ReplaceMacros(s, FCssTags);
        }

        /// <summary>
        /// Writes a css rule. Will take care of macros.
        /// </summary>
        protected void WriteOneCssRule(string Selector, string Rule, string SubSelector)
        {
            // A null style writes nothing, so a property that was never set leaves no rule behind.
            if (Selector == null) return;

            string textWithMacros = ReplaceMacros(Selector);
            // Macros are expanded in the declarations only, not in the selector name.
            WriteLn(" ." + Rule + SubSelector + " { " + textWithMacros + " }");
        }

        /// <summary>
        /// Writes one css class.
        /// </summary>
        protected void WriteOneCssClass(TStandardSheetSelectorStyles Selector, string subSelector)
        {
            if (Selector == null) return;

            // Main is written under the same class name that the list element carries.
            WriteOneCssRule(Selector.Main, "Main", subSelector);
            WriteOneCssRule(Selector.ActiveTab, "ActiveTab", subSelector);
            WriteOneCssRule(Selector.ActiveText, "ActiveText", subSelector);
            WriteOneCssRule(Selector.Links, "Links", subSelector);
            WriteOneCssRule(Selector.List, "li", subSelector);
            WriteOneCssRule(Selector.UnselectedTab, "UnselectedTab", subSelector);
            WriteOneCssRule(Selector.UnselectedTabHover, "UnselectedTabHover", subSelector);
        }

        /// <summary> 
        /// This method should write all the needed CSS classes to use on the output.
        /// </summary>
        public override void WriteCssClasses()
        {
            // General rules are written first, so position rules that come later win when both set
            // the same property.
            WriteOneCssClass(CssGeneral, "");
            WriteOneCssClass(CssWhenLeft, "st2_left");
            WriteOneCssClass(CssWhenTop, "st2_top");
            WriteOneCssClass(CssWhenRight, "st2_right");
            WriteOneCssClass(CssWhenBottom, "st2_bottom");
            WriteLn("  a.menuicon st2ControlClass { " + CssStyleSheetContent + " }");
            WriteLn("  .flxstab sst2ControlClass> table { " + CssStyleLayoutTable + " }");
        }

        /// <summary>
        /// Writes headers for the html output, when drawing the Sheet Selector.
        /// </summary>
        /// <param name="Reference">Whether the sheet being drawn is on the top,left,right or bottom of the viewport.</param>
        public override void BeforeDrawOneSheetSelector(TSheetSelectorPosition Reference)
        {
            // Without the layout table no wrapping cells are written, so Before and After have
            // nothing to do here.
            if (LayoutTable == false) return;
		
            // The table is opened in Before and closed in After; if only one of those positions is
            // enabled, the table is left unbalanced.
            if ((Reference == TSheetSelectorPosition.Before) && ((SheetSelectorPosition & TSheetSelectorPosition.Before) != 0))
            {
                WriteLn("<table class=\"flxstab\"><tr><td class=\"flxstabContentClass\" width=\"100%\" height=\"100%\">"); //left-top
            }	

			if ((Reference == TSheetSelectorPosition.After) && ((SheetSelectorPosition & TSheetSelectorPosition.After) != 0))
            {
                WriteLn("<td width=\"100%\" height=\"100%\" class=\"flxstabContentClass\">"); //right-bottom
            }
        }
        /// <summary>
        /// Writes footers for the html output, when drawing the Sheet Selector.
        /// </summary>
        /// <param name="Reference">Whether the sheet being drawn is on the top,left,right or bottom of the viewport.</param>
        public override void AfterDrawOneSheetSelector(TSheetSelectorPosition Reference)
        {
            if (LayoutTable == false) return;
            if ((Reference == TSheetSelectorPosition.Before) && ((SheetSelectorPosition & TSheetSelectorPosition.Before) != 0))
            {
                WriteLn("</td>"); //left-top
            }
            
            if ((Reference == TSheetSelectorPosition.After) && ((SheetSelectorPosition & TSheetSelectorPosition.After) != 0))
            {
                WriteLn("</td></tr></table>");  //right-bottom.
            }
        }

        private string GetBkTabColor(ExcelFile xls, bool ActiveSheet)
        {
            // The active tab keeps its own style, so only other tabs take the sheet's color; an
            // automatic color adds nothing.
            if (UseSheetTabColors == false || ActiveSheet) return String.Empty;
            TExcelColor tabColor = xls.SheetTabColor;
            if (tabColor.IsAutomatic) return String.Empty;

            return " style=\"background-color:" + THtmlColors.GetColor(tabColor.ToColor(xls)) + ";\"";
        }

        /// <summary>
        /// This method puts the HTML output for an individual TabSelector.
        /// </summary>
        /// <param name="xls">Excel file	to output.</param>
        /// <param name="Position">Sheet selector being drawn. (top,bottom,left,right)</param>
        public override void DrawOneSheetSelector(ExcelFile xls, TSheetSelectorPosition Position)
        {		
            // Any value not listed below, including Top, draws as "top".
            string SheetPosition = "top";
            switch (Position)
			{
				case TSheetSelectorPosition.After:
					SheetPosition = "right";
					break;
				
				case TSheetSelectorPosition.Before:
					SheetPosition = "left";
					break;
				
				case TSheetSelectorPosition.Bottom:
					SheetPosition = "bottom";
					break;
			}

			WriteLn("<table" + GetClass("flxstab", SheetPosition) + ">");
			WriteLn("<ul" + GetClass("Main", SheetPosition) + ">");

			// A clone lets the loop change the active sheet without touching the file being
			// exported.
			ExcelFile aXls = xls.LightClone();
			int i = 1;
			// Read from the original file, since the clone's active sheet changes on every pass of
			// the loop.
			int activeSheet = xls.ActiveSheet;
			for (int sheet = 1; sheet <= aXls.SheetCount; sheet++)
			{
				aXls.ActiveSheet = sheet;
				// Very hidden sheets get no tab and do not advance i, so Links must hold one entry
				// per sheet that is not very hidden, in sheet order.
				if (aXls.SheetVisible == TSheetVisible.VeryHidden) continue;

				string liClass = sheet == activeSheet ? "ActiveTab" : "UnselectedTab";
				// Index i counts only shown tabs, so sheet 3 after a very hidden sheet 2 uses
				// Links[1]; too few links throws here.
				string SheetName = Links[i - 1].HtmlSheetName;
				string entryText = aXls.SheetName;

				// Handlers may change the link and the text before the tab is written.
				SheetSelectorEntryEventArgs e = new SheetSelectorEntryEventArgs(aXls, sheet, activeSheet, SheetName, entryText);
				OnSheetSelectorEntry(e);

                // Other sheets become links; the active sheet is plain text because it is already
                // the current page.
                string aTag = sheet != activeSheet ? 
				            "<a href=\"" + THtmlEngine.EncodeUrl(e.Link, e.LinkNeedsEscaping) + "\"" + GetClass("Links", SheetPosition) + ">" : 
				            "<span" + GetClass("ActiveText", SheetPosition) + ">";

				string innerText = sheet == activeSheet ? "</span>" : "</a>";

                string text = "<li" + GetClass(liClass, SheetPosition) + GetBkTabColor(aXls, sheet == activeSheet) + ">" + aTag + EncodeAsHtml(e.EntryText) + innerText + "</li>";
                WriteLn(text);

				i++;
			}
			WriteLn("</ul>");

            WriteLn("</table>");
        }
    }	
}
