using System;
using System.Globalization;

#if (WPF)
using RectangleF = System.Windows.Rect;
using PointF = System.Windows.Point;
using Color = System.Windows.Media.Color;
#else
using System.Drawing;
#endif
namespace FlexCel.Core
{
	/// <summary>
	/// Holds a formula and its result. 
	/// </summary>
	[ToStruct]
	public class TFormula: ICloneable, IConvertible 
	{

		#region Variables
		private TParsedTokenList FData;
		private TParsedTokenList FArrayData;
		[Alias("TSingleFormulaValue")]
		private object FResult;
		private string FText;
		private readonly TFormulaSpan FSpan;
		#endregion

		#region Ctor
		/// <summary>
		/// Constructs an empty TFormula.
		/// </summary>
		public TFormula()
		{
			FData = null; 
			FArrayData = null; 
			FResult = null; 
			FText = string.Empty;
			FSpan = new TFormulaSpan();
		}

		/// <summary>
		/// Constructs a TFormula without a result.
		/// </summary>
		/// <param name="aText">Text of the formula to construct. This should not start with the '=' operator.</param>
		public TFormula(string aText)
			: this(aText, null)
		{
			
		}
        /// <summary>
        /// Constructs a TFormula.
        /// </summary>
        /// <param name="aText">Text of the formula to construct. This should not start with the '=' operator.</param>
        /// <param name="aResult">A valid TFlxFormulaErrorValue or TFlxFormulaStringValue. TSingleFormulaValue.</param>
        public TFormula(string aText, object? aResult)
		{
			Text = aText;
			FResult = aResult;
			FSpan = new TFormulaSpan();
		}

		/// <summary>
		/// Constructs a shared TFormula.
		/// </summary>
		/// <param name="aText">Text of the formula.</param>
		/// <param name="aResult">Result.</param>
		/// <param name="aSpan">Span of the formula.</param>
		public TFormula(string aText, object? aResult, TFormulaSpan aSpan)
		{
			Text = aText;
			FResult = aResult;
			FSpan = aSpan;
		}

		internal TFormula(string aText, object? aResult, TParsedTokenList aData, TParsedTokenList aArrayData, bool AddText, TFormulaSpan aFormulaSpan)
		{
			FSpan = aFormulaSpan;
			if (AddText || string.IsNullOrEmpty(aText))
			{
				Text = aText;
			}
			else
			{
				FText = aText;
				if (aData == null) Data = null; else Data = aData.Clone();
				if (aArrayData == null) ArrayData = null; else ArrayData = aArrayData.Clone();
			}
			Result = aResult;

		}
		#endregion

		#region Public members
        /// <summary>
        /// Formula text. 
        /// </summary>
        /// <remarks>If set, Data and ArrayData will be deleted, and later recompiled if needed. This method is slightly slower than <meta cref="Data"/> or <meta cref="ArrayData"/> but will avoid some common type of mistakes.</remarks>
        public string Text
		{
			get {return FText;}
			set
			{
				FText = value;
				FData = null;
				FArrayData = null;
			}
		}

        /// <summary>
        /// Formula Result.
        /// </summary>
        /// <remarks>Should be one of <see cref="TFlxFormulaErrorValue"/>, <see cref="TFlxFormulaStringValue"/> or TSingleFormulaValue. May be null if no result was specified.</remarks>
        public object? Result
		{
			get {return FResult;}
			set {FResult = value;}
		}

		/// <summary>
		/// Encapsulates information about how a formula is set in a cell.
		/// </summary>
		public TFormulaSpan Span 
		{
			get {return FSpan;}
		}
		#endregion

		#region Internal members
        /// <summary>
        /// Parsed data of the formula without the array prefix.
        /// </summary>
        internal TParsedTokenList? Data
		{
			get {return FData;}
			set {FData = value;}
		}

        /// <summary>
        /// The formula prefix as determined by FArray flags.
        /// </summary>
        internal TParsedTokenList? ArrayData
		{
			get {return FArrayData;}
			set {FArrayData = value;}
		}

		internal void SetFText(string value)
		{
			FText = value;
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// Returns a new instance of TFormula.
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			return new TFormula(Text, Result, Data, ArrayData, false, Span);
		}

		#endregion

		#region IConvertible Members

		/// <summary>
		/// Returns the result of this formula as a UInt64.
		/// </summary>
		[CLSCompliant(false)]
		public UInt64 ToUInt64(IFormatProvider? provider)
		{
			if (Result == null) return 0;
			return Convert.ToUInt64(Result, provider); 
		}

		/// <summary>
		/// Returns the result of this formula as an SByte.
		/// </summary>
		[CLSCompliant(false)]
		public SByte ToSByte(IFormatProvider? provider) 
		{
			if (Result == null) return 0;
			return Convert.ToSByte(Result, provider); 
		}

		/// <summary>
		/// Returns the result of this formula as a Double.
		/// </summary>
		public Double ToDouble(IFormatProvider? provider) 
		{
			if (Result == null) return 0.0;
			return Convert.ToDouble(Result, provider); 
		}

		/// <summary>
		/// Returns the result of this formula as a DateTime.
		/// </summary>
		public DateTime ToDateTime(IFormatProvider? provider)
		{
			if (Result == null) return DateTime.MinValue;
			return Convert.ToDateTime(Result, provider); 
		}

		/// <summary>
		/// Returns the result of this formula as a Float.
		/// </summary>
		public Single ToSingle(IFormatProvider? provider) 
		{
			if (Result == null) return 0.0f;
			return Convert.ToSingle(Result, provider); 
		}

		/// <summary>
		/// Returns the result of this formula as a boolean.
		/// </summary>
		public Boolean ToBoolean(IFormatProvider? provider)
		{
			if (Result == null) return false;
			return Convert.ToBoolean(Result, provider);
		}

		/// <summary>
		/// Returns the result of this formula as an Int32.
		/// </summary>
		public Int32 ToInt32(IFormatProvider? provider) 
		{
			if (Result == null) return 0;
			return Convert.ToInt32(Result, provider); 
		}

		/// <summary>
		/// Returns the result of this formula as a UInt16.
		/// </summary>
		[CLSCompliant(false)]
		public UInt16 ToUInt16(IFormatProvider? provider) 
		{
			if (Result == null) return 0;
			return Convert.ToUInt16(Result, provider); 
		}

		/// <summary>
		/// Returns the result of this formula as an Int16.
		/// </summary>
		public Int16 ToInt16(IFormatProvider? provider) 
		{
			if (Result == null) return 0;
			return Convert.ToInt16(Result, provider); 
		}

		/// <summary>
		/// Returns the result of this formula as a String.
		/// </summary>
		/// <param name="provider"></param>
		/// <returns></returns>
		public String ToString(IFormatProvider? provider) 
		{
			if (Result == null) return string.Empty;
			return Convert.ToString(Result, provider); 
		}

		/// <summary>
		/// Returns the resutl of this formula as a Byte.
		/// </summary>
		public Byte ToByte(IFormatProvider? provider) 
		{
			if (Result == null) return 0;
			return Convert.ToByte(Result, provider); 
		}

		/// <summary>
		/// Returns the Result of this formula converted to a char.
		/// </summary>
		public Char ToChar(IFormatProvider? provider) 
		{
			if (Result == null) return '\0';
			return Convert.ToChar(Result, provider); 
		}

		/// <summary>
		/// Returns the result of this formula as an Int64.
		/// </summary>
		public Int64 ToInt64(IFormatProvider? provider) 
		{
            if (Result == null) return 0;
            return Convert.ToInt64(Result, provider); 
		}

        /// <summary>
        /// <see cref="System.TypeCode.Object"/>
        /// </summary>
        public TypeCode GetTypeCode()
		{
			return TypeCode.Object;
		}

		/// <summary>
		/// Returns the result of this formula as a Decimal.
		/// </summary>
		public Decimal ToDecimal(IFormatProvider? provider) 
		{
			if (Result == null) return Decimal.Zero;
			return Convert.ToDecimal(Result, provider); 
		}

		/// <summary>
		/// Returns the Result of this formula as a particular conversion Type.
		/// </summary>
		public Object ToType(Type conversionType, IFormatProvider? provider) 
		{
			if (Result == null) return "";
			return ((IConvertible)Result).ToType(conversionType, provider);
		}

		/// <summary>
		/// Returns the result of this formula as an UInt32.
		/// </summary>
		[CLSCompliant(false)]
		public UInt32 ToUInt32(IFormatProvider? provider) 
		{
			if (Result == null) return 0;
			return Convert.ToUInt32(Result, provider); 
		}

		/// <summary>
		/// Returns the result of this formula converted to string.
		/// </summary>
		public override string ToString()
		{
            if (Result == null) return string.Empty;
            return Convert.ToString(Result, System.Globalization.CultureInfo.CurrentCulture); 
		}

        #endregion

        #region Object Members
        /// <summary>
		/// Checks if the 2 formulas are the same.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object? obj)
		{
			TFormula? other = obj as TFormula;
			if (other == null) return false;
			if (FSpan != other.FSpan) return false;
			if (Text == null) return other.Text == null;
			return Text.Equals(other.Text);
		}

		/// <summary>
		/// Returns a hash for this formula.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			if (Text == null) return 0;
			return Text.GetHashCode();
		}
		#endregion
	}
}
