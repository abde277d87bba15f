using System;
using System.Drawing;
using FlexCel.Core;
#if WPF
using RectangleF = System.Windows.Rect;
#endif

namespace FlexCel.Core 
{
	/// <summary>
	///  Error bars of a chart series.
	/// </summary>
	public class TChartErrorBars: ICloneable
	{
	
		TChartErrorBarDirection FDirection;
		TChartErrorBarBarType FBarType;
		TChartErrorBarErrorType FErrorType;
		bool FIsTShaped;
		double FNumValue;
		ChartLineOptions FLineOptions;

		double[] FValuesPlus;
		double[] FValuesMinus;
		double FStdAvg;

		readonly string FCustomDefPlus;
		readonly string FCustomDefMinus;

		[Alias("TCellValue")]
		object[] FCustomValuesPlus;
		[Alias("TCellValue")]
		object[] FCustomValuesMinus;


		public TChartErrorBars(TChartErrorBarDirection aDirection, TChartErrorBarBarType aBarType, TChartErrorBarErrorType aErrorType, bool aIsTShaped, double aNumValue, ChartLineOptions aLineOptions, string aCustomDefPlus, object[] aCustomValuesPlus, string aCustomDefMinus, object[] aCustomValuesMinus)
		{
			FDirection = aDirection;
			FBarType = aBarType;
			FErrorType = aErrorType;
			FIsTShaped = aIsTShaped;
			FNumValue = aNumValue;
			FLineOptions = aLineOptions;

			FCustomDefPlus = aCustomDefPlus;
			FCustomValuesPlus = aCustomValuesPlus;
			FCustomDefMinus = aCustomDefMinus;
			FCustomValuesMinus = aCustomValuesMinus;
		}

		public TChartErrorBarDirection Direction
		{
			get {return FDirection;}
			set {FDirection = value;}
		}
		public TChartErrorBarBarType BarType
		{
			get {return FBarType;}
			set {FBarType = value;}
		}

		public TChartErrorBarErrorType ErrorType
		{
			get {return FErrorType;}
			set {FErrorType = value;}
		}

		public bool IsTShaped
		{
			get {return FIsTShaped;}
			set {FIsTShaped = value;}
		}

		public double NumValue
		{
			get {return FNumValue;}
			set {FNumValue = value;}
		}

		public ChartLineOptions LineOptions
		{
			get {return FLineOptions;}
		}

		public double[] ValuesPlus
		{
			get {return FValuesPlus;}
		}
		public double[] ValuesMinus
		{
			get {return FValuesMinus;}
		}
		public double StdAvg
		{
			get {return FStdAvg;}
		}

		public string CustomDefPlus
		{
			get {return FCustomDefPlus;}
		}
		public string CustomDefMinus
		{
			get {return FCustomDefMinus;}
		}

		public object[] CustomValuesPlus
		{
			get {return FCustomValuesPlus;}
		}
		public object[] CustomValuesMinus
		{
			get {return FCustomValuesMinus;}
		}


		public void CalcErrorValues(int NumberOfSeries, int SeriesLen, Func<int, int, double> SeriesVal, Func<int, int, bool> SeriesHasVal, int SeriesPos)
		{
			switch (ErrorType)
			{
				case TChartErrorBarErrorType.None:
					FValuesPlus = null;
					FValuesMinus = null;
					break;

				case TChartErrorBarErrorType.Percentage:
					FValuesPlus = new double[SeriesLen];
					for (int k = 0; k < FValuesPlus.Length; k++)
						FValuesPlus[k] = SeriesVal(SeriesPos, k) * NumValue/100;

					FValuesMinus = FValuesPlus;
					break;
			
				case TChartErrorBarErrorType.FixedValue:
					FValuesPlus = new double[SeriesLen];
					for (int k = 0; k < FValuesPlus.Length; k++)
						FValuesPlus[k] = NumValue;

					FValuesMinus = FValuesPlus;
					break;
			
				case TChartErrorBarErrorType.Custom:

					FillValuesFromCustom(SeriesLen, out FValuesPlus, FCustomValuesPlus);	
					FillValuesFromCustom(SeriesLen, out FValuesMinus, FCustomValuesMinus);	
					break;

				case TChartErrorBarErrorType.StdDev:
					CalcStdDevErr(false, SeriesLen, SeriesVal, SeriesHasVal, SeriesPos);
					break;

				case TChartErrorBarErrorType.StdErr:
					CalcStdDevErr(true, SeriesLen, SeriesVal, SeriesHasVal, SeriesPos);
					break;

				default:
					FValuesPlus = null;
					FValuesMinus = FValuesPlus;
					break;
				
			}
		}


		private void FillValuesFromCustom(int SeriesLen, out double[] Values, object[] Custom)
		{
			Values = new double[SeriesLen];
			if (Custom != null)
			{
				for (int k = 0; k<Values.Length; k++)
				{
					int coord = k;
					if (Custom.Length == 1) coord = 0;
					if (coord < Custom.Length && Custom[coord] is double)
						Values[k] = (double)Custom[coord];
				}
			}
		}

		private void CalcStdDevErr(bool IsStdErr, int SeriesLen, Func<int, int, double> SeriesVal, Func<int, int, bool> SeriesHasVal, int SeriesPos)
		{
			//https://en.wikipedia.org/wiki/Propagation_of_uncertainty

			double Var = 0; 
			double n = 0;
			double av = 0;
			for (int i = SeriesPos; i < SeriesPos + 1; i++)
				for (int k = 0; k<SeriesLen; k++)
				{
					av += SeriesVal(i, k);
					if (SeriesHasVal(i, k)) 
						n += 1;
				}

			if (n < 1) av = 0;
			else av/=n;

			FStdAvg = av;

			for (int i = SeriesPos; i < SeriesPos + 1; i++)
				for (int k = 0; k<SeriesLen; k++)
				{
					if (SeriesHasVal(i, k)) Var += Math.Pow(SeriesVal(i, k) - av, 2);
				}

			if (n <= 2) Var = 0;
			else
			{
				Var/=n - 1;
				if (IsStdErr) Var/=n;
			}
			
			if (Var < 0) Var = 0;
			else Var = Math.Sqrt(Var);

			if (!IsStdErr) Var *= NumValue;
			FValuesPlus = new double[SeriesLen];
			for (int k = 0; k<FValuesPlus.Length; k++)
				FValuesPlus[k] = Var;

			FValuesMinus = FValuesPlus;

		}


		public object Clone()
		{
			TChartErrorBars Result = (TChartErrorBars)MemberwiseClone();

			if (LineOptions != null) Result.FLineOptions = (ChartLineOptions) LineOptions.Clone();
			if (FValuesPlus != null) Result.FValuesPlus = (double[])FValuesPlus.Clone();
			if (FValuesMinus != null) Result.FValuesMinus = (double[])FValuesMinus.Clone();
			if (FCustomValuesPlus != null) Result.FCustomValuesPlus = (object[])FCustomValuesPlus.Clone();
			if (FCustomValuesMinus != null) Result.FCustomValuesMinus = (object[])FCustomValuesMinus.Clone();

			return Result;
		}

		internal double AddPlusValue(double dmax, int k)
		{
			if (ValuesPlus == null) return dmax;
			if (BarType == TChartErrorBarBarType.Plus || BarType == TChartErrorBarBarType.Both) return dmax + ValuesPlus[k];
			return dmax;
		}

		internal double AddMinusValue(double dmin, int k)
		{
			if (ValuesMinus == null) return dmin;
			if (BarType == TChartErrorBarBarType.Minus || BarType == TChartErrorBarBarType.Both) return dmin - ValuesMinus[k];
			return dmin;
		}

	}
}
