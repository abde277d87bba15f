/*
 * Maps a series' category values, read as date serial numbers, onto an axis ordered by date. Fill
 * must run first. It records the rounded minimum and maximum dates and builds two index arrays
 * linking original series positions to sorted plot positions, and the Transform methods then read
 * those arrays. ConvertDateUnit uses the workbook's 1904 setting, while the static helpers take
 * that setting as an argument and need no workbook.
 */
using System;
using FlexCel.Core;
using System.Collections.Generic;

namespace FlexCel.Render
{
    /// <summary>
    /// Pairs a category's original index with its numeric value; CompareTo looks only at the value,
    /// so sorting a list of these puts the categories in date order.
    /// </summary>
    internal struct TDateAxisPos: IComparable
    {
        internal int Position;
        internal double Value;
        internal TDateAxisPos(int aPosition, double aValue)
        {
            Position = aPosition;
            Value = aValue;
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            return Value.CompareTo(((TDateAxisPos)obj).Value);
        }
        #endregion
    }

    internal class TDateAxisTransform
    {
        int[] SeriesToPoints;
        int[] PointsToSeries;

        [Borrower]
        readonly ExcelFile Workbook;
        internal TDateAxisTransform(ExcelFile aWorkbook)
        {
            Workbook = aWorkbook;
        }

        internal double MinDate;
        internal double MaxDate;
        /// <summary>
        /// Returns true when any category is neither null nor a double. Example with Days and
        /// values [3.7, null, 1.2, "x"]: the list holds (0,3.7) and (2,1.2), which sort to
        /// (2,1.2),(0,3.7). That gives PointsToSeries [2,0,0,0], SeriesToPoints [1,0,0,0], MinDate
        /// 1, MaxDate 3 and a result of true.
        /// </summary>
        internal bool Fill(ChartSeries Series, TDateUnits DateUnits, object[] FirstCategoryValues)
        {
            if (FirstCategoryValues == null) return false;
            bool HasErrorValue = false;

            List<TDateAxisPos> ValuesList = new List<TDateAxisPos>(FirstCategoryValues.Length);


            bool isFirst = true;
            for (int i = 0; i < FirstCategoryValues.Length; i++)
            {
                if (FirstCategoryValues[i] == null) continue; //this is from an empty cell, not an error cell. Xls plots it as if the point didnt exists.
                
                if (!(FirstCategoryValues[i] is double)) 
                {
                        HasErrorValue = true; continue;
                }

                double val = (double)FirstCategoryValues[i];
                
                ValuesList.Add(new TDateAxisPos(i, val));

                if (isFirst)
                {
                    MinDate = ConvertDateUnit(val, DateUnits);
                    MaxDate = MinDate;
                    isFirst = false;
                }
                else
                {
                    double cval = ConvertDateUnit(val, DateUnits);
                    if (cval < MinDate) MinDate = cval;
                    if (cval > MaxDate) MaxDate = cval;
                }
            }
            // List.Sort is not stable, so categories with equal values may end up in either order.
            ValuesList.Sort();

            SeriesToPoints = new int[FirstCategoryValues.Length];
            PointsToSeries = new int[FirstCategoryValues.Length];

            for (int i = ValuesList.Count; i < SeriesToPoints.Length; i++)
            {
                SeriesToPoints[i] = 0;
                PointsToSeries[i] = 0;
            }

            // Slot i of PointsToSeries names the series index plotted at sorted point i, and
            // SeriesToPoints is its inverse; slots for skipped categories keep 0.
            for (int i = 0; i < ValuesList.Count; i++)
            {
                PointsToSeries[i] = ValuesList[i].Position;
                SeriesToPoints[ValuesList[i].Position] = i;
            }
            return HasErrorValue;
        }


        /// <summary>
        /// Hands back the input unchanged before Fill has run, when it falls outside the array, or
        /// when the stored entry is negative.
        /// </summary>
        internal int TransformPointsToSeries(int position)
        {
            if (PointsToSeries == null) return position;
            if (position < 0 || position >= PointsToSeries.Length) return position;
            if (PointsToSeries[position] < 0) return position; //special points like -5 in bubbles.
            return PointsToSeries[position];
        }

        /// <summary>
        /// Inverse lookup of TransformPointsToSeries, with the same fallbacks to returning the
        /// input.
        /// </summary>
        internal int TransformSeriesToPoints(int position)
        {
            if (SeriesToPoints == null) return position;
            if (position < 0 || position >= SeriesToPoints.Length) return position;
            if (SeriesToPoints[position] < 0) return position; //special points like -5 in  bubbles
            return SeriesToPoints[position];
        }

        internal double DateRange
        {
            get{return MaxDate - MinDate;}
        }

        /// <summary>
        /// Rounds down to the start of the unit: Days floors the serial, Months moves to the 1st of
        /// that month and Years to January 1, while other units pass through. For example, a
        /// mid-March serial becomes that year's March 1 serial under Months.
        /// </summary>
        internal double ConvertDateUnit(double d, TDateUnits DateUnits)
        {
            switch (DateUnits)
            {
                case TDateUnits.Days:
                    return Math.Floor(d);

                case TDateUnits.Months:
                    DateTime t = FlxDateTime.FromOADate(d, Workbook.OptionsDates1904);
                    return FlxDateTime.ToOADate(new DateTime(t.Year, t.Month, 1), Workbook.OptionsDates1904);

                case TDateUnits.Years:
                    return FlxDateTime.ToOADate(new DateTime(FlxDateTime.FromOADate(d, Workbook.OptionsDates1904).Year, 1, 1), Workbook.OptionsDates1904);

            }
            return d;
        }

        
        /// <summary>
        /// Steps by Number whole units through DateTime, so month and year steps follow calendar
        /// lengths; adding one month to January 31 lands on the last day of February.
        /// </summary>
        internal static double AddDateUnit(double d, TDateUnits DateUnits, int Number, bool Dates1904)
        {
            switch (DateUnits)
            {
                case TDateUnits.Days:
                    return FlxDateTime.ToOADate(FlxDateTime.FromOADate(d, Dates1904).AddDays(Number), Dates1904);
                case TDateUnits.Months:
                    return FlxDateTime.ToOADate(FlxDateTime.FromOADate(d, Dates1904).AddMonths(Number), Dates1904);
                case TDateUnits.Years: 
                    return FlxDateTime.ToOADate(FlxDateTime.FromOADate(d, Dates1904).AddYears(Number), Dates1904);
            }
            return d;
           
        }

        /// <summary>
        /// Returns a fixed constant per unit: 28 for months, 365 for years and 1 for days or any
        /// other unit.
        /// </summary>
        internal static int MinDateUnit(TDateUnits DateUnits)
        {
            switch (DateUnits)
            {
                case TDateUnits.Months: return 28;
                case TDateUnits.Years: return 365;

            }
            return 1;
        }
    }
}
