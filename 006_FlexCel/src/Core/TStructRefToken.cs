using System;
using System.Text;
using System.IO;
#if (WPF)
using System.Windows;
using DrawingGlow = System.Windows.Media.Effects.DropShadowEffect;
using ContentAlignment = FlexCel.Core.FlxContentAlignment;
using ReadingOrder = FlexCel.Core.FlxReadingOrder;
#else
using System.Drawing;
using System.Windows.Forms;
using DrawingGlow = FlexCel.Render.FlxGlowEffect;
#endif

namespace FlexCel.Core
{
    #region TStructRefToken
    /// <summary>
    /// This class represents a structured table reference. They are new to Excel 2007.
    /// </summary>
    internal sealed partial class TStructRefToken : TBaseParsedToken
    {
        private readonly int FExternSheet;
        private string FTable;
        private TStructRefArgs FArgs;

        internal TStructRefToken(ExcelFile xls, int aExternSheet, string aTable, string args, string Fw, int ParsePos, bool ReadingXlsx)
            : base(FixedTokenSize)
        {
            FExternSheet = aExternSheet;
            FTable = aTable;
            if (ReadingXlsx)
            {
            }
            else
            {
                FArgs = GetParsedArgs(xls, aExternSheet, aTable, args, ParsePos, Fw);
            }
        }

        internal TStructRefToken(ExcelFile TableXls, int aExternSheet, string aTable, TStructRefArgs aArgs)
            : base(FixedTokenSize)
        {
            FExternSheet = aExternSheet;
            FTable = aTable;

            FArgs = aArgs;
            if (TableXls != null)
            {
                int TableSheet = TableXls.GetTableSheet(Table);
                TTableDefinition tableDef = TableXls.GetTable(Table, false);
                if (tableDef != null)
                {
                    FArgs.FirstColId = tableDef.ColumnFromName(FArgs.FirstColStr, TableXls, TableSheet).Id;
                    FArgs.LastColId = tableDef.ColumnFromName(FArgs.LastColStr, TableXls, TableSheet).Id;
                }
            }
        }

        public TStructRefArgs GetParsedArgs(ExcelFile xls, int externSheet, string table, string args, int ParsePos, string Fw)
        {
            /*
               StructRef (so7):

               Specifier and column specifier can be written in any order. 
               StructRef:
                   "[" table_specifier ("," col_specifier)? "]"
                   | "[" col_specifier "]"
                   | "[" col_specifier "," table_specifier "]"

               Table specifier can take up to 2 Types or Refs in any order: 
               table_specifier: 
                 area_spec 
                 | area_spec "," area_spec

               area_spec: 
                    "#Headers" | "#All" | "#Data" | "#Totals" | "#This_Row" 

               Column specifier can be a range, a column, or two columns: 

               col_specifier: 
                    column 
                    | "[" column "]" ":" "[" column "]" 
                    | "[" column "]" "," "[" column "]"
            */

            ExcelFile TableXls;
            TFlxFormulaErrorValue err = GetTableXls(xls, ExternSheet, out TableXls);

            int TableSheet = TableXls == null ? 0 : TableXls.GetTableSheet(Table);

            TTableDefinition tabDef = TableXls == null ? null : TableXls.GetTable(Table, false);

            if (tabDef == null && TableXls == xls)
                FlxMessages.ThrowException(FlxErr.ErrDefinedNameBadReference, table, ParsePos, Fw);

            return ParseArgs(args, TableXls, TableSheet, tabDef);
        }

        internal override Ptg GetId => Ptg.StructRef;
        internal override Ptg GetIdEx => Ptg.StructRef;
        internal override Ptg GetBaseId => Ptg.StructRef;

        internal override int ExternSheet => FExternSheet;

        public string Table
        {
            get { return FTable; }
            set { FTable = value; }
        }

        public TStructRefArgs Args => FArgs;


        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            return EvaluateRefOrValue(false, wi, f, CalcState, CalcStack);
        }

        internal override object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
        {
            return EvaluateRefOrValue(true, wi, null, CalcState, CalcStack);
        }

        private object EvaluateRefOrValue(bool EvalToRef, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            ExcelFile TableXls;
            TFlxFormulaErrorValue err = GetTableXls(wi.Xls, ExternSheet, out TableXls);
            if (err != TFlxFormulaErrorValue.ErrNA)
                return err;

            if (TableXls == null) return TFlxFormulaErrorValue.ErrRef;

            TTableDefinition tableDef = TableXls.GetTable(Table, false);

            int TableSheet = TableXls.GetTableSheet(Table);

            if (tableDef == null) return TFlxFormulaErrorValue.ErrRef;

            TStructRefSection Section = FArgs.Section;
            if (Section == TStructRefSection.None) Section = TStructRefSection.Data;

            int row1 = 0;
            int row2 = 0;

            if ((Section & TStructRefSection.All) != 0)
            {
                row1 = tableDef.Range.Top;
                row2 = tableDef.Range.Bottom;
            }
            else if ((Section & TStructRefSection.Data) != 0)
            {
                row1 = tableDef.Range.Top;
                if (tableDef.HasHeaderRow && (Section & TStructRefSection.Headers) == 0) row1++;
                row2 = tableDef.Range.Bottom;
                if (tableDef.HasTotalsRow && (Section & TStructRefSection.Totals) == 0) row2--;
            }
            else if ((Section & TStructRefSection.Headers) != 0)
            {
                if (!tableDef.HasHeaderRow) return TFlxFormulaErrorValue.ErrRef;
                row1 = tableDef.Range.Top;
                row2 = row1;
            }
            else if ((Section & TStructRefSection.Totals) != 0)
            {
                if (!tableDef.HasTotalsRow) return TFlxFormulaErrorValue.ErrRef;
                row1 = tableDef.Range.Bottom;
                row2 = row1;
            }
            else if ((Section & TStructRefSection.This_Row) != 0) //tuple
            {
                int StartRow = tableDef.Range.Top + (tableDef.HasHeaderRow ? 1 : 0);
                int EndRow = tableDef.Range.Bottom - (tableDef.HasTotalsRow ? 1 : 0);
                int ParseRow = wi.Row + 1; //From the spec: In a formula, a missing row specification means "current row".

                if (ParseRow < StartRow || ParseRow > EndRow) return TFlxFormulaErrorValue.ErrRef; //Even if the @ is over a header/totals row, if since the header/total row is hidden, Excel will still throw a REF.
                row1 = ParseRow;
                row2 = ParseRow;
            }

            if (row1 < 0 || row2 < 0) return TFlxFormulaErrorValue.ErrRef;

            if (FArgs.FirstColId < 0)
            {
                if (FArgs.FirstColStr != null)
                {
                    FArgs.FirstColId = tableDef.ColumnFromName(FArgs.FirstColStr, TableXls, TableSheet).Id;
                }
                else
                {
                    FArgs.FirstColId = tableDef.ColumnFromPos(0).Id;
                }
            }

            if (FArgs.LastColId < 0)
            {
                if (FArgs.LastColStr != null) FArgs.LastColId = tableDef.ColumnFromName(FArgs.LastColStr, TableXls, TableSheet).Id;
                else if (FArgs.FirstColStr != null) FArgs.LastColId = FArgs.FirstColId;
                else FArgs.LastColId = tableDef.ColumnFromPos(tableDef.ColumnCount - 1).Id;
            }

            int col1 = tableDef.ColumnInGridFromId(FArgs.FirstColId);
            int col2 = tableDef.ColumnInGridFromId(FArgs.LastColId);
            
            if (col1 < 0 || col2 < 0) return TFlxFormulaErrorValue.ErrRef;

            if (EvalToRef)
            {
                return new TAddress[2] { new TAddress(TableXls, TableSheet, row1, col1), new TAddress(TableXls, TableSheet, row2, col2) };
            }

            TWorkbookInfo wi2 = wi.ShallowClone();
            wi2.SetXls(TableXls);

            return f.Agg(wi2, "", TableSheet, TableSheet, row1, col1, row2, col2, CalcState, CalcStack);
        }

        public void EnsureArgsAfterReadingXlsx(ExcelFile Xls, TPendingStructRef pref)
        {
            if (string.IsNullOrEmpty(Table))
            {
                Table = Xls.GetTableName(pref.Sheet, pref.Row + 1, pref.Col + 1);
            }

            ExcelFile TableXls;
            TFlxFormulaErrorValue err = GetTableXls(Xls, ExternSheet, out TableXls);
            TTableDefinition tabDef = TableXls == null ? null : TableXls.GetTable(Table, false); 


            FArgs = ParseArgs(pref.Args, null, 0, tabDef);
        }

        private static TFlxFormulaErrorValue GetTableXls(ExcelFile Xls, int ExternSheet, out ExcelFile TableXls)
        {
            TableXls = Xls; //If we don't pass the sheet, the table will be found on the same file.
            if (ExternSheet >= 0)
            {
                string book;
                int firstSheet; int lastSheet;
                TFlxFormulaErrorValue err = ParseExternSheet(Xls, ExternSheet, out book, out firstSheet, out lastSheet);
                if (err != TFlxFormulaErrorValue.ErrNA)
                {
                    TableXls = null;
                    return err;
                }

                if (book != null) TableXls = Xls.GetSupportingFile(book);
            }
            return TFlxFormulaErrorValue.ErrNA;
        }

        //"Gra]]y" -> "Gra]y"
        private string Unescape(string v)
        {
            int i = v.IndexOf(']');
            if (i < 0) return v;

            int start = 0;
            string r = "";
            while (i >= 0)
            {                
                r += v.Substring(start, i - start);

                start = i + 1;
                i = v.IndexOf(']', start + 1);
            }
            if (start < v.Length) r += v.Substring(start);

            return r;
        }

        private void ReadTags(string args, ExcelFile TableXls, int TableSheet, ref int parsepos, TTableDefinition tabDef, ref TStructRefArgs result)
        {
            bool HasFirstColumn = false;
            int prev = TaggedUnusedArgs;

            while (parsepos < args.Length)
            {                
                int oldprev = prev;

                int start = parsepos;
                string cname = GetOneId(tabDef, args, ref parsepos, out prev, ref result.SpacedComma); //parse first column or simple words.

                switch (prev)
                {
                    case TaggedUnusedArgs:
                        if (oldprev != 0)
                            FlxMessages.ThrowException(FlxErr.ErrBadFormulaSyntax, ',', FullParsePos(start), GetTextWithArgs(args));
                        break;
                    case TaggedColLastArg: // [C1]:[C2]
                        if (!HasFirstColumn && oldprev == 0)
                            FlxMessages.ThrowException(FlxErr.ErrBadFormulaSyntax, ',', FullParsePos(start), GetTextWithArgs(args));
                        HasFirstColumn = true;
                        break;
                    case TaggedColArg: // [C1],[C2]
                        if (oldprev == 0)
                            FlxMessages.ThrowException(FlxErr.ErrBadFormulaSyntax, ',', FullParsePos(start), GetTextWithArgs(args));
                        AnalyzeRef(args, TableXls, TableSheet, tabDef, ref result, HasFirstColumn == false, HasFirstColumn, cname);
                        break;
                }

                SkipWhitespace(args, ref parsepos);                
            }
        }

        private void AnalyzeRef(string args, ExcelFile TableXls, int TableSheet, TTableDefinition tabDef, ref TStructRefArgs result, bool FirstCol, bool LastCol, string cname)
        {
            switch (cname.ToLower())
            {
                case "#headers":
                    result.Section |= TStructRefSection.Headers;
                    return;
                case "#all":
                    result.Section |= TStructRefSection.All;
                    return;
                case "#data":
                    result.Section |= TStructRefSection.Data;
                    return;
                case "#totals":
                    result.Section |= TStructRefSection.Totals;
                    return;
                case "#this_row":
                    result.Section |= TStructRefSection.This_Row;
                        return;
            }
            ReadSimpleColumn(args, TableXls, TableSheet, cname, tabDef, out int Col1);
            if (FirstCol)
            {
                result.FirstColId = Col1;
                result.FirstColStr = cname;
            }

            result.LastColId = Col1;
            if (LastCol)
            {
                result.LastColStr = cname;
            }
        }

        private string ReadBetweenBrackets(TTableDefinition TableDef, string args, ref int parsepos)
        {
            parsepos++; //skip [
            string Col = "";
            int start = parsepos;
            while (parsepos < args.Length)
            {
                switch (args[parsepos])
                {
                    case '\'':
                        int len = parsepos - start;
                        if (len > 0)
                            Col += args.Substring(start, len);
                        Col += args[parsepos + 1].ToString();
                        parsepos += 2;
                        start = parsepos;
                        break;
                    case ']':
                        int tlen = parsepos - start;
                        parsepos++;
                        return Col + args.Substring(start, tlen);
                    default:
                        parsepos++;
                        break;
                }
            }

            FlxMessages.ThrowException(FlxErr.ErrBadFormulaSyntax, GetTextWithArgs(args));
            return "";
        }

        /// <summary>
        /// Returns the parse pos in the context of the full token list string. Field parsePos is relative to the string inside the [] of a StructRef token.
        /// </summary>
        private int FullParsePos(int parsepos)
        {
            return FTable.Length + 1 + parsepos; 
        }

        private void ReadSimpleColumn(string args, ExcelFile TableXls, int TableSheet, string v, TTableDefinition tabDef, out int Col1)
        {
            if (tabDef == null)
                Col1 = -1;
            else
            {
                var col1 = tabDef.ColumnFromName(v, TableXls, TableSheet);
                if (col1.Id >= 0)
                    Col1 = col1.Id;
                else
                {
                    Col1 = -1;
                    FlxMessages.ThrowException(FlxErr.ErrBadFormulaSyntax, v, GetTextWithArgs(args));
                }
            }
        }

        internal string GetText(bool WritingXlsx, TTableDefinition TableDef, ExcelFile TableXls, int TableSheet)
        {
            TFlxFormulaErrorValue err;
            string args = ArgsText(WritingXlsx, TableDef, TableXls, TableSheet, out err);

            if (err != TFlxFormulaErrorValue.ErrNA) return TFormulaMessages.ErrString((err));

            return GetTextWithArgs(args);
        }

        private string GetTextWithArgs(string args)
        {
            if (args == null || args.Trim().Length == 0) return FTable + '@';
            return FTable + TFormulaMessages.TokenChar(TFormulaToken.StructBracket) + args + TFormulaMessages.TokenChar(TFormulaToken.StructBracketClose);
        }

        internal string GetText(bool WritingXlsx, ExcelFile xls)
        {
            ExcelFile TableXls;
            TFlxFormulaErrorValue err = GetTableXls(xls, FExternSheet, out TableXls);

            TTableDefinition tabDef = TableXls == null ? null : TableXls.GetTable(Table, false);
            int sheet = 0;
            if (TableXls != null)
            {
                sheet = TableXls.GetTableSheet(Table);
            }
            return GetText(WritingXlsx, tabDef, TableXls, sheet);
        }

        internal string ArgsText(bool WritingXlsx, TTableDefinition TableDef, ExcelFile TableXls, int TableSheet, out TFlxFormulaErrorValue Err)
        {
            Err = TFlxFormulaErrorValue.ErrNA;
            StringBuilder Args = new StringBuilder();

            int lastAppend = FlxEscape.Append;
            bool FirstArg = true;

            //WritingXlsx really just means Excel 2010.. It causes @Name to be encoded as @[Name] 
#pragma warning disable CS0162 // Unreachable code detected
            if ((FArgs.Section & TStructRefSection.Headers) == TStructRefSection.Headers) AppendArg(WritingXlsx, Args, "#Headers", true, ref lastAppend, ref FirstArg, false);
            if ((FArgs.Section & TStructRefSection.All) == TStructRefSection.All) AppendArg(WritingXlsx, Args, "#All", true, ref lastAppend, ref FirstArg, false);
            if ((FArgs.Section & TStructRefSection.Data) == TStructRefSection.Data) AppendArg(WritingXlsx, Args, "#Data", true, ref lastAppend, ref FirstArg, false);
            if ((FArgs.Section & TStructRefSection.Totals) == TStructRefSection.Totals) AppendArg(WritingXlsx, Args, "#Totals", true, ref lastAppend, ref FirstArg, false);
            if ((FArgs.Section & TStructRefSection.This_Row) == TStructRefSection.This_Row) if (WritingXlsx) AppendArg(WritingXlsx, Args, "@", true, ref lastAppend, ref FirstArg, false); else AppendArg(WritingXlsx, Args, "@", false, ref lastAppend, ref FirstArg, true);


            if (!string.IsNullOrEmpty(FArgs.FirstColStr))
            {
                if (TableDef == null || FArgs.FirstColId < 0) //If tableDef is null we can't recover the id to str, we will just keep the str. this should only happen when editing (and editing the table first...)
                {
                    if (!string.IsNullOrEmpty(FArgs.FirstColStr))
                    {
                        AppendArg(WritingXlsx, Args, FArgs.FirstColStr, true, ref lastAppend, ref FirstArg, false);
                        if (!string.IsNullOrEmpty(FArgs.LastColStr)) //[[Col1]:[Col2]]
                        {
                            AppendArg(WritingXlsx, Args, FArgs.LastColStr, true, ref lastAppend, ref FirstArg, false);
                        }
                    }
                }
                else
                {
                    string name1 = GetName(FArgs.FirstColId, TableDef, TableXls, TableSheet);
                    if (string.IsNullOrEmpty(name1))
                    {
                        Err = TFlxFormulaErrorValue.ErrName;
                        return TFormulaMessages.ErrString(TFlxFormulaErrorValue.ErrName);
                    }
                    AppendArg(WritingXlsx, Args, name1, true, ref lastAppend, ref FirstArg, false);
                    if (!string.IsNullOrEmpty(FArgs.LastColStr)) //[[Col1]:[Col2]]
                    {
                        string name2 = GetName(FArgs.LastColId, TableDef, TableXls, TableSheet);
                        if (string.IsNullOrEmpty(name2))
                        {
                            Err = TFlxFormulaErrorValue.ErrName;
                            return TFormulaMessages.ErrString(TFlxFormulaErrorValue.ErrName);
                        }

                        AppendArg(WritingXlsx, Args, name2, true, ref lastAppend, ref FirstArg, false);
                    }
                }
            }
#pragma warning restore CS0162 // Unreachable code detected

            if (FArgs.SpacedBrackets) return " " + Args.ToString() + " ";
            return Args.ToString();
        }

        private static string GetName(int ColId, TTableDefinition TableDef, ExcelFile TableXls, int TableSheet)
        {
            string Name = TableDef.ColumnFromId(ColId, TableXls, TableSheet).Name;
            return Name;
        }

        private string Escape(bool WritingXlsx, string v, bool NeedsEscape)
        {           
            if (!NeedsEscape) return v;

            StringBuilder escapedStr = null;
            int start = 0;

            for (int i = 0; i < v.Length; i++)
            {
                switch (v[i])
                {
                    case '\n':
                    case '\t':
                    case '\r':
                    case ']':
                    case '\'':
                        if (WritingXlsx && v[i] == '\'') continue;
                        if (escapedStr == null)
                        {
                            escapedStr = new StringBuilder();
                        }
                        escapedStr.Append(v.Substring(start, i - start));
                        escapedStr.Append('\'');
                        start = i;
                        break;
                }
            }

            if (escapedStr == null) return v;
            if (start < v.Length) escapedStr.Append(v.Substring(start));
            return escapedStr.ToString();
        }

        internal void WriteBiff8(Stream Data)
        {
            Data.WriteByte((byte)GetId);
        }

        internal override void RenameTableRef(string oldName, string newName)
        {
            if (string.Equals(Table, oldName, StringComparison.OrdinalIgnoreCase))
            {
                Table = newName;
            }
        }
    }
    #endregion //TStructRefToken
}
