/*
 * Builds the bank/cash cashflow spreadsheet for one document and returns it as bytes. CreateReport
 * reads the document's cash nominal codes and per-interval amounts into a single cash group,
 * builds date headers from the intervals of the workbook's first series, and registers that
 * group's background-colour formula callbacks with the shared band coordinator. It then expands a
 * banded template horizontally and runs a FlexCel report over it. CreateInvestmentDateHeaders sets
 * _intervals, so it must run before the interval list is passed on. BandOrganizer is only assigned
 * by a band event during the report run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataAccessDB;
using FlexCel.LiveTable;
using FlexCel.Report;
using SpreadSheetReport.Beans;
using SpreadSheetReport.ReportTemplatesCreators;
using FileStorage = SpreadSheetReport.SpreadSheetGears.FileStorage;

namespace SpreadSheetReport.DocumentBuilders
{
    public class CashflowBankSpreadSheetReportBuilder
    {
        private readonly CoreDataModel _dataModel;
        private readonly int _id;
        /// <summary>
        /// Filled by CreateInvestmentDateHeaders; it stays null until that method has run.
        /// </summary>
        private List<CashflowDataInterval> _intervals;
        private readonly DatesPeriodFetcher _datesPeriodFetcher;

        private const string TEMPLATE_NAME = @"CashflowBankTemplate.xlsx";

        private readonly GroupBandCoordinator _bandCoordinator;

        private BandOrganizer _bandOrganizer;
        public CashflowBankSpreadSheetReportBuilder(CoreDataModel dataModel, int id, int reportType, GroupBandCoordinator bandCoordinator)
        {
            _dataModel = dataModel;
            _id = id;
            // The fetcher is built once per document id and is later used to set date number
            // formats on the report.
            _datesPeriodFetcher = DatesPeriodFetcher.Create(_dataModel, id);

            _bandCoordinator = bandCoordinator;
        }

        #region Supporting beans functions

        protected GroupBandCoordinator BandCoordinator => _bandCoordinator;

        public CashflowCashGroup GetCashflowCashGroup()
        {
            var cashAccounts = _dataModel.GetCashflowDataCashAccounts(_id).ToList();
            CashflowCashGroup cashflowCashGroup = CreateCashflowCashGroup(cashAccounts);
            return cashflowCashGroup;
        }

        private CashflowCashGroup CreateCashflowCashGroup(List<CashflowDataCashAccountsResultSet> cashAmounts)
        {
            CashflowCashGroup cashflowCashGroup = new CashflowCashGroup("CASH", Constants.CASHFLOW_COLOUR500) //cspell:disable-line
            {
                OpeningBalanceDate = GetIntervalStartDate()
            };
            cashflowCashGroup.TableDataList.AddRange(CreateCashflowCashLines(cashAmounts));
            return cashflowCashGroup;
        }

        /// <summary>
        /// Returns the DateTo of the single pre-interval (PreIntervalFlag 1) in the series with
        /// OrdinateInWorkBook 1. Single throws if no such document, series or pre-interval exists,
        /// or if there is more than one.
        /// </summary>
        private DateTime GetIntervalStartDate()
        {
            var cashflowDocument = _dataModel.CashflowDocuments.Single(i => i.Id == this._id);
            var processIntervals = cashflowDocument.CashflowDataSeries.Single(a => a.OrdinateInWorkBook == 1)
                .CashflowDataIntervals.Single(dataInterval => dataInterval.PreIntervalFlag == 1);
            return processIntervals.DateTo;
        }

        private IEnumerable<CashflowCashLine> CreateCashflowCashLines(List<CashflowDataCashAccountsResultSet> cashAmounts)
        {
            var cashflowDocument = _dataModel.CashflowDocuments.Single(i => i.Id == this._id);
            var intervals = cashflowDocument.CashflowDataSeries
                .Single(w => w.OrdinateInWorkBook == 1).CashflowDataIntervals.ToList();;
            var cashStorageLines = new List<CashflowCashLine>();
            
            // Opening amounts come from the pre-interval's stored cash rows, keyed by nominal
            // code; ToDictionary throws if a nominal code appears twice.
            var amounts = intervals.Single(interval => interval.PreIntervalFlag == 1).CashflowDataStorageCashes
                .Select(a => ( NominalCode: a.NominalCode, amount: a.Amount)).ToDictionary(a => a.NominalCode, a => a.amount);
            
            var cashDocumentNames = cashflowDocument.CashflowDocumentCashNominalCodes.OrderBy(w => w.NominalCode).ToList(); //cspell:disable-line
            foreach (var nominalCode in cashDocumentNames)
            {
                var cashStorageLine = new CashflowCashLine(nominalCode.NominalCode, nominalCode.NominalCodeName,
                    amounts.TryGetValue(nominalCode.NominalCode, out var amount) ? amount: 0);
                // Each line gets one value per regular interval (PreIntervalFlag 0), in collection
                // order; for example, three regular intervals give three Data entries.
                foreach (var interval in intervals.Where(inter => inter.PreIntervalFlag == 0).ToList())
                {
                    // SingleOrDefault throws if the result set holds two rows for the same code
                    // and interval.
                    var amountFound =
                        cashAmounts.SingleOrDefault(a =>
                            a.NominalCode.Equals(nominalCode.NominalCode) && a.CashflowDataIntervalId == interval.Id);
                    decimal? amountDataAssign = amountFound?.Amount ?? (decimal?) null;
                    // A missing row becomes 0, so every line has exactly as many values as there
                    // are regular intervals.
                    cashStorageLine.Data.Add(amountDataAssign ?? 0);
                }

                cashStorageLines.Add(cashStorageLine);
            }

            return cashStorageLines;
        }

        private DateHeaders CreateInvestmentDateHeaders()
        {
            var dateHeaders = new DateHeaders();
            var cashflowDocument = _dataModel.CashflowDocuments.Single(i => i.Id == this._id);
            // The pre-interval is included here as well, so with one pre-interval and 12 regular
            // ones this yields 13 date headers.
            _intervals = cashflowDocument.CashflowDataSeries.Single(w => w.OrdinateInWorkBook == 1)
                .CashflowDataIntervals.ToList();
            foreach (var dataInterval in _intervals)
            {
                dateHeaders.AddDateHeader(dataInterval.DateTo.Date);
            }

            return dateHeaders;
        }

        #endregion

        #region Create Spread sheet report

        public byte[] CreateReport()
        {
            var bankGroup = GetCashflowCashGroup();

            // Must run before the next line, which reads _intervals as set here.
            var dates = CreateInvestmentDateHeaders();
            // Registers the formula callbacks with BandCoordinator before CreateSpreadSheetGear
            // hands the same coordinator to the band wizard.
            PopulateDatesParams(new List<CashflowCashGroup> {bankGroup}, _intervals.Select(dataInterval => new DatePeriod(dataInterval.DateFrom, dataInterval.DateTo)).ToList());
            
            byte[] bankData = CreateSpreadSheetGear(bankGroup, dates, DefaultReportParameters.Values);
            return bankData;
        }

        private byte[] CreateSpreadSheetGear(CashflowCashGroup cashflowCashGroup,
            DateHeaders dateHeaders, IEnumerable<Tuple<string, string>> parameters = null)
        {
            // The template is widened to one column per date header, with a band for the cash
            // group's table.
            var bandWizard = new SpreadSheetGearReportBandWizard(TEMPLATE_NAME, FileLoadType.FxmBiff, BandCoordinator).CreateHorizontalReportTemplate(dateHeaders.ColumnCount,new List<string> {cashflowCashGroup.TableName},FileStorage.DataInputItemSet);
            byte[] bandedTemplate = bandWizard;
            
            using var templateStream = new MemoryStream(bandedTemplate);
            using var ms = new MemoryStream();
            using var fcr = new FlexCelReport(true);
            var variableFiller = new ReportVariableFiller(fcr, TemplateVariableReader.ReadVariableNames(templateStream).ToList());

            // Standard parameter fills.
            fcr.AddTable(cashflowCashGroup.TableName, cashflowCashGroup);
            variableFiller.PopulateDataParams(cashflowCashGroup.GroupData(), cashflowCashGroup.BeanTableName);
            // The opening balance date is written as a short date string in the current culture.
            variableFiller.PopulateDataParams("2OpeningBalanceDate", cashflowCashGroup.OpeningBalanceDate.ToShortDateString());
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    // A parameter is filled only if its name appears among the variables read from
                    // the template; the others are ignored.
                    if (variableFiller.ContainsVariable(parameter.Item1))
                    {
                        variableFiller.PopulateDataParams(parameter.Item1, parameter.Item2);
                    }
                }
            }

            variableFiller.FillRemaining();
            variableFiller.Complete();
            fcr.AddTable(dateHeaders.VariableName, dateHeaders);

            var spreadSheetReportTemplateCreatorDependencyClass =
                new SpreadSheetReportTemplateCreatorDependencyClass(_datesPeriodFetcher);
            spreadSheetReportTemplateCreatorDependencyClass.fillNumberFormatForDates(fcr);
            fcr.AfterGenerateSheetBand += delegate (object sender, BandEventArgs e)
            {
                // Fires once per generated sheet band, and each call overwrites the previous
                // value, so the organizer from the last band is the one kept.
                BandOrganizer = e.BandOrganizer;
            };

            // ReadVariableNames has already read from templateStream, so its position is reset to
            // the start before Run reads it again.
            templateStream.Position = 0;
            fcr.Run(templateStream, ms);
            return ms.ToArray();
        }
        public BandOrganizer BandOrganizer
        {
            get => _bandOrganizer;
            private set => _bandOrganizer = value;
        }

        /// <summary>
        /// For each group, gives its background-colour formula convertor the interval periods and
        /// registers that convertor's relative-variable and fill callbacks with the band tracker,
        /// keyed by the group's bean table name.
        /// </summary>
        private void PopulateDatesParams(IEnumerable<CashflowCashGroup> groups, List<DatePeriod> intervals)
        {
            foreach (var group in groups)
            {
                var backgroundColorReductionFormulaConvertor = group.CalculationsBackgroundColorFormulas();
                backgroundColorReductionFormulaConvertor.Intervals = intervals;
                BandCoordinator.BandTracker.AddVariableRelativeFormulas(group.BeanTableName, backgroundColorReductionFormulaConvertor.AddRelativeFormulaVariables);
                BandCoordinator.BandTracker.AddVariableFormulasToFill(group.BeanTableName, backgroundColorReductionFormulaConvertor.FillFormulaValues);
            }
        }
        #endregion
    }
}
