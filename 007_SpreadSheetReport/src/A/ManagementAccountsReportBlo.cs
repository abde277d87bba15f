/*
 * Runs the management accounts computation for one client and saves it, with debtor and creditor
 * analyses, as a new ManagementAccountsDocument. InvokeStoredProc runs UPZ over the full date
 * range with the ledger settings and options, then FPZ and RPZ at dateTo only. ZO is called on
 * each of them before its QG is read. The document is inserted and submitted through the data
 * context, kept in ManagementAccounts, and its Id returned.
 */
using System;
using DataAccessDB;

namespace A
{
	public class ManagementAccountsReportBlo: ReportBlo
	{
		private int clientId;

		private readonly DateTime dateFrom;

		private readonly DateTime dateTo;

		private readonly PeriodicityEnum interval;

		private readonly JF ledgerSettings;

		private readonly VL ledgerOptions;

		private readonly bool flag;

		private readonly bool useUnposted;

		private ManagementAccountsDocument managementAccounts;

		/// <summary>
		/// Public and settable, so a value assigned after construction is the one InvokeStoredProc
		/// uses.
		/// </summary>
		public int ClientId
		{
			get
			{
				return this.clientId;
			}
			set
			{
				this.clientId = value;
			}
		}

		public ManagementAccountsDocument ManagementAccounts
		{
			get
			{
				return this.managementAccounts;
			}
			set
			{
				this.managementAccounts = value;
			}
		}

		public ManagementAccountsReportBlo(CoreDataModel dbContext, int clientId, JF ledgerSettings, DateTime dateFrom, DateTime dateTo, PeriodicityEnum interval, VL ledgerOptions, bool flag, bool useUnposted) : base(dbContext)
		{
			this.ClientId = clientId;
			this.ledgerSettings = ledgerSettings;
			this.dateFrom = dateFrom;
			this.dateTo = dateTo;
			this.interval = interval;
			this.ledgerOptions = ledgerOptions;
			this.flag = flag;
			this.useUnposted = useUnposted;
		}

		public override int InvokeStoredProc()
		{
			UPZ iterator = new UPZ(this.DbContext, this.ClientId, this.ledgerSettings, this.dateFrom, this.dateTo, this.interval, this.ledgerOptions, this.flag, this.useUnposted);
			iterator.ZO();
			FPZ debtorAnalysisQueryIterator = new FPZ(this.DbContext, this.ClientId, this.dateTo);
			debtorAnalysisQueryIterator.ZO();
			RPZ creditorAnalysisQueryIterator = new RPZ(this.DbContext, this.ClientId, this.dateTo);
			creditorAnalysisQueryIterator.ZO();
			ManagementAccountsDocument managementAccountsDocument = new ManagementAccountsDocument();
			managementAccountsDocument.ClientId = this.ClientId;
			managementAccountsDocument.ComputedData = iterator.QG;
			managementAccountsDocument.DebtorAnalysis = debtorAnalysisQueryIterator.QG;
			// Created takes local clock time, not UTC.
			managementAccountsDocument.Created = DateTime.Now;
			managementAccountsDocument.CreditorAnalysis = creditorAnalysisQueryIterator.QG;
			this.DbContext.ManagementAccountsDocuments.InsertOnSubmit(managementAccountsDocument);
			this.DbContext.SubmitChanges();
			this.ManagementAccounts = managementAccountsDocument;
			// Id is read only after SubmitChanges has sent the insert.
			return managementAccountsDocument.Id;
		}
	}
}
