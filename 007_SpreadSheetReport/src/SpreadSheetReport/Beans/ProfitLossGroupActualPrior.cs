/*
 * Lays out columns for an actual-versus-prior report. After the three fixed columns, each interval
 * takes two columns: the current figure at an odd index and the prior one at the next even index.
 * GetColumn and GetColumnName convert between that index and a name like CurrentInterval_2.
 */
using System;
using System.Linq;
using BespokeFusion;
using SpreadSheetReport.BespokeApps;
using FlexCel.Report;
using ApplicationServices;
using CuttingEdge.Conditions;

namespace SpreadSheetReport.Beans
{
    public class ProfitLossGroupActualPrior : ProfitLossGroup
    {
        public ProfitLossGroupActualPrior(String tableName, VirtualDataTable t, int physicalName)
            : base(tableName, t, physicalName)
        {
        }

        /// <summary>
        /// The index is parsed from the text after the first underscore and mapped back the way
        /// GetColumnName builds it. For example, CurrentInterval_2 maps to 7 and PriorInterval_2
        /// maps to 8.
        /// </summary>
        public override int GetColumn(string columnName)
        {
            // Interval names must contain an underscore followed by an integer, otherwise
            // Substring or int.Parse throws. Any other name uses the single-value mapping of
            // ProfitLossLine.
            if (columnName.Contains("CurrentInterval") || columnName.Contains("PriorInterval"))
            {
                int underscore = columnName.IndexOf('_');
                String intervalIndexInt = columnName.Substring(underscore + 1);
                String actual = columnName.Substring(0, underscore);

                int intervalIndex = int.Parse(intervalIndexInt);

                if (actual.Equals("CurrentInterval"))
                {
                    return 2 * intervalIndex + 1 + 2;
                }

                return 2 * intervalIndex + 2 + 2;
            }

            return ProfitLossLine.GetColumnIndex(columnName);

        }

        public override string GetColumnName(int columnIndex)
        {
            switch (columnIndex)
            {
                case 0: return "NominalCodeLow";
                case 2: return "CategoryName";
                case 1: return "DisplayCode";
            }

            // Indexes 3 to 52 give 25 interval pairs, from CurrentInterval_0 and PriorInterval_0
            // at 3 and 4 up to PriorInterval_24 at 52. An index outside that range fails the
            // condition.
            Condition.Requires<bool>(columnIndex >= 3 && columnIndex <= 52);

            if (columnIndex % 2 == 1)
            {
                return String.Format(@"CurrentInterval_{0}", (columnIndex - 1 - 2 /*fixed cols*/) / 2);
            }

            return String.Format(@"PriorInterval_{0}", (columnIndex - 2 - 2 /*fixed cols*/) / 2);

        }
    }

}
