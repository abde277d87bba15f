using System.Linq;

namespace A
{
    /// <summary>
    /// Validates a chart's data: a nominal code may lie in one category of the chart only.
    /// </summary>
    public class OP
    {
        private readonly HX chartData;
        private string message = string.Empty;

        public OP(HX chartData)
        {
            this.chartData = chartData;
        }

        public bool BB()
        {
            var overlaps = chartData.Z.Where(code => code.Value.Count > 1)
                                    .Select(code => $"Nominal code {code.Key} lies in more than one category: {string.Join(", ", code.Value)}.")
                                    .ToList();
            message = string.Join(" ", overlaps);
            return overlaps.Count == 0;
        }

        /// <summary>
        /// The message of the last BB, empty when the chart was valid.
        /// </summary>
        public string ZB()
        {
            return message;
        }
    }
}
