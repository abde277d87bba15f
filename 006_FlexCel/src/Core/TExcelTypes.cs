using System;
using System.Reflection;
using System.Globalization;
using System.Windows.Forms;
using FlexCel.Core;
using System.Security.Principal;

namespace FlexCel.Core
{
    /// <summary>
    /// This class contains helper members to convert the incoming values of SetValue() methods to valid values for the cells.
    /// </summary>
    public static class TExcelTypes
    {
        /// <summary>
        /// Converts an object to FlexCel internal cell value.
        /// </summary>
        /// <param name="o">Object to convert.</param>
        /// <returns>A valid cell type.</returns>
        public static TCellType ObjectToCellType([Alias("Object", "TCellValue", true)] object o)
        {
            // Null has to be handled before GetType is called below.
            if (o == null) return TCellType.Empty;
            // These types are tested ahead of the type-code switch, so they are classified by
            // their own type, never by their type code.
            if (o is TFlxFormulaErrorValue) return TCellType.Error;
            if (o is TFormula) return TCellType.Formula;
            if (o is TRichString) return TCellType.RichString;

            switch (Type.GetTypeCode(o.GetType()))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return TCellType.Number;

                case TypeCode.DateTime:
                    return TCellType.Date;

                case TypeCode.Char:
                case TypeCode.String:
                    return TCellType.String;

                case TypeCode.Boolean:
                    return TCellType.Bool;

                case TypeCode.Empty:
                case TypeCode.DBNull:
                    return TCellType.Empty;
            }
            // Any other object falls to Missing here instead of being converted. That includes
            // arrays and custom classes, which have TypeCode.Object.
            return TCellType.Missing;
        }

        /// <summary>
        /// Converts an object to something acceptable to a cell.
        /// </summary>
        /// <param name="o">Object to convert.</param>
        /// <param name="Dates1904">True if the object is in 1904 format, false if it is in 1900 format.</param>
        /// <returns>An acceptable cell value.</returns>
        [return: Alias("Object", "TCellValue", true)]
        public static object ConvertToAllowedObject([Alias("Object", "TCellValue", true)] object o, bool Dates1904)
        {
            if (o is double) return o;
            if (o == null) return o;

            if (FlxUtils.IsType<TRichString>(o, out TRichString rs)) return rs.ToString();
            if (o is TFlxFormulaErrorValue) return o;
            // A formula is replaced by its result, which is converted in turn. A nested formula or
            // array therefore resolves to a plain value.
            if (FlxUtils.IsType<TFormula>(o, out TFormula f)) return ConvertToAllowedObject(f.Result, Dates1904);
            if (o is TMissingArg) return "";
            // Only the top-left element of a 2D array is kept. An array with a zero-length
            // dimension falls through and becomes its string form.
            if (FlxUtils.IsType<object[,]>(o, out object[,] oArr) && oArr.GetLength(0) > 0 && oArr.GetLength(1) > 0)
            {
                return ConvertToAllowedObject(oArr[0,0], Dates1904);
            }

            switch (Type.GetTypeCode(o.GetType()))
            {
                case TypeCode.Double:
                    return o;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Decimal:
                    // Every numeric type becomes a double. Int64, UInt64 and decimal values beyond
                    // double precision are rounded.
                    return Convert.ToDouble(o, CultureInfo.CurrentCulture);

                case TypeCode.DateTime:
                    // The same DateTime gives a different serial number depending on Dates1904.
                    return FlxDateTime.ToOADate((DateTime)o, Dates1904);

                case TypeCode.Char:
                    return Convert.ToString(o, CultureInfo.CurrentCulture);
                case TypeCode.Empty:
                case TypeCode.DBNull:
                    return null;
                case TypeCode.Boolean:
                    return o;
            }
            // Any other type becomes its string form. The result is therefore only ever a double,
            // bool, string, error value or null.
            return Convert.ToString(o, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Compares two byte arrays.
        /// </summary>
        /// <param name="a1">First array.</param>
        /// <param name="a2">Second array.</param>
        /// <returns>True if they are equal, false otherwise.</returns>
        public static bool SameByteArray(byte[] a1, byte[] a2)
        {
            return FlxUtils.CompareMem(a1, a2);
        }

        /// <summary>
        /// Returns a cell form a formula value. If o is an error, the error type is the same.
        /// </summary>
        [return: Alias("TCellValue")]
        internal static object CellValue([Alias("TFormulaValue")] object o)
        {
            return o;
        }

        internal static double GetNumberFromObject([Alias("TCellValue")] object o, out TCellType CellType, out TFlxFormulaErrorValue Err)
        {
            // Dates are converted with the 1900 system here, whatever the workbook uses.
            o = ConvertToAllowedObject(o, false);

            if (o is double)
            {
                CellType = TCellType.Number;
                // Err carries meaning only when CellType is Error. Otherwise it holds ErrNA.
                Err = TFlxFormulaErrorValue.ErrNA;
                return (double)o;
            }

            if (o is TFlxFormulaErrorValue ferr)
            {
                CellType = TCellType.Error;
                Err = (TFlxFormulaErrorValue)o;
                return double.NaN;
            }

            // After conversion, only null, a string or a bool can reach this point. CellType is
            // therefore Empty, String or Bool, and Empty returns NaN.
            CellType = (TCellType)TExcelTypes.ObjectToCellType(o);
            Err = TFlxFormulaErrorValue.ErrNA;

            if (CellType == TCellType.Bool)
            {
                return ((bool)o) ? 1 : 0;
            }

            // Only an empty string counts as zero, including a TMissingArg, which was turned into
            // "". Numeric text such as "12" is not parsed and gives NaN.
            if (CellType == TCellType.String && string.IsNullOrEmpty((string)o))
            {
                return 0;
            }

            return double.NaN;
        }
    }
}
