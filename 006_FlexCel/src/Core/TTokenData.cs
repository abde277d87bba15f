using System;
using FlexCel.Core;

namespace FlexCel.Core
{
	 /// <summary>
	 /// This is a token representing a parenthesis in an excel formula. 
	 /// You normally need this only when building complex formulas programatically.
	 /// </summary>
	[Serializable]
	public class TTokenParenthesis : TToken
	{
		/// <summary>
		/// Creates a new instance of TTokenParenthesis
		/// </summary>
		public TTokenParenthesis()
			: base(TTokenType.ptgParen)
		{
		}
	}

	/// <summary>
	/// Defines a TToken that has a sheet, workbook and name information.
	/// For example a name to a range.
	/// </summary>
	[Serializable]
	public class TTokenName: TToken
	{
		private string FName;
		private string FSheet;
		private string FWorkbookName;

		/// <summary>
		/// Creates a new Token name with the specified name, workbook and sheet.
		/// </summary>
		/// <param name="aName">A valid name according to Excel rules for names. Otherwise an exception will be raised.</param>
		/// <param name="aWorkbookName">The referencing workbook name. If empty it references the current workbook.</param>
		/// <param name="aSheet">The referencing sheet. If empty it references the current sheet.</param>
		public TTokenName(string aName, string aWorkbookName, string aSheet)
			: base(TTokenType.TokenName)
		{
			// Set through the property so an invalid name is rejected during construction, before
			// the other fields are assigned.
			this.Name = aName;
			// Stored as given, with no check; null or empty means the current workbook.
			FWorkbookName = aWorkbookName;
			// The Sheet setter stores any value, so no sheet-name rules are checked here.
			this.Sheet = aSheet;
		}


		/// <summary>
		/// Name to be referenced
		/// </summary>
		public string Name
		{
			get { return FName; }
			set 
			{
				// Checked before IsValidRangeName so that method never receives null.
				if (value == null) FlxMessages.ThrowException(FlxErr.ErrInvalidName, "");
				bool a;
				// Only the boolean result decides; the out value is discarded. The rejected name
				// is passed along for the error message.
				if (!TXlsNamedRange.IsValidRangeName(value, out a)) FlxMessages.ThrowException(FlxErr.ErrInvalidParameter, value);
				FName = value; 
			}
		}

		/// <summary>
		/// The sheet name.
		/// If this is null or empty the token has no sheet.
		/// This has to be a valid excel sheet name. 
		/// </summary>
		public string Sheet
		{
			get { return FSheet; }
			set { FSheet = value; }
		}

		/// <summary>
		/// The referencing workbook name.
		/// </summary>
		public string WorkbookName
		{
			get { return FWorkbookName; }
			set { FWorkbookName = value; }
		}
	}

	/// <summary>
	/// Defines a TToken that holds a constant value.
	/// </summary>
	[Serializable]
	public class TTokenData: TToken
	{
		private object FData;

		/// <summary>
		/// Creates a new data token with the specified value.
		/// </summary>
		/// <param name="aData">The data that will be contained in the token.</param>
		public TTokenData(object aData)
			: base(TTokenType.TokenData)
		{
			// Goes through the Data setter, so the null check also applies at construction.
			this.Data = aData;
		}

		/// <summary>
		/// The data that will be contained in the token.
		/// </summary>
		public object Data
		{
			get { return FData; }
			set
			{
				// The value itself is the only thing checked; any non-null object is stored,
				// whatever its type.
				if (value == null)
					FlxMessages.ThrowException(FlxErr.ErrInvalidParameter, "null");

				FData = value;
			}
		}
	}

	/// <summary>
	/// Defines a TToken that holds an array of constant values.
	/// </summary>
	[Serializable]
	public class TTokenDataArray: TToken
	{
		private object[,] FData;

		/// <summary>
		/// Creates a new data array token with the specified values.
		/// </summary>
		/// <param name="aData">The data that will be contained in the token.</param>
		public TTokenDataArray(object[,] aData)
			: base(TTokenType.TokenDataArray)
		{
			this.Data = aData;
		}

		/// <summary>
		/// The data that will be contained in the token.
		/// </summary>
		public object[,] Data
		{
			get { return FData; }
			set
			{
				// Only the array reference is checked. A 0x0 array and null elements are both
				// accepted.
				if (value == null)
					FlxMessages.ThrowException(FlxErr.ErrInvalidParameter, "null");

				// The caller's array is stored by reference, so changing its cells later also
				// changes this token.
				FData = value;
			}
		}
	}

	/// <summary>
	/// A token with a missing argument.
	/// </summary>
	[Serializable]
	public class TTokenMissingArgument: TToken
	{
		/// <summary>
		/// Creates a new missing argument token.
		/// </summary>
		public TTokenMissingArgument()
			: base(TTokenType.TokenMissingArgument)
		{
		}
	}

	/// <summary>
	/// A #REF! error.
	/// </summary>
	[Serializable]
	public class TTokenReferenceError: TToken
	{
		private bool FIsArea;
		private bool FIs3D;
		private bool FIsRelative; //only used in HTML

		/// <summary>
		/// Returns a new error for #REF in formulas of real references.
		/// </summary>
		/// <param name="aIsArea">If the deleted reference is an area.</param>
		/// <param name="aIs3D">If the deleted reference is a 3d reference.</param>
		/// <param name="aIsRelative">If the deleted reference is relative.</param>
		public TTokenReferenceError(bool aIsArea, bool aIs3D, bool aIsRelative)
			: base(TTokenType.TokenReferenceError)
		{
			// The three flags are stored without any check; every combination is accepted.
			FIsArea = aIsArea;
			FIs3D = aIs3D;
			FIsRelative = aIsRelative;
		}

		/// <summary>
		/// This tells if the reference to be deleted is an area or not.
		/// </summary>
		public bool IsArea
		{
			get { return FIsArea; }
			set { FIsArea = value; }
		}
		
		/// <summary>
		/// This tells if the reference to be deleted is a 3d reference or not.
		/// </summary>
		public bool Is3D
		{
			get { return FIs3D; }
			set { FIs3D = value; }
		}

		/// <summary>
		/// This tells if the reference to be deleted is relative. Used for HTML conversion only.
		/// </summary>
		public bool IsRelative
		{
			get { return FIsRelative; }
			set { FIsRelative = value; }
		}


	}

	/// <summary>
	/// A structured reference.
	/// </summary>
	[Serializable]
	public class TTokenStructuredReference: TToken
	{
		private string FWorkbookName;
		private string FTableName;
		private TStructRefSection FSections;
		private string FFirstColumn;
		private string FLastColumn;
		private bool FSpaceAfterComma;
		private bool FSpaceAfterBrackets;

		/// <summary>
		/// Creates a new structured reference token;
		/// </summary>
		/// <param name="aWorkbookName">Name of the workbook to which the table applies. Can be null, which means this workbook.</param>
		/// <param name="aTableName">Name of the table. Can be null, which means current table</param>
		/// <param name="aSections">Sections in this struct reference.</param>
		/// <param name="aFirstColumn">Name of the first column in the range. Null for no column reference.</param>
		/// <param name="aLastColumn">Name of the last column in the range. Null for same as FirstColumn.</param>
		/// <param name="aSpaceAfterComma">If a space that has to be preserved is found after each comma. This is only
		/// for buildin purposes, Excel xls files preserve this automatically.</param>
		/// <param name="aSpaceAfterBrackets">If a space that has to be preserved is found after each bracket. This is only
		/// for buildin purposes, Excel xls files preserve this automatically.</param>
		public TTokenStructuredReference(string aWorkbookName, string aTableName, TStructRefSection aSections, string aFirstColumn, string aLastColumn, bool aSpaceAfterComma, bool aSpaceAfterBrackets)
			: base(TTokenType.TokenStructuredReference) 
		{
			// None of these values are checked, so null table, workbook and column names are
			// stored as given.
			FWorkbookName = aWorkbookName;
			FTableName = aTableName;
			FSections = aSections;
			FFirstColumn = aFirstColumn;
			// A null LastColumn is kept as null here rather than being replaced with FirstColumn.
			FLastColumn = aLastColumn;
			FSpaceAfterComma = aSpaceAfterComma;
			FSpaceAfterBrackets = aSpaceAfterBrackets;
		}

		/// <summary>
		/// Name of the workbook to which the table applies. Can be null, which means this workbook.
		/// </summary>
		public string WorkbookName
		{
			get { return FWorkbookName; }
			set { FWorkbookName = value; }
		}

		/// <summary>
		/// Name of the table. Can be null, which means current table
		/// </summary>
		public string TableName
		{
			get { return FTableName; }
			set { FTableName = value; }
		}

		/// <summary>
		/// Sections in this struct reference.
		/// </summary>
		public TStructRefSection Sections
		{
			get { return FSections; }
			set { FSections = value; }
		}

		/// <summary>
		/// Name of the first column in the range. Null for no column reference.
		/// </summary>
		public string FirstColumn
		{
			get { return FFirstColumn; }
			set { FFirstColumn = value; }
		}

		/// <summary>
		/// Name of the last column in the range. Null for same as FirstColumn.
		/// </summary>
		public string LastColumn
		{
			get { return FLastColumn; }
			set { FLastColumn = value; }
		}

		/// <summary>
		/// If a space that has to be preserved is found after each comma. This is only
		/// for buildin purposes, Excel xls files preserve this automatically.
		/// </summary>
		public bool SpaceAfterComma
		{
			get { return FSpaceAfterComma; }
			set { FSpaceAfterComma = value; }
		}

		/// <summary>
		/// If a space that has to be preserved is found after each bracket. This is only
		/// for buildin purposes, Excel xls files preserve this automatically.
		/// </summary>
		public bool SpaceAfterBrackets
		{
			get { return FSpaceAfterBrackets; }
			set { FSpaceAfterBrackets = value; }
		}

	}

	/// <summary>
	/// A token that represents an unsupported token. This can only be created as part of a TFlxFormula,
	/// and never by the user.
	/// It has no way of knowing the data that was on its original formula.
	/// </summary>
	[Serializable]
	public class TTokenUnsupported: TToken
	{
		/// <summary>
		/// Creates a new unsupported token.
		/// </summary>
		public TTokenUnsupported()
			: base(TTokenType.TokenUnsupported)
		{
		}
	}
	/// <summary>
	/// A token that represents a lambda function call with a name instead of an expression.
	/// </summary>
	[Serializable]
	public class TTokenLambdaCallName : TToken
	{
		private int FArgumentCount;

        /// <summary>
		/// Creates a new lambda call token with the specified number of arguments.
		/// </summary>
		public TTokenLambdaCallName(int aArgumentCount)
			: base(TTokenType.TokenLambdaCallName)
		{
			// Assigned to the field, so the 0 to 255 range check in ArgumentCount applies only
			// when the value is set through the property.
			FArgumentCount = aArgumentCount;
		}

		/// <summary>
		/// Number of arguments this function has.
		/// THIS MUST CORRESPOND WITH THE ACUTAL NUMBER OF ARGUMENTS THAT THE METAFILE CONTAINS.
		/// THIS IS USED TO DECIDE TO HOW MUCH INFO IS CONSUMED. IF THIS VALUE IS WRONG IT WILL CONSUME
		/// TOO MUCH OR TOO LITTLE AND THE TOKENS WILL BE CORRUPT AFTER THIS FUNCTION CALL.
		/// </summary>
		public int ArgumentCount
		{
			get => FArgumentCount;
            set
            {
                // Both bounds are inclusive: 0 and 255 are accepted, while -1 and 256 are
                // rejected.
                if (value < 0 ||
					value > 255)
				{
					// The name, the rejected value and the allowed bounds are passed so the error
					// can report the range.
					FlxMessages.ThrowException(FlxErr.ErrInvalidParameter,
						"ArgumentCount",
						value,
						0,
						255);
				}


				FArgumentCount = value;
            }
        }
	}

	/// <summary>
	/// A token that represents the data of a LAMBDA metafile
	/// </summary>
	[Serializable]
	public class TTokenLambdaParameterDefinition : TToken
	{
		private string FParameterName;
		private bool FIsOptional;

        /// <summary>
		/// A token that represents the data of a LAMBDA metafile
		/// </summary>
		public TTokenLambdaParameterDefinition(string aParameterName, bool aIsOptional)
			: base(TTokenType.TokenLambdaParameterDefinition)
		{
			// Assigned to the field, so the null check in ParameterName applies only when the
			// value is set through the property.
			FParameterName = aParameterName;
			FIsOptional = aIsOptional;
		}

		/// <summary>
		/// The name of the parameter in the lambda definition.
		/// </summary>
		public string ParameterName
		{
			get => FParameterName;
			set
			{
				// An empty string is accepted; only null is rejected.
				if (value == null)
					FlxMessages.ThrowException(FlxErr.ErrInvalidParameter, "null");

				FParameterName = value;
			}
		}

		/// <summary>
		/// If the value is optional.
		/// </summary>
		public bool IsOptional
		{
			get => FIsOptional;

			set => FIsOptional = value;
		}
	}
	/// <summary>
	/// Represents a reference to a parameter in a lambda burried within the lambda.
	/// </summary>
	[Serializable]
	public class TTokenLambdaParameterReference : TToken
	{
		private string FParameterName;

		/// <summary>
		/// Creates a new instance of TTokenLambdaParameterReference class.
		/// </summary>
		public TTokenLambdaParameterReference(string aParameterName)
			: base(TTokenType.TokenLambdaParameterReference)
		{
			// Assigned to the field, so the null check in ParameterName applies only when the
			// value is set through the property.
			FParameterName = aParameterName;
		}

		/// <summary>
		/// The name of the parameter in the lambda definition.
		/// </summary>
		public string ParameterName
		{
			get => FParameterName;
			set
			{
				if (value == null)
					FlxMessages.ThrowException(FlxErr.ErrInvalidParameter, "null");

				FParameterName = value;
			}
		}

	}
}
