/*
 * Writes a workbook's SpreadsheetML package through a TOpenXmlWriter: the main workbook part, then
 * the shared strings, sheets, styles, theme and every other part the workbook carries. Save fixes
 * the order: it first prepares the workbook and the shared string references, then writes the
 * workbook XML, then the remaining parts. The workbook XML refers to sheets, external links, pivot
 * caches, slicer caches and timeline caches by relationship ids obtained from the writer for
 * target URIs. The helpers that later create those parts build the same URIs from the same indexes
 * and counters. All writers share the one stream, and the drawing writer is built on it in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FlexCel.Core;
using System.Globalization;

namespace FlexCel.XlsAdapter
{
    internal partial class TXlsxRecordWriter
    {
        #region Tokens
        internal const string SheetPartsId = "\0Sheet\u0002";
        #endregion

        #region Private Methods
        /// <summary>
        /// Shared with DrawingWriter, so parts written by either class go into the same package.
        /// </summary>
        private readonly TOpenXmlWriter DataStream;
        private readonly TOpenXmlNamespaces OpenXmlNamespaces;

        private readonly ExcelFile xls;
        private readonly TWorkbook Workbook;
        private readonly TFileProps FileProps;
        private readonly bool ConvertIndexedColorsToRGB;
        /// <summary>
        /// Taken from the ExcelFile and passed to formula-to-text conversion when defined names are
        /// written.
        /// </summary>
        private readonly TWState WState;
        public readonly TXlsxDrawingWriter DrawingWriter;

        /// <summary>
        /// Builds the drawing writer on the same stream and workbook, so theme and drawing parts
        /// use the writer that holds this writer's relationships.
        /// </summary>
        internal TXlsxRecordWriter(TOpenXmlWriter aDataStream, ExcelFile axls, TWorkbook aWorkbook, TFileProps aFileProps, bool aConvertIndexedColorsToRGB)
        {
            this.DataStream = aDataStream;
            this.OpenXmlNamespaces = aDataStream.OpenXmlNamespaces;
            this.xls = axls;
            this.Workbook = aWorkbook;
            DrawingWriter = new TXlsxDrawingWriter(aDataStream, axls, aWorkbook);
            this.FileProps = aFileProps;
            
            this.ConvertIndexedColorsToRGB = aConvertIndexedColorsToRGB;
            WState = axls.WState;
        }

        internal TWorkbookGlobals Globals { get { return Workbook.Globals; } }

        /// <summary>
        /// Order matters: PrepareToSave and SST.FixRefs run before any XML is written, so the
        /// workbook, strings and sheets see the prepared state. The workbook part is written before
        /// the parts it points to. Its relationship ids are resolved from target URIs such as the
        /// sheet, slicer cache and timeline cache URIs, and those parts are created later with the
        /// same URIs. Slicer caches are written as table caches then pivot caches, but their file
        /// names don't depend on this order.
        /// </summary>
        internal void Save(TProtection Protection, byte[] OtherXlsxParts, bool MacroEnabled, bool IsTemplate)
        {
            Workbook.PrepareToSave();

            Globals.SST.FixRefs();            

            WriteWorkbook(MacroEnabled, IsTemplate);

            WriteSST();
            
            WriteSheets();

            WriteStyles();
            DrawingWriter.WriteTheme(false);
            WriteExternalLinks();
            WriteMacros(MacroEnabled);

            WriteCustomXML();
            WriteCustomData();
            WritePivotCacheParts();
            WriteMedia();
            WriteCharts();
            WriteConnections();
            WriteXmlMap();

            WriteCoreFileProperties();
            WriteExtendedFileProperties();
            WriteCustomFileProperties();
           

            WriteSlicerCacheParts(true);
            WriteSlicerCacheParts(false);
            WriteTimelineCacheParts();
            WriteUserCustomizations();
            WriteWebExtensions();
            WriteWebAddinTaskPanes();
            WriteDataModels();
            WriteUnknownParts();
        }

        internal void WriteWorkbook(bool MacroEnabled, bool IsTemplate)
        {
            // Two flags pick one of four content types, e.g. MacroEnabled=true and
            // IsTemplate=false gives the macro-enabled workbook type.
            string contentType;
            if (MacroEnabled)
            {
                if (IsTemplate) contentType = OpenXmlNamespaces.WorkbookMacroEnabledTemplateContentType; else contentType = OpenXmlNamespaces.WorkbookMacroEnabledContentType;
                
            }
            else
            {
                if (IsTemplate) contentType = OpenXmlNamespaces.WorkbookTemplateContentType; else contentType = OpenXmlNamespaces.WorkbookContentType;
            }

            DataStream.CreatePart(TOpenXmlNamespaces.WorkbookURI.ToString(), contentType);

            // Registers the document relationship for the workbook part just created, passing a
            // null source URI.
            DataStream.CreateRelationshipFromUri(null, OpenXmlNamespaces.documentRelationshipType);
            DataStream.WriteStartDocument("workbook", false);
            // In strict mode the transitional relationship namespace is also declared on the root
            // element.
            if (xls.StrictOpenXml)
            {
                DataStream.WriteAtt("xmlns", OpenXmlNamespaces.transitionalRelationshipNameSpace);
            }
            WriteActualWorkbook();
            DataStream.WriteEndDocument();
        }

        /// <summary>
        /// The calls follow the fixed child order of the workbook element; moving one changes where
        /// its element lands in the XML. pvCount starts at 0 and is passed by reference, so pivot
        /// cache definition numbers continue from the plain pivot caches into the ones written
        /// inside extLst.
        /// </summary>
        private void WriteActualWorkbook()
        {
            WriteFileVersion();
            WriteFileSharing();
            WriteWorkbookPr();
            WriteWorkbookProtection();
            WriteBookViews();
            WriteBoundSheets();
            WriteFunctionGroups();
            WriteExternalReferences();
            WriteDefinedNames();
            WriteCalcPr();
            WriteOleSize();
            WriteCustomWorkbookViews();
            int pvCount = 0;
            WritePivotCaches(Globals.XlsxPivotCache, ref pvCount, "");
            WriteSmartTagPr();
            WriteSmartTagTypes();
            WriteWebPublishing();
            WriteFileRecoveryPr();
            WriteWebPublishObjects();
            WriteWorkbook_ExtLst(ref pvCount);
        }

        /// <summary>
        /// Apart from codeName, the attribute values are constants that are written unchanged on
        /// every save.
        /// </summary>
        private void WriteFileVersion()
        {
            DataStream.WriteStartElement("fileVersion");
            DataStream.WriteAtt("appName", "xl");
            DataStream.WriteAtt("rupBuild", "4505");
            DataStream.WriteAtt("lastEdited", "5");
            DataStream.WriteAtt("lowestEdited", "5");
            DataStream.WriteAtt("codeName", Globals.CodeName07);
            DataStream.WriteEndElement();
        }

        private void WriteFileSharing()
        {
            // With no file sharing settings, no fileSharing element is written at all.
            if (Globals.FileEncryption.FileSharing == null) return;

            DataStream.WriteStartElement("fileSharing");
            DataStream.WriteAtt("readOnlyRecommended", Globals.FileEncryption.FileSharing.RecommendReadOnly, false);
            string userName = Globals.FileEncryption.FileSharing.User;
            // The reservation password hash is written only when write protection is set. In that
            // case an empty user name is replaced by a fixed one, so the element always carries a
            // user name when a password is present.
            if (Workbook.Globals.FileEncryption.WriteProt != null)
            {
                DataStream.WriteAttHex("reservationPassword", Globals.FileEncryption.FileSharing.HashedPass, 0);
                if (String.IsNullOrEmpty(userName)) userName = "FlexCel";
            }
            DataStream.WriteAtt("userName", userName);
            DataStream.WriteEndElement();
        }


        private void WriteBookViews()
        {
            DataStream.WriteStartElement("bookViews");
            // Null entries in the window list are skipped, so only real windows become
            // workbookView elements.
            foreach (TWindow1Record w1 in Globals.Window1)
            {
                if (w1 != null) WriteBookView(w1);
            }
            DataStream.WriteEndElement();
        }

        private void WriteBookView(TWindow1Record w1)
        {
            DataStream.WriteStartElement("workbookView");
            // activeTab and firstSheet are written only when above zero, leaving the first tab as
            // the implied default.
            if (w1.ActiveSheet > 0) DataStream.WriteAtt("activeTab", w1.ActiveSheet);
            if (w1.FirstSheetVisible > 0) DataStream.WriteAtt("firstSheet", w1.FirstSheetVisible);
            DataStream.WriteAtt("xWindow", w1.xWin);
            DataStream.WriteAtt("yWindow", w1.yWin);
            DataStream.WriteAtt("windowWidth", w1.dxWin);
            DataStream.WriteAtt("windowHeight", w1.dyWin);
            // tabRatio is compared as an int against the default and is written only when it
            // differs.
            if ((int)w1.TabRatio != TXlsConstants.DefaultWindowTabRatio) DataStream.WriteAtt("tabRatio", w1.TabRatio);
            DataStream.WriteAtt("minimized", (w1.Options & TWindow1Options.fWinMinimized) > 0, true);
            DataStream.WriteAtt("showHorizontalScroll", (w1.Options & TWindow1Options.fHSdbrScroll) > 0, true);
            DataStream.WriteAtt("showVerticalScroll", (w1.Options & TWindow1Options.fVSdbrScroll) > 0, true);
            DataStream.WriteAtt("showSheetTabs", (w1.Options & TWindow1Options.fTabsScroll) > 0, true);
            // autoFilterDateGrouping is true when the fHideObj bit is clear.
            DataStream.WriteAtt("autoFilterDateGrouping", (w1.Options & TWindow1Options.fHideObj) == 0, true);
            // The fWindowFrozen test comes first, so a window with both bits set is written as
            // veryHidden rather than hidden.
            if ((w1.Options & TWindow1Options.fWindowFrozen) > 0) DataStream.WriteAtt("visibility", "veryHidden");
            else if ((w1.Options & TWindow1Options.fHideObj) > 0) DataStream.WriteAtt("visibility", "hidden");
            DataStream.WriteFutureStorage(w1.FutureStorage);
            DataStream.WriteEndElement();
        }

        private void WriteBoundSheets()
        {
            DataStream.WriteStartElement("sheets");
            // The loop runs over sheet positions, not over written sheets. A skipped dialog sheet
            // leaves its position unused, and each other sheet keeps the relationship name built
            // from its own position.
            for (int i = 0; i < Globals.SheetCount; i++)
            {
                if (Workbook.Sheets[i].SheetType == TSheetType.DialogSheet) continue; //We don't want this dialog to go inside a bound sheets.

                WriteBoundSheet(Globals.BoundSheets.BoundSheets[i], Globals.BoundSheets.GetTabId(i), i);
            }
            DataStream.WriteEndElement();
        }

        /// <summary>
        /// The relationship target is "sheet" plus the 1-based position, e.g. position 2 gives
        /// "sheet3", and the writer is asked for that target's id from the workbook URI.
        /// </summary>
        private void WriteBoundSheet(TBoundSheetRecord sheet, int sheetID, int sheetPos)
        {
            DataStream.WriteStartElement("sheet", true);
            DataStream.WriteAtt("name", sheet.SheetName, true);
            DataStream.WriteAtt("sheetId", sheetID);
            DataStream.WriteAtt("id", OpenXmlNamespaces.RelationshipNamespace, DataStream.GetRId(TOpenXmlNamespaces.WorkbookURI.ToString(), "sheet" + (sheetPos+1).ToString(CultureInfo.InvariantCulture), true));
            // The masked state is compared in order: above valHidden means veryHidden, above
            // valVisible means hidden, and a visible sheet gets no state attribute.
            if ((sheet.OptionFlags & TBoundSheetOptions.mskState) > TBoundSheetOptions.valHidden) DataStream.WriteAtt("state", "veryHidden");
            else if ((sheet.OptionFlags & TBoundSheetOptions.mskState)> TBoundSheetOptions.valVisible) DataStream.WriteAtt("state", "hidden");
            DataStream.WriteEndElement();
        }

        private void WriteFunctionGroups()
        {
        }

        private void WriteExternalReferences()
        {
            DataStream.WriteStartElement("externalReferences");
            // Only supbooks that SupBookNeedsSaving accepts get an element, but the link number
            // still uses the list index plus one. If index 0 is skipped, the next one points to
            // externalLink2.
            for (int i = 0; i < Globals.References.Supbooks.Count; i++)
            {
                TSupBookRecord sb = Globals.References.Supbooks[i];
                if (SupBookNeedsSaving(sb))
                {
                    DataStream.WriteStartElement("externalReference");
                    DataStream.WriteRelationship("id", TOpenXmlNamespaces.WorkbookURI.ToString(), TOpenXmlWriter.GetFileUri("externalLink", i + 1));
                    DataStream.WriteEndElement();
                }
            }
            DataStream.WriteEndElement();
        }

        private void WriteDefinedNames()
        {
            DataStream.WriteStartElement("definedNames");
            for (int i= 0; i < Globals.Names.Count; i++)
            {
                string name = Globals.Names[i].Name;
                if (name != null && name.Length == 1 && name[0] == '_' && HasAutoFilter(Globals.Names[i])) continue; //We don't want this name go inside defined names, as it will be saved inside the sheet with autofilter info.

                WriteDefinedName(Globals.Names[i]);
            }
            DataStream.WriteEndElement();
        }

        /// <summary>
        /// Names with a sheet index below zero or past the last sheet, such as workbook-level
        /// names, count as having no autofilter.
        /// </summary>
        private bool HasAutoFilter(TNameRecord Name)
        {
            int RangeSheet = Name.RangeSheet;
            if (RangeSheet < 0 || RangeSheet >= Workbook.Sheets.Count) return false;
            return Workbook.Sheets[RangeSheet].HasAutoFilter();
        }

        private void WriteDefinedName(TNameRecord aName)
        {
            // Add-in names are never written.
            if (aName.IsAddin) return;

            // Converts the stored formula tokens to text at row and column 0, without a sheet
            // context, keeping string constants up to the format's limit.
            string Formula = TFormulaConvertInternalToText.AsString(aName.Data, 0, 0, null, Globals, FlxConsts.Max_FormulaStringConstant, true, WState);
            // Names whose formula turns into an empty string are skipped, and no definedName
            // element is written for them.
            if (Formula == null || Formula.Length <= 0) return;

            DataStream.WriteStartElement("definedName");
            // The name is passed through GetXlsxInternal rather than written as stored.
            DataStream.WriteAtt("name", TXlsNamedRange.GetXlsxInternal(aName.Name));
            int optionFlags = aName.OptionFlags;
            DataStream.WriteAtt("hidden", (optionFlags & TNameOptions.fHiddenName) > 0, true);
            DataStream.WriteAtt("function", (optionFlags & TNameOptions.fFunction) > 0, true);
            DataStream.WriteAtt("vbProcedure", (optionFlags & TNameOptions.fVBName) > 0, true);
            DataStream.WriteAtt("xlm", (optionFlags & TNameOptions.fMacro) > 0, true);

            // The function group id sits in bits 16 to 24 of the option flags. For example, flags
            // 0x00030000 give (0x00030000 >> 16) & 0x1FF = 3, so functionGroupId="3" is written. A
            // value of 0 writes no attribute.
            int functionIndex = (optionFlags >> 16) & 0x1FF;
            if (functionIndex > 0)
            {
                DataStream.WriteAtt("functionGroupId", functionIndex);
            }

            DataStream.WriteAtt("publishToServer", (optionFlags & TNameOptions.fProc) > 0, true);
            DataStream.WriteAtt("workbookParameter", (optionFlags & TNameOptions.fCalcExp) > 0, true);
            DataStream.WriteAtt("shortcutKey", aName.KeyboardShortcut);
            
            // localSheetId is written only for names scoped to a sheet; workbook-level names use a
            // negative RangeSheet.
            if (aName.RangeSheet >= 0) DataStream.WriteAtt("localSheetId", aName.RangeSheet);
            DataStream.WriteAtt("customMenu", aName.FMenu);
            DataStream.WriteAtt("description", aName.FDescription);
            DataStream.WriteAtt("help", aName.FHelp);
            DataStream.WriteAtt("statusBar", aName.FStatusBar);
            DataStream.WriteAtt("comment", aName.Comment);
            // The formula text becomes the element's content, after all attributes are written.
            DataStream.WriteString(Formula);
            DataStream.WriteEndElement();
        }


        private void WriteCalcPr()
        {
            DataStream.WriteStartElement("calcPr");
            WriteCalcId();
            // Automatic mode has no case, so it writes no calcMode attribute.
            switch(Globals.CalcOptions.CalcMode)
            {
                case TSheetCalcMode.Manual:
                    DataStream.WriteAtt("calcMode", "manual");
                    break;
                case TSheetCalcMode.AutomaticExceptTables:
                    DataStream.WriteAtt("calcMode", "autoNoTable");
                    break;
                default:
                    break;
            }
            // In DependOnFile mode the stored flag is written only when the file is marked as
            // needing recalculation. In Yes mode true is always written, and any other mode writes
            // nothing.
            switch (Globals.FullRecalcOnLoadMode)
            {
                case TFullRecalcOnLoadMode.DependOnFile:
                    if (xls.FileNeedsRecalc) DataStream.WriteAtt("fullCalcOnLoad", Globals.FullRecalcOnLoad, true);
                    break;
                case TFullRecalcOnLoadMode.Yes:
                    DataStream.WriteAtt("fullCalcOnLoad", true, true);
                    break;
            }
            // refMode is written only when A1 mode is off, giving R1C1.
            if (Globals.CalcOptions.A1RefMode != true)
            {
                DataStream.WriteAtt("refMode", "R1C1");
            }
            DataStream.WriteAtt("iterate", Globals.CalcOptions.IterationEnabled, true);
            
            // The iteration count and delta are written only when they differ from the
            // TCalcOptions defaults.
            if (Globals.CalcOptions.CalcCount != TCalcOptions.DefaultIterations) DataStream.WriteAtt("iterateCount", Globals.CalcOptions.CalcCount);
            if (Globals.CalcOptions.Delta != TCalcOptions.DefaultDelta) DataStream.WriteAtt("iterateDelta", Globals.CalcOptions.Delta);

            // fullPrecision is the inverse of PrecisionAsDisplayed.
            DataStream.WriteAtt("fullPrecision", Globals.PrecisionAsDisplayed == false, true);
            DataStream.WriteAtt("calcOnSave", Globals.CalcOptions.SaveRecalc, true);
            // Any nonzero thread setting turns concurrentCalc on, but concurrentManualCount is
            // written only for a positive count.
            DataStream.WriteAtt("concurrentCalc", Globals.MultithreadRecalc != 0, true);
            if (Globals.MultithreadRecalc > 0)
            {
                DataStream.WriteAtt("concurrentManualCount", Globals.MultithreadRecalc);
            }
            DataStream.WriteAtt("forceFullCalc", Globals.ForceFullRecalc, true);
            DataStream.WriteEndElement();
        }

        private void WriteCalcId()
        {
            // Excel2003 writes no calcId. Exact writes the stored id only when one exists and is
            // nonzero. Every other version writes the build id that TRecalcIdRecord gives for it.
            switch (xls.RecalcVersion)
            {
                case TRecalcVersion.Excel2003:
                    break;
                case TRecalcVersion.Exact:
                    if (Globals.RecalcId != null && Globals.RecalcId.RecalcId != 0) DataStream.WriteAtt("calcId", Globals.RecalcId.RecalcId);
                    break;
                default:
                    DataStream.WriteAtt("calcId", TRecalcIdRecord.GetBuildId(xls.RecalcVersion));
                    break;
            }
        }

        private void WriteOleSize()
        {

        }


        private void WriteCustomWorkbookViews()
        {

        }

        private void WritePivotCaches(TXlsxPivotCacheList PivotCache, ref int pvCount, string Prefix)
        {
            // A null list writes nothing, not even an empty pivotCaches element.
            if (PivotCache == null) return;
            DataStream.WriteStartElement("pivotCaches", Prefix, false);
            WriteOnePivotCache(PivotCache, ref pvCount, false);
            DataStream.WriteEndElement();
        }

        /// <summary>
        /// When IsTimeline is true, only timeline caches are written; otherwise only pivot-table
        /// caches. A cache with neither flag is never written here.
        /// </summary>
        private void WriteOnePivotCache(TXlsxPivotCacheList PivotCache, ref int pvCount, bool IsTimeline)
        {

            foreach (TXlsxPivotCache pc in PivotCache.List)
            {
                if ((IsTimeline && pc.IsTimeline != true) || (!IsTimeline && pc.IsPivotTable != true)) 
                    continue;

                DataStream.WriteStartElement("pivotCache");
                DataStream.WriteAtt("cacheId", pc.CacheId);
                // pvCount is raised before the URI is built, so numbering starts at 1. If two
                // caches come before this one, it becomes pivotCacheDefinition3.xml. The URI is
                // kept on the cache object as LastSavedUri.
                pvCount++;
                pc.LastSavedUri = "pivotCache/pivotCacheDefinition" + pvCount.ToString(CultureInfo.InvariantCulture)+".xml";
                string uri = pc.LastSavedUri;

                DataStream.WriteAtt("id", OpenXmlNamespaces.RelationshipNamespace, DataStream.GetRId(TOpenXmlNamespaces.WorkbookURI.ToString(), uri, false));
                DataStream.WriteEndElement();
            }
        }

        private void WriteSmartTagPr()
        {
        }

        private void WriteSmartTagTypes()
        {
        }

        private void WriteWebPublishing()
        {
        }

        private void WriteFileRecoveryPr()
        {
        }

        private void WriteWebPublishObjects()
        {
        }
        
        private void WriteWorkbook_ExtLst(ref int PvCount)
        {
            // The workbook's stored extra content is written before the extLst element, whether or
            // not an extLst follows.
            DataStream.WriteFutureStorage(Globals.FutureStorage);
            
            // extLst is written when the workbook has stored extensions or any pivot slicer, table
            // slicer or timeline cache. Each ext block below returns without output when it has
            // nothing to write.
            bool ExtLstExist = Globals.HasExtLst() || Globals.PivotSlicerCache.Count > 0 || Globals.TableSlicerCache.Count > 0 || Globals.TimelineCache.Count > 0;
            if (ExtLstExist)
            {
                // The ext blocks go out in a fixed order: x14 pivot caches, pivot slicers, stored
                // workbook properties, x15 pivot caches, pivot table references, timeline pivot
                // caches, timeline cache refs, table slicers, then any unrecognized extensions.
                DataStream.WriteStartElement("extLst");
                if (Globals.FuturePivotCaches1 != null)
                {
                    WritePivotCachesExt(Globals.FuturePivotCaches1, ref PvCount, "x14", XlsConsts.OpenXml14NameSpace, "http://schemas.microsoft.com/office/spreadsheetml/2010/11/main");
                }
                WriteSlicerCache(false);
                DataStream.WriteFutureStorage(Globals.WorkbookPr);
                WritePivotCachesExt(Globals.FuturePivotCaches2, ref PvCount, "x15", XlsConsts.OpenXml15NameSpace, "http://schemas.microsoft.com/office/spreadsheetml/2010/11/main");
                
                DataStream.WriteFutureStorage(Globals.PivotTableReferences);
                WriteTimelineCachePivotCaches(ref PvCount);
                WriteTimelineCache();
                WriteSlicerCache(true);

                DataStream.WriteFutureStorage(Globals.UnknownExtLst);
                DataStream.WriteEndElement();
            }
        }

        private void WritePivotCachesExt(TXlsxPivotCacheList PivotCaches, ref int pvCount, string NmPrefix, string Nm, string Uri)
        {
            // A null or empty list writes no ext element.
            if (PivotCaches == null || PivotCaches.Count == 0) return;
            
            DataStream.WriteStartElement("ext", true);
            // Declares the x14 or x15 prefix on the ext element, so the nested pivotCaches element
            // can use it.
            DataStream.WriteAtt("xmlns:", NmPrefix, null, Nm);
            DataStream.WriteAtt("uri", Uri);

            WritePivotCaches(PivotCaches, ref pvCount, NmPrefix);

            DataStream.WriteEndElement();
            pvCount = pvCount + PivotCaches.Count;
        }

        private void WriteSlicerCache(bool IsTableSlicer)
        {
            // Pivot slicers use x14 and table slicers use x15, each with its own ext uri. An empty
            // list returns before any element is started.
            List<string> Cache = IsTableSlicer ? Globals.TableSlicerCache : Globals.PivotSlicerCache;
            
            string Ns = IsTableSlicer ? "x15" : "x14";
            string Uri = IsTableSlicer ? XlsConsts.OpenXml15NameSpace : XlsConsts.OpenXml14NameSpace;
            string extUri = IsTableSlicer ? "{46BE6895-7355-4a93-B00E-2C351335B9C9}" : "{BBE1A952-AA13-448e-AADC-164F8A28A991}";
            if (Cache.Count == 0) return;
            DataStream.WriteStartElement("ext", true);
            DataStream.WriteAtt("xmlns:", Ns, null, Uri);
            DataStream.WriteAtt("uri", extUri);

            // The default prefix is switched to x14 for the slicerCaches content and restored in
            // finally. This way an exception doesn't leave later elements in the wrong namespace.
            string s = DataStream.DefaultNamespacePrefix;
            try
            {
                DataStream.DefaultNamespacePrefix = "x14";
                // For table slicers the ext only declares x15, so the x14 namespace used by the
                // child elements is declared on slicerCaches itself.
                if (IsTableSlicer)
                {
                    DataStream.WriteStartElement("slicerCaches", Ns, true);
                    DataStream.WriteAtt("xmlns:", DataStream.DefaultNamespacePrefix, null, XlsConsts.OpenXml14NameSpace);
                }
                else
                {
                    DataStream.WriteStartElement("slicerCaches");
                }

                for (int i = 0; i < Cache.Count; i++)
                {
                    WriteOneSlicerRef(i, IsTableSlicer);
                }
                DataStream.WriteEndElement();

            }
            finally
            {
                DataStream.DefaultNamespacePrefix = s;
            }

            DataStream.WriteEndElement();
        }

        private void WriteOneSlicerRef(int i, bool IsTableSlicer)
        {
            DataStream.WriteStartElement("slicerCache");
            string uri = GetSlicerCacheURI(IsTableSlicer, i);

            // The relationship starts from the part currently being written, the workbook part at
            // this point in Save.
            DataStream.WriteRelationship("id", DataStream.CurrentUri, uri);
            DataStream.WriteEndElement();
        }

        private void WriteSlicerCacheParts(bool IsTableSlicer)
        {
            List<string> Cache = IsTableSlicer ? Globals.TableSlicerCache : Globals.PivotSlicerCache;
            for (int i = 0; i < Cache.Count; i++)
            {
                string uri = GetSlicerCacheURI(IsTableSlicer, i);
                // Each stored slicer cache string is written unchanged as the body of its own
                // part. The part is linked from the workbook with the slicerCache relationship
                // type.
                DataStream.CreatePart(uri, "application/vnd.ms-excel.slicerCache+xml");
                DataStream.CreateRelationshipFromUri(TOpenXmlNamespaces.WorkbookURI.ToString(), "http://schemas.microsoft.com/office/2007/relationships/slicerCache");
                DataStream.WriteRaw(Cache[i]);
            }
        }

        /// <summary>
        /// Table slicer numbers come after all pivot slicer numbers. With two pivot slicer caches,
        /// pivot index 0 gives slicerCache1.xml and table index 0 gives slicerCache3.xml. This
        /// keeps the names from colliding, and the workbook refs and the parts build them the same
        /// way.
        /// </summary>
        private string GetSlicerCacheURI(bool IsTableSlicer, int i)
        {
            int PivotCount = IsTableSlicer ? Globals.PivotSlicerCache.Count: 0;
            string pre = "/xl/slicerCaches/slicerCache";
            string uri = pre + (i + 1 + PivotCount).ToString(CultureInfo.InvariantCulture) + ".xml";
            return uri;
        }


        /// <summary>
        /// Timeline-backed pivot caches go into their own x15 ext block and continue pvCount after
        /// the caches written earlier.
        /// </summary>
        private void WriteTimelineCachePivotCaches(ref int pvCount)
        {
            if (Globals.TimelineCache.Count == 0) return;

            DataStream.WriteStartElement("ext", true);
            DataStream.WriteAtt("xmlns:", "x15", null, XlsConsts.OpenXml15NameSpace);
            DataStream.WriteAtt("uri", "{A7571941-0623-4b28-9D05-1B36B3FA9986}");

            DataStream.WriteStartElement("pivotCaches", "x15", true, XlsConsts.OpenXml15NameSpace);
            WriteOnePivotCache(Globals.XlsxPivotCache, ref pvCount, true);
            DataStream.WriteEndElement();
            DataStream.WriteEndElement();
        }

        private void WriteTimelineCache()
        {
            if (Globals.TimelineCache.Count == 0) return;
            
            DataStream.WriteStartElement("ext", true);
            DataStream.WriteAtt("xmlns:", "x15", null, XlsConsts.OpenXml15NameSpace);
            DataStream.WriteAtt("uri", "{1F2A2074-33D2-4C5B-AF50-4DFC3C50890D}");

            // Same save-and-restore of the default prefix as for slicers, here switched to x15 for
            // the timelineCacheRefs content.
            string s = DataStream.DefaultNamespacePrefix;
            try
            {
                DataStream.DefaultNamespacePrefix = "x15";
                DataStream.WriteStartElement("timelineCacheRefs");
                for (int i = 0; i < Globals.TimelineCache.Count; i++)
                {
                    WriteOneTimelineCacheRef(i);
                }
                DataStream.WriteEndElement();
            }
            finally
            {
                DataStream.DefaultNamespacePrefix = s;
            }
            DataStream.WriteEndElement();

        }

        private void WriteOneTimelineCacheRef(int i)
        {
            DataStream.WriteStartElement("timelineCacheRef");
            string uri = GetTimelineCacheURI(i);
            
            DataStream.WriteRelationship("id", DataStream.CurrentUri, uri);
            DataStream.WriteEndElement();
        }

        private void WriteTimelineCacheParts()
        {
            // Each stored timeline cache string becomes its own part, numbered from 1 to match the
            // refs built by GetTimelineCacheURI.
            for (int i = 0; i < Globals.TimelineCache.Count; i++)
            {
                string uri = GetTimelineCacheURI(i);
                DataStream.CreatePart(uri, "application/vnd.ms-excel.timelineCache+xml");
                DataStream.CreateRelationshipFromUri(TOpenXmlNamespaces.WorkbookURI.ToString(), "http://schemas.microsoft.com/office/2011/relationships/timelineCache");
                DataStream.WriteRaw(Globals.TimelineCache[i]);
            }
        }

        private static string GetTimelineCacheURI(int i)
        {
            return "/xl/timelineCaches/timelineCache" + (i + 1).ToString(CultureInfo.InvariantCulture) + ".xml";
        }

        private void WriteUserCustomizations()
        {
            // When there is no customization data, no part and no relationship is created.
            if (Globals.UserCustomization == null) return;

            // The relationship uses an empty source URI, and the bytes are copied unchanged into a
            // binary part at the same URI.
            DataStream.CreateRelationshipToUri("", "/customUI/customUI14.xml", TTargetMode.Internal, "http://schemas.microsoft.com/office/2009/07/customui");
            Stream s = DataStream.CreateBinPart("/customUI/customUI14.xml", "application/xml");
            s.Write(Globals.UserCustomization, 0, Globals.UserCustomization.Length);
        }

        private void WriteWebAddinTaskPanes()
        {
            if (Globals.WebAddinTaskPanes == null) return;

            // Web add-in task panes and unknown parts use an empty source URI, while data models
            // are linked from the workbook URI.
            for (int i = 0; i < Globals.WebAddinTaskPanes.Length; i++)
            {
                DataStream.WriteAllParts("", Globals.WebAddinTaskPanes[i], true);
            }
        }

        private void WriteDataModels()
        {
            if (Globals.DataModels == null) return;

            for (int i = 0; i < Globals.DataModels.Length; i++)
            {
                DataStream.WriteAllParts(TOpenXmlNamespaces.WorkbookURI.ToString(), Globals.DataModels[i], true);
            }
        }

        private void WriteUnknownParts()
        {
            if (Globals.UnknownParts == null) return;

            for (int i = 0; i < Globals.UnknownParts.Length; i++)
            {
                DataStream.WriteAllParts("", Globals.UnknownParts[i], true);
            }
        }

        /// <summary>
        /// Parts read with a URI keep it. Items with a null PartUri are numbered after the
        /// collection's MaxPartId. The first such item sets both MaxID and IDGen to MaxPartId, and
        /// each new item then raises MaxID by one. For example, with MaxPartId 3 and two new items,
        /// they become item4.xml and item5.xml. IDGen starts at StartDataId and is passed by
        /// reference, so WriteCustomXMLProps shares one counter across all items.
        /// </summary>
        private void WriteCustomXML()
        {
            int MaxID = TDataIdGenerator.StartDataId;
            int IDGen = MaxID;
            bool MaxIDRaised = false;
            foreach (TCustomDataStorage xd in Globals.CustomXMLData)
            {
                if (xd.PartUri == null)//It has been added from another provider.
                {
                    if (!MaxIDRaised)
                    {
                        MaxIDRaised = true;
                        MaxID = Globals.CustomXMLData.MaxPartId;
                        IDGen = MaxID;
                    }
                    MaxID++;
                }
                string prefix = xd.PartUri != null? xd.PartUri: "/customXml/item" + MaxID.ToString(CultureInfo.InvariantCulture) + ".xml";
                // The XML bytes are written unchanged into a binary part that is linked from the
                // workbook. Its properties part is then written for the same URI.
                Stream s = DataStream.CreateBinPart(prefix, "application/xml");
                DataStream.CreateRelationshipFromUri(TOpenXmlNamespaces.WorkbookURI.ToString(), OpenXmlNamespaces.CustomXmlDataRelationshipType);
                s.Write(xd.XML, 0, xd.XML.Length);
                WriteCustomXMLProps(prefix, ref IDGen, xd);
            }
        }
        #endregion
    }
}
