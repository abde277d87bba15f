using System.Diagnostics.CodeAnalysis;
using FlexCel.Core;

namespace FlexCel.Report
{
    ///<summary>
    ///User function base class. You can assign this to any of the available function slots.
    ///</summary>
    public abstract class TFlexCelUserFunction
    {
        /// <param name="parameters">An array of parameters. The number of parameters equals to the number of parameters you are expecting to evaluate. 
        /// Don't try to cast the elements in the array of parameters, just pass it to conversion functions. </param>
        /// <returns>The value of evaluatin this function. This value can be a string a DateTime or any numeric type (except complex types).
        /// Don't try to do implicit casting of numeric data, call the respective conversion function from \ref Converter.</returns>
        [return: Alias("TReportValue")]
        public abstract object Evaluate([Alias("TFormulaValue")]object[] parameters);

    }

    ///<summary>
    ///User format base class. You can assign this to any of the available function slots.
    ///</summary>
    public abstract class TFlexCelUserFormat
    {
        /// <param name="workbook"></param>
        /// <param name="rangeToFormat"></param>
        /// <param name="parameters">An array of parameters. The number of parameters equals to the number of parameters you are expecting to evaluate. 
        /// Don't try to cast the elements in the array of parameters, just pass it to conversion functions. </param>
        /// <returns>The returned format is compared with you workbook, and only the attributes that differ from the book default will be applyied.</returns>
        public abstract TFlxPartialFormat Evaluate(ExcelFile workbook, TXlsCellRange rangeToFormat, object[] parameters);

    }
}
