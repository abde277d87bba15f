using System;
using FlexCel.Core;

namespace FlexCel.Core
{
	/// <summary>
	/// A rectangular range given a top and left cells, and a bottom and right cells.
	/// </summary>
	/// 
	[ToStruct]
	public class TXlsCellRange: ICloneable 
	{
        /// <summary>
        /// The first row for this range.
        /// </summary>
        public int Top;
        /// <summary>
        /// The first column for this range.
        /// </summary>
        public int Left;
        /// <summary>
        /// The last row for this range.
        /// </summary>
        public int Bottom;
        /// <summary>
        /// The last column for this range.
        /// </summary>
        public int Right;


        ///<overload>
        /// Initializes a new instance of TXlsCellRange.
        ///</overload>
        ///<summary>
        /// Initializes a new instance of TXlsCellRange.
        ///</summary>
        /// <param name="aFirstRow">Initial row.</param>
        /// <param name="aFirstCol">Initial column.</param>
        /// <param name="aLastRow">Last row.</param>
        /// <param name="aLastCol">Last column.</param>
        public TXlsCellRange(int aFirstRow, int aFirstCol, int aLastRow, int aLastCol) 
        {
            Top = aFirstRow;
            Left = aFirstCol;
            Bottom = aLastRow;
            Right = aLastCol;
        }

		/// <summary>
		/// Creates a TXlsCellRange from a given cell reference.
		/// </summary>
		/// <param name="rangeDef">The cell range in Excel A1 format. (ej: A1:C3)</param>
        public TXlsCellRange(string rangeDef)
        {
            // The CellRef setter fills all four bounds and throws on null or on a reference that
            // carries a sheet or file.
            CellRef = rangeDef;
        }


        /// <summary>
        /// Initializes a new instance of TXlsCellRange with all values 0.
        /// </summary>
        public TXlsCellRange()
		{
            Top = 0;
            Left = 0;
            Bottom = 0;
            Right = 0;
        }

        /// <summary>
        /// Static method that returns a range covering the whole sheet.
        /// </summary>
        public static TXlsCellRange FullRange()
        {
            // The bounds go one past the last valid row and column on each side, so this range
            // contains every real cell. Its CellRef and ToString are therefore not ordinary sheet
            // addresses.
            return new TXlsCellRange(0, 0, FlxConsts.Max_Rows + 1, FlxConsts.Max_Columns + 1); 
        }

        /// <summary>
        /// Returns true if this range contains only one cell.
        /// </summary>
        public virtual bool IsOneCell
        {

            get
            {
                return Top == Bottom && Left == Right;
            }
   
        }

        /// <summary>
        /// Transposes this range.
        /// </summary>
        /// <returns>A new transposed range.</returns>
        public TXlsCellRange Transpose()
        {
            // Rows and columns swap roles. For example, rows 2..5 and columns 3..4 become rows
            // 3..4 and columns 2..5.
            return new TXlsCellRange(Left, Top, Right, Bottom);
        }
	
        #region ICloneable Members

        /// <summary>
        /// Clones this object
        /// </summary>
        /// <returns>A clone of this object.</returns>
        /// <remarks>This method will call MemberwiseClone so the list of variables to copy remain the same.</remarks>
        public object Clone()
        {
            // This is a shallow copy that keeps the runtime type, so a TXls3DRange clones with its
            // file and sheets. Offset, Inc and Dec rely on this to return the same type.
            return MemberwiseClone();
        }

	    #endregion

        /// <summary>
        /// Offsets this range by the specified number of rows and colums.
        /// </summary>
        /// <param name="newTopRow">New first row.</param>
        /// <param name="newLeftCol">New first column.</param>
        /// <returns>The new range.</returns>
        /// <remarks>Sizes of row and column will remain the same.</remarks>
        public TXlsCellRange Offset(int newTopRow, int newLeftCol)
        {
            TXlsCellRange p = (TXlsCellRange)Clone(); 
            p.Top = newTopRow;
            // The height is kept by shifting Bottom as much as Top moves. For example, rows 3..7
            // moved to top 10 give 7 - 3 + 10 = 14. An overflow raises OverflowException instead
            // of wrapping round.
            p.Bottom = checked(Bottom - Top + newTopRow);

            p.Left = newLeftCol;
            p.Right = checked(Right - Left + newLeftCol);            
            return p;
        }

        /// <summary>
        /// Rows in the cell range.
        /// </summary>
        public int RowCount 
        {
            get 
            {
                // Bounds are inclusive, so Top = Bottom gives 1 row. The result is not checked
                // against Top <= Bottom, and a reversed range gives zero or negative counts.
                return checked(Bottom - Top + 1);                
            }
        }

        /// <summary>
        /// Columns in the cellrange
        /// </summary>
        public int ColCount 
        {
            get 
            {
                return checked(Right - Left + 1);
            }
        }

        /// <summary>
        /// Gets or sets the range cell reference.
        /// </summary>
        /// <example>A1:G40</example>
        public string CellRef
        {
            get
            {
                // The address is always written with both ends, even for a single cell. For
                // example, A1 comes out as "A1:A1".
                return new TCellAddress(Top, Left).CellRef + ":" + new TCellAddress(Bottom, Right).CellRef;
            }
            set
            {
                if (value == null) FlxMessages.ThrowException(FlxErr.ErrInvalidCellAddress, new object[]{value});
                ExcelFile xls;
                int p;
                int p1;
                string sh;
                // ParseAddress writes the four bounds straight into the fields, so on a rejected
                // reference the range may already hold the parsed coordinates before the exception
                // is thrown. A null file is passed, so no sheet names can be resolved against a
                // workbook.
                TCellAddressHelper.ParseAddress(null, value.Trim(), 0, out xls, out sh, out p, out p1, out Top, out Left, out Bottom, out Right);
                // A plain range must carry no sheet part: the first sheet index has to come back
                // as 0 and the second as -1. Anything with a sheet or file prefix is rejected
                // here.
                if (p != 0 || p1 != -1)  FlxMessages.ThrowException(FlxErr.ErrInvalidCellAddress, new object[]{value});              
            }
        }


        /// <summary>
        /// Returns true if the given row is inside the range.
        /// </summary>
        /// <param name="row">Row to test.</param>
        /// <returns></returns>
        public bool HasRow(int row)
        {
            return row >= this.Top && row <= this.Bottom; 
        }

        /// <summary>
        /// Returns true if the given column is inside the range.
        /// </summary>
        /// <param name="col">Column to test.</param>
        /// <returns></returns>
        public bool HasCol(int col)
        {
            return col >= this.Left && col <= this.Right; 
        }


        /// <summary>
        /// Finds the first cell in a series of TXlsCellRanges.
        /// </summary>
        /// <param name="ranges">A series of TXlsCellRange.</param>
        /// <param name="ResultBase1"> If true, it will calculate the output base1.</param>
        /// <returns></returns>
        public static TCellAddress CalcTopCell(TXlsCellRange[] ranges, bool ResultBase1)
        {
            // The ranges are 0-based in this calculation. Passing true adds 1 to each result, so
            // top 0 becomes row 1.
            int add = ResultBase1? 1 : 0;
            TCellAddress topCell = new TCellAddress(add, add);
            if (ranges == null) return topCell;

            for (int i = 0; i < ranges.Length; i++)
            {
                // The first range always seeds both values. After that, the smallest Top and the
                // smallest Left are taken independently, so the result may be a cell that lies in
                // none of the ranges. With a null or empty array, the result is (add, add).
                if (i == 0 || ranges[i].Top + add < topCell.Row) topCell.Row = ranges[i].Top + add;
                if (i == 0 || ranges[i].Left + add < topCell.Col) topCell.Col = ranges[i].Left + add;
            }
            return topCell;
        }

        /// <summary>
        /// Offsets one row and column up.
        /// </summary>
        /// <returns></returns>
        public TXlsCellRange Dec()
        {
            // All four bounds move by one, so the size stays the same. Going below int.MinValue
            // throws instead of wrapping.
            TXlsCellRange newRange = (TXlsCellRange)Clone();
            newRange.Left = checked(newRange.Left - 1);
            newRange.Right = checked(newRange.Right - 1);
            newRange.Top = checked(newRange.Top - 1);
            newRange.Bottom = checked(newRange.Bottom - 1);
            return newRange;
        }

        /// <summary>
        /// Offsets one row and column down.
        /// </summary>
        /// <returns></returns>
        public TXlsCellRange Inc()
        {
            TXlsCellRange newRange = (TXlsCellRange)Clone();
            newRange.Left = checked(newRange.Left + 1);
            newRange.Right = checked(newRange.Right + 1);
            newRange.Top = checked(newRange.Top + 1);
            newRange.Bottom = checked(newRange.Bottom + 1);
            return newRange;
        }


        /// <summary>
        /// Returns true if two ranges are equal.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            TXlsCellRange v = obj as TXlsCellRange;
            // The cast to object makes this a reference null check, which avoids calling the
            // overloaded == and recursing.
            if ((object)v == null) return false;
            return Left == v.Left && Top == v.Top && Right == v.Right && Bottom == v.Bottom;
        }

        /// <summary>
        /// Compares two ranges.
        /// </summary>
        /// <param name="o1"></param>
        /// <param name="o2"></param>
        /// <returns></returns>
        public static bool operator == (TXlsCellRange o1, TXlsCellRange o2)
        {
            // Two nulls are equal, and a null never equals a non-null range. Otherwise the
            // comparison falls to the virtual Equals, so 3D fields count when o1 is a TXls3DRange.
            if ((object)o1 == null) return (object)o2 == null;
            return o1.Equals(o2);
        }
        
        /// <summary>
        /// Differences two ranges
        /// </summary>
        /// <param name="s1"></param>
        /// <param name="s2"></param>
        /// <returns></returns>
        public static bool operator != (TXlsCellRange s1, TXlsCellRange s2)
        {
            // The cast to object avoids recursing into this operator. A null left side differs
            // only from a non-null right side.
            if ((object)s1 == null) return (object)s2 != null;
            return s1.Equals(s2) == false;
        }
        /// <summary>
        /// Returns a suggested hash code for the value.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return HashCoder.GetHash(Left, Top, Right, Bottom);
        }

        internal TXlsCellRange OffsetForIns(int DestRow, int DestCol, TFlxInsertMode InsertMode) 
        {
            int newTopRow = DestRow;
            int newLeftCol = DestCol;
            // ShiftDown keeps the original rows and moves only to DestCol. ShiftRight keeps the
            // original columns and moves only to DestRow. Any other mode moves both.
            if (InsertMode == TFlxInsertMode.ShiftDown) newTopRow = Top;
            if (InsertMode == TFlxInsertMode.ShiftRight) newLeftCol = Left;
            return this.Offset(newTopRow, newLeftCol);
        }


        internal bool Intersects(TXlsCellRange other)
        {
            // Bounds are inclusive, so ranges that only share an edge row or column count as
            // intersecting. Four separating tests cover every way the ranges can be apart.
            if (other.Top > Bottom) return false;
            if (other.Bottom < Top) return false;
            if (other.Left > Right) return false;
            if (other.Right < Left) return false;
            return true;
		}
 

        /// <summary>
        /// Converts this object to a string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Non-positive Top or Left cannot be written as an A1 reference, so a marker string is
            // returned. Bottom and Right are not checked here.
            if (Top <= 0 || Left <= 0) return "Error";
            return CellRef;
        }
	}

    /// <summary>
    /// A rectangular range given a top and left cells and a bottom and right cells
    /// in a file that will contain 3d references.
    /// </summary>
    /// 
    [ToStruct] 
    public class TXls3DRange: TXlsCellRange
    {
        string FFileName;
        int FSheet1;
        int FSheet2;

        /// <summary>
        /// Initializes a new instance of TXls3DRange.
        /// </summary>
        /// <param name="aSheet1">Initial range worksheet.</param> 
        /// <param name="aSheet2">Final range worksheet.</param>
        /// <param name="aFirstRow">Initial row.</param>
        /// <param name="aFirstCol">Initial column.</param>
        /// <param name="aLastRow">Last row.</param>
        /// <param name="aLastCol">Last column.</param>
        public TXls3DRange(int aSheet1, int aSheet2, int aFirstRow, int aFirstCol, int aLastRow, int aLastCol) : base (aFirstRow, aFirstCol, aLastRow, aLastCol)
        {
            // The same workbook is meant, as stated for the aFileName parameter of the other
            // constructor.
            FileName = null;
            Sheet1= aSheet1;
            Sheet2 = aSheet2;
        }
          
        /// <summary>
        /// Initializes a new instance of TXls3DRange.
        /// </summary>
        /// <param name="aFileName">File Name. Use null for the same file.</param>
        /// <param name="aSheet1">Initial range worksheet.</param> 
        /// <param name="aSheet2">Final range worksheet.</param>
        /// <param name="aFirstRow">Initial row.</param>
        /// <param name="aFirstCol">Initial column.</param>
        /// <param name="aLastRow">Last row.</param>
        /// <param name="aLastCol">Last column.</param>
        public TXls3DRange(string aFileName, int aSheet1, int aSheet2, int aFirstRow, int aFirstCol, int aLastRow, int aLastCol) : base (aFirstRow, aFirstCol, aLastRow, aLastCol)
        {
            FileName = aFileName;
            Sheet1= aSheet1;
            Sheet2 = aSheet2;            
        }
 
        /// <summary>
        /// Initializes a new instance of TXls3DRange with all values 0.
        /// </summary>
        public TXls3DRange()
        {
            FileName= null;
            Sheet1= 0;
            Sheet2 = 0;
        }
        
        /// <summary>
        /// Creates a TXls3DRange from a given cell reference.
        /// </summary>
        /// <param name="rangeDef">The cell range in Excel A1 or R1C1 format (ej: Sheet1!A1:C3).</param>
        /// <param name="xls">Xls file containing the cells.</param>
        public TXls3DRange(ExcelFile xls, string rangeDef)
        {
            SetRange3DRef(xls, rangeDef);
        }


        /// <summary>
        /// Sets a 3D Range ref to a given 3D Range, given an ExcelFile and a cell ref in either A1 or R1C1 mode.
        /// </summary>
        /// <param name="xls">ExcelFile to do the calculation.</param>
        /// <param name="rangeDef">3D Range ref. Ej: Sheet1!A1:C3.</param>
        public void SetRange3DRef(ExcelFile xls, string rangeDef)
        {
            if (rangeDef == null) FlxMessages.ThrowException(FlxErr.ErrInvalidCellAddress, new object[]{rangeDef});
            ExcelFile parsedFile;
            // Unlike TrySetRange3DRef, this parses straight into the fields, so the range can be
            // left partly overwritten when ParseAddress throws. The active sheet of xls is the
            // default sheet for references with no sheet part, which means xls must not be null.
            TCellAddressHelper.ParseAddress(xls, rangeDef.Trim(), xls.ActiveSheet, out parsedFile, out FFileName, out FSheet1, out FSheet2, out Top, out Left, out Bottom, out Right);
        }

        /// <summary>
        /// Rttempt to parse a 3d reference and returns true if succesful.
        /// </summary>
        /// <param name="xls">ExcelFile containing the active sheet. This sheet will be used to parse the cell since FlexCel doesn't know the actual sheet when parsing the reference.</param>
        /// <param name="rangeDef">Range definition to parse. Ej " 'c:\Book1.xls'!Data 1'!G40:H39 ".</param>
        /// <returns></returns>
        public bool TrySetRange3DRef(ExcelFile xls, string rangeDef)
        {
            if (rangeDef == null) return false;
            ExcelFile parsedFile;
            int s1; int s2; int top; int left; int bottom; int right; string fileName;
            // Parsing goes into locals first so that a failed parse leaves this range exactly as
            // it was. Only after success are the fields overwritten.
            if (TCellAddressHelper.TryParseAddress(xls, rangeDef.Trim(), xls.ActiveSheet, out parsedFile, out fileName, out s1, out s2, out top, out left, out bottom, out right) == false) return false;

            Sheet1 = s1;
            Sheet2 = s2;
            Top = top;
            Left = left;
            Bottom = bottom;
            Right = right;
            FileName = fileName;

            return true;
        }

        #region Properties
        /// <summary>
        /// Returns True if this is a range with only one cell.
        /// </summary>
        public override bool IsOneCell
        {

            get
            {
                // Besides a single cell, one sheet is required. The same cell on Sheet1..Sheet3 is
                // a block of three cells.
                if (base.IsOneCell == false) return false;
                return Sheet1 == Sheet2;
            }
        }

        /// <summary>
        /// Name of the Workbook file.
        /// </summary>
        public string FileName
        {
            get
            {
                return FFileName;
            }
            set
            {
                FFileName = value;
            }
        }

        /// <summary>
        /// Initial range worksheet.
        /// </summary>
        public int Sheet1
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
        /// Final range worksheet.
        /// </summary>
        public int Sheet2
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
        #endregion

        /// <summary>
        /// Returns true if two ranges are equal.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // The base check runs first and already returns false for anything that is not a
            // TXlsCellRange. The cast below then rejects a plain TXlsCellRange, so a 2D range
            // never equals a 3D one.
            if (base.Equals(obj) == false) return false;

            TXls3DRange v = obj as TXls3DRange;
            if ((object)v == null) return false;
            // File names are compared case-sensitively with the string == operator. Null equals
            // only null.
            return FFileName == v.FFileName && FSheet1 == v.FSheet1 && FSheet2 == v.FSheet2;
        }

        /// <summary>
        /// Compares two ranges.
        /// </summary>
        /// <param name="o1"></param>
        /// <param name="o2"></param>
        /// <returns></returns>
        public static bool operator == (TXls3DRange o1, TXls3DRange o2)
        {
            if ((object)o1 == null) return (object)o2 == null;
            return o1.Equals(o2);
        }
        
        /// <summary>
        /// Differences two ranges
        /// </summary>
        /// <param name="s1"></param>
        /// <param name="s2"></param>
        /// <returns></returns>
        public static bool operator != (TXls3DRange s1, TXls3DRange s2)
        {
            if ((object)s1 == null) return (object)s2 != null;
            return s1.Equals(s2) == false;
        }
        /// <summary>
        /// Returns a suggested hash code for the value.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // A null file name hashes as 0. This matches Equals, where null equals only null.
            int fileHash = FFileName == null ? 0 : FFileName.GetHashCode();
            return HashCoder.GetHash(base.GetHashCode(), fileHash, FSheet1, FSheet2);
        }
    }
}
