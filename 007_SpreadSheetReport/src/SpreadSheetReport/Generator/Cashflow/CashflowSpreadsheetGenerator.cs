/*
 * Builds a cashflow workbook. It reads one document's cashflow amounts through CoreDataModel,
 * groups them into operating, investing and financing lines, and merges them with FlexCelReport
 * into a template sized for the document's date columns. GenerateTemplate fixes the call order.
 * GetGenerateData fills the groups and the chart resolver, CreateDateHeader stores the document's
 * intervals in a field, and only then can UpdateGroupsToDisplayData register band content for each
 * group on the shared ProfitAndLossReport. While the report runs, the last band organizer raised
 * by FlexCel is kept for callers.
 */
using DataAccessDB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using FlexCel.Core;
using FlexCel.Report;
using SpreadSheetReport.Beans;

namespace SpreadSheetReport.Generator.Cashflow
{
    public class CashflowSpreadsheetGenerator
    {
        private readonly CoreDataModel coreDataModel;
        private readonly int entityId;
        private readonly int cashflowDocumentId;
        /// <summary>
        /// Set by CreateDateHeader to the declared-report intervals, which GenerateTemplate later
        /// turns into DateInterval values.
        /// </summary>
        private List<CashflowDataInterval> dataIntervals;
        /// <summary>
        /// Null until GetGenerateData runs; it is then passed to BandCoordinator when the workbook
        /// is produced.
        /// </summary>
        private ProfitAndLossChartResolver _chartResolver = null;

        private const string TemplateFileName = "CashflowTemplate.xlsx";
        private FlexCel.LiveTable.BandOrganizer _bandOrganizer;
        /// <summary>
        /// Created once per generator and filled by UpdateGroupsToDisplayData; the BandCoordinator
        /// property returns this same object.
        /// </summary>
        readonly ProfitAndLossReport bandCoordinator;

        public CashflowSpreadsheetGenerator(CoreDataModel coreDataModel, int entityId, int cashflowDocumentId)
        {
            this.coreDataModel = coreDataModel;
            this.entityId = entityId;
            this.cashflowDocumentId = cashflowDocumentId;
            this.bandCoordinator = new ProfitAndLossReport();
        }

        /// <summary>
        /// Loads all cashflow rows of the document once and splits them into groups in operating,
        /// investing, financing order. It also creates the chart resolver, so the band step in
        /// GetTemplateBytesAndBands depends on this running first.
        /// </summary>
        public List<CashflowGroup> GetGenerateData()
        {
            List<CashflowDataResultSet> cashflowResult = coreDataModel.GetCashflowData(cashflowDocumentId).ToList();
            // Write data in table
            CashflowGroup operatingActivities = GetTableData(cashflowResult, CashflowActivityType.Operating);
            CashflowGroup investingActivities = GetTableData(cashflowResult, CashflowActivityType.Investing);
            CashflowGroup financingActivities = GetTableData(cashflowResult, CashflowActivityType.Financing);
          
            _chartResolver = ProfitAndLossChartResolver.Create(coreDataModel, this.entityId);
            return new List<CashflowGroup>
            {
                operatingActivities,
                investingActivities,
                financingActivities
            };
        }

        private CashflowGroup GetTableData(List<CashflowDataResultSet> cashflowResult, CashflowActivityType activityType)
        {
            CashflowGroup cashflowGroup = new CashflowGroup(activityType.ToString(), CashflowDefaults.GroupStyle);
            cashflowGroup.TableDataList.AddRange(GetCashflowLines(cashflowResult, activityType));
            return cashflowGroup;
        }

        /// <summary>
        /// Produces one line per category, or one per account when the category expands accounts.
        /// Each line holds one amount per declared-report interval, in interval order, so every
        /// line has the same number of values. Single throws if the document, activity or declared
        /// series is missing or appears twice.
        /// </summary>
        private IEnumerable<CashflowLine> GetCashflowLines(IEnumerable<CashflowDataResultSet> cashflowResult, CashflowActivityType activityType)
        {
            // A missing amount becomes null and then 0 through GetValueOrDefault, so a gap shows
            // as zero.
            decimal? EmptyLine = null;
            List<CashflowDataResultSet> filteredResult = cashflowResult.Where(x => x.ActivityType == activityType).ToList();

            CashflowDocument cashflowDocument = coreDataModel.CashflowDocuments.Single(x => x.Id == this.cashflowDocumentId);

            List<CashflowCategory> cashflowCategories = cashflowDocument.CashflowChart.CashflowActivities.Single(x => x.ActivityType == activityType).CashflowCategories.ToList();
            List<CashflowDataInterval> dataIntervals = cashflowDocument.CashflowDataSeries.Single(x => x.OrdinateInWorkBook == Templates.CfDeclaredReport).CashflowDataIntervals.ToList();
           //now get all computed data (to lookup non ajustment codes
            List<ComputedDataNominalCode> computedData= coreDataModel.ComputedDataNominalCodes(cashflowDocument.ComputedDataId).ToList() ;

            List<CashflowLine> cashflowLines = new List<CashflowLine>();
            foreach (CashflowCategory category in cashflowCategories)
            {
                var accountCodesAndNames = new (string NominalCode, string NominalCodeName)[] { };
                // The operating category with SortOrder 0 takes its accounts from the
                // trading-and-administration profit and loss accounts of the computed data's
                // chart, not from its own nominal codes; a null ChartId becomes 0.
                if (category.CashflowActivity.ActivityType == CashflowActivityType.Operating
                    && category.SortOrder == 0)
                {
                    int chartId = coreDataModel.ComputedDatas.Single(x => x.Id == cashflowDocument.ComputedDataId).ChartId.GetValueOrDefault();
                    var accountCodes = coreDataModel.ChartPandLAccounts(chartId, ProfitAndLossChartFilter.TRADING_AND_ADMINISTRATION).ToList();
                    accountCodesAndNames = accountCodes.Select(a => (NominalCode: a.NominalCode, NominalCodeName: a.NominalCodeName)).ToArray();

                }
                else
                {
                    accountCodesAndNames = category.ChartNominalCodes.OrderBy(x=> x.SortOrder).Select(a => (NominalCode: a.NominalCode, NominalCodeName: a.NominalCodeName)).ToArray();
                }

                // Unexpanded: amounts come from the cashflow result matched by category id and
                // interval id. For example, with intervals A, B, C and results only for A and C,
                // Data becomes [amountA, 0, amountC]. SingleOrDefault throws if two results match
                // the same pair.
                if (category.ExpandAccountsFlag == 0)
                {
                    CashflowLine line = new CashflowLine(new BeanCategory(category.Id, category.Name, accountCodesAndNames.Select(x => x.NominalCode).ToArray(), (int)category.CashflowActivity.ActivityType));
                    foreach (CashflowDataInterval interval in dataIntervals)
                    {
                        CashflowDataResultSet dataResult = filteredResult.SingleOrDefault(x =>
                        x.CashflowCategoryId == category.Id && x.CashflowDataIntervalId == interval.Id);
                        decimal? amount = dataResult == null ? EmptyLine : dataResult.Amount;
                        line.Data.Add(amount.GetValueOrDefault());
                    }
                    cashflowLines.Add(line);
                }
                else
                {
                    // Expanded: each account gets its own line labelled code-name, with amounts
                    // from computed data whose DateFrom and DateTo both equal the interval's
                    // exactly; any date mismatch yields 0.
                    foreach ((string NominalCode, string NominalCodeName) accountCodeAndName in accountCodesAndNames)
                    {
                        CashflowLine line = new CashflowLine(new BeanCategory(category.Id, accountCodeAndName.NominalCode + "-" + accountCodeAndName.NominalCodeName, new[] { accountCodeAndName.NominalCode }, (int)category.CashflowActivity.ActivityType));
                        List<ComputedDataNominalCode> filteredCompData = computedData.Where(c => c.NominalCode == accountCodeAndName.NominalCode).ToList();
                        foreach (CashflowDataInterval interval in dataIntervals)
                        {
                            ComputedDataNominalCode cdnc = filteredCompData.SingleOrDefault(c => c.DateFrom == interval.DateFrom && c.DateTo == interval.DateTo);
                            decimal? amount = cdnc == null ? EmptyLine : cdnc.MonetaryValue;
                            line.Data.Add(amount.GetValueOrDefault());
                        }
                        cashflowLines.Add(line);
                    }
                }
            }
            return cashflowLines;
        }

        /// <summary>
        /// Re-reads the document and stores its declared-report intervals in the dataIntervals
        /// field. It returns one header per interval end date with the time part dropped;
        /// GenerateTemplate relies on the field being set here.
        /// </summary>
        private DateHeaders CreateDateHeader()
        {
            DateHeaders dateHeaders = new DateHeaders();
            CashflowDocument cashflowDocument = coreDataModel.CashflowDocuments.Single(x => x.Id == this.cashflowDocumentId);

            dataIntervals = cashflowDocument.CashflowDataSeries.Single(x => x.OrdinateInWorkBook == Templates.CfDeclaredReport).CashflowDataIntervals.ToList();

            foreach (CashflowDataInterval interval in dataIntervals)
                dateHeaders.AddDateHeader(interval.DateTo.Date);

            return dateHeaders;
        }

        public byte[] GenerateTemplate()
        {
            List<CashflowGroup> cashflowGroups = GetGenerateData();
            DateHeaders dataIntervals = CreateDateHeader();

            // this.dataIntervals is the field filled by CreateDateHeader, not the local
            // DateHeaders variable of the same name.
            UpdateGroupsToDisplayData(cashflowGroups, this.dataIntervals.Select(i => new DateInterval(i.DateFrom, i.DateTo)).ToList());
            byte[] excelTempStream = GetTemplateBytesAndBands(cashflowGroups, dataIntervals, TemplateNamedRanges.Default);
            return excelTempStream;
        }
        /// <summary>
        /// Generates a template sized to the header column count and the group table names, runs
        /// FlexCelReport over it and returns the finished workbook bytes.
        /// </summary>
        private byte[] GetTemplateBytesAndBands(List<CashflowGroup> cashflowGroups, DateHeaders dataIntervals, IEnumerable<Tuple<string, string>> namedRanges = null)
        {
            CashflowSpreadsheet dataProvider = new CashflowSpreadsheet(TemplateFileName, CflwActivityType.Operating, SpreadsheetConfiguration.GetConfig);
            byte[] templateBytes = dataProvider.GenerateTemplateByteArray(dataIntervals.ColumnCount, cashflowGroups.Select(x => x.TableName).ToList(), Templates.NamedTableRangesGroup);

            using (MemoryStream spreadSheetStream = new MemoryStream(templateBytes))
            {
                using (MemoryStream excelTempStream = new MemoryStream())
                {
                    using (var flexCelReport = new FlexCelReport(true))
                    {
                        // Update template to incorporate dynamic ranges
                        SpreadSheetRangeResolver rangeResolver = new SpreadSheetRangeResolver(flexCelReport, spreadSheetStream.PDF2CSV().ToList());

                        // Groups with no rows get neither a table nor a bean name value.
                        foreach (CashflowGroup result in cashflowGroups.Where(x => x.Rows.Any()))
                        {
                            flexCelReport.AddTable(result.TableName, result);
                            rangeResolver.SetValue(result.GetBeanName(), result.BeanTableName);
                        }

                        // A named range is applied only when the resolver already holds its key,
                        // so entries the template lacks are skipped.
                        if (namedRanges != null)
                        {
                            foreach (var namedRange in namedRanges)
                            {
                                if (rangeResolver.ContainsValue(namedRange.Item1))
                                    rangeResolver.SetValue(namedRange.Item1, namedRange.Item2);
                            }
                        }

                        // Resolve runs before the date headers and bands are added, and the
                        // resolver is disposed right after it.
                        rangeResolver.Resolve();
                        rangeResolver.Dispose();

                        flexCelReport.AddTable(dataIntervals.VariableName, dataIntervals);
                        BandCoordinator bandCoordinatorX = new BandCoordinator(_chartResolver);
                        bandCoordinatorX.SetBands(flexCelReport);

                        // Captures the band organizer while Run executes; the property keeps the
                        // one from the last sheet band raised.
                        flexCelReport.AfterGenerateSheetBand += this.ExposeBandOrganizer;

                        // Rewinds so Run reads the template from its start, whatever position the
                        // earlier read left.
                        spreadSheetStream.Position = 0;
                        flexCelReport.Run(spreadSheetStream, excelTempStream);
                    }

                    // Read after the FlexCelReport block ends, so the report has already written
                    // its output and been disposed.
                    return excelTempStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Each band event overwrites the previously stored organizer.
        /// </summary>
        private void ExposeBandOrganizer(Object sender, BandEventArgs args)
        {
            this.BandOrganizer = args.BandOrganizer;
        }

        public FlexCel.LiveTable.BandOrganizer BandOrganizer
        {
            get { return _bandOrganizer; }
            private set { this._bandOrganizer = value; }
        }

        public ProfitAndLossReport BandCoordinator => bandCoordinator;

        /// <summary>
        /// For each group, registers delegates that build the band rows and their count over the
        /// given intervals, keyed by the group's BeanTableName.
        /// </summary>
        void UpdateGroupsToDisplayData(IEnumerable<CashflowGroup> groups, List<DateInterval> intervals)
        {
            foreach (var group in groups)
            {
                var bandContent = group.CreateBandContent();
                bandContent.Intervals = intervals;
                bandCoordinator.FixedRows.AddBand(group.BeanTableName, bandContent.CreateBandContent);
                bandCoordinator.FixedRows.SetBandDefinedCount(group.BeanTableName, bandContent.CreateCountContent);
            }
        }
    }
}
