/*
 * Keeps a registry of calculation delegates keyed by table name, with a result type per name, and
 * dispatches table selections to them. Register stores a row-building TableCalculation under the
 * name as given, or an IntervalCalculation under the name with hyphens removed. The matching
 * Calculate overload looks the table's name up the same way and invokes the delegate.
 */
using FlexCel.LiveTable;
using System;
using System.Collections.Generic;
using System.Linq;
using A;

namespace SpreadSheetReport
{
    public class CalculationService
    {
        /// <summary>
        /// Both dictionaries share one key space, so registering a second delegate under the same
        /// key replaces the first in each.
        /// </summary>
        private readonly Dictionary<string, Delegate> functions = new Dictionary<string, Delegate>();
        private readonly Dictionary<string, Type> resultTypes = new Dictionary<string, Type>();
        public delegate List<TResult> TableCalculation<TResult>(LiveDataTable table, int columnLeft, int rowTop, int columnRight, int rowBottom);
        public delegate List<DateRange> IntervalCalculation(int columnLeft, int columnRight, int ordinate);

        public CalculationService()
        {

        }

        public void Register<TResult>(string tableName, TableCalculation<TResult> function)
        {
            this.resultTypes[tableName] = typeof(TResult);
            this.functions[tableName] = function;
        }

        public void Register(string tableName, IntervalCalculation function)
        {
            var key = NormalizeKey(tableName);
            // typeof(DateTime) marks interval calculations in resultTypes, although they return
            // List<DateRange>.
            this.resultTypes[key] = typeof(DateTime);
            this.functions[key] = function;
        }

        private static string NormalizeKey(string tableName)
        {
            // Removes every hyphen, so "Cash-Flow" and "CashFlow" reach the same entry.
            return string.Join("", tableName.Split(new[] { "-" }, StringSplitOptions.None));
        }

        public Type GetResultType(string tableName)
        {
            // Looks the name up unchanged, so an interval entry is found only under its
            // hyphen-free name; an unknown name throws KeyNotFoundException.
            return this.resultTypes[tableName];
        }

        public List<TResult> Calculate<TResult>(LiveDataTable table, int columnLeft, int rowTop, int columnRight, int rowBottom)
        {
            // The indexer throws KeyNotFoundException for an unregistered table before this check;
            // the exception below is raised when the stored delegate is not a TableCalculation of
            // the requested TResult.
            if (this.functions[table.TableName] is TableCalculation<TResult> function)
            {
                return function(table, columnLeft, rowTop, columnRight, rowBottom);
            }
            else
            {
                throw new Exception("CalculationService was unable to find the service function for the table. Make sure you've added the function to the calculationServices dictionary in the constructor of CalculationService");
            }
        }

        public List<DateRange> Calculate(LiveDataTable table, int columnLeft, int columnRight, int ordinate = 0)
        {
            var key = NormalizeKey(table.TableName);

            if (this.functions[key] is IntervalCalculation function)
            {
                return function(columnLeft, columnRight, ordinate);
            }
            else
            {
                throw new Exception("CalculationService was unable to find the service function for the table. Make sure you've added the function to the calculationServices dictionary in the constructor of CalculationService");
            }
        }
    }
}
