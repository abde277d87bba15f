/*
 * Runs the departmental accounts computation for one client and period, then saves the result as a
 * new DepartmentalAccountsDocument. The constructor only stores settings. InvokeStoredProc builds
 * an LPZ from them, runs ZO, reads EG and inserts the document through the data context. After the
 * call, DepartmentalAccounts holds the saved document and its Id is returned.
 */
using System;
using DataAccessDB;
using SpreadSheetReport.Beans;

namespace A
{
	public class DepartmentalAccountsReportBlo : ReportBlo
	{
		private readonly Client client;

		private DateTime dateFrom;


		private DateTime dateTo;


		private readonly PeriodicityEnum interval;


		private ChartValueBo settings;


		private VL ledgerOptions;

		/// <summary>
		/// The caller's array is stored, not copied, so changes made to it before InvokeStoredProc
		/// change which departments are passed on.
		/// </summary>
		private readonly int[] departments;


		private bool isBudgetOrgStructure;


		private int budgetId;


		private readonly bool useUnposted;


		private DepartmentalAccountsDocument departmentalAccounts;


		public Client Client
		{
			get
			{
				return client;
			}
		}

		public DepartmentalAccountsDocument DepartmentalAccounts
		{
			get
			{
				return departmentalAccounts;
			}
			set
			{
				departmentalAccounts = value;
			}
		}


		public DepartmentalAccountsReportBlo(CoreDataModel dbContext, Client client, ChartValueBo settings, DateTime dateFrom, DateTime dateTo, PeriodicityEnum interval, VL ledgerOptions, int[] departments, bool isBudgetOrgStructure, int budgetId, bool useUnposted) : base(dbContext)
		{
			this.client = client;
			this.settings = settings;
			this.dateFrom = dateFrom;
			this.dateTo = dateTo;
			this.interval = interval;
			this.ledgerOptions = ledgerOptions;
			this.departments = departments;
			this.isBudgetOrgStructure = isBudgetOrgStructure;
			this.budgetId = budgetId;
			this.useUnposted = useUnposted;
		}

		public override int InvokeStoredProc()
		{
			// Departments, the org-structure flag and the budget id are set through the
			// initializer, so they are in place before ZO runs and EG is read.
			LPZ departmentalRun = new LPZ(base.DbContext, this.Client, this.settings, this.dateFrom, this.dateTo, this.interval, this.ledgerOptions, this.useUnposted)
			{
				Departments = this.departments, IsBudgetOrgStructure = this.isBudgetOrgStructure, BudgetId = this.budgetId
			};
			departmentalRun.ZO();

			ComputedData computedData = departmentalRun.EG;
			DepartmentalAccountsDocument departmentalAccountsDocument = new DepartmentalAccountsDocument();
			departmentalAccountsDocument.Client = Client;
			departmentalAccountsDocument.ComputedData = computedData;

			base.DbContext.DepartmentalAccountsDocuments.InsertOnSubmit(departmentalAccountsDocument);
			base.DbContext.SubmitChanges();

			DepartmentalAccounts = departmentalAccountsDocument;

			// Id is read only after SubmitChanges has sent the insert.
			return departmentalAccountsDocument.Id;
		}
	}
}
