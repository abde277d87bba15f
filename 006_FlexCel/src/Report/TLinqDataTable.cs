/*
 * Exposes an IQueryable<T> as a report table whose columns are the properties of T, described by
 * TLinqFieldDefinitions<T>. Tables derived by FilterData or GetDistinct are made through the
 * abstract CreateNewDataTable, keep a link to the first table of the chain and carry the filter
 * strings collected so far. Master-detail works through properties of T that hold a collection:
 * GetDetail builds a table over the element type, and GetRelationWith checks that such a property
 * exists on the original table. Row reading is left to the state objects subclasses return from
 * CreateState.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Versioning;
using System.Linq;

using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Chart;
using System.Linq.Expressions;
using System.Reflection;
using System.Data;
using System.Diagnostics.CodeAnalysis;

namespace FlexCel.Report
{
    /// <summary>
    /// Represents a VirtualDataTable created from Linq arrays.
    /// </summary>
    [RequiresDynamicCode("TLinqDataTable is not compatible with AOT.")]
    [RequiresUnreferencedCode("TLinqDataTable is not compatible with trimming due to heavy Reflection usage.")]
    public abstract class TLinqDataTable<T> : VirtualDataTable, ILinqDataTable
    {
        /// <summary>
        /// The table the chain of derived tables started from: the root constructor sets it to
        /// itself, derived constructors receive it. Detail checks use its fields.
        /// </summary>
        private readonly TLinqDataTable<T> OrigTable;

        #region LINQ methods needed for filtering

        protected IQueryable<T> Data { get; set; }
        #endregion

        /// <summary>
        /// Row filters gathered along the chain; FilterData only appends to this list and leaves
        /// Data untouched.
        /// </summary>
        protected string[] Filters { get; set; }
        protected TLinqFieldDefinitions<T> Fields { get; private set; }
        protected abstract VirtualDataTable CreateNewDataTable(string aTableName, VirtualDataTable aCreatedBy, IQueryable<T> aData, TLinqDataTable<T> aOrigTable, string[] aFilters);

        #region Constructors

        protected TLinqDataTable(string aTableName, VirtualDataTable aCreatedBy, IQueryable<T> aData) : base(aTableName, aCreatedBy)
        {
            if (aData == null) FlxMessages.ThrowException(FlxErr.ErrInvalidParameter);
            Filters = ArrayHelper.Empty<string>();
            Data = aData;
            Fields = new TLinqFieldDefinitions<T>();
            OrigTable = this;
        }

        protected TLinqDataTable(string aTableName, VirtualDataTable aCreatedBy, IQueryable<T> aData, TLinqDataTable<T> aOrigTable, string[] aFilters)
            : base(aTableName, aCreatedBy)
        {
            Data = aData;
            Filters = aFilters;
            OrigTable = aOrigTable;
            Fields = new TLinqFieldDefinitions<T>();
        }

        #endregion


		/// <summary>
		/// Used on the detail side by GetRelationWith, which needs this name to match a collection
		/// property of the master.
		/// </summary>
		public string FindOrigTableName()
		{
			if (OrigTable == null) return null;
			return OrigTable.TableName;
		}


		#region Locale

        public override CultureInfo Locale
        {
            get { return CultureInfo.CurrentCulture; }
        }

        #endregion

        #region Properties
        public override int ColumnCount
        {
            get { return Fields.ColumnCount; }
        }

        

        public override string GetColumnName(int columnIndex)
        {
            return Fields.GetColumnName(columnIndex);
        }

        public override string GetColumnCaption(int columnIndex)
        {
            return Fields[columnIndex].Name;
        }
        #endregion

        #region Public Methods
        public override VirtualDataTable FilterData(string newDataName, string rowFilter)
        {
            // An empty filter still returns a new table, sharing the query and the filter array
            // with this one.
            if (string.IsNullOrEmpty(rowFilter)) return CreateNewDataTable(newDataName, this, Data, OrigTable, Filters);

            // Copying to a new list keeps this table's filters unchanged; e.g. ["A > 1"] plus "B =
            // 2" gives the new table ["A > 1", "B = 2"].
            List<string> ListFilters = Filters.ToList();
            ListFilters.Add(rowFilter);
            return CreateNewDataTable(newDataName, this, Data, OrigTable, ListFilters.ToArray());
        }


        public override VirtualDataTable GetDetail(string dataTableName, VirtualDataTable dataTable)
        {
            Type[] dataType = ParseDetail(dataTableName);
            if (dataType == null) return null;

			// Closes the generic definition of the runtime type (such as TEFDataTable<>) over the
			// element type, so a detail is of the same kind as its master.
			Type type = GetType().GetGenericTypeDefinition().MakeGenericType(dataType[0]);
            return (VirtualDataTable)Activator.CreateInstance(type, dataTableName, this, dataTable, ArrayHelper.Empty<string>());
        }

        /// <summary>
        /// Gives the element type of the collection property named dataTableName, or null: a
        /// one-dimensional array gives its element type, and a type ReflectionHelper.IsGeneric
        /// accepts with exactly one type argument gives that argument. So Order[] or
        /// List&lt;Order&gt; give Order, while int[,], a two-argument generic or a plain property
        /// give null.
        /// </summary>
        private Type[] ParseDetail(string dataTableName)
        {
            Type result = null;

            if (dataTableName == null) return null;
            int fn;
            if (!Fields.TryGetColumn(dataTableName, out fn)) return null;

            PropertyInfo p = Fields[fn];

            result = p.PropertyType;
            if (result.IsArray)
            {
                if (result.GetArrayRank() != 1) return null;
                return new Type[] { result.GetElementType() };
            }

            else if (!ReflectionHelper.IsGeneric(result)) return null;


            Type[] t = result.GetGenericArguments();
            if (t == null || t.Length != 1) return null;
            return t;
        }

		public bool HasDetail(string dataTableName)
		{
			return ParseDetail(dataTableName) != null;
		}

		public override TRelation GetRelationWith(VirtualDataTable aDetail)
        {
			VirtualDataTable tmpDetail = aDetail;
			ILinqDataTable dtDetail = null;
			// Walks up CreatedBy to the nearest ILinqDataTable, so a detail that was filtered or
			// wrapped by another table kind still resolves to its source.
			while (tmpDetail != null)
			{
				dtDetail = tmpDetail as ILinqDataTable;
				if (dtDetail != null)
				{
					break;
				}
				tmpDetail = tmpDetail.CreatedBy;
			}

			if (dtDetail == null) return null;

            // The detail's original name must be a collection property of this table's original
            // table; the relation carries no key columns.
            if (OrigTable.HasDetail(dtDetail.FindOrigTableName()))
            {
				return new TRelation(this, aDetail, null, null);
            }

            return null;
        }

        public override VirtualDataTable GetDistinct(string newDataName, int[] filterFields)
        {

            // Rows count as duplicates when every field in filterFields matches; other fields are
            // ignored.
            DistinctComparer dc = new DistinctComparer(filterFields, Fields);
            IQueryable<T> distinctData = Data.Distinct(dc);

            return CreateNewDataTable(newDataName, this, distinctData, OrigTable, Filters);
        }

        private class DistinctComparer : EqualityComparer<T>
        {
            private readonly int[] FilterFields;
            private readonly TLinqFieldDefinitions<T> Fields;


            public DistinctComparer(int[] aFilterFields, TLinqFieldDefinitions<T> aFields)
            {
                FilterFields = aFilterFields;
                Fields = aFields;
            }

            public override bool Equals(T x, T y)
            {
                // Two nulls match, a null against a non-null does not. With filterFields [0, 2],
                // rows (1, "a", 5) and (1, "b", 5) are equal.
                foreach (int f in FilterFields)
                {
                    object xValue = Fields.GetValue(x, f);
                    object yValue = Fields.GetValue(y, f);
                    if (xValue == null)
                    {
                        if (yValue != null) return false;
                    }
                    else
                    {
                        if (!xValue.Equals(yValue)) return false;
                    }
                }

                return true;
            }

            public override int GetHashCode(T obj)
            {
                // Hashes the same field values Equals compares, so rows Equals treats as equal are
                // hashed from equal values.
                return HashCoder.GetHashObj(GetValues(obj));
            }

            private object[] GetValues(T obj)
            {
                object[] array = new object[FilterFields.Length];
                for (int i = 0; i < FilterFields.Length; i++)
                {
                    array[i] = Fields.GetValue(obj, FilterFields[i]);
                }
                
                return array;
            }
      }
        #endregion

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

    }
}
