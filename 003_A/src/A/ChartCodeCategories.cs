using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// A chart's nominal codes, each with the names of the categories that hold it.
    /// </summary>
    public class ChartCodeCategories
    {
        internal readonly Dictionary<string, List<string>> CategoriesByCode = new Dictionary<string, List<string>>();

        internal void Add(string nominalCode, string categoryName)
        {
            if (!CategoriesByCode.TryGetValue(nominalCode, out List<string> categories))
            {
                CategoriesByCode[nominalCode] = categories = new List<string>();
            }
            categories.Add(categoryName);
        }
    }
}
