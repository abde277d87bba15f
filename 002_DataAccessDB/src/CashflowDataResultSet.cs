/*
 * Defines three flat result rows for cash-flow data. CashflowDataResultSet holds an amount per
 * cash-flow category and interval, with sort order, activity type and ExpandAccountsFlag.
 * CashflowDataCashAccountsResultSet holds an amount per nominal code and interval, and
 * ComputedDataNominalCode holds a value for one nominal code over a date range.
 */
using System;

namespace DataAccessDB
{
    public class CashflowDataResultSet
    {
        public decimal Amount { get; set; }
        public int CashflowDataIntervalId { get; set; }
        public int CashflowCategoryId { get; set; }
        public string Name { get; set; }
        public int SortOrder { get; set; }
        public bool ExpandAccountsFlag { get; set; }
        public CashflowActivityType ActivityType { get; set; }
    }

    public class CashflowDataCashAccountsResultSet
    {
        public decimal Amount { get; set; }
        public string NominalCode { get; set; }
        public string NominalCodeName { get; set; }
        public int CashflowDataIntervalId { get; set; }

    }
    public class ComputedDataNominalCode
    {
        public string NominalCode { get; set; }
        public decimal MonetaryValue { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
    }
}
