/*
 * Keeps an ordered list of custom data storage entries and can scan their part URIs for the
 * highest number used in file names of the form data<N> and itemProps<N>. Adding, indexing,
 * removing and enumerating all go straight to the underlying list. MaxPartId walks every entry and
 * each of its property parts, passing one running maximum through GetItemNumber.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace FlexCel.XlsAdapter
{
	internal class TCustomDataStorageList : IEnumerable<TCustomDataStorage>
	{
		readonly List<TCustomDataStorage> FList;

		public TCustomDataStorageList()
		{
			FList = new List<TCustomDataStorage>();
		}

		public void Clear()
		{
			FList.Clear();
		}

		public TCustomDataStorage Add(TCustomDataStorage data)
		{
			FList.Add(data);
			return data;
		}

		public int Count
		{
			get
			{
				return FList.Count;
			}
		}

		public TCustomDataStorage this[int index]
		{
			get
			{
				return FList[index];
			}
		}
		#region IEnumerable<TCustomDataStorage> Members

		public IEnumerator<TCustomDataStorage> GetEnumerator()
		{
			return FList.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return FList.GetEnumerator();
		}

		#endregion

		internal void RemoveAt(int p)
		{
			FList.RemoveAt(p);
		}

		/// <summary>
		/// The maximum starts at 0, so it stays 0 with no entries or no numbered names; e.g. parts
		/// named data3 and itemProps7 give 7, because both prefixes feed the same maximum.
		/// </summary>
		public int MaxPartId
		{
			get
			{
				int MaxId = 0;
				for (int i = 0; i < FList.Count; i++)
				{
					if (FList[i].PartUri != null)
					{
						string fn = Path.GetFileNameWithoutExtension(FList[i].PartUri);
						MaxId = GetItemNumber("data", MaxId, fn);												
					}
					for (int j = 0; j < FList[i].CustomDataStorageProps.Count; j++)
					{
						if (FList[i].CustomDataStorageProps[j].PartUri != null)
						{
							string fn =  Path.GetFileNameWithoutExtension(FList[i].CustomDataStorageProps[j].PartUri);
							MaxId = GetItemNumber("itemProps", MaxId, fn);
						}
					}
				}
				return MaxId;
			}
		}

		/// <summary>
		/// Returns MaxId unchanged unless fn starts with the prefix, ignoring case, and the
		/// remainder parses as an invariant-culture integer larger than MaxId; e.g. prefix data, fn
		/// Data12 and MaxId 5 give 12, while data12a gives 5.
		/// </summary>
		private static int GetItemNumber(string baseFileName, int MaxId, string fn)
		{
			if (fn.StartsWith(baseFileName, StringComparison.OrdinalIgnoreCase))
			{
				int n;
				if (int.TryParse(fn.Substring(baseFileName.Length), NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
				{
					if (n > MaxId) return n;
				}
			}
			return MaxId;
		}
	}
}
