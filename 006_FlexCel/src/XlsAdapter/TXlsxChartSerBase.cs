/*
 * Models the series-level pieces of an xlsx chart: a base series with index, order, title and
 * shape properties, plus trendlines and their labels, error bars, numeric and axis data sources,
 * and per-point formatting. Every type deep-copies itself through Clone, copying nested objects
 * only when they are non-null and carrying FutureStorage along through TFutureStorage.Clone. Sheet
 * edits such as inserting, moving or copying ranges, copying sheets and renaming tables are passed
 * down through Arrange* methods to the formula references held inside, and a null part is skipped.
 * Trendlines convert to and from the public TChartTrendline through a pair of enum-mapping
 * switches.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Concrete series kinds supply CreateInstance and may extend CopyTo, so BaseClone returns a
	/// copy of the derived type rather than of this base.
	/// </summary>
	internal abstract class TXlsxChartSerBase
	{
        /// <summary>
        /// Records added through AddFutureStorage land here, and each Clone or CopyTo in this file
        /// copies them with TFutureStorage.Clone so they stay with the copy.
        /// </summary>
        public TFutureStorage FutureStorage;
		internal long Idx;
		internal long Order;
		/// <summary>
		/// Series title; only its StrRef takes part in the Arrange* updates, since a literal text
		/// in V holds no cell reference.
		/// </summary>
		internal TXlsxChartSerTx Tx;
        internal TObjectProperties SpPr;

		/// <summary>
		/// Must return a new, empty object of the concrete type; BaseClone fills it through CopyTo.
		/// </summary>
		public abstract TXlsxChartSerBase CreateInstance();
		/// <summary>
		/// Overrides should call this base so Idx, Order, Tx, SpPr and FutureStorage are still
		/// copied; when Tx or SpPr is null the target's field is left as it was, which is null for
		/// a fresh instance from CreateInstance.
		/// </summary>
		public virtual void CopyTo(TXlsxChartSerBase other)
		{
			other.Idx = Idx;
			other.Order = Order;
			if (Tx != null) other.Tx = Tx.Clone();
			if (SpPr != null) other.SpPr = (TObjectProperties)SpPr.Clone();
			other.FutureStorage = TFutureStorage.Clone(FutureStorage);
		}

		/// <summary>
		/// Create first, then copy: because CopyTo is virtual, the most-derived override runs on
		/// the new instance and fills both base and derived fields.
		/// </summary>
		public TXlsxChartSerBase BaseClone()
		{
			TXlsxChartSerBase ret = this.CreateInstance();
			CopyTo(ret);
			return ret;
		}

		/// <summary>
		/// The field is passed by ref so the helper can replace the field itself, not just the
		/// object it points to.
		/// </summary>
		internal void AddFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FutureStorage, R);
		}

		/// <summary>
		/// Each Arrange* method here only updates the title's string reference; a series without a
		/// referenced title does nothing, and overrides can add their own data references.
		/// </summary>
		internal virtual void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
		{
			if (Tx != null && Tx.StrRef != null)
			{
				Tx.StrRef.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
			}
		}

		internal virtual void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
		{
			if (Tx != null && Tx.StrRef != null)
			{
				Tx.StrRef.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
			}
		}

		internal virtual void ArrangeRenameTable(string oldName, string newName)
		{
			if (Tx != null && Tx.StrRef != null)
			{
				Tx.StrRef.ArrangeRenameTable(oldName, newName);
			}
		}

		/// <summary>
		/// Forwards a sheet copy to the title reference; a series with a literal or missing title
		/// is left unchanged.
		/// </summary>
		internal virtual void ArrangeCopySheet(TSheetInfo SheetInfo)
		{
			if (Tx != null && Tx.StrRef != null)
			{
				Tx.StrRef.ArrangeCopySheet(SheetInfo);
			}
		}

		/// <summary>
		/// Same null guards as the Arrange* methods, so only a referenced title is touched.
		/// </summary>
		internal virtual void ClearBoundsToExternalSheets()
		{
			if (Tx != null && Tx.StrRef != null)
			{
				Tx.StrRef.ClearBoundsToExternalSheets();
			}
		}

		internal virtual void ArrangeCopyRange(int RowOffset, int ColOffset, TSheetInfo SheetInfo)
		{
			if (Tx != null && Tx.StrRef != null)
			{
				Tx.StrRef.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
			}
		}

		/// <summary>
		/// Returns false whenever there is no referenced title; only the title reference is checked
		/// at this level.
		/// </summary>
		internal virtual bool HasExternRefs()
		{
			if (Tx != null && Tx.StrRef != null) return Tx.StrRef.HasExternRefs();
			return false;
		}

		/// <summary>
		/// The three Get flags pick which parts of the returned ChartSeries the concrete series
		/// fills.
		/// </summary>
		public abstract ChartSeries GetValuesAndDefinition(ExcelFile xls, TCellList CellList, int SheetIndexBase1, bool GetDefinitions, bool GetValues, bool GetOptions, double FontScale, TWState WState, bool ShowDataInHiddenRowsAndCols, int ChartOptionsIndex);
        /// <summary>
        /// Defaults to null for series kinds that carry no bubble data; bubble series override it.
        /// </summary>
        public virtual ChartBubbleSeries GetBubblesValuesAndDefinition(ExcelFile xls, TCellList CellList, int SheetIndexBase1, bool GetDefinitions, bool GetValues, TWState WState, bool ShowDataInHiddenRowsAndCols) { return null; }

		/// <summary>
		/// Parses FormulaText against WorkingSheet, using that sheet's name from xls and a value
		/// return type, and wraps the resulting tokens in a chart formula record; any parse error
		/// comes out of Parse before a record is built.
		/// </summary>
		public static TXlsxChartFormulaRecord GetFormula(ExcelFile xls, int WorkingSheet, string FormulaText)
		{
            var p = new TFormulaConvertTextToInternal(xls, WorkingSheet, true, FormulaText, false, false, false, xls.GetSheetName(WorkingSheet), TFmReturnType.Value, false);
            p.Parse();
            return new TXlsxChartFormulaRecord(p.GetTokens());
		}
		/// <summary>
		/// Writes a public ChartSeries back into this series; aOrder is supplied by the caller.
		/// </summary>
		public abstract void SetValue(ExcelFile xls, int SheetIndexBase1, ChartSeries value, int aOrder);
	}

	/// <summary>
	/// A series title is either a string reference in StrRef or literal text in V; Clone copies
	/// both, making a new reference only when one exists.
	/// </summary>
	internal class TXlsxChartSerTx
	{
		internal TXlsxChartStrRef StrRef;
		internal string V;

		public TXlsxChartSerTx()
		{
		}

		internal TXlsxChartSerTx Clone()
		{
			TXlsxChartSerTx ret = new TXlsxChartSerTx();
			if (StrRef != null) ret.StrRef = StrRef.Clone();
			ret.V = V;
			return ret;
		}
	}

	/// <summary>
	/// Label shown next to a trendline; only its number format is exchanged with the public
	/// TChartTrendlineLabel.
	/// </summary>
	internal class TXlsxChartTrendlineLbl
	{
		public TFutureStorage FutureStorage;
		internal TXlsxChartLayout Layout;
		internal TXlsxChartTx Tx;
        internal TXlsxChartNumFmt NumFmt;
        internal FlexCel.Core.TObjectProperties SpPr;
        internal TTxPr TxPr;

        public TXlsxChartTrendlineLbl() { }

        /// <summary>
        /// Takes only the format code and source-linked flag; Layout, Tx, SpPr and TxPr stay null.
        /// </summary>
        public TXlsxChartTrendlineLbl(TChartTrendlineLabel linelabel)
        {
            // NumFmt is a struct (see Clone), so these assignments set fields on this instance's
            // own value.
            NumFmt.FormatCode = linelabel.FormatCode;
            NumFmt.SourceLinked = linelabel.SourceLinked;
        }

		/// <summary>
		/// Reference-type parts are cloned only when set, while NumFmt is copied by value through
		/// plain assignment.
		/// </summary>
		internal TXlsxChartTrendlineLbl Clone()
		{
			TXlsxChartTrendlineLbl ret = new TXlsxChartTrendlineLbl();
			if (Layout != null) ret.Layout = Layout.Clone();
			if (Tx != null) ret.Tx = Tx.Clone();
			ret.NumFmt = NumFmt; //It is a struct anyway.
			if (SpPr != null)  ret.SpPr = (TObjectProperties)SpPr.Clone();
            ret.TxPr = TxPr.Clone();
            ret.FutureStorage = TFutureStorage.Clone(FutureStorage);
			return ret;
		}

		internal void AddFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FutureStorage, R);
		}
        
        /// <summary>
        /// Carries only the number format and source-linked flag into the public label; layout,
        /// text and shape properties are not part of it.
        /// </summary>
        public TChartTrendlineLabel ToLineLabel()
        {
            TChartTrendlineLabel ret = new TChartTrendlineLabel();
            ret.FormatCode = NumFmt.FormatCode;
            ret.SourceLinked = NumFmt.SourceLinked;
            return ret;
        }
    }

	/// <summary>
	/// Internal form of a chart trendline, converted to and from the public TChartTrendline.
	/// </summary>
	internal class TXlsxChartTrendline
	{
		public TFutureStorage FutureStorage;
        internal string Name;
        internal TObjectProperties SpPr;
        internal double Forward;
        internal double Backward;
        internal double? Intercept;
        internal bool DispRSqr;
        internal bool DispEq;
        /// <summary>
        /// Exp, order 2 and period 2 are the values in force until a constructor or a caller sets
        /// them.
        /// </summary>
        internal TXlsxChartTrendlineType TrendlineType = TXlsxChartTrendlineType.Exp;
        internal int Order = 2;
        internal long Period = 2;
        internal TXlsxChartTrendlineLbl TrendlineLbl;


        public TXlsxChartTrendline() { }

        /// <summary>
        /// A null trendline reports internal error /1264. SpPr is created even when LineOptions is
        /// null, so converting back with ToTTrendline yields non-null LineOptions built from a
        /// default border.
        /// </summary>
        public TXlsxChartTrendline(TChartTrendline trendline)
        {
            TrendlineType = TXlsxChartTrendlineType.Exp;
            Order = 2;
            Period = 2;
            if (trendline == null)
            {
                FlxMessages.ThrowException(FlxErr.ErrInternal, "/1264");
            }

            Name = trendline.Name;
            SpPr = new TObjectProperties();
            if (trendline.LineOptions != null)
            {
                SpPr.ShapeBorder = trendline.LineOptions.Line;
            }
            // The public enum is mapped through ToTrendlineType; a value without a case reports
            // error /1266.
            TrendlineType = ToTrendlineType(trendline.TrendlineType);
            Order = trendline.Order;
            Period = trendline.Period;
            Forward = trendline.Forward;
            Backward = trendline.Backward;
            Intercept = trendline.Intercept;
            DispRSqr = trendline.DisplayRSquared;
            DispEq = trendline.DisplayEquation;
            // A label is built only when the public trendline has one, so TrendlineLbl stays null
            // otherwise.
            if (trendline.LineLabel != null)
            {
                TrendlineLbl = new TXlsxChartTrendlineLbl(trendline.LineLabel);
            }
        }

        /// <summary>
        /// Value fields are copied directly; SpPr and TrendlineLbl are deep-copied only when
        /// present.
        /// </summary>
        public TXlsxChartTrendline Clone()
        {
            TXlsxChartTrendline ret = new TXlsxChartTrendline();
            ret.Name = Name;
            if (SpPr != null) ret.SpPr = (TObjectProperties)SpPr.Clone();
            ret.TrendlineType = TrendlineType;
            ret.Order = Order;
            ret.Period = Period;
            ret.Forward = Forward;
            ret.Backward = Backward;
            ret.Intercept = Intercept;
            ret.DispRSqr = DispRSqr;
            ret.DispEq = DispEq;
            if (TrendlineLbl != null)
                ret.TrendlineLbl = TrendlineLbl.Clone();
            ret.FutureStorage = TFutureStorage.Clone(FutureStorage);
            return ret;
        }

		internal void AddFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FutureStorage, R);
		}
        
        /// <summary>
        /// LineOptions is null only when SpPr is null, which is possible for a trendline made with
        /// the parameterless constructor and never given SpPr.
        /// </summary>
        public TChartTrendline ToTTrendline()
        {
            TChartTrendline ret =new TChartTrendline();
            ret.Name = Name;
            ret.LineOptions = SpPr != null ? new ChartLineOptions(SpPr.ShapeBorder) : null;
            ret.TrendlineType = FromTrendlineType(TrendlineType);
            ret.Order = Order;
            ret.Period = Period;
            ret.Forward = Forward;
            ret.Backward = Backward;
            ret.Intercept = Intercept;
            ret.DisplayRSquared = DispRSqr;
            ret.DisplayEquation = DispEq;
            if (TrendlineLbl != null)
            {
                ret.LineLabel = TrendlineLbl.ToLineLabel();
            }

            return ret;
        }

        /// <summary>
        /// One-to-one mapping of the six kinds; any other value reports /1265 with its number and
        /// both enum names, and Linear is the value returned after that call.
        /// </summary>
        private TChartTrendlineType FromTrendlineType(TXlsxChartTrendlineType trendlineType)
        {
            switch (trendlineType)
            {
                case TXlsxChartTrendlineType.Exp: return TChartTrendlineType.Exponential;
                case TXlsxChartTrendlineType.Linear: return TChartTrendlineType.Linear;
                case TXlsxChartTrendlineType.Log: return TChartTrendlineType.Logarithmic;
                case TXlsxChartTrendlineType.MovingAvg: return TChartTrendlineType.MovingAverage;
                case TXlsxChartTrendlineType.Poly: return TChartTrendlineType.Polynomial;
                case TXlsxChartTrendlineType.Power: return TChartTrendlineType.Power;
                default: FlxMessages.ThrowException(FlxErr.ErrInternal, "/1265", (int)trendlineType,"TXlsxChartTrendlineType",  "TChartTrendlineType"); 
                    return TChartTrendlineType.Linear;
            }
        }

        /// <summary>
        /// Inverse of FromTrendlineType, so a round trip keeps the kind, for example Polynomial to
        /// Poly and back.
        /// </summary>
        private TXlsxChartTrendlineType ToTrendlineType(TChartTrendlineType trendlineType)
        {
            switch (trendlineType)
            {
                case TChartTrendlineType.Exponential: return TXlsxChartTrendlineType.Exp;
                case TChartTrendlineType.Linear: return TXlsxChartTrendlineType.Linear;
                case TChartTrendlineType.Logarithmic: return TXlsxChartTrendlineType.Log;
                case TChartTrendlineType.MovingAverage: return TXlsxChartTrendlineType.MovingAvg;
                case TChartTrendlineType.Polynomial: return TXlsxChartTrendlineType.Poly;
                case TChartTrendlineType.Power: return TXlsxChartTrendlineType.Power;
                default: FlxMessages.ThrowException(FlxErr.ErrInternal, "/1266", (int)trendlineType, "TChartTrendlineType", "TXlsxChartTrendlineType"); 
                    return TXlsxChartTrendlineType.Linear;
            }
        }
    }

	/// <summary>
	/// Error bars default to both directions with a fixed value. Custom values come from the Plus
	/// and Minus sources, and every Arrange* call updates each one on its own, skipping whichever
	/// is null.
	/// </summary>
	internal class TXlsxChartErrBars
	{
		public TFutureStorage FutureStorage;
        internal TXlsxChartErrDir ErrDir;
        internal TXlsxChartErrBarType ErrBarType = TXlsxChartErrBarType.Both;
        internal TXlsxChartErrValType ErrValType = TXlsxChartErrValType.FixedVal;
        internal bool NoEndCap;
        internal TXlsxChartNumDataSource Plus;
        internal TXlsxChartNumDataSource Minus;
        internal double Val;
        internal TObjectProperties SpPr;

		public TXlsxChartErrBars()
		{
		}

		/// <summary>
		/// Plus and Minus get separate copies, so changing a cloned source never affects the
		/// original.
		/// </summary>
		internal TXlsxChartErrBars Clone()
		{
			TXlsxChartErrBars ret = new TXlsxChartErrBars();
            ret.ErrDir = ErrDir;
            ret.ErrBarType = ErrBarType;
            ret.ErrValType = ErrValType;
            ret.NoEndCap = NoEndCap;
            if (Plus != null) ret.Plus = Plus.Clone();
            if (Minus != null) ret.Minus = Minus.Clone();
			ret.Val = Val;
            if (SpPr != null) ret.SpPr = (TObjectProperties)SpPr.Clone();
            ret.FutureStorage = TFutureStorage.Clone(FutureStorage);
			return ret;
		}

		internal void AddFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FutureStorage, R);
		}

		internal void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
		{
            if (Plus != null) Plus.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
            if (Minus != null) Minus.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
		}

		internal void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
		{
            if (Plus != null) Plus.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
            if (Minus != null) Minus.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
		}

		internal void ArrangeRenameTable(string oldName, string newName)
		{
            if (Plus != null) Plus.ArrangeRenameTable(oldName, newName);
            if (Minus != null) Minus.ArrangeRenameTable(oldName, newName);
		}

		internal void ArrangeCopySheet(TSheetInfo SheetInfo)
		{
            if (Plus != null) Plus.ArrangeCopySheet(SheetInfo);
            if (Minus != null) Minus.ArrangeCopySheet(SheetInfo);
		}

		internal void ClearBoundsToExternalSheets()
		{
            if (Plus != null) Plus.ClearBoundsToExternalSheets();
            if (Minus != null) Minus.ClearBoundsToExternalSheets();
		}

		internal void ArrangeCopyRange(int RowOffset, int ColOffset, TSheetInfo SheetInfo)
		{
            if (Plus != null) Plus.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
            if (Minus != null) Minus.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
		}
	}

    /// <summary>
    /// IsNumRef records whether NumRefOrLit holds a reference or literal data; Clone keeps the
    /// flag, and the Arrange* methods forward to NumRefOrLit whatever the flag says.
    /// </summary>
    internal class TXlsxChartNumDataSource
    {
        internal bool IsNumRef;
        internal TXlsxChartNumRef NumRefOrLit;
	
		public TXlsxChartNumDataSource()
		{
		}

		internal TXlsxChartNumDataSource Clone()
		{
			TXlsxChartNumDataSource ret = new TXlsxChartNumDataSource();
			ret.IsNumRef = IsNumRef;
			if (NumRefOrLit != null) ret.NumRefOrLit = NumRefOrLit.Clone();
			return ret;
		}

		internal void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
		{
			if (NumRefOrLit != null) NumRefOrLit.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
		}

		internal void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
		{
			if (NumRefOrLit != null) NumRefOrLit.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
		}

		internal void ArrangeRenameTable(string oldName, string newName)
		{
			if (NumRefOrLit != null) NumRefOrLit.ArrangeRenameTable(oldName, newName);
		}

		internal void ArrangeCopySheet(TSheetInfo SheetInfo)
		{
			if (NumRefOrLit != null) NumRefOrLit.ArrangeCopySheet(SheetInfo);
		}

		internal void ClearBoundsToExternalSheets()
		{
			if (NumRefOrLit != null) NumRefOrLit.ClearBoundsToExternalSheets();
		}

		internal void ArrangeCopyRange(int RowOffset, int ColOffset, TSheetInfo SheetInfo)
		{
			if (NumRefOrLit != null) NumRefOrLit.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
		}
    }

    /// <summary>
    /// SourceType is readonly and fixed at construction, so Clone passes it to the constructor
    /// instead of assigning it.
    /// </summary>
    internal class TXlsxChartAxDataSource
    {
        internal readonly TAxDataSourceType SourceType;
        internal TXlsxChartRef RefOrLit;

        public TXlsxChartAxDataSource(TAxDataSourceType aSourceType)
        {
            SourceType = aSourceType;
        }

        internal TXlsxChartAxDataSource Clone()
        {
            TXlsxChartAxDataSource ret = new TXlsxChartAxDataSource(SourceType);
            // CloneBase is used because RefOrLit is typed as the base TXlsxChartRef.
            if (RefOrLit != null) ret.RefOrLit = RefOrLit.CloneBase();
            return ret;
        }

        internal void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
        {
            if (RefOrLit != null) RefOrLit.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
        }

        internal void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
        {
            if (RefOrLit != null) RefOrLit.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
        }

        internal void ArrangeRenameTable(string oldName, string newName)
        {
            if (RefOrLit != null) RefOrLit.ArrangeRenameTable(oldName, newName);
        }

        internal void ArrangeCopySheet(TSheetInfo SheetInfo)
        {
            if (RefOrLit != null) RefOrLit.ArrangeCopySheet(SheetInfo);
        }

        internal void ClearBoundsToExternalSheets()
        {
            if (RefOrLit != null) RefOrLit.ClearBoundsToExternalSheets();
        }

        internal void ArrangeCopyRange(int RowOffset, int ColOffset, TSheetInfo SheetInfo)
        {
            if (RefOrLit != null) RefOrLit.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
        }

    }

	/// <summary>
	/// Clone keeps a null Points array as null rather than turning it into an empty one.
	/// </summary>
	internal class TXlsxChartDPtList
	{
        internal TXlsxChartDPt[] Points;

		public TXlsxChartDPtList()
		{
		}

		internal TXlsxChartDPtList Clone()
		{
			TXlsxChartDPtList ret = new TXlsxChartDPtList();
			if (Points == null) return ret;
			ret.Points = new TXlsxChartDPt[Points.Length];
			// Each element is cloned, so every slot of Points must hold a point; a null entry
			// would fail on Clone.
			for (int i = 0; i < Points.Length; i++)
			{
				ret.Points[i] = Points[i].Clone();
			}
			return ret;
		}
	}

	/// <summary>
	/// Formatting for one data point, matched to its point by Idx.
	/// </summary>
	internal class TXlsxChartDPt
	{
		public TFutureStorage FutureStorage;

		internal long Idx;
		internal bool InvertIfNegative;
		internal TXlsxChartMarker Marker;
		internal bool Bubble3D;
		/// <summary>
		/// Nullable so that an unset explosion stays apart from an explicit zero.
		/// </summary>
		internal long? Explosion;
        internal TObjectProperties SpPr;
		internal TXlsxChartPictureOptions PictureOptions;

		public TXlsxChartDPt()
		{
		}
		
		/// <summary>
		/// Marker, SpPr and PictureOptions are deep-copied only when present; the value fields,
		/// including the nullable Explosion, are copied directly.
		/// </summary>
		internal TXlsxChartDPt Clone()
		{
			TXlsxChartDPt ret = new TXlsxChartDPt();
			ret.Idx = Idx;
			ret.InvertIfNegative = InvertIfNegative;
			if (Marker != null) ret.Marker = Marker.Clone();
			ret.Bubble3D = Bubble3D;
			ret.Explosion = Explosion;
			if (SpPr != null) ret.SpPr = (TObjectProperties)SpPr.Clone();
			if (PictureOptions != null) ret.PictureOptions = PictureOptions.Clone();
			ret.FutureStorage = TFutureStorage.Clone(FutureStorage);
			return ret;
		}

		internal void AddFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FutureStorage, R);
		}
	}
}
