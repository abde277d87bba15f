using System.Collections.Generic;
using DataAccessDB;

namespace A
{
    /// <summary>
    /// Puts a chart's nominal codes in place: each nominal ledger code whose number lies between a
    /// category's Low and High is added to the chart under that category, for the given import.
    /// </summary>
    public class ChartNominalCodeMapper
    {
        private readonly Import import;
        private readonly Dictionary<string, string> nominalNames;

        public ChartNominalCodeMapper(CoreDataModel dataModel, Import import, Dictionary<string, string> nominalNames)
        {
            this.import = import;
            this.nominalNames = nominalNames;
        }

        public void AddNominalCodes(Chart chart)
        {
            foreach (CategoryTitle title in chart.CategoryTitles)
            {
                foreach (Category category in title.Categories)
                {
                    foreach (KeyValuePair<string, string> ledger in nominalNames)
                    {
                        if (Holds(category, ledger.Key))
                        {
                            chart.ChartNominalCodes.Add(new ChartNominalCode
                            {
                                NominalCode = ledger.Key,
                                NominalCodeName = ledger.Value,
                                Import = import,
                                Category = category,
                                CategoryName = category.Name,
                                CategoryTitleTitle = title.Title,
                                CategoryTitleCategory = title.Category,
                                ChartName = chart.Name,
                                FlagAssetLiability = category.FlagAssetLiability
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when the code is a number between the category's Low and High, both included.
        /// </summary>
        internal static bool Holds(Category category, string nominalCode)
        {
            return long.TryParse(nominalCode, out long code)
                   && long.TryParse(category.Low, out long low)
                   && long.TryParse(category.High, out long high)
                   && low <= code && code <= high;
        }
    }
}
