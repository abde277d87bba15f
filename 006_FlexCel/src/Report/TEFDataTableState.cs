/*
 * Supplies the row cursor type for TEFDataTable<T>; every argument goes unchanged to
 * TLinqDataTableState<T>, which does the work.
 */
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace FlexCel.Report
{
    /// <summary>
    /// Represents a VirtualDataTableState created from Linq objects.
    /// </summary>
    [RequiresUnreferencedCode("Part of FlexCelReport")]
    [RequiresDynamicCode("Part of FlexCelReport")]
    internal class TEFDataTableState<T> : TLinqDataTableState<T>
    {
        /// <summary>
        /// The filters arrive separately from aData, since FilterData collects them without
        /// changing the query.
        /// </summary>
        public TEFDataTableState(VirtualDataTable aTableData, IQueryable<T> aData, TLinqFieldDefinitions<T> aFields, string[] aFilters, string sort, TMasterDetailLink[] masterDetailLinks, TSplitLink splitLink)
    : base(aTableData, aData, aFields, aFilters, sort, masterDetailLinks, splitLink) { }
    }
}
