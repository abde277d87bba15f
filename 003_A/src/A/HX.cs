using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// A chart's nominal codes, each with the names of the categories that hold it.
    /// </summary>
    public class HX
    {
        internal readonly Dictionary<string, List<string>> Z = new Dictionary<string, List<string>>();

        internal void Add(string nominalCode, string categoryName)
        {
            if (!Z.TryGetValue(nominalCode, out List<string> categories))
            {
                Z[nominalCode] = categories = new List<string>();
            }
            categories.Add(categoryName);
        }
    }
}
