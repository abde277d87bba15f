/*
 * Produces one filled workbook per invoice from a single template. Every workbook shares the same
 * invoice number, payment details and balance-sheet values. Create sets those shared values once,
 * then for each invoice adds its Line table and customer name, runs the report into a new memory
 * stream and collects the bytes in invoice order. The invoice report type passed to the
 * constructor decides which payment details are used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using A;
using DataAccessDB;
using FlexCel.Core;
using FlexCel.Report;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using SpreadSheetReport.Beans;

namespace SpreadSheetReport.Options;

public class SequenceReportOption : VRZ
{
    private readonly IPZ invoiceReportType;

    public SequenceReportOption(IPZ invoiceReportType)
        : base(ResourceStrings.GetString(4283))
    {
        this.invoiceReportType = invoiceReportType;
    }

    public List<byte[]> Create(List<InvoiceBean> invoices, string invoiceNumber)
    {
        var result = new List<byte[]>(invoices.Count);
        var disbursementDetails = GetDisbursement();
        using (var templateFileStream = HPZ.Z(AB()))
        {
            using (var report = new FlexCelReport(false))
            {
                // Values set here stay on the report for every Run in the loop below; only the
                // Line table and customerName change per invoice.
                CreateReport(invoiceNumber, report, disbursementDetails);
                foreach (var bean in invoices)
                {
                    var invoiceBean = bean;
                    using (var destinationFileStream = new MemoryStream())
                    {
                        report.AddTable("Line", invoiceBean.BeanData);
                        report.SetValue("customerName", invoiceBean.CustomerName);
                        report.Run(templateFileStream, destinationFileStream);
                        result.Add(destinationFileStream.ToArray());
                        // ClearTables drops this invoice's Line table before the next one is
                        // added. Run reads the template stream forward, so the stream is rewound,
                        // and the next invoice reads the template from its start.
                        report.ClearTables();
                        templateFileStream.Position = 0;
                    }
                }
                return result;
            }
        }
    }

    private static void CreateReport(string invoiceNumber, FlexCelReport report,
        (string Name, string accountNumber, string sortCode, string IBAN) disbursementDetails)
    {
        report.SetValue("InvoiceNumber", invoiceNumber);
        report.SetValue("Name", disbursementDetails.Name);
        report.SetValue("sortCode", disbursementDetails.sortCode);
        report.SetValue("IBAN", disbursementDetails.IBAN);
        report.SetValue("Today", AppState.AppSession.Instance.GetLastImportPeriodEnd());
        var disbursementProvider = new A.BalanceSheetReportValues(AppState.AppSession.Instance);
        disbursementProvider.SetValues(report);
    }

    private (string Name, string accountNumber, string sortCode, string IBAN) GetDisbursement()
    {
        // Only AccPortalPrivate selects the private account details; every other report type
        // selects the business ones.
        if (invoiceReportType != IPZ.AccPortalPrivate)
        {
            return (Name: "Lantario Business", accountNumber: "Lantario Business Account", sortCode: "90-04-49",
                IBAN: "GB07TSBS90044927725768");
        }

        return (Name: "Lantario", accountNumber: "Lantario Private", sortCode: "90-04-33",
            IBAN: "GB17TSBS90043319186477");
    }
}
