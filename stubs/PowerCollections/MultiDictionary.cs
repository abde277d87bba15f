// Stand-in for Wintellect PowerCollections' MultiDictionary: a key holds a collection of values;
// an unknown key reads as an empty collection.
using System.Collections.Generic;
using System.Linq;

namespace Wintellect.PowerCollections
{
    public class MultiDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, List<TValue>> items = new Dictionary<TKey, List<TValue>>();
        private readonly bool allowDuplicateValues;

        public MultiDictionary(bool allowDuplicateValues)
        {
            this.allowDuplicateValues = allowDuplicateValues;
        }

        /// <summary>
        /// Without duplicate values allowed, adding a value the key already holds does nothing.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            if (!items.TryGetValue(key, out List<TValue> values))
            {
                items[key] = values = new List<TValue>();
            }
            if (allowDuplicateValues || !values.Contains(value))
            {
                values.Add(value);
            }
        }

        public ICollection<TValue> this[TKey key]
        {
            get { return items.TryGetValue(key, out List<TValue> values) ? values : new List<TValue>(); }
        }

        public bool ContainsKey(TKey key)
        {
            return items.ContainsKey(key);
        }

        public IEnumerable<TValue> Values
        {
            get { return items.Values.SelectMany(values => values); }
        }
    }
}
