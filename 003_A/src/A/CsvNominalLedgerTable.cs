using System;
using System.Collections.Generic;
using DataProviderSage.OdbcStage;
using Rhino.Etl.Core;

namespace A
{
    /// <summary>
    /// Puts the rows of a nominal ledger CSV file into the nominal ledger table that NominalLedgerSync syncs from;
    /// an empty account type counts as 1, as the validator takes it.
    /// </summary>
    internal static class CsvNominalLedgerTable
    {
        internal static NOMINAL_LEDGERDataTable FromRows(List<Row> rows)
        {
            var table = new NOMINAL_LEDGERDataTable();
            foreach (Row row in rows)
            {
                var ledger = (NOMINAL_LEDGERRow)table.NewRow();
                ledger.NominalCode = StringCaster.Cast(row["nominal_code"]);
                ledger.Name = StringCaster.Cast(row["narrative"]);
                ledger.AccountType = Convert.ToInt32(string.IsNullOrEmpty(row["account_type"]?.ToString()) ? 1 : row["account_type"]);
                table.Rows.Add(ledger);
            }
            return table;
        }
    }
}
