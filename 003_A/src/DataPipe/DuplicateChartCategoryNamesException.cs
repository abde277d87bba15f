using System;
using System.Collections.Generic;
using System.Linq;

namespace DataPipe
{
    /// <summary>
    /// Thrown once for all charts that hold a category name twice; Duplicates is keyed by chart serial.
    /// </summary>
    public class DuplicateChartCategoryNamesException : Exception
    {
        public DuplicateChartCategoryNamesException(Dictionary<int, IEnumerable<CategoryDuplicate>> duplicates)
            : base("Duplicated category names: " + string.Join("; ", duplicates.Select(chart => $"chart {chart.Key}: {string.Join(", ", chart.Value)}")))
        {
            Duplicates = duplicates;
        }

        public Dictionary<int, IEnumerable<CategoryDuplicate>> Duplicates { get; }
    }
}
