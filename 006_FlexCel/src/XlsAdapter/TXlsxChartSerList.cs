/*
 * A typed list of chart series whose Clone fills a new list with BaseClone of each series, cast
 * back to T. The indexer, Add and RemoveAt act directly on the underlying List.
 */
using System.Collections.Generic;

namespace FlexCel.XlsAdapter
{
    class TXlsxChartSerList<T> where T : TXlsxChartSerBase
    {
        internal readonly List<T> Series = new List<T>();
        public TXlsxChartSerList()
        {
        }

        public int Count { get { return Series.Count; } }

        public TXlsxChartSerList<T> Clone()
        {
            TXlsxChartSerList<T> result = new TXlsxChartSerList<T>();
            if (Series != null)
            {
                for (int i = 0; i < Series.Count; i++)
                {
                    result.Series.Add((T)Series[i].BaseClone());
                }
            }
            return result;
        }

        public T this[int index]
        {
            get { return Series[index]; }
        }

        /// <summary>
        /// Returns the same item it was given, so a caller can add it and keep using it in one
        /// expression.
        /// </summary>
        public T Add(T item)
        {
            Series.Add(item);
            return item;
        }

        public void RemoveAt(int index)
        {
            Series.RemoveAt(index);
        }
    }
}
