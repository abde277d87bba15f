/*
 * Builds lookup dictionaries from a nominal ledger data table, keyed by nominal code. One holds a
 * NominalLedgerInfo copy of each row and the other holds only names.
 */
using System;
using System.Collections.Generic;
using DataProviderSage.OdbcStage;

namespace A;

public class NominalLedgerMapper
{
	public static Dictionary<string, NominalLedgerInfo> ToLedgerInfoMap(NOMINAL_LEDGERDataTable table)
	{
		// The capacity is preset to the table's row count.
		Dictionary<string, NominalLedgerInfo> dictionary = new Dictionary<string, NominalLedgerInfo>(table.Count);
		foreach (NOMINAL_LEDGERRow item in table)
		{
			NominalLedgerInfo info = new NominalLedgerInfo();
			info.AccountType = item.AccountType;
			info.NominalCode = item.NominalCode;
			info.Name = item.Name;
			// Dictionary.Add throws on a repeated or null nominal code, so codes in the table must
			// be unique and non-null.
			dictionary.Add(info.NominalCode, info);
		}
		return dictionary;
	}

	public static Dictionary<string, string> ToNameMap(NOMINAL_LEDGERDataTable table)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>(table.Count);
		foreach (NOMINAL_LEDGERRow item in table)
		{
			// The same rule holds here: a duplicate or null nominal code throws.
			dictionary.Add(item.NominalCode, item.Name);
		}
		return dictionary;
	}
}
