/*
 * Presents a one-dimensional array to data binding as a fixed-size list. The constructor builds
 * one DataPipe.ArrayRowView per element, passing itself and the index, and the indexer and
 * enumerator hand out those views. Column names come from the optional names argument or default
 * to index strings. Add, remove, sort and search members do nothing or return constants, and BB
 * tells listeners to reload.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace A
{
	public class LD : IBindingList, IList, ICollection, IEnumerable
	{
		private DataPipe.ArrayRowView[] rows;

		internal Array O;

		private string[] columnNames;

		public event ListChangedEventHandler ListChanged;

		/// <summary>
		/// Built on first read when no names were given: for an array of length 3 this yields "0",
		/// "1", "2".
		/// </summary>
		internal string[] MB
		{
			get
			{
				if (columnNames == null)
				{
					columnNames = new string[O.GetLength(0)];
					for (int i = 0; i < columnNames.Length; i++)
					{
						columnNames[i] = i.ToString();
					}
				}
				return columnNames;
			}
		}

		public bool AllowNew => false;

		public PropertyDescriptor SortProperty => null;

		public bool SupportsSorting => false;

		public bool IsSorted => false;

		public bool AllowRemove => false;

		public bool SupportsSearching => false;

		public ListSortDirection SortDirection => ListSortDirection.Ascending;

		public bool SupportsChangeNotification => true;

		public bool AllowEdit => false;

		public bool IsReadOnly => false;

		public bool IsFixedSize => true;

		public bool IsSynchronized => false;

		public int Count => rows.Length;

		public object SyncRoot => new object();

		public object this[int index]
		{
			get
			{
				return rows[index];
			}
			// Assignments are ignored, so the row views stay the ones made at construction.
			set
			{
			}
		}

		public LD(Array array)
		{
			// Only rank-1 arrays are accepted, and any other rank throws ArgumentException.
			if (array.Rank != 1)
			{
				throw new ArgumentException("A1");
			}
			O = array;
			rows = new DataPipe.ArrayRowView[array.GetLength(0)];
			for (int i = 0; i < rows.Length; i++)
			{
				rows[i] = new DataPipe.ArrayRowView(this, i);
			}
		}

		public LD(Array array, string[] names)
			: this(array)
		{
			// The rank check in the chained constructor has already run. There must be one name
			// per array element, and the names are copied, so later edits to the caller's array do
			// not reach this list.
			if (names.Length != array.GetLength(0))
			{
				throw new ArgumentException("A2");
			}
			columnNames = new string[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				columnNames[i] = names[i];
			}
		}

		public void BB()
		{
			// Raises ListChanged with Reset and index 0, which tells bound listeners to reread the
			// whole list.
			OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, 0));
		}

		public void AddIndex(PropertyDescriptor property)
		{
		}

		public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
		}

		public int Find(PropertyDescriptor property, object key)
		{
			return 0;
		}

		private void OnListChanged(ListChangedEventArgs e)
		{
			if (ListChanged != null)
			{
				ListChanged(this, e);
			}
		}

		public void RemoveSort()
		{
		}

		public object AddNew()
		{
			return null;
		}

		public void RemoveIndex(PropertyDescriptor property)
		{
		}

		public void RemoveAt(int index)
		{
		}

		public void Insert(int index, object value)
		{
		}

		public void Remove(object value)
		{
		}

		public bool Contains(object value)
		{
			return false;
		}

		public void Clear()
		{
		}

		public int IndexOf(object value)
		{
			return 0;
		}

		public int Add(object value)
		{
			return 0;
		}

		public void CopyTo(Array array, int index)
		{
		}

		public IEnumerator GetEnumerator()
		{
			return rows.GetEnumerator();
		}
	}
}
