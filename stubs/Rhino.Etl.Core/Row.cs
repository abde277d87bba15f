// Stand-in for Rhino ETL's Row and QuackingDictionary: a column-name-to-value map whose missing
// columns read as null, with columns in the order they were first set.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Rhino.Etl.Core
{
    public class QuackingDictionary
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object this[string key]
        {
            get { return items.TryGetValue(key, out var value) ? value : null; }
            set { items[key] = value; }
        }

        public IEnumerable<string> Columns
        {
            get { return items.Keys; }
        }
    }

    public class Row : QuackingDictionary
    {
        /// <summary>
        /// One column per readable public instance property, named after the property.
        /// </summary>
        public static Row FromObject(object obj)
        {
            var row = new Row();
            foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.GetIndexParameters().Length == 0)
                {
                    row[property.Name] = property.GetValue(obj, null);
                }
            }
            return row;
        }
    }
}
