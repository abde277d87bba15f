namespace A;

using System;
using System.Collections.Generic;
using System.Linq;
using CsvReader.Exceptions;
using DataAccessDB;
using DataProviderSage;
using Devart.Data.SQLite;
using Rhino.Etl.Core;
using CuttingEdge.Conditions;

/// <summary>
/// Validates and import CSV files
/// </summary>
public class CsvImportValidator
{
    private readonly CoreDataModel dataModel;

    public CsvImportValidator(CoreDataModel dataModel)
    {
        Condition.Requires(dataModel).IsNotNull();
        this.dataModel = dataModel;
    }

    public void Validate(List<CsvImportFile> files)
    {
        List<Row> rows = new();
        // LoadNominalLedger returns null when reading fails, but it also records an error on the
        // NL file, so the check below returns before rows is used.
        rows = LoadNominalLedger(files);
        // If the nominal csv didn't get loaded, no point validating anything else.
        if (files.Single(static (CsvImportFile f) => f.EntityType == CsvImportEntityType.NominalLedger).HasErrors())
        {
            return;
        }

        // Sorting by EntityType puts NominalLedger first only if it has the lowest enum value; the early
        // return on errors depends on NominalLedger being checked before Chart and TransactionJournal.
        foreach (CsvImportFile file in files.OrderBy(static (CsvImportFile f) => f.EntityType))
        {
            bool hasErrors = false;
            try
            {
                switch (file.EntityType)
                {
                    case CsvImportEntityType.NominalLedger:
                        file.ValidateNominalLedger(rows);

                        // No point continuing when there are errors in nominal ledger.
                        if (file.HasErrors())
                        {
                            hasErrors = true;
                        }

                        break;

                    case CsvImportEntityType.Chart:
                        // ToDictionary throws on a repeated nominal code; the catch below turns
                        // that into an UnexpectedFileFormat message on this file instead of
                        // failing the whole run.
                        Dictionary<string, string> nominalLedger = rows
                            .Select(static (Row r) => r)
                            .ToDictionary(static (Row r) => StringCaster.Cast(r["nominal_code"]), static (Row r) => StringCaster.Cast(r["narrative"]));
                        // The trial balance is test-loaded into a new in-memory SQLite database
                        // with a company and import record of its own, so nothing reaches the main
                        // data model.
                        SqliteTestUtils utils = new();
                        SQLiteConnection connection = utils.CreateDatabaseInMemory(SqliteTestUtils.DatabaseType.Empty, fromResource: true);
                        CoreDataModel model = new(connection);
                        Client client = utils.AddCompanyRecord(model, "company A");
                        Import import = utils.AddImportRecord(client, model);
                        file.ValidateTrialBalance();
                        if (file.HasErrors())
                        {
                            hasErrors = true;
                        }
                        else
                        {
                            Chart chart = CsvImport.ReadChart(file.FilePath);
                            import.Charts.Add(chart);
                            ChartNominalCodeMapper chartLoader = new(model, import, nominalLedger);
                            chartLoader.AddNominalCodes(chart);
                            ChartCodeCategories chartData = ChartNominalCodeReader.Read(chart);
                            ChartCodeOverlapValidator chartValidator = new(chartData);
                            bool isValid = chartValidator.Validate();
                            // Only a failed result with a non-empty message is stored; a passing
                            // chart adds nothing.
                            file.AddResult(isValid, chartValidator.GetMessage());
                        }

                        break;

                    case CsvImportEntityType.TransactionJournal:
                        Dictionary<string, string> nominalCodes = rows
                            .Select(static (Row r) => r)
                            .ToDictionary(static (Row r) => StringCaster.Cast(r["nominal_code"]), static (Row r) => StringCaster.Cast(r["narrative"]));
                        List<SageUkNominalTransaction> journals = CsvImport.ReadRecords(file.FilePath);
                        file.ValidateJournals(
                            journals,
                            nominalCodes.Keys.ToHashSet(),
                            dataModel.TransactionTypes.Select(x => x.TransactionTypeDescription).ToHashSet());
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (MalformedCsvException malformedException)
            {
                file.AddResult(false, malformedException.Message);
            }
            catch (Exception exception)
            {
                file.AddResult(false, exception.Message);
            }

            // No point continuing when there are errors in the file.
            if (hasErrors)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Returns null if the nominal ledger cannot be read, after adding the exception message to the
    /// NL file.
    /// </summary>
    private static List<Row> LoadNominalLedger(List<CsvImportFile> files)
    {
        List<Row> rows = null;
        try
        {
            rows = CsvImport.ReadRows(files.Single(static (CsvImportFile f) => f.EntityType == CsvImportEntityType.NominalLedger).FilePath, new CsvImport.RowFactory(CsvImport.CreateRow));
        }
        catch (MalformedCsvException malformedException)
        {
            CsvImportFile nominalFile = files.Single(static (CsvImportFile f) => f.EntityType == CsvImportEntityType.NominalLedger);
            nominalFile.AddResult(false, malformedException.Message);
        }
        catch (Exception exception)
        {
            CsvImportFile nominalFile = files.Single(static (CsvImportFile f) => f.EntityType == CsvImportEntityType.NominalLedger);
            nominalFile.AddResult(false, exception.Message);
        }

        return rows;
    }
}

/// <summary>
/// Validates and import CSV file.
/// </summary>
/// <param name="filePath">The file path in string.</param>
/// <param name="entityType">The import type that defines what file is (nominal ledger or journals).</param>
public class CsvImportFile(string filePath, CsvImportEntityType entityType)
{
    private List<ValidationMessage> messages = new();

    /// <summary>
    /// Gets the type of ia specific message.
    /// </summary>
    public enum MessageType
    {
        [System.ComponentModel.Description("Nominal code or its narrative is empty.")]

        /// <summary>
        /// This message refers to missing nominal code or narrative.
        /// </summary>
        EmptyField = 1,
        [System.ComponentModel.Description("Nominal code is duplicated in the Nominal Ledger.")]

        /// <summary>
        /// This message refers to duplicated entries.
        /// </summary>
        DuplicateNominalCode,
        [System.ComponentModel.Description("Account type has unexpected value - permitted is 1,2 or 4.")]

        /// <summary>
        /// This message refers to account type.
        /// </summary>
        InvalidAccountType,
        [System.ComponentModel.Description("Unexpected CSV headers for the file.")]

        /// <summary>
        /// This message refers to unexpected CSV headers.
        /// </summary>
        UnexpectedHeaders,
        [System.ComponentModel.Description("Unexpected error in headers for the file.")]

        /// <summary>
        /// This message refere to unexpected headers.
        /// </summary>
        HeaderError,
        [System.ComponentModel.Description("Nominal Code doesn't exist in the Nominal Ledger.")]

        /// <summary>
        /// This message refers to a nominal code that is not present in the nominal ledger.
        /// </summary>
        UnknownNominalCode,
        [System.ComponentModel.Description("Daily trial balance is not balancing.")]

        /// <summary>
        /// This message refers to unbalancing journal pots.
        /// </summary>
        UnbalancedJournal,
        [System.ComponentModel.Description("The transaction type doesn't match expected transaction types.")]

        /// <summary>
        /// This message refers to unexpected transaction type.
        /// </summary>
        UnexpectedTransactionType,
        [System.ComponentModel.Description("Unexpected file format.")]

        /// <summary>
        /// Unexpected file.
        /// </summary>
        UnexpectedFileFormat,
    }

    /// <summary>
    /// Stores message and its crucial data.
    /// </summary>
    public struct ValidationMessage
    {
        public int Row;
        public MessageType Type;
        public string Detail;
        public string Value;

        public ValidationMessage(int row, string detail, MessageType type, string value = null)
        {
            this.Row = row;
            this.Detail = detail;
            this.Type = type;
            this.Value = value;
        }
    }

    public string FilePath { get; } = filePath;

    public CsvImportEntityType EntityType { get; } = entityType;

    /// <summary>
    /// Validates nominal ledger file.
    /// </summary>
    /// <param name="rows">File row data in the form of Row collection.</param>
    public void ValidateNominalLedger(List<Row> rows)
    {
        ValidateHeaders();
        int rowNumber = 1;
        foreach (Row row in rows)
        {
            // Each Row is one data line, so the first data row is reported as row 2, with row 1
            // being the header line.
            rowNumber += 1; // Starts from 2 because of the CSV headers.

            // Validate file data.
            string nominalCode = StringCaster.Cast(row["nominal_code"]);
            string narrative = StringCaster.Cast(row["narrative"]);

            // Account type column may not be present at all
            // so it has to be checked for null or empty values.
            int accountType = Convert.ToInt32(string.IsNullOrEmpty(row["account_type"]?.ToString()) ? 1 : row["account_type"]);
            if (accountType != 1 && accountType != 2 && accountType != 4)
            {
                messages.Add(new(rowNumber, "account_type", MessageType.InvalidAccountType));
            }

            if (string.IsNullOrEmpty(narrative))
            {
                messages.Add(new(rowNumber, "narrative", MessageType.EmptyField));
            }

            if (string.IsNullOrEmpty(nominalCode))
            {
                messages.Add(new(rowNumber, "nominal_code", MessageType.EmptyField));
            }
        }

        // Find duplicated nominal codes.
        FindDuplicates(rows, static (Row r) => StringCaster.Cast(r["nominal_code"]));
    }

    // Validates file headers.
    private void ValidateHeaders()
    {
        try
        {
            string[] headers = CsvImport.GetHeaders(FilePath);
            CsvImportEntityType detectedType = CsvImport.GetImportEntityType(headers);
            if (detectedType != EntityType)
            {
                // Header messages always go to row 1 and record the expected entity type as the
                // detail.
                messages.Add(new(1, EntityType.ToString(), MessageType.UnexpectedHeaders));
            }
        }
        catch
        {
            messages.Add(new(1, EntityType.ToString(), MessageType.HeaderError));
        }
    }

    /// <summary>
    /// Find duplicated nominal codes.
    /// </summary>
    private void FindDuplicates(List<Row> rows, Func<Row, string> keySelector)
    {
        // Row numbers are taken from position in the list, so they match ValidateNominalLedger
        // only while both walk the same rows in the same order.
        int rowNumber = 2;
        List<(string NominalCode, int Row)> codes = rows.Select(row =>
        {
            string code = keySelector(row);
            // The counter is captured and advanced inside Select, so the numbering holds only
            // because ToList enumerates once, in order.
            int current = rowNumber;
            rowNumber = current + 1;
            return (code, current);
        }).ToList();

        List<string> duplicates = codes
            .GroupBy(static v => v.NominalCode.ToLower())
            .Where(static v => v.Count() > 1)
            .Select(static v => v.Key)
            .ToList();

        // Locate rows with duplicated values and create messages
        // that refer to its location.
        foreach (string duplicate in duplicates)
        {
            List<(string NominalCode, int Row)> matches = codes.FindAll(v => StringComparer.AreEqual(v.NominalCode, duplicate));
            foreach ((string NominalCode, int Row) match in matches)
            {
                messages.Add(new(match.Row, "nominal_code", MessageType.DuplicateNominalCode, match.NominalCode));
            }
        }
    }

    /// <summary>
    /// Every message counts as an error; there is no warning level.
    /// </summary>
    public bool HasErrors() => messages.Any();

    public int ErrorCount() => messages.Count;

    public List<ValidationMessage> GetMessages() => messages;

    public void ValidateJournals(List<SageUkNominalTransaction> journals, HashSet<string> nominalCodes, HashSet<string> transactionTypes)
    {
        ValidateHeaders();
        // rowNumber is advanced at the end of each pass, so the first journal is row 2.
        int rowNumber = 2; // Starts from 2 because of the CSV headers.

        foreach (SageUkNominalTransaction journal in journals)
        {
            // Validate nominal codes if they exist in the nominal ledger.
            if (!nominalCodes.Contains(journal.NominalCode))
            {
                messages.Add(new(rowNumber, "nominal_code", MessageType.UnknownNominalCode, journal.NominalCode));
            }

            // Validate transaction types.
            if (!transactionTypes.Contains(journal.Type))
            {
                // The field is recorded as "nominal_code" even though the check is on the
                // transaction type; the offending type goes into Value.
                messages.Add(new(rowNumber, "nominal_code", MessageType.UnexpectedTransactionType, journal.Type));
            }

            rowNumber += 1;
        }

        // Find unbalanced journal pots.
        var journalPots = journals
            .GroupBy(static j => j.Date)
            .Select(static g => new { JournalDate = g.Key, Total = g.Sum(static j => j.Amount) })
            .ToList();
        foreach (var pot in journalPots)
        {
            // Pots are grouped by date only, so all journals of one day must net to zero after
            // rounding to 2 decimal places; for example a net of 0.004 rounds to 0 and passes,
            // while 0.005 rounds to 0.01 under the default banker's rounding and fails.
            if (Convert.ToDecimal(Math.Round(pot.Total, 2)) != 0)
            {
                // Row 1 is used because an unbalanced pot belongs to a date, not to a single CSV
                // row.
                messages.Add(new(1, $"Date: {pot.JournalDate} journal pot does not balance", MessageType.UnbalancedJournal));
            }
        }
    }

    public void AddResult(bool isValid, string message)
    {
        if (!isValid && !string.IsNullOrEmpty(message))
        {
            // Results from outside the row checks are logged at row 1 as UnexpectedFileFormat.
            messages.Add(new(1, message, MessageType.UnexpectedFileFormat));
        }
    }

    public void ValidateTrialBalance()
    {
        ValidateHeaders();
    }
}
