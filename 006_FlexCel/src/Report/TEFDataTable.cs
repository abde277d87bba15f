/*
 * Serves as the concrete table over an IQueryable<T> for reports. All reading, filtering, distinct
 * and detail logic lives in TLinqDataTable<T>; this class only decides which types come back.
 * Tables derived by FilterData or GetDistinct are again TEFDataTable<T>, and iterating any of them
 * goes through a TEFDataTableState<T>.
 */
using System.Runtime.Versioning;
using System.Linq;

using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Chart;
using System.Linq.Expressions;
using System.Diagnostics.CodeAnalysis;

namespace FlexCel.Report
{
    /// <summary>
    /// Represents a VirtualDataTable created from Linq arrays.
    /// </summary>
    [RequiresUnreferencedCode("Part of FlexCelReport")]
    [RequiresDynamicCode("Part of FlexCelReport")]
    internal class TEFDataTable<T> :
        TLinqDataTable<T>
    {
        #region Constructors

        public TEFDataTable(string aTableName, VirtualDataTable aCreatedBy, IQueryable<T> aData)
            : base(aTableName, aCreatedBy, aData)
        {
        }

        public TEFDataTable(string aTableName, VirtualDataTable aCreatedBy, IQueryable<T> aData, TLinqDataTable<T> aOrigTable, string[] aFilters)
            : base(aTableName, aCreatedBy, aData, aOrigTable, aFilters)
        {
        }
        #endregion

        protected override VirtualDataTable CreateNewDataTable(string aTableName, VirtualDataTable aCreatedBy, IQueryable<T> aData, TLinqDataTable<T> aOrigTable, string[] aFilters)
        {
            // Keeps the derived table the same concrete type, so further filters and details on it
            // also go through this class.
            return new TEFDataTable<T>(aTableName, aCreatedBy, aData, aOrigTable, aFilters);
        }


        #region Public Methods

        public override VirtualDataTableState CreateState(string sort, TMasterDetailLink[] masterDetailLinks, TSplitLink splitLink)
        {
            // The state receives this table's query, field definitions and accumulated filters;
            // sort and links are passed along unchanged.
            return new TEFDataTableState<T>(this, Data, Fields, Filters, sort, masterDetailLinks, splitLink);
        }
        #endregion
    }
}
