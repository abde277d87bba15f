/*
 * A plain holder for one ledger entry's code, name and account type.
 */
using DataProviderSage.OdbcStage;

namespace A;

public class NominalLedgerInfo
{
	public string NominalCode;

	public string Name;

	public int AccountType;
}
