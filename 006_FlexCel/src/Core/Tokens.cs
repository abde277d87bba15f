using System;
using System.Collections.Generic;


namespace FlexCel.Core
{
	/// <summary>
	/// Base class for tokens. Use derived types for each specific token (TTokenFunction, TTokenOperator...).
	/// </summary>
	public abstract class TToken
	{
		/// <summary>
		/// Fixed at construction. Each derived class passes its own TTokenType, so TokenType can be
		/// used to pick the concrete type before casting.
		/// </summary>
		private readonly TTokenType FTokenType;

		/// <summary>
		/// Constructs a TToken.
		/// </summary>
		/// <param name="aTokenType">Kind of token to construct.</param>
		protected TToken(TTokenType aTokenType)
		{
			FTokenType = aTokenType;
		}


		/// <summary>
		/// Kind of Token stored in this object.
		/// </summary>
		public TTokenType TokenType
		{

			get { return FTokenType; }
		}

	}

	/// <summary>
	/// Keeps a collection of tokens that represent a formula. You can change the tokens directly on this list. Other functions (ToPascalFormula, ToCFormula, ToHtmlFormula...) can convert or calculate this formula.
	/// </summary>
	public class TTokenList: System.Collections.Generic.IEnumerable<TToken>
	{
		/// <summary>
		/// Tokens are kept in insertion order and are not checked, so null or out-of-order tokens
		/// are accepted as given.
		/// </summary>
		private readonly List<TToken> FList;
		private bool FIsArrayFormula;
		private TFormulaSpan FSpan;

		/// <summary>
		/// Constructs an empty TTokenList.
		/// </summary>
		public TTokenList()
		{
			FList = new List<TToken>();
		}
		/// <summary>
		/// Constructs an empty TTokenList, and allocates enough memory on the list to hold <paramref name="capacity"/> items.
		/// </summary>
		/// <param name="capacity">Minimum number of elements to hold in memory.</param>
		public TTokenList(int capacity)
		{
			// A negative capacity throws ArgumentOutOfRangeException from List.
			FList = new List<TToken>(capacity);
		}


		/// <summary>
		/// Number of tokens on this list.
		/// </summary>
		public int Count
		{

			get { return FList.Count; }
		}

		/// <summary>
		/// Adds a token at the end of the list.
		/// </summary>
		/// <param name="token">Token to add.</param>
		public void Add(TToken token)
		{
			FList.Add(token);
		}

		/// <summary>
		/// Removes all tokens from the list.
		/// </summary>
		public void Clear()
		{
			FList.Clear();
		}

		/// <summary>
		///Inserts a new token at the specified index.
		/// </summary>
		/// <param name="index">Index to insert the token.</param>
		/// <param name="token">Token to insert.</param>
		public void Insert(int index, TToken token)
		{
			// Index may equal Count, which appends. Anything outside 0..Count throws
			// ArgumentOutOfRangeException.
			FList.Insert(index, token);
		}

		/// <summary>
		/// Removes the token at the specified index.
		/// </summary>
		/// <param name="index">Index of the token to remove.</param>
		public void RemoveAt(int index)
		{
			// Index must be in 0..Count-1, otherwise ArgumentOutOfRangeException is thrown.
			FList.RemoveAt(index);
		}



		#region IEnumerable Members

		/// <summary>
		/// Returns an enumerator that iterates over this list.
		/// </summary>
		/// <returns></returns>
		public System.Collections.Generic.IEnumerator<TToken> GetEnumerator()
		{
			// Adding, removing or replacing tokens while enumerating makes the next MoveNext throw
			// InvalidOperationException.
			return FList.GetEnumerator();
		}

		/// <summary>
		/// Returns the same list enumerator, so generic and non-generic enumeration see the same
		/// tokens in the same order.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return FList.GetEnumerator();
		}

		#endregion
		/// <summary>
		///  Gets or sets the token at the specified index.
		/// </summary>
		public TToken this[int index]
		{
			get
			{
				// Index must be in 0..Count-1, for both get and set.
				return FList[index];
			}
			set
			{
				FList[index] = value;
			}
		}

		/// <summary>
		/// Gets or sets if this formula is an array formula (formulas that must be resolved for multiple ranges at the same time).
		/// </summary>
		public bool IsArrayFormula
		{
			// A plain flag with no validation. It defaults to false.
			get { return FIsArrayFormula; }
			set { FIsArrayFormula = value; }
		}

		/// <summary>
		/// Gets which cells are evaluated for a shared formula. You must set this in order to pick the correct context (row and column) of a reference to itself.
		/// </summary>
		public TFormulaSpan Span
		{
			// Stored as given, with no validation, and left at its default until set.
			get { return FSpan; }
			set { FSpan = value; }
		}


	}

	/// <summary>
	/// Holds an absolute address (like =R1C1:R3C45). Aditionally it can hold a different externalbook name (like =[Book1]sheetName!RC1:RC[4]).
	/// In order to calculate the formula you need to set a sheet in which to evaluate it. You can do this too through this object.
	/// </summary>
	public class TTokenCellAddress: TToken
	{
		private string FExternalBookName;
		private TCellAddress FAddress;

		/// <summary>
		/// Constructs a TTokenCellAddress.
		/// </summary>
		/// <param name="aExternalBookName">Name for a filename of an external workbook (if this address points to an external workbook) or "" if pointing to the current book.</param>
		/// <param name="aAddress">Absolute address.</param>
		public TTokenCellAddress(string aExternalBookName, TCellAddress aAddress):base(TTokenType.CellAddress)
		{
			// The book name is stored as given, with no check. Only Address is validated.
			FExternalBookName = aExternalBookName;
			Address = aAddress;
		}


		/// <summary>
		/// Address represented in this token.
		/// </summary>
		public TCellAddress Address
		{
			get
			{
				return FAddress;
			}
			set
			{
				// Null is rejected both here and at construction, since the constructor assigns
				// through this property. No other check is made on the address.
				if (value == null) FlxMessages.ThrowException(FlxErr.ErrInternalTokenError, "Address");
				FAddress = value;
			}
		}

		/// <summary>
		/// Name of an external workbook (filename or '[filename]') or """ if the address points to the current workbook.
		/// </summary>
		public string ExternalBookName
		{
			get
			{
				return FExternalBookName;
			}
			set
			{
				FExternalBookName = value;
			}
		}

	}

	/// <summary>
	/// Holds an address relative to the cell in which a formula is set to (=RC[1]). It can hold an external referece too (like =[Book2]Sheet2!RC). This is generally used for conditional formatting. 
	/// You can't use these tokens for setting cell formulas since relative addresses are only allowed for named formulas.
	/// </summary>
	public class TTokenRelativeCellAddress: TToken
	{
		private string FExternalBookName;
		private string FSheet;
		private int FRowOffset;
		private int FColOffset;

		/// <summary>
		/// Constructs a TTokenRelativeCellAddress.
		/// </summary>
		/// <param name="aExternalBookName">Name for a filename of an external workbook (if this address points to an external workbook) or "" if pointing to the current book.</param>
		///  <param name="aSheet">If the external book points to more than one sheet, this contains the name of the Sheet to refer to. Otherwise it contains "".</param>
		/// <param name="aRowOffset">Offset from the current cell row.</param>
		/// <param name="aColOffset">Offset from the current cell column.</param>
		public TTokenRelativeCellAddress(string aExternalBookName, string aSheet, int aRowOffset, int aColOffset):base(TTokenType.RelativeCellAddress)
		{
			// None of these values is checked. Offsets may be negative: a RowOffset of -1 means
			// the row above the current cell.
			FExternalBookName = aExternalBookName;
			FSheet = aSheet;
			FRowOffset = aRowOffset;
			FColOffset = aColOffset;
		}


		/// <summary>
		/// Offset from the current cell row.
		/// </summary>
		public int RowOffset
		{
			get
			{
				return FRowOffset;
			}
			set
			{
				FRowOffset = value;
			}
		}

		/// <summary>
		/// Offset from the current cell column.
		/// </summary>
		public int ColOffset
		{
			get
			{
				return FColOffset;
			}
			set
			{
				FColOffset = value;
			}
		}

		/// <summary>
		/// Name of an external workbook (filename or '[filename]') or """ if the address points to the current workbook.
		/// </summary>
		public string ExternalBookName
		{
			get
			{
				return FExternalBookName;
			}
			set
			{
				FExternalBookName = value;
			}
		}

		/// <summary>
		/// If the external book points to more than one sheet, this contains the name of the Sheet to refer to. Otherwise it contains "".
		/// </summary>
		public string Sheet
		{
			get
			{
				return FSheet;
			}
			set
			{
				FSheet = value;
			}
		}

	}

	/// <summary>
	/// Holds an absolute range (like =R4C1:R6C10). Aditionally it can hold a different externalbook name (like =[Book1]sheetName!RC1:RC[4]).
	/// If Sheet1 is  <see langword="null"/>, this object will represent an area inside a sheet. Otherwise it will represent a 3D range.
	/// </summary>
	public class TTokenCellRange : TToken
	{
		private string FExternalBookName;
		private string FSheet1;
		private string FSheet2;
		private int FRow1;
		private int FCol1;
		private int FRow2;
		private int FCol2;
		private bool FRow1Abs;
		private bool FCol1Abs;
		private bool FRow2Abs;
		private bool FCol2Abs;


		/// <summary>
		/// Constructs a TTokenCellRange.
		/// </summary>
		/// <param name="aExternalBookName">Name for a filename of an external workbook (if this address points to an external workbook) or "" if pointing to the current book.</param>
		/// <param name="aSheet1">If the external workbook is a 3D range, this contains the name of the first sheet. Otherwise, it contains a ""</param>
		/// <param name="aSheet2">If the external workbook is a 3D range, this contains the name of the last sheet. Otherwise, it contains a ""</param>
		/// <param name="aRow1">Top Row in the range.</param>
		/// <param name="aCol1">Left column in the range.</param>
		/// <param name="aRow2">Bottom Row in the range.</param>
		/// <param name="aCol2">Right column in the range.</param>
		/// <param name="aRow1Abs">If <see langword="true"/>, the top row is an absolute reference. Otherwise it's relative.</param>
		/// <param name="aCol1Abs">If <see langword="true"/>, the left column a is an absolute reference. Otherwise it's relative.</param>
		/// <param name="aRow2Abs">If <see langword="true"/>, the bottom row is an absolute reference. Otherwise it's relative.</param>
		/// <param name="aCol2Abs">If <see langword="true"/>, the right column is an absolute reference. Otherwise it's relative.</param>
		public TTokenCellRange(string aExternalBookName, string aSheet1, string aSheet2, int aRow1, int aCol1, 
			int aRow2, int aCol2, bool aRow1Abs, bool aCol1Abs, bool aRow2Abs, bool aCol2Abs):base(TTokenType.CellRange)
		{
			// Nothing is validated. Row1 may be greater than Row2 and Col1 greater than Col2; the
			// values are stored as given. Each corner's absolute flag is independent of the other
			// three.
			FExternalBookName = aExternalBookName;
			FSheet1 = aSheet1;
			FSheet2 = aSheet2;
			FRow1 = aRow1;
			FCol1 = aCol1;
			FRow2 = aRow2;
			FCol2 = aCol2;
			FRow1Abs = aRow1Abs;
			FCol1Abs = aCol1Abs;
			FRow2Abs = aRow2Abs;
			FCol2Abs = aCol2Abs;
		}

		#region Properties
		/// <summary>
		/// Name of an external workbook (filename or '[filename]') or """ if the address points to the current workbook.
		/// </summary>
		public string ExternalBookName
		{
			get
			{
				return FExternalBookName;
			}
			set
			{
				FExternalBookName = value;
			}
		}

		/// <summary>
		/// If the external workbook is a 3D range, this contains the name of the first sheet. Otherwise, it contains a ""
		/// </summary>
		public string Sheet1
		{
			get
			{
				return FSheet1;
			}
			set
			{
				FSheet1 = value;
			}
		}

		/// <summary>
		/// If the external workbook is a 3D range, this contains the name of the last sheet. Otherwise, it contains a ""
		/// </summary>
		public string Sheet2
		{
			get
			{
				return FSheet2;
			}
			set
			{
				FSheet2 = value;
			}
		}

		/// <summary>
		/// Top Row in the range.
		/// </summary>
		public int Row1
		{
			get
			{
				return FRow1;
			}
			set
			{
				FRow1 = value;
			}
		}

		/// <summary>
		/// Left column in the range.
		/// </summary>
		public int Col1
		{
			get
			{
				return FCol1;
			}
			set
			{
				FCol1 = value;
			}
		}

		/// <summary>
		/// Bottom Row in the range.
		/// </summary>
		public int Row2
		{
			get
			{
				return FRow2;
			}
			set
			{
				FRow2 = value;
			}
		}

		/// <summary>
		/// Right column in the range.
		/// </summary>
		public int Col2
		{
			get
			{
				return FCol2;
			}
			set
			{
				FCol2 = value;
			}
		}

		/// <summary>
		/// If <see langword="true"/>, the top row is an absolute reference. Otherwise it's relative.
		/// </summary>
		public bool Row1Absolute
		{
			get
			{
				return FRow1Abs;
			}
			set
			{
				FRow1Abs = value;
			}
		}

		/// <summary>
		/// If <see langword="true"/>, the left column a is an absolute reference. Otherwise it's relative.
		/// </summary>
		public bool Col1Absolute
		{
			get
			{
				return FCol1Abs;
			}
			set
			{
				FCol1Abs = value;
			}
		}

		/// <summary>
		/// If <see langword="true"/>, the bottom row is an absolute reference. Otherwise it's relative.
		/// </summary>
		public bool Row2Absolute
		{
			get
			{
				return FRow2Abs;
			}
			set
			{
				FRow2Abs = value;
			}
		}

		/// <summary>
		/// If <see langword="true"/>, the right column is an absolute reference. Otherwise it's relative.
		/// </summary>
		public bool Col2Absolute
		{
			get
			{
				return FCol2Abs;
			}
			set
			{
				FCol2Abs = value;
			}
		}
		#endregion
 
	}


	/// <summary>
	/// Holds an range relative to the cell in which a formula is set to (=RC[1]:RC[5]). It can hold an external referece too (like =[Book2]Sheet2!RC2:RC4). This is generally used for conditional formatting. 
	/// You can't use these tokens for setting cell formulas since relative addresses are only allowed for named formulas.
	/// </summary>
	public class TTokenRelativeCellRange : TToken
	{
		private string FExternalBookName;
		private string FSheet1;
		private string FSheet2;
		private int FRowOffset1;
		private int FColOffset1;
		private int FRowOffset2;
		private int FColOffset2;

		/// <summary>
		/// Constructs a TTokenRelativeCellRange.
		/// </summary>
		/// <param name="aExternalBookName">Name for a filename of an external workbook (if this address points to an external workbook) or "" if pointing to the current book.</param>
		/// <param name="aSheet1">If the external workbook is a 3D range, this contains the name of the first sheet. Otherwise, it contains a ""</param>
		/// <param name="aSheet2">If the external workbook is a 3D range, this contains the name of the last sheet. Otherwise, it contains a ""</param>
		///<param name="aRowOffset1">Offset from the current cell row for the first range.</param>
		/// <param name="aColOffset1">Offset from the current cell column for the first range.</param>
		///<param name="aRowOffset2">Offset from the current cell row for the second range.</param>
		/// <param name="aColOffset2">Offset from the current cell column for the second range.</param>
		public TTokenRelativeCellRange(string aExternalBookName, string aSheet1, string aSheet2, int aRowOffset1, int aColOffset1,
			int aRowOffset2, int aColOffset2):base(TTokenType.RelativeCellRange)
		{
			// Nothing is validated. Offsets may be negative, and the two corners are stored in the
			// order given.
			FExternalBookName = aExternalBookName;
			FSheet1 = aSheet1;
			FSheet2 = aSheet2;
			FRowOffset1 = aRowOffset1;
			FColOffset1 = aColOffset1;
			FRowOffset2 = aRowOffset2;
			FColOffset2 = aColOffset2;
		}
		#region Properties
		/// <summary>
		/// Name of an external workbook (filename or '[filename]') or """ if the address points to the current workbook.
		/// </summary>
		public string ExternalBookName
		{
			get
			{
				return FExternalBookName;
			}
			set
			{
				FExternalBookName = value;
			}
		}

		/// <summary>
		/// If the external workbook is a 3D range, this contains the name of the first sheet. Otherwise, it contains a ""
		/// </summary>
		public string Sheet1
		{
			get
			{
				return FSheet1;
			}
			set
			{
				FSheet1 = value;
			}
		}

		/// <summary>
		/// If the external workbook is a 3D range, this contains the name of the last sheet. Otherwise, it contains a ""
		/// </summary>
		public string Sheet2
		{
			get
			{
				return FSheet2;
			}
			set
			{
				FSheet2 = value;
			}
		}

		/// <summary>
		///Offset from the current cell row for the first range.
		/// </summary>
		public int RowOffset1
		{
			get
			{
				return FRowOffset1;
			}
			set
			{
				FRowOffset1 = value;
			}
		}

		/// <summary>
		///Offset from the current cell column for the first range.
		/// </summary>
		public int ColOffset1
		{
			get
			{
				return FColOffset1;
			}
			set
			{
				FColOffset1 = value;
			}
		}

		/// <summary>
		/// Offset from the current cell row for the second range.
		/// </summary>
		public int RowOffset2
		{
			get
			{
				return FRowOffset2;
			}
			set
			{
				FRowOffset2 = value;
			}
		}

		/// <summary>
		/// Offset from the current cell column for the second range.
		/// </summary>
		public int ColOffset2
		{
			get
			{
				return FColOffset2;
			}
			set
			{
				FColOffset2 = value;
			}
		}
		#endregion

	}


	/// <summary>
	/// Holds a function, with the number of arguments that this function is using.
	/// </summary>
	public class TTokenFunction: TToken
	{
		private string FFunctionName;
		private int FArgumentCount;
		private bool FIsUserDefined;

		/// <summary>
		/// Constructs a TTokenFunction using the standard libraries.
		/// </summary>
		public TTokenFunction(string aFunctionName, int aArgumentCount) : this(aFunctionName, aArgumentCount, false)
		{
		}

		/// <summary>
		/// Constructs a TTokenFunction.
		/// </summary>
		public TTokenFunction(string aFunctionName, int aArgumentCount, bool aIsUserDefined):base(TTokenType.Function)
		{
			// The name is stored directly, bypassing the FunctionName check. A name that
			// TXlsFunction doesn't know can therefore be constructed, but assigning that same name
			// later through the property throws.
			FFunctionName = aFunctionName;
			// Goes through the setter, so the 0–255 range is enforced already at construction.
			ArgumentCount = aArgumentCount;
			FIsUserDefined = aIsUserDefined;
		}


		/// <summary>
		/// Name of the function this token holds. If the function name is not in the list, an Exception is thrown. An internal library can't have its own funtions. 
		/// Use SetFunction in the ExcelFile class instead in order to assign a calculation callback to a user function.
		/// </summary>
		public string FunctionName
		{
			get
			{
				return FFunctionName;
			}
			set
			{
				// The null check comes first, so GetData is never called with null.
				if (value == null) FlxMessages.ThrowException(FlxErr.ErrInternalTokenError, "FunctionName");
				// Any name TXlsFunction.GetData doesn't return data for is rejected, whatever
				// IsUserDefined says.
				if (TXlsFunction.GetData(value) == null) FlxMessages.ThrowException(FlxErr.ErrFormUnknownFunction, value, string.Empty);
				FFunctionName = value;
			}
		}

		/// <summary>
		/// Number of arguments passed to this function. The number of arguments indicate the number of items that were on the stack at the moment of calling the function.
		/// </summary>
		public int ArgumentCount
		{
			get
			{
				return FArgumentCount;
			}
			set
			{
				// Both bounds are inclusive. Zero is allowed, for a call with no arguments.
				if (value < 0 || value > 255)
					FlxMessages.ThrowException(FlxErr.ErrInvalidFunctionIndex, "ArgumentCount", value, 0, 255);
				FArgumentCount = value;
			}
		}

		/// <summary>
		/// Gets if the function is user defined (added with SetFunction) or is in the standard internal libraries (In that case it would be false).
		/// </summary>
		public bool IsUserDefined
		{
			get
			{
				return FIsUserDefined;
			}
			set
			{
				FIsUserDefined = value;
			}
		}

	}

	/// <summary>
	/// Holds an operator (Add, Divide, Minus...).
	/// </summary>
	public class TTokenOperator: TToken
	{
		private TOperator FOperator;


		/// <summary>
		/// Constructs a TTokenOperator.
		/// </summary>
		/// <param name="aOperator">Operator represented in this object.</param>
		public TTokenOperator(TOperator aOperator):base(TTokenType.Operator)
		{
			// Set through the property, so an undefined value such as a cast integer is rejected
			// at construction, not later.
			Operator = aOperator;
		}

		/// <summary>
		/// Operator represented in this object.
		/// </summary>
		public TOperator Operator
		{
			get
			{
				return FOperator;
			}
			set
			{
				// Rejects values with no named member in TOperator, for example (TOperator)999.
				if (!PlatformSpecific.EnumIsDefined<TOperator>(value))
					FlxMessages.ThrowException(FlxErr.ErrFormToken);
				FOperator = value;
			}
		}
	}

	/// <summary>
	/// Holds a range operator (comma and semicolon).
	/// </summary>
	public class TTokenRangeOp: TToken
	{
		private TRangeOp FOperator;


		/// <summary>
		/// Constructs a TTokenRangeOp.
		/// </summary>
		/// <param name="aOperator">Range operator represented in this object.</param>
		public TTokenRangeOp(TRangeOp aOperator):base(TTokenType.RangeOp)
		{
			// Set through the property, so undefined TRangeOp values are rejected at construction.
			Operator = aOperator;
		}

		/// <summary>
		/// Operator represented in this object.
		/// </summary>
		public TRangeOp Operator
		{
			get
			{
				return FOperator;
			}
			set
			{
				// Rejects values with no named member in TRangeOp.
				if (!PlatformSpecific.EnumIsDefined<TRangeOp>(value))
					FlxMessages.ThrowException(FlxErr.ErrFormToken);
				FOperator = value;
			}
		}
	}

	/// <summary>
	/// Holds whitespaces in formula. Whitespace occurs in the middle of expressions or at the end of it (as in a 3D range). 
	/// You can't put whitespaces where an expression can go (as in between parenthesis "( )"), because that would make no sense because one could consider that the expression starts or ends with a whitespace.
	/// </summary>
	public class TTokenWhitespace : TToken
	{
		private int FWhitespaceCount;
		private TTokenWhitespaceCharacter FCharacter;
		private TTokenWhitespacePosition FPosition;

		/// <summary>
		/// Constructs a TTokenWhitespace.
		/// </summary>
		public TTokenWhitespace(int aWhitespaceCount,
			TTokenWhitespaceCharacter aCharacter,
			TTokenWhitespacePosition aPosition):base(TTokenType.Whitespace)
		{
			// All three go through their setters, so the same checks apply at construction as on
			// later assignment.
			WhitespaceCount = aWhitespaceCount;
			Character = aCharacter;
			Position = aPosition;
		}

		/// <summary>
		/// Number of characters of Whitespace in this token.
		/// </summary>
		public int WhitespaceCount 
		{
			get
			{
				return FWhitespaceCount;
			}
			set
			{
				if (value < 1 || value > 255)
					FlxMessages.ThrowException(
						FlxErr.ErrInvalidWhitespaceCount, 
						"WhitespaceCount",
						value, 
						1, 255);
				
				FWhitespaceCount = value;
			}
		}

		/// <summary>
		/// Type of whitespace (space, carriage, return...).
		/// </summary>
		public TTokenWhitespaceCharacter Character
		{
			get
			{
				return FCharacter;
			}
			set
			{
				// Rejects values with no named member in TTokenWhitespaceCharacter.
				if (!PlatformSpecific.EnumIsDefined<TTokenWhitespaceCharacter>(value))
					FlxMessages.ThrowException(FlxErr.ErrFormToken, "", "WhitespaceCharacter");
				FCharacter = value;
			}
		}
		 
		/// <summary>
		/// Position of this whitespace token in a formula. Please refer to TTokenWhitespacePosition for a description on where can whitespaces occur.
		/// </summary>
		public TTokenWhitespacePosition Position
		{
			get
			{
				return FPosition;
			}
			set
			{
				// Rejects values with no named member in TTokenWhitespacePosition.
				if (!PlatformSpecific.EnumIsDefined<TTokenWhitespacePosition>(value))
					FlxMessages.ThrowException(FlxErr.ErrFormToken, "", "WhitespacePositions");
				FPosition = value;
			}
		}

	}
	


}
