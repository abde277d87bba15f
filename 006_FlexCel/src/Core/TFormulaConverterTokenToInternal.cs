/*
 * Turns a tokenized formula into the parsed-token list that an ExcelFile stores, one token at a
 * time. Convert reads each token in order and passes it to an Add helper chosen by its type, and
 * that helper appends to a shared TParsedTokenListBuilder. Cell and range addresses move from
 * 1-based to 0-based coordinates, and sheet-qualified ones get an extern-sheet index from the
 * workbook. Operators look back at the operands already in the builder, so operands must come
 * before their operator, and each operand's class is changed through SetRef, PrevRef and SetRefOp
 * before the operator token is added.
 */
using System;
using System.Data;
using System.Data.Common  ;
using System.Security.Cryptography;

namespace FlexCel.Core
{
#region TFormulaConverterTokenToInternal

	internal static partial class TFormulaConverterTokenToInternal
	{
		/// <summary>
		/// xls must not be null because its FunctionCache is read at once. Tokens of type
		/// Unsupported, and any type with no case here, are dropped without adding anything to the
		/// result.
		/// </summary>
		public static TParsedTokenList Convert(ExcelFile xls, TTokenList tokens)
		{
			TFunctionCache FunctionCache = xls.FunctionCache;
			TParsedTokenListBuilder Tk = new TParsedTokenListBuilder();

			foreach (TToken token in tokens)
			{
				switch (token.TokenType)
				{
					case TTokenType.CellAddress:
						 AddCellAddress(xls, Tk, token as TTokenCellAddress);
						 break;
					case TTokenType.RelativeCellAddress:
						 AddRelativeCellAddress(xls, Tk, token as TTokenRelativeCellAddress);
						 break;
					case TTokenType.CellRange:
						 AddCellRange(xls, Tk, token as TTokenCellRange);
						 break;
					case TTokenType.RelativeCellRange:
						 AddRelativeCellRange(xls, Tk, token as TTokenRelativeCellRange);
						 break;
					case TTokenType.FunctionToken:
						 AddFunction(xls, Tk, token as TTokenFunction);
						 break;
					case TTokenType.OperatorToken:
						 AddOperator(Tk, FunctionCache, token as TTokenOperator);
						 break;
					case TTokenType.RangeOp:
						 AddRangeOp(Tk, token as TTokenRangeOp);
						 break;
					case TTokenType.Whitespace:
						 AddWhitespace(Tk, token as TTokenWhitespace);
						 break;
					case TTokenType.Parenthesis:
						 AddParenthesis(Tk, token as TTokenParenthesis);
						 break;
					case TTokenType.Name:
						 AddName(xls, Tk, token as TTokenName);
						 break;
					case TTokenType.Data:
						 AddData(xls, Tk, token as TTokenData);
						 break;
					case TTokenType.DataArray:
						 AddDataArray(Tk, token as TTokenDataArray);
						 break;
					case TTokenType.MissingArgument:
						 // The missing-argument case also checks the runtime type, so a token that
						 // reports MissingArgument but is some other class adds nothing.
						 if (token is TTokenMissingArgument) Tk.Add(TMissingArgDataToken.Instance);
						 break;
					case TTokenType.ReferenceError:
						 AddReferenceError(Tk, token as TTokenReferenceError);
						 break;
					case TTokenType.StructuredReference: 
						 AddStructReference(xls, Tk, token as TTokenStructuredReference);
						 break;
					case TTokenType.LambdaCallName: 
						 AddLambdaCallName(xls, Tk, token as TTokenLambdaCallName);
						 break;
					case TTokenType.LambdaParameterReference: 
						 AddLambdaParameterReference(Tk, token as TTokenLambdaParameterReference);
						 break;
					case TTokenType.LambdaParameterDefinition:  
						 AddLambdaParameterDefinition(Tk, token as TTokenLambdaParameterDefinition);
						 break;
					case TTokenType.Unsupported:
						 break;
				}
			}
			return Tk.ToParsedTokenList();
		}

		/// <summary>
		/// A name counts if it exists either as a sheet-local name on the active sheet or as a
		/// workbook-wide name, which is looked up with sheet -1. A null workbook returns false
		/// instead of throwing.
		/// </summary>
		private static bool IsName(ExcelFile Xls, string functionName)
		{
			if (Xls == null) return false;

			return Xls.FindNamedRange(functionName, Xls.ActiveSheet) >= 0 || Xls.FindNamedRange(functionName, -1) >= 0; //Any kind of name.

		}

		/// <summary>
		/// Takes a snapshot of the builder and starts at its last token. Each FlushEx passes
		/// backwards over one whole operand, so after ArgumentCount steps the saved position lies
		/// just before the arguments, where the call's name token precedes them.
		/// </summary>
		private static int FindNamePosForUDF(TParsedTokenListBuilder Tk, int ArgumentCount)
		{
			TParsedTokenList Rp = Tk.ToParsedTokenList();

			Rp.ResetPositionToLast();
			for (int i = 0; i < ArgumentCount; i++)
			{
				Rp.FlushEx(); //Last token is the name itself.
			}
			return Rp.SavePosition();
		}
		
		#region Private Token Functions
		private static void AddCellAddress(ExcelFile xls, TParsedTokenListBuilder Tk, TTokenCellAddress token)
		{
			if (token == null) return;

			// Parsed tokens use 0-based coordinates, so a token address of row 1 and column 1 (A1)
			// is stored as 0, 0.
			if (string.IsNullOrEmpty(token.Address.Sheet))
			{
				Tk.Add(new TRefToken(Ptg.Ref, token.Address.Row - 1, token.Address.Col - 1, token.Address.RowAbsolute, token.Address.ColAbsolute));
			}
            else
            {
				// A single cell on another sheet is passed as a sheet range whose first and last
				// sheets are the same.
				Tk.Add(new TRef3dToken(Ptg.Ref3d, GetExternSheet(xls, token.ExternalBookName, token.Address.Sheet, token.Address.Sheet), token.Address.Row - 1, token.Address.Col - 1, token.Address.RowAbsolute, token.Address.ColAbsolute));
			}
		}

		private static void AddRelativeCellAddress(ExcelFile xls, TParsedTokenListBuilder Tk, TTokenRelativeCellAddress token)
		{
			if (token == null) return;


			if (string.IsNullOrEmpty(token.Sheet))
			{
				// Relative tokens already carry offsets, so they are passed unchanged without the
				// minus-one shift used for absolute addresses.
				Tk.Add(new TRefNToken(Ptg.RefN, token.RowOffset, token.ColOffset, token.RelativeRow, token.RelativeCol, token.RefType));
			}
			else
			{
				Tk.Add(new TRef3dNToken(Ptg.RefN3d, GetExternSheet(xls, token.ExternalBookName, token.Sheet, token.Sheet), token.RowOffset, token.ColOffset, token.RelativeRow, token.RelativeCol, token.RefType));
			}
		}

		private static void AddCellRange(ExcelFile xls, TParsedTokenListBuilder Tk, TTokenCellRange token)
		{
			if (token == null) return;

			// Only Sheet1 decides whether the range is 3D; a 3D range spans Sheet1 through Sheet2.
			if (string.IsNullOrEmpty(token.Sheet1))
			{
				Tk.Add(new TAreaToken(Ptg.Area, token.Row1 - 1, token.Col1 - 1, token.Row1Absolute, token.Col1Absolute, token.Row2 - 1, token.Col2 - 1,  token.Row2Absolute, token.Col2Absolute));
			}
			else
			{
				Tk.Add(new TArea3dToken(Ptg.Area3d, GetExternSheet(xls, token.ExternalBookName, token.Sheet1, token.Sheet2), token.Row1 - 1, token.Col1 - 1, token.Row1Absolute, token.Col1Absolute, token.Row2 - 1, token.Col2 - 1, token.Row2Absolute, token.Col2Absolute));
			}
		}

		private static void AddRelativeCellRange(ExcelFile xls, TParsedTokenListBuilder Tk, TTokenRelativeCellRange token)
		{
			if (token == null) return;

			if (string.IsNullOrEmpty(token.Sheet1))
			{
				Tk.Add(new TAreaNToken(Ptg.AreaN, token.RowOffset1, token.ColOffset1, token.RelativeRow1, token.RelativeCol1, token.RowOffset2, token.ColOffset2, token.RelativeRow2, token.RelativeCol2, token.RefType));
			}
			else
			{
				Tk.Add(new TArea3dNToken(Ptg.AreaN3d, GetExternSheet(xls, token.ExternalBookName, token.Sheet1, token.Sheet2), token.RowOffset1, token.ColOffset1, token.RelativeRow1, token.RelativeCol1, token.RowOffset2, token.ColOffset2, token.RelativeRow2, token.RelativeCol2, token.RefType));
			}
		}

		private static int GetExternSheet(ExcelFile xls, string BookName, string Sheet1, string Sheet2) {return xls.GetExternSheet(BookName, Sheet1, Sheet2);}

		private static void AddReferenceError(TParsedTokenListBuilder Tk, TTokenReferenceError token)
		{
			if (token == null) return;

			// In every branch the coordinates are set to one past the largest allowed row and
			// column, which is outside the sheet. Only the relative flags from the token are kept.
			if (token.Is3D)
			{
				if (token.IsArea)
				{ 
					Tk.Add(new TAreaToken(Ptg.Area, FlxConvert.ToInt32(FlxConsts.MaxRef) + 1, FlxConvert.ToInt32(FlxConsts.MaxRefCol) + 1, token.RelativeRow1, token.RelativeCol1, FlxConvert.ToInt32(FlxConsts.MaxRef) + 1, FlxConvert.ToInt32(FlxConsts.MaxRefCol) + 1, token.RelativeRow2, token.RelativeCol2));
                }
				else
				{
					Tk.Add(new TRefToken(Ptg.Ref, FlxConvert.ToInt32(FlxConsts.MaxRef) + 1, FlxConvert.ToInt32(FlxConsts.MaxRefCol) + 1, token.RelativeRow1, token.RelativeCol1));
                }
			}
			else
			{
				if (token.IsArea)
				{                   
					Tk.Add(new TAreaToken(Ptg.Area, FlxConvert.ToInt32(FlxConsts.MaxRef) + 1, FlxConvert.ToInt32(FlxConsts.MaxRefCol) + 1, token.RelativeRow1, token.RelativeCol1, FlxConvert.ToInt32(FlxConsts.MaxRef) + 1, FlxConvert.ToInt32(FlxConsts.MaxRefCol) + 1, token.RelativeRow2, token.RelativeCol2));
                }
				else
				{
					Tk.Add(new TRefToken(Ptg.Ref, FlxConvert.ToInt32(FlxConsts.MaxRef) + 1, FlxConvert.ToInt32(FlxConsts.MaxRefCol) + 1, token.RelativeRow1, token.RelativeCol1));
				}
			}
		}

		/// <summary>
		/// A table in the same workbook keeps xls and an extern sheet of -1. For a table in another
		/// workbook, the supporting file is looked up and the table's sheet name is read from it,
		/// and the extern-sheet entry is built from that sheet name.
		/// </summary>
		private static void AddStructReference(ExcelFile xls, TParsedTokenListBuilder tk, TTokenStructuredReference token)
		{
			TStructRefArgs s = default(TStructRefArgs);
			s.FirstColStr = token.FirstColumn;
			s.LastColStr = token.LastColumn;
			s.Section = token.Sections;
			s.SpacedComma = token.SpaceAfterComma;
			s.SpacedBrackets = token.SpaceAfterBrackets;

			var x = xls;
			int externSheet = -1;

			if (!string.IsNullOrEmpty(token.WorkbookName))
			{
				x = xls.GetSupportingFile(token.WorkbookName);
				string tableSheetName = "";
				// If the supporting file is missing, tableSheetName stays empty, GetExternSheet
				// still gets called with empty sheet names, and the token is built with a null
				// workbook.
				if (x != null)  //Will be null only on invalid files,
				{
					int tableSheetIndex = x.GetTableSheet(token.TableName);
					tableSheetName = x.GetSheetName(tableSheetIndex);
				}
				externSheet = xls.GetExternSheet(token.WorkbookName, tableSheetName, tableSheetName);
			}

			tk.Add(new TStructRefToken(x, externSheet, token.TableName, s));
		}
		
		private static void AddLambdaCallName(ExcelFile xls, TParsedTokenListBuilder Tk, TTokenLambdaCallName token)
		{
			if (token == null) return;


			// The function data comes from a fixed entry in the function table, and its ptg is
			// adjusted to the class that matches its return type. A call with no arguments throws
			// ErrStaticLambdaFunction. The argument count is stored as a byte.
			TCellFunctionData d = TXlsFunction.GetData(368);
			Ptg realPtg = TFormulaConvertTextToInternal.GetRealPtg(d.Ptg, d.ReturnType);

			if (token.ArgumentCount < 1) FlxMessages.ThrowException(FlxErr.ErrStaticLambdaFunction, d.Name);

			TBaseParsedToken aptg = TParsedTokenListBuilder.GetParsedFormula(realPtg, d, (byte)token.ArgumentCount, xls.FunctionCache);
			Tk.Add(aptg);
		}

		private static void AddDataArray(TParsedTokenListBuilder Tk, TTokenDataArray token)
		{
			if (token == null || token.Data == null) return;

			// Array.Clone makes a shallow copy, so the parsed token does not share its array
			// object with the source token.
			Tk.Add(new TArrayDataToken(Ptg.ArrayData, (Object[,])token.Data.Clone()));
		}

		private static void AddData(ExcelFile xls, TParsedTokenListBuilder Tk, TTokenData token)
		{
            if (token == null) return;

            // Values are first normalized by the workbook's date system. Whole numbers from 0 to
            // 65535 use the compact integer token, while everything else uses a double: 42 becomes
            // TIntDataToken, and 42.5, -1 or 70000 become TNumDataToken.
            Object d = TExcelTypes.ConvertToAllowedObject(token.Data, xls.OptionsDates1904);
			if (d is double)
			{
				double dd = (double)d;

                if (dd >= 0 && dd <= ushort.MaxValue && (ushort)dd == dd)
				{
					Tk.Add(new TIntDataToken((ushort)dd));
				}
				else
				{
					Tk.Add(new TNumDataToken(dd));
				}
			}
			else if (d is TFlxFormulaErrorValue)
			{
				Tk.Add(new TErrDataToken((TFlxFormulaErrorValue)d));
			}
			else if (d is bool)
			{
				Tk.Add(new TBoolDataToken((bool)d));
			}
			else
			{
				// A converted value that is not a number, an error, a bool or a string adds no
				// token at all.
				string s = d as string;
				if (s != null)
				{
					Tk.Add(new TStrDataToken(s, xls.CurrentCulture, (token.HasEquals)));
				}
			}
		}

		private static void AddParenthesis(TParsedTokenListBuilder Tk, TTokenParenthesis token)
		{
			if (token == null) return;
			Tk.Add(TParenToken.Instance);
		}

		private static void AddName(ExcelFile xls, TParsedTokenListBuilder Tk, TTokenName token)
		{
			if (token == null) return;

			if (string.IsNullOrEmpty(token.WorkbookName))
			{
				// When a sheet is given, the name is searched within that sheet's scope; otherwise
				// it is searched with -1, the workbook-wide scope. The stored index is one more
				// than the found position, so a name found at 0 is written as 1.
				int sheet = string.IsNullOrEmpty(token.Sheet) ? -1 : xls.GetSheetIndex(token.Sheet);
				int name = xls.FindNamedRange(token.Name, sheet);
				if (name < FlxConsts.UndefinedFunction) FlxMessages.ThrowException(FlxErr.ErrBadNameIndex, token.Name);
				Tk.Add(new TNameToken(TFormulaConvertTextToInternal.GetRealPtg(Ptg.Name, TFmReturnType.Ref), name + 1));
			}
			else
			{
				int externSheet;
				bool isSupBook;
				// An external reference resolves its sheet index first. The name is then searched
				// within the supporting workbook's own names when isSupBook is true, or obtained
				// through EnsureExternName otherwise. Either failure throws with the book and name
				// joined in the message.
				int sheetIndex = xls.GetExternSheet(token.WorkbookName, token.WorkbookIsUrl, token.WorkbookIsIndex, token.WorkbookIsMultipleSheet, token.Sheet1, token.Sheet2, out isSupBook, out externSheet);

				if (sheetIndex < FlxConsts.UndefinedFunction)
				{
					FlxMessages.ThrowException(FlxErr.ErrBadNameFormula, token.WorkbookName + TFormulaMessages.TokenString(TFormulaToken.tName) + token.Name);
				}

				int name = FlxConsts.UndefinedFunction;
				if (isSupBook)
				{
					name = xls.FindNamedRange(token.Name, externSheet + 1);
				}
				else
				{
					name = xls.EnsureExternName(sheetIndex, token.Name);
				}
				if (name < FlxConsts.UndefinedFunction) FlxMessages.ThrowException(FlxErr.ErrBadNameFormula, token.WorkbookName + TFormulaMessages.TokenString(TFormulaToken.tName) + token.Name);
				Tk.Add(new TNameXToken(TFormulaConvertTextToInternal.GetRealPtg(Ptg.NameX, TFmReturnType.Ref), sheetIndex, name + 1));
			}
		}

		private static void AddWhitespace(TParsedTokenListBuilder Tk, TTokenWhitespace token)
		{
			if (token == null) return;

			// Any combination of position and character that has no case here still adds a space
			// token, with attribute None and the original count.
			FormulaAttr attr = FormulaAttr.None;

			switch (token.Position)
			{
				case TTokenWhitespacePosition.BeforeToken:
					switch (token.Character)
					{
						case TTokenWhitespaceCharacter.Space:
							attr = FormulaAttr.InsertSpace;
							break;
						case TTokenWhitespaceCharacter.NewLine:
							attr = FormulaAttr.InsertLinebreak;
							break;
					}
					break;
				case TTokenWhitespacePosition.BeforeOpenParenthesis:
					switch (token.Character)
					{
						case TTokenWhitespaceCharacter.Space:
							attr = FormulaAttr.InsertSpaceBeforeOpenParen;
							break;
						case TTokenWhitespaceCharacter.NewLine:
							attr = FormulaAttr.InsertLinebreakBeforeOpenParen;
							break;
					}
					break;
				case TTokenWhitespacePosition.BeforeClosingParenthesis:
					switch (token.Character)
					{
						case TTokenWhitespaceCharacter.Space:
							attr = FormulaAttr.InsertSpaceBeforeCloseParen;
							break;
						case TTokenWhitespaceCharacter.NewLine:
							attr = FormulaAttr.InsertLinebreakBeforeCloseParen;
							break;
					}
					break;
			}
			Tk.Add(new TAttrSpaceToken(attr, token.WhitespaceCount, token.RepeatedChar));
		}

		private static void AddRangeOp(TParsedTokenListBuilder Tk, TTokenRangeOp token)
		{
			if (token == null) return;

			// Range operators other than these three add nothing.
			switch (token.Operator)
			{
				case TRangeOp.Union:
					Tk.Add(TUnionToken.Instance);
					break;
				case TRangeOp.Intersection:
					Tk.Add(TISectToken.Instance);
					break;
				case TRangeOp.Range:
					Tk.Add(TRangeToken.Instance);
					break;
			}
		}

		private static void AddOperator(TParsedTokenListBuilder Tk, TFunctionCache FunctionCache, TTokenOperator token)
		{
			if (token == null) return;

			// Operands are resolved from the end: for A+B the first SetRef call handles B and
			// returns the position before it, and the second handles A. Unary plus has a count of
			// 0, so its operand keeps its class.
			int count = CalcOperatorCount(token);
			int start = Tk.Count - 1;

			for (int i = 0; i < count; i++)
			{                
				start = SetRef(Tk, FunctionCache, start, TFmReturnType.Value, true, false);
			}
			TBaseParsedToken aptg = TParsedTokenListBuilder.GetParsedOp(token.Operator);
			Tk.Add(aptg);
		}

		private static void SetRefOp(TParsedTokenListBuilder Tk, TFunctionCache FunctionCache, int p1, Ptg aptg, TFmReturnType RefMode)
		{
			byte nid;
			// When GetRefPtg returns true, the token keeps its id. Otherwise the token at p1 is
			// replaced by the result of SetId with the new id.
			if (TFormulaConvertTextToInternal.GetRefPtg(aptg, RefMode, out nid)) return;
			Tk[p1] = Tk[p1].SetId((Ptg)nid, FunctionCache);
		}

		/// <summary>
		/// Changes the class of the operand that ends at p to fit the requested mode, then returns
		/// the position just before that whole operand so the next operand search starts there.
		/// </summary>
		private static int SetRef(TParsedTokenListBuilder Tk, TFunctionCache FunctionCache, int p, TFmReturnType RefMode, bool IgnoreArray, bool ForcedArrayClass)
		{
			// The class change applies to the token that gives the operand its value, skipping
			// trailing spaces and parentheses.
			int PrevP = PrevRef (Tk, p);
			Ptg cPar =Tk[PrevP].GetIdEx;
			TFmReturnType CurrMode=TFormulaConvertTextToInternal.GetPtgMode(cPar);

			switch (RefMode)
			{
				case TFmReturnType.Ref:
				{
					if (ForcedArrayClass || CurrMode != TFmReturnType.Ref)
						SetRefOp(Tk, FunctionCache, PrevP, cPar, TFmReturnType.Value);

					break;
				}
				case TFmReturnType.Value:
				{
					// AddOperator calls this with IgnoreArray true and ForcedArrayClass false. In
					// that case only operands currently in Ref class are changed to Value, and
					// array or value operands are left alone.
					if (ForcedArrayClass) 
						SetRefOp(Tk, FunctionCache, PrevP, cPar, TFmReturnType.Array);
					else
						if (!IgnoreArray || CurrMode == TFmReturnType.Ref)
						SetRefOp(Tk, FunctionCache, PrevP, cPar, TFmReturnType.Value); 					
					break;
				}
				case TFmReturnType.Array :
					SetRefOp(Tk, FunctionCache, PrevP, cPar, TFmReturnType.Array); 
					break;
			}

			// Starting just after p, FlushEx moves back over the entire operand. Subtracting 1
			// from the saved position gives the last token of the operand before it, which is
			// where the next SetRef call begins.
			TParsedTokenList Rp = Tk.ToParsedTokenList();
			Rp.RestorePosition(p + 1);
			Rp.FlushEx(); //Skips the whole operand, with its arguments, spaces and parentheses.
			return Rp.SavePosition() - 1;

		}


		
		/// <summary>
		/// Returns the token that gives the operand ending at p its value, passing over spaces and
		/// parentheses. If there is none, parsing fails with an exception, and the -1 returned
		/// after the throw is never used.
		/// </summary>
		private static int PrevRef(TParsedTokenListBuilder Tk, int p)
		{
			// Scanning goes backwards from p toward 0, so the nearest token that counts in
			// calculation is chosen.
			for (int i = p; i >=0; i--)
			{
				if (!(Tk[i] is TIgnoreInCalcToken))
				{
					return i;
				}
			}
			FlxMessages.ThrowException(FlxErr.ErrFormulaParse, "");
			return -1;
		}
		#endregion

		/// <summary>
		/// The count tells AddOperator how many preceding operands to convert: 1 for negation and
		/// percent, 2 for binary operators, and 0 for unary plus and any other operator.
		/// </summary>
		private static int CalcOperatorCount(TTokenOperator token)
		{
			switch (token.Operator)
			{
				case TOperator.Neg:
				case TOperator.Percent:
					return 1;
				case TOperator.Add:
				case TOperator.Div:
				case TOperator.EQ:
				case TOperator.GE:
				case TOperator.GT:
				case TOperator.Concat:
				case TOperator.LE:
				case TOperator.Mul:
				case TOperator.NE:
				case TOperator.Power:
				case TOperator.Sub:
				case TOperator.LT:
					return 2;
				case TOperator.UPlus:
					return 0;
				default:
					return 0;

			}
		}
	}
	#endregion
}
