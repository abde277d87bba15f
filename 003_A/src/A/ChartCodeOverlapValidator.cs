using System.Linq;

namespace A
{
    /// <summary>
    /// Validates a chart's data: a nominal code may lie in one category of the chart only.
    /// </summary>
    public class ChartCodeOverlapValidator
    {
        private readonly ChartCodeCategories chartData;
        private string message = string.Empty;

        public ChartCodeOverlapValidator(ChartCodeCategories chartData)
        {
            this.chartData = chartData;
        }

        public bool Validate()
        {
            var overlaps = chartData.CategoriesByCode.Where(code => code.Value.Count > 1)
                                    .Select(code => $"Nominal code {code.Key} lies in more than one category: {string.Join(", ", code.Value)}.")
                                    .ToList();
            message = string.Join(" ", overlaps);
            return overlaps.Count == 0;
        }

        /// <summary>
        /// The message of the last Validate, empty when the chart was valid.
        /// </summary>
        public string GetMessage()
        {
            return message;
        }
    }
}
