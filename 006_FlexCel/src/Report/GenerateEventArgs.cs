using System;
using FlexCel.Core;

namespace FlexCel.Report
{
	/// <summary>
	/// Event Argument passed to a GenerateEventArgs event.
	/// </summary>
	public class GenerateEventArgs: EventArgs
	{
		/// <summary>
		/// Kept as given and returned by File, so handlers work on the same workbook the report is
		/// generating.
		/// </summary>
		[Borrower] private readonly ExcelFile FExcelFile;
		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		/// <param name="aExcelFile">ExcelFile used in this event.</param>
		public GenerateEventArgs(ExcelFile aExcelFile)
		{
			// No null check is made here; a null workbook is stored and handed to handlers as is.
			FExcelFile = aExcelFile;
		}

		/// <summary>
		/// ExcelFile used for the event.
		/// </summary>
		public ExcelFile File {get{return FExcelFile;}}
	}

	/// <summary>
	/// Event Argument passed to a CustomizeChart event.
	/// </summary>
	public class CustomizeChartEventArgs: EventArgs
	{
		[Borrower] private readonly ExcelFile FExcelFile;
		/// <summary>
		/// Stored by reference, so changes a handler makes through Chart land in the report's own
		/// chart.
		/// </summary>
		[Borrower] private readonly ExcelChart FChart;
		private readonly string FChartName;
		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		/// <param name="aExcelFile">ExcelFile used in this event.</param>
		/// <param name="aChart">Chart to be customized.</param>
		/// <param name="aChartName">ChartName for the model created by the report engine.</param>
		public CustomizeChartEventArgs(ExcelFile aExcelFile, ExcelChart aChart, string aChartName)
		{
			FExcelFile = aExcelFile;
			FChart = aChart;
			FChartName = aChartName;
		}

		/// <summary>
		/// ExcelFile currently updated by the report.
		/// </summary>
		public ExcelFile File {get{return FExcelFile;}}

		/// <summary>
		/// Chart to be customized.
		/// </summary>
		public ExcelChart Chart {get{ return FChart;}}

		/// <summary>
		/// ChartName for the model created by the report.
		/// </summary>
		public string ChartName {get {return FChartName;}}
	}

	/// <summary>
	/// Event arguments passed in LoadTable.
	/// </summary>
	public class LoadTableEventArgs : EventArgs
	{
		/// <summary>
		/// Only the table name travels with this event; nothing here holds loaded data.
		/// </summary>
		private readonly string FTableName;
		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		/// <param name="aTableName">Table Name.</param>
		public LoadTableEventArgs(string aTableName)
		{
			FTableName = aTableName;
		}

		/// <summary>
		/// Name of the table to be loaded.
		/// </summary>
		public string TableName {get {return FTableName;}}
	}
}
