/*
 * Evaluates Excel's date and time worksheet functions over serial day numbers, using the
 * workbook's 1900 or 1904 date system wherever a serial is converted. Tokens built on
 * TNDoubleArgToken receive their arguments already converted to doubles in Calc. The others
 * override Evaluate and take arguments off the token list one at a time. Serials pass to and from
 * DateTime through FlxDateTime.ToOADate and FromOADate. Bad input is reported mostly by returning
 * a TFlxFormulaErrorValue, such as ErrNA, ErrValue or ErrNum.
 */
using System;
using System.Data;

namespace FlexCel.Core
{
    /// <summary>
    ///  Represents the DATE function.
    /// </summary>
	internal sealed class TDateToken: TNDoubleArgToken
    {
        #region Tokens
        internal TDateToken(Ptg aId, TFunctionParams aFuncData):base(3, aId, aFuncData)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// The code reads x[0] as the day, x[1] as the month and x[2] as the year; any value that
        /// GetInt or GetUInt rejects gives ErrNA.
        /// </summary>
        protected override object Calc(double[] x, bool Dates1904)
        {
            TFlxFormulaErrorValue error;

            int day;
            if (GetInt(x[0], out day, out error) == false) return TFlxFormulaErrorValue.ErrNA;
            int month;
            if (GetInt(x[1], out month, out error) == false) return TFlxFormulaErrorValue.ErrNA;
            uint year;
            if (GetUInt(x[2], out year, out error) == false) return TFlxFormulaErrorValue.ErrNA;

            // Years below 1900 are taken as offsets from 1900, so 99 becomes 1999 and 0 becomes
            // 1900.
            if (year < 1900) year = unchecked(year + 1900);

            // DateTime only spans years 1 to 9999, so any year outside that range gives ErrValue
            // before a DateTime is built.
            if (year < DateTime.MinValue.Year || year > DateTime.MaxValue.Year)
                return TFlxFormulaErrorValue.ErrValue;

            // Starting at January 1 and adding month-1 months, then day-1 days, lets out-of-range
            // parts roll over: year 2020, month 14, day 0 gives February 1 2021 minus one day,
            // January 31 2021.
            DateTime result = new DateTime((int)year, 1, 1);
            result = result.AddMonths(month - 1);
            result = result.AddDays(day - 1);

            return FlxDateTime.ToOADate(result, Dates1904);
        }

        #endregion
    }

    /// <summary>
    ///  Represents the TIME function.
    /// </summary>
	internal sealed class TTimeToken : TNDoubleArgToken
    {
        #region Tokens
        internal TTimeToken(Ptg aId, TFunctionParams aFuncData):base(3, aId, aFuncData)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Arguments are read in reverse slots: x[2] is the hour, x[1] the minute and x[0] the
        /// second, each of which must pass GetUInt or the result is ErrNA.
        /// </summary>
        protected override object Calc(double[] x, bool Dates1904)
        {

            TFlxFormulaErrorValue error;

            uint hour;
            if (GetUInt(x[2], out hour, out error) == false) return TFlxFormulaErrorValue.ErrNA;
            uint minute;
            if (GetUInt(x[1], out minute, out error) == false) return TFlxFormulaErrorValue.ErrNA;
            uint second;
            if (GetUInt(x[0], out second, out error) == false) return TFlxFormulaErrorValue.ErrNA;


            // Integer division carries overflowing seconds into minutes and minutes into hours,
            // and the hour wraps at 24: hour 25, minute 90, second 30 gives (25 + (90 + 0) / 60) %
            // 24 = 2, minute 90 % 60 = 30, second 30, so 02:30:30.
            DateTime result = new DateTime(1900, 1, 1, (int)((hour + (minute + second / 60) / 60) % 24), (int)((minute + (int)(second / 60)) % 60), (int)(second % 60));
            // Subtracting the floor drops the whole-day part of the serial and keeps only the
            // fraction of a day.
            double r = FlxDateTime.ToOADate(result);
            return r - Math.Floor(r);
        }

        #endregion
    }

    /// <summary>
    /// Represents the NOW function.
    /// </summary>
    internal sealed class TNowToken : TBaseFunctionToken
    {
        #region Tokens
        internal TNowToken(Ptg aId, TFunctionParams aFuncData):base(0, aId, aFuncData)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// The local clock time becomes a serial whose fraction is the time of day.
        /// </summary>
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            DateTime now = DateTime.Now;
            return FlxDateTime.ToOADate(now, wi.Dates1904);
        }
        #endregion
    }

     /// <summary>
    ///  Represents the TODAY function.
    /// </summary>
   internal sealed class TTodayToken : TBaseFunctionToken
    {
        #region Tokens
        internal TTodayToken(Ptg aId, TFunctionParams aFuncData)
            : base(0, aId, aFuncData)
        {
        }

        #endregion

        #region Methods
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            DateTime now = DateTime.Now;
            // Flooring drops the time fraction, leaving the serial for the start of today.
            return Math.Floor(FlxDateTime.ToOADate(now, wi.Dates1904));
        }
        #endregion
    }

   /// <summary>
   ///  Represents the Weekday function.
   /// </summary>
   internal sealed class TWeekDayToken : TNDoubleArgToken
   {
       #region Tokens
        internal TWeekDayToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// With one argument, x[0] is the date and return type 1 is used; with two, x[0] is the
        /// rounded return type and x[1] the date, and a type outside 1 to 3 gives ErrNA.
        /// </summary>
        protected override object Calc(double[] x, bool Dates1904)
        {
            int ResultType = 1;
            double d1 = x[0];

            if (x.Length > 1)
            {
                ResultType = (int)Math.Round(x[0]);
                if (ResultType < 1 || ResultType > 3) return TFlxFormulaErrorValue.ErrNA;
                d1 = x[1];
            }

            return CalcWeekDay(ResultType, d1, Dates1904);
        }

       private static object CalcWeekDay(int ResultType, double d1, bool Dates1904)
       {
           // DayOfWeek counts Sunday as 0 through Saturday as 6, and each case remaps it: type 1
           // gives Sunday 1 to Saturday 7, type 2 gives Monday 1 to Sunday 7, and type 3 gives
           // Monday 0 to Sunday 6, so a Sunday returns 1, 7 or 6.
           DateTime dt1 = FlxDateTime.FromOADate(d1, Dates1904);
           double r1;
           double r2;

           switch (ResultType)
           {
               case 1:
                   return (int)dt1.DayOfWeek + 1.0;
               case 2:
                   r1 = (int)dt1.DayOfWeek;
                    return r1 == 0 ? (object)7 : r1;
               case 3:
                   r2 = (int)dt1.DayOfWeek;
                   return r2 == 0 ? (object)6 : r2 - 1;
               default:
                  return TFlxFormulaErrorValue.ErrValue;
           }
       }

        #endregion
   }

   /// <summary>
   ///  Represents the Days360 function.
   /// </summary>
   internal sealed class TDays360Token : TBaseFunctionToken
   {
       #region Tokens
        internal TDays360Token(int ArgCount, Ptg aId, TFunctionParams aFuncData) : base(ArgCount, aId, aFuncData)
        {
        }
        #endregion

        #region Methods
       /// <summary>
       /// When a third argument exists, the method flag is read first and must convert to a boolean
       /// or the result is ErrNA; then date1 and date2 are read, and in the arithmetic below date1
       /// acts as the end date and date2 as the start.
       /// </summary>
       internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
       {
            bool method = false; //false is US, true is EU.

            if (FArgCount > 2)
            {
                object argMeth = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (argMeth is TFlxFormulaErrorValue) return argMeth;

                if (TBaseParsedToken.ExtToBool(argMeth, out method) == false) return TFlxFormulaErrorValue.ErrNA;
            }

            object obj1 = GetOneDate(FTokenList, wi, CalcState, CalcStack);
            if (obj1 is TFlxFormulaErrorValue) return obj1;
            DateTime date1 = (DateTime)obj1;

            object obj2 = GetOneDate(FTokenList, wi, CalcState, CalcStack);
            if (obj2 is TFlxFormulaErrorValue) return obj2;
            DateTime date2 = (DateTime)obj2;

            // Every month in the gap counts as 30 days; the adjusted day numbers are then added to
            // the month count.
            int days = unchecked((date1.Month - date2.Month) + 12 * (date1.Year - date2.Year));

            int s1 = date1.Day;
            int s2 = date2.Day;

            // A start day of 31 becomes 30; in the US method a start on the last day of February
            // (the 29th, or the 28th in a non-leap year) also becomes 30.
            if (s2 > 30) s2 = 30;
            if (!method && date2.Month == 2)
                if (date2.Day == 29 || (date2.Day == 28 && !DateTime.IsLeapYear(date2.Year))) s2 = 30;

            // An end day of 31 always becomes 30 in the EU method, but in the US method only when
            // the adjusted start day is 30. Example, US: start February 28 2021, end March 31 2021
            // gives 1 month, s2 = 30, s1 = 30, so 30 + 30 - 30 = 30.
            if (s1 > 30) 
            {
                if (!method) { if (s2 >= 30) s1 = 30; }
                else s1 = 30;
            }
             
            // Being checked, an overflowing total raises OverflowException rather than wrapping.
            return checked(days*30 + s1 - s2);
       }

       /// <summary>
       /// Evaluation errors pass through unchanged. Strings are parsed as date text, and other
       /// values are converted to a serial and then to a DateTime; a failed conversion gives
       /// ErrValue.
       /// </summary>
       private static object GetOneDate(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
       {
           object obj = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
           if (obj is TFlxFormulaErrorValue) return obj;

           string s = obj as string;
           if (s != null)
           {
                DateTime date;
                if (PlatformSpecific.ConvertDateToNumber(s, wi.Dates1904, out date) == false) return TFlxFormulaErrorValue.ErrValue;
                return date;
           }

            double d;
            if (TBaseParsedToken.ExtToDouble(obj, out d, wi.Dates1904) == false) return TFlxFormulaErrorValue.ErrValue;

           return FlxDateTime.FromOADate(d, wi.Dates1904);
       }
       #endregion
    }

   /// <summary>
   ///  Represents the DateDif function.
   /// </summary>
   internal sealed class TDateDifToken : TBaseFunctionToken
   {
       #region Tokens
       internal TDateDifToken(Ptg aId, TFunctionParams aFuncData)
           : base(3, aId, aFuncData)
       {
       }
        #endregion

        #region Methods
       /// <summary>
       /// Arguments are read as interval, then date1, then date2, and Calculate receives date2
       /// before date1, so the value read last becomes the start date. A non-null result from a
       /// Get...Argument helper is an error that is returned at once.
       /// </summary>
       internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
       {
           if (FArgCount != 3) return TFlxFormulaErrorValue.ErrNA;

           string interval = string.Empty;
           object[,] intArr;
           {object resultErr = TBaseParsedToken.GetStringArgument(FTokenList, wi, CalcState, CalcStack, ref interval, out intArr); if (resultErr != null) return resultErr;}

           double date1 = 0;
           object[,] date1Arr;
           { object resultErr = TBaseParsedToken.GetDoubleArgument(FTokenList, wi, CalcState, CalcStack, ref date1, out date1Arr); if (resultErr != null) return resultErr; }

           double date2 = 0;
           object[,] date2Arr;
           { object resultErr = TBaseParsedToken.GetDoubleArgument(FTokenList, wi, CalcState, CalcStack, ref date2, out date2Arr); if (resultErr != null) return resultErr; }

           if (!wi.IsArrayFormula)
           {
               return Calculate(interval, date2, date1, wi.Dates1904);
           }
           else
           {
               // In array mode the result starts with the interval array's size, or 1x1, and each
               // date array may then resize it.
               int cols = 1;
               int rows = 1;
               if (intArr != null)
               {
                   cols = intArr.GetLength(1);
                   rows = intArr.GetLength(0);
               }

               CalcDateDims(date2Arr, ref cols, ref rows);
               CalcDateDims(date1Arr, ref cols, ref rows);

               object[,] ret = new object[rows, cols];

               for (int i = 0; i < ret.GetLength(0); i++)
                   for (int j = 0; j < ret.GetLength(1); j++)
                   {
                       
                       ret[i, j] = CalculateObj(TBaseParsedToken.GetItem(intArr, i, j), TBaseParsedToken.GetItem(date2Arr,i,j), TBaseParsedToken.GetItem(date1Arr,i,j), wi.Dates1904);
                       // An abort stops the loop and makes the whole result ErrNA.
                       if (CalcState.Aborted) return TFlxFormulaErrorValue.ErrNA;
                   }

                   return TBaseParsedToken.UnPack(ret);
           }

       }

       /// <summary>
       /// The array's size is taken when the current size is 1 or larger, unless the array's size
       /// is 1. For columns: current 3 against an array of 2 gives 2, current 3 against 1 stays 3,
       /// and current 1 against 4 gives 4.
       /// </summary>
       private static void CalcDateDims(object[,] ArrDate1, ref int Cols, ref int Rows)
       {
           if (ArrDate1 != null)
           {
               int cols1 = ArrDate1.GetLength(1);
               if (Cols == 1 || Cols > cols1)
                   if (cols1 != 1) Cols = cols1;

               int rows1 = ArrDate1.GetLength(0);
               if (Rows == 1 || Rows > rows1)
                   if (rows1 != 1) Rows = rows1;
           }
       }

     /// <summary>
     /// Each array element is converted separately: the interval to a string and both dates to
     /// doubles, where a failed date conversion gives ErrValue for that cell only.
     /// </summary>
     private object CalculateObj(object interval, object date1, object date2, bool Dates1904)
        {
            string s_interval = FlxConvert.ToString(interval);
            double d_date1;
            if (TBaseParsedToken.GetDouble(date1, out d_date1, Dates1904) == false) return TFlxFormulaErrorValue.ErrValue;
            double d_date2;
            if (TBaseParsedToken.GetDouble(date2, out d_date2, Dates1904) == false) return TFlxFormulaErrorValue.ErrValue;
 
            return Calculate(s_interval, d_date1, d_date2, Dates1904);
        }

        /// <summary>
        /// Times of day are truncated away, and a start after the end gives ErrNum. The interval is
        /// matched case-insensitively, and unknown intervals also give ErrNum.
        /// </summary>
        private static object Calculate(string Interval, double date1, double date2, bool Dates1904)
        {
            date1 = Math.Truncate(date1);
            date2 = Math.Truncate(date2);

            if (date1 > date2) return TFlxFormulaErrorValue.ErrNum;

            DateTime d1 = FlxDateTime.FromOADate(date1, Dates1904);
            DateTime d2 = FlxDateTime.FromOADate(date2, Dates1904);
           
            switch (Interval.ToLowerInvariant()) //this is in ASCII
            {
                case "m":
                    return CalcMonths(d1, d2);
                case "d":
                    return date2 - date1;
                case "y":
                    // A year is dropped when the end's month and day fall before the start's:
                    // March 15 2020 to March 14 2023 gives 3 - 1 = 2.
                    int delta = d1.Month <= d2.Month && (d1.Month != d2.Month || d1.Day <= d2.Day) ? 0 : -1;
                    return checked(d2.Year - d1.Year + delta);
                case "ym":
                    return CalcMonths(d1, d2) % 12;
                case "yd":
                    // The end's month and day move into the start's year, or into the next year if
                    // they fall earlier: November 10 2020 to February 5 2022 compares against
                    // February 5 2021, giving 87 days.
                    int year1 = d1.Month > d2.Month || (d1.Month == d2.Month && d1.Day > d2.Day) ? d1.Year + 1 : d1.Year;
                    // February 29 moved into a non-leap year rolls over to March 1.
                    d2 = new DateTime(year1, d2.Month, 1).AddDays(d2.Day - 1);
                    return (d2-d1).Days;
                case "md": //this seems to ignore "year" so ignore it too.
                    // The end's day moves into the start's month, or into the next month when it
                    // is smaller, wrapping December to January of the next year: December 25 2021
                    // to January 10 2022 gives January 10 2022, so 16 days.
                    int m1 = d1.Day > d2.Day ? checked(d1.Month + 1) : d1.Month;
                    if (m1 > 12) m1 = 1;
                    int year2 = d1.Month > m1 ? d1.Year + 1 : d1.Year;
                    d2 = new DateTime(year2, m1, 1).AddDays(d2.Day - 1);
                    return (d2-d1).Days;
                default:
                    return TFlxFormulaErrorValue.ErrNum;
            }
        }

        /// <summary>
        /// Whole months between the dates, less one when the end day is before the start day:
        /// January 31 to February 28 of the same year gives 1 - 1 = 0.
        /// </summary>
        private static double CalcMonths(DateTime d1, DateTime d2)
        {
            int delta = d1.Day <= d2.Day ? 0 : -1;
            return unchecked((d2.Year - d1.Year) * 12) + (d2.Month - d1.Month) + delta;
        }
        #endregion
    }

    /// <summary>
    ///  Represents the Days function.
    /// </summary>
    internal sealed class TDaysToken : TNDoubleArgToken
    {
        #region Tokens
        internal TDaysToken(Ptg aId, TFunctionParams aFuncData)
            : base(2, aId, aFuncData)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// A negative serial gives ErrNum; otherwise fractions are dropped before subtracting, so
        /// x[1] = 10.9 and x[0] = 3.2 give 7.
        /// </summary>
        protected override object Calc(double[] x, bool Dates1904)
        {
            if (x[1] < 0 || x[0] < 0) return TFlxFormulaErrorValue.ErrNum;

            return Math.Truncate(x[1]) - Math.Truncate(x[0]);
        }
        #endregion
    }
}
