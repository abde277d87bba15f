using System;
using System.Collections.Generic;
using System.Linq;
using DataAccessDB;

namespace A
{
    /// <summary>
    /// Checks a chart read from a CSV file against the client's nominal codes before it is imported.
    /// </summary>
    public class CsvChartValidator
    {
        public CsvChartValidator(CoreDataModel dataModel, Import import)
        {
        }

        /// <summary>
        /// False when a nominal code lies in more than one category of the chart.
        /// </summary>
        public bool Validate(Chart chart, List<Tuple<string, string>> nominalCodes)
        {
            ChartCodeCategories chartData = new ChartCodeCategories();
            foreach (Category category in chart.CategoryTitles.SelectMany(title => title.Categories))
            {
                foreach (Tuple<string, string> nominalCode in nominalCodes.Where(code => ChartNominalCodeMapper.Holds(category, code.Item1)))
                {
                    chartData.Add(nominalCode.Item1, category.Name);
                }
            }
            return new ChartCodeOverlapValidator(chartData).Validate();
        }
    }
}
