/*
 * Builds a cash data series for one cashflow document from the computed data it points to, saves
 * it and returns the new series id. The constructor only stores the document id. InvokeStoredProc
 * attaches one nominal code record per code from GetChartNominalCodes, creates a series shaped
 * like an existing one, and fills it with one opening interval plus one interval per regular
 * computed interval. Each of those intervals carries one cash storage per nominal code. Nothing is
 * written until the single SubmitChanges at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccessDB;
using Devart.Data.Linq;
namespace A {
	public class CashflowCashSeriesReportBlo : ReportBlo {
		private readonly int cashflowDocumentId;
		public CashflowCashSeriesReportBlo(CoreDataModel dbContext, int documentId) : base(dbContext) {
			cashflowDocumentId=documentId;
		}
		public override int InvokeStoredProc() {
			// Single throws unless exactly one document matches; GetChartNominalCodes repeats this
			// lookup.
			CashflowDocument document=base.DbContext.CashflowDocuments.Single(d => d.Id==cashflowDocumentId);
			// ToDictionary throws on duplicate ledger codes, and the ledgerNames[code] lookup
			// below throws KeyNotFoundException for a chart code the client has no ledger for.
			var ledgerNames=base.DbContext.Clients.Single(c => c.Id==document.ClientId).NominalLedgers.ToDictionary(l => l.NominalCode,l => l.Name);
			List<CashflowDocumentCashNominalCode> nominalCodes=GetChartNominalCodes().Select(code => new CashflowDocumentCashNominalCode() {
				NominalCode=code,
				NominalCodeName=ledgerNames[code],
				CashflowDocument=document
			}).ToList();
			document.CashflowDocumentCashNominalCodes.AddRange(nominalCodes);
			// The new series copies its date range and interval type from the one existing series
			// at this ordinate.
			CashflowDataSeries sourceSeries=document.CashflowDataSeries.Single((s => s.OrdinateInWorkBook==ResourceNumbers.GetInt32(3460)));
			var cashSeries=new CashflowDataSeries() {
				CashflowDocument=document,
				DateFrom=sourceSeries.DateFrom,
				DateTo=sourceSeries.DateTo,
				IntervalType=sourceSeries.IntervalType,
				OrdinateInWorkBook=ResourceNumbers.GetInt32(608)
			};
			document.CashflowDataSeries.Add(cashSeries);
			ComputedData computedData=base.DbContext.ComputedDatas.Single(c => c.Id==document.ComputedDataId);
			var preIntervals=computedData.ComputedDataSeries.Single((s => s.DataSeriesOrdinate==ResourceNumbers.GetInt32(3464))).ComputedDataIntervals.Where((i => i.PreIntervalFlag>ResourceNumbers.GetInt32(3468))).ToList();
			// Min and Max throw on an empty list, so at least one pre-interval must pass the flag
			// filter above.
			DateTime dateFrom=preIntervals.Min((i => i.DateFrom));
			DateTime dateTo=preIntervals.Max((i => i.DateTo));
			// Keyed by every chosen code and starting at zero, so each interval gets one storage
			// per code even where the computed data has no value.
			var totals=nominalCodes.Select((n => n.NominalCode)).ToDictionary((code => code),(code => decimal.Zero));
			foreach(ComputedDataInterval computedInterval in preIntervals) {
				EntitySet<ComputedDataStorage> storages=computedInterval.ComputedDataStorages;
				// Storages for known codes are grouped and summed per interval, then folded into
				// the running totals through NLZ.Z.
				var sums=
					storages.Where(s => totals.Keys.Contains(s.NominalCode)).Select(s => new Tuple<string, decimal>(s.NominalCode,s.MonetaryValue)).GroupBy(t => t.Item1).Select(g => new PVZ<string,decimal>(g.Key,g.Sum((t => t.Item2))));
				foreach(PVZ<string, decimal> sum in sums) {
					string code=sum.NominalCode;
					totals[code]=NLZ.Z(totals[code],sum.TotalQuantity);
				}
			}
			// A single opening interval spans from the earliest pre-interval start to the latest
			// pre-interval end.
			CashflowDataInterval interval=new CashflowDataInterval() {
				DateFrom=dateFrom,
				DateTo=dateTo,
				CashflowDataSeries=cashSeries,
				PreIntervalFlag=ResourceNumbers.GetInt32(620)
			};
			cashSeries.CashflowDataIntervals.Add(interval);
			List<CashflowDataStorageCash> openingStorages=totals.Select(
				entry => new CashflowDataStorageCash() {
					NominalCode=entry.Key,
					Amount=entry.Value,
					CashflowDataInterval=interval
				}).ToList();
			interval.CashflowDataStorageCashes.AddRange(openingStorages);
			// Keys are copied to a list before the loop, and every total is reset so the regular
			// intervals start from zero.
			var keys=totals.Keys.ToList();
			foreach(string key in keys) {
				totals[key]=decimal.Zero;
			}
			var regularIntervals=
				computedData.ComputedDataSeries.Single((s => s.DataSeriesOrdinate==ResourceNumbers.GetInt32(3472))).ComputedDataIntervals.Where((i => i.PreIntervalFlag==ResourceNumbers.GetInt32(3476))).ToList();
			foreach(ComputedDataInterval computedInterval in regularIntervals) {
				interval=new CashflowDataInterval() {
					CashflowDataSeries=cashSeries,
					DateFrom=computedInterval.DateFrom,
					DateTo=computedInterval.DateTo,
					PreIntervalFlag=ResourceNumbers.GetInt32(624)
				};
				cashSeries.CashflowDataIntervals.Add(interval);
				// Regular values are taken as they are, not summed; ToDictionary throws if one
				// interval holds two storages with the same code.
				var values=computedInterval.ComputedDataStorages.Where(s => totals.Keys.Contains(s.NominalCode)).ToDictionary(s => s.NominalCode,s => s.MonetaryValue);
				foreach(KeyValuePair<string, decimal> value in values) {
					totals[value.Key]=value.Value;
				}
				List<CashflowDataStorageCash> intervalStorages=totals.Select(
					entry => new CashflowDataStorageCash() {
						NominalCode=entry.Key,
						Amount=entry.Value,
						CashflowDataInterval=interval
					}).ToList();
				interval.CashflowDataStorageCashes.AddRange(intervalStorages);
				// Resetting after each interval keeps a code that is missing from the next
				// interval at zero instead of carrying the previous value over.
				var resetKeys=totals.Keys.ToList();
				foreach(string key in resetKeys) {
					totals[key]=decimal.Zero;
				}
			}
			((Devart.Data.Linq.DataContext)base.DbContext).SubmitChanges();
			// The Id is read only after SubmitChanges has run.
			return cashSeries.Id;
		}
		/// <summary>
		/// Returns the chart's codes minus the client's codes from QC.CZ; Except also drops
		/// duplicates and keeps the first-seen order.
		/// </summary>
		private List<string> GetChartNominalCodes() {
			CashflowDocument document=base.DbContext.CashflowDocuments.Single(d => d.Id==cashflowDocumentId);
			ComputedData computedData=base.DbContext.ComputedDatas.Single(c => c.Id==document.ComputedDataId);
			MP chart=new MP(computedData.ChartId.Value,(HX.AX)ResourceNumbers.GetInt32(644)) {
				DbContext=base.DbContext
			};
			chart.PB();
			List<string> chartCodes=chart.UB();
			QC clientCodes=new QC(base.DbContext,document.ClientId);
			List<string> excludedCodes=clientCodes.CZ().Select(c => c.NominalCode).ToList();
			List<string> result=chartCodes.Except(excludedCodes).ToList();
			return result;
		}
	}
}
