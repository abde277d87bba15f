/*
 * Reads delimited text files through one shared reader setup and turns them into a chart of
 * category titles and categories, a list of nominal transaction records, or generic ETL rows
 * shaped by a caller-supplied factory. GetHeaders and GetImportEntityType together tell which kind
 * of file was given by comparing its header row, in order, with three fixed header lists.
 * ReadChart works through records in sequence: categories attach to whichever title was opened
 * last, so title rows must come before their categories. Each reader is disposed by a using block
 * before the method returns.
 */
using CsvReader;
using CsvReader.Exceptions;
using DataAccessDB;
using DataProviderSage;
using Rhino.Etl.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace A
{
    public static class CsvImport
    {
        /// <summary>
        /// Called once per record while the reader is on that record; CreateRow matches this
        /// signature and can be passed to ReadRows.
        /// </summary>
        public delegate Row RowFactory(CsvReader.CsvReader csv);

        /// <summary>
        /// Fills a fixed-size array in place with the folder of the running assembly, the two
        /// arguments and two fixed separator strings, then joins the slots in index order, so the
        /// slot indices decide the order of pieces in the path.
        /// </summary>
        public static string CombineWithAppDirectory(string first, string second)
        {
            string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string[] pieces = StringArrayFactory.Create(PZB.T(1356));
            pieces[PZB.T(1360)] = directoryName;
            pieces[PZB.T(1364)] = XZB.J(2405);
            pieces[PZB.T(1368)] = first;
            pieces[PZB.T(1372)] = XZB.J(2418);
            pieces[PZB.T(1376)] = second;
            return StringConcatenator.Concat(pieces);
        }

        /// <summary>
        /// Writes one character per step, with an index that starts from a value taken from
        /// text.Length and moves down while it stays at or above the loop bound, then ends the
        /// console line.
        /// </summary>
        public static void WriteReversed(string text)
        {
            for (int index = text.Length - PZB.T(1380); index >= PZB.T(1388); index -= PZB.T(1384))
            {
                Console.Write(text[index]);
            }
            Console.WriteLine();
        }

        /// <summary>
        /// The pattern is compiled again on every call and only the first match is returned;
        /// IsTitleRow only tests whether that match is empty.
        /// </summary>
        public static Match MatchCode(string text)
        {
            Regex regex = new Regex(XZB.J(2421));
            return regex.Match(text);
        }

        /// <summary>
        /// Reads only the header row and disposes the reader; the result is what
        /// GetImportEntityType expects.
        /// </summary>
        public static string[] GetHeaders(string path)
        {
            using (CsvReader.CsvReader csvReader = CsvImport.OpenReader(path))
            {
                return csvReader.GetFieldHeaders();
            }
        }

        /// <summary>
        /// All readers are made here, so header handling, missing-field handling and parse-error
        /// handling are the same for every import. The caller owns the returned reader and must
        /// dispose it, as each caller here does with using.
        /// </summary>
        private static CsvReader.CsvReader OpenReader(string path)
        {
            return new CsvReader.CsvReader(new StreamReader(path), PZB.T(1392) != 0)
            {
                MissingFieldAction = (MissingFieldAction)PZB.T(1396),
                DefaultParseErrorAction = (ParseErrorAction)PZB.T(1400)
            };
        }

        public static Chart ReadChart(string path)
        {
            using (CsvReader.CsvReader csvReader = CsvImport.OpenReader(path))
            {
                // The return value is discarded; the call is kept for its effect on the reader
                // before records are read.
                csvReader.GetFieldHeaders();
                Chart chart = new Chart
                {
                    SageId = PZB.T(1404),
                    CreatedDate = new DateTime?(DateTime.Now)
                };
                // categoryNumber numbers titles in sequence, sortOrder counts categories under the
                // current title and is reset at each new title, and rowIndex decides whether a
                // record supplies the chart name (when zero) or belongs to the body.
                int categoryNumber = PZB.T(1408);
                int sortOrder = PZB.T(1412);
                CategoryTitle currentTitle = NoCategoryTitle.Value;
                int rowIndex = PZB.T(1416);
                int titleCategory;
                while (csvReader.ReadNextRecord())
                {
                    string[] fields = CsvImport.ReadFields(csvReader);
                    if (rowIndex != 0)
                    {
                        if (!CsvImport.IsTitleRow(fields))
                        {
                            if (CsvImport.IsCategoryRow(fields))
                            {
                                // The bounds come from fixed columns. The SortOrder initializer
                                // below advances sortOrder and stores the advanced value, so
                                // categories under one title get increasing numbers.
                                string low = fields[PZB.T(1444)];
                                string high = fields[PZB.T(1448)];
                                if (currentTitle == null)
                                {
                                    throw new Exception(XZB.J(2513));
                                }
                                // FlagAssetLiability becomes a 0 or 1: the HasAssetFlag result is
                                // turned into 0 or 1, compared with a constant, and the comparison
                                // result is stored.
                                Category category = new Category
                                {
                                    CategoryTitle = currentTitle,
                                    Low = low,
                                    High = high,
                                    SortOrder = new int?(sortOrder = sortOrder + PZB.T(1452)),
                                    Name = fields[PZB.T(1456)],
                                    FlagAssetLiability = new int?((CsvImport.HasAssetFlag(fields[PZB.T(1460)]) ? 1 : 0) > PZB.T(1464) ? 1 : 0)
                                };
                                // The category is reachable only through its title, which in turn
                                // is in chart.CategoryTitles.
                                currentTitle.Categories.Add(category);
                            }
                        }
                        else
                        {
                            // A title equal to one fixed string gets a fixed category number;
                            // every other title takes the next value from categoryNumber, which
                            // moves only in that branch, so the special title does not use up a
                            // number.
                            string title = fields[PZB.T(1428)];
                            CategoryTitle newTitle = new CategoryTitle
                            {
                                Chart = chart,
                                Title = title
                            };
                            CategoryTitle titleToNumber = newTitle;
                            if (StringComparer.AreEqual(title, XZB.J(2496)))
                            {
                                titleCategory = PZB.T(1436);
                            }
                            else
                            {
                                titleCategory = categoryNumber + PZB.T(1432);
                                categoryNumber = titleCategory;
                            }
                            titleToNumber.Category = titleCategory;
                            currentTitle = newTitle;
                            chart.CategoryTitles.Add(currentTitle);
                            // Resetting here restarts category ordering under the new title.
                            sortOrder = PZB.T(1440);
                        }
                        rowIndex += PZB.T(1468);
                    }
                    else
                    {
                        // The chart name comes from a fixed column of the record read while
                        // rowIndex is zero; rowIndex is then advanced so later records take the
                        // body branch.
                        chart.Name = fields[PZB.T(1420)];
                        rowIndex += PZB.T(1424);
                    }
                }
                return chart;
            }
        }

        /// <summary>
        /// Lower-cases once with the current culture, then looks for any of four substrings; a hit
        /// on one of the first three returns a constant, otherwise the result is whether the fourth
        /// is present.
        /// </summary>
        private static bool HasAssetFlag(string text)
        {
            string lowered = text.ToLower();
            if (!lowered.Contains(XZB.J(2592)) && !lowered.Contains(XZB.J(2601)) && !lowered.Contains(XZB.J(2610)))
            {
                return lowered.Contains(XZB.J(2633));
            }
            return PZB.T(1472) != 0;
        }

        /// <summary>
        /// A title row has two fixed columns empty and a regex test on a third; the
        /// non-short-circuit &amp; indexes both columns, so each index must exist in the array.
        /// </summary>
        public static bool IsTitleRow(string[] fields)
        {
            if (string.IsNullOrEmpty(fields[PZB.T(1476)]) & string.IsNullOrEmpty(fields[PZB.T(1480)]))
            {
                return (string.IsNullOrEmpty(CsvImport.MatchCode(fields[PZB.T(1484)]).Value) ? 1 : 0) == PZB.T(1488);
            }
            return PZB.T(1492) != 0;
        }

        /// <summary>
        /// Rejects a null array or one with any empty field by throwing ArgumentNullException.
        /// Because ReadChart calls this for each body row that is not a title row, one such row
        /// ends the whole chart import.
        /// </summary>
        public static bool IsCategoryRow(string[] fields)
        {
            if (fields == null || fields.Any(string.IsNullOrEmpty))
            {
                throw new ArgumentNullException(XZB.J(2640), XZB.J(2653));
            }
            bool result;
            // Only arrays of one fixed length can be categories; if either bound fails
            // CategoryBound.IsValid, a MalformedCsvException naming a fixed field is thrown, so
            // past that point both bounds are valid and the result is true.
            if (StringArrayLength.Get(fields) == PZB.T(1496))
            {
                string low = fields[PZB.T(1500)];
                string high = fields[PZB.T(1504)];
                if (!CategoryBound.IsValid(low) || !CategoryBound.IsValid(high))
                {
                    throw new MalformedCsvException(TwoStringConcatenator.Concat(XZB.J(2778), fields[PZB.T(1508)]));
                }
                result = (CategoryBound.IsValid(low) && CategoryBound.IsValid(high));
            }
            else
            {
                // Any other field count gives a fixed result without checking bounds.
                result = PZB.T(1516) != 0;
            }
            return result;
        }

        /// <summary>
        /// Builds every record into memory, in file order, using
        /// SageUkNominalTransaction.LoadFromCsvReader on the current record.
        /// </summary>
        public static List<SageUkNominalTransaction> ReadRecords(string path)
        {
            List<SageUkNominalTransaction> records = new List<SageUkNominalTransaction>();
            using (CsvReader.CsvReader csvReader = CsvImport.OpenReader(path))
            {
                while (csvReader.ReadNextRecord())
                {
                    records.Add(SageUkNominalTransaction.LoadFromCsvReader(csvReader));
                }
            }
            return records;
        }

        /// <summary>
        /// Same read loop as ReadRecords, but the factory decides what each Row holds; a throw from
        /// the factory ends the read and the reader is still disposed.
        /// </summary>
        public static List<Row> ReadRows(string path, CsvImport.RowFactory factory)
        {
            List<Row> rows = new List<Row>();
            using (CsvReader.CsvReader csvReader = CsvImport.OpenReader(path))
            {
                while (csvReader.ReadNextRecord())
                {
                    rows.Add(factory(csvReader));
                }
            }
            return rows;
        }

        /// <summary>
        /// Copies three columns, by position, into three named Row entries.
        /// </summary>
        public static Row CreateRow(CsvReader.CsvReader reader)
        {
            Row row = new Row();
            row[XZB.J(2000)] = reader[PZB.T(1520)];
            row[XZB.J(1537)] = reader[PZB.T(1524)];
            row[XZB.J(2023)] = reader[PZB.T(1528)];
            return row;
        }

        /// <summary>
        /// SequenceEqual compares whole header arrays position by position with ordinal string
        /// equality, so any extra, missing or reordered column or any change in case fails a match.
        /// A null array throws before any comparison.
        /// </summary>
        public static CsvImportEntityType GetImportEntityType(string[] headers)
        {
            if (headers == null)
            {
                throw new Exception(XZB.J(2867));
            }
            // The three arrays are filled in interleaved statements; each slot index, not
            // statement order, decides the expected column order.
            string[] valueHeaders = StringArrayFactory.Create(PZB.T(1532));
            string[] balanceHeaders = StringArrayFactory.Create(PZB.T(1548));
            string[] detailHeaders = StringArrayFactory.Create(PZB.T(1564));
            valueHeaders[PZB.T(1536)] = XZB.J(1594);
            balanceHeaders[PZB.T(1552)] = XZB.J(2379);
            detailHeaders[PZB.T(1568)] = XZB.J(2946);
            valueHeaders[PZB.T(1540)] = XZB.J(2930);
            balanceHeaders[PZB.T(1556)] = XZB.J(1594);
            detailHeaders[PZB.T(1572)] = XZB.J(2981);
            valueHeaders[PZB.T(1544)] = XZB.J(2937);
            balanceHeaders[PZB.T(1560)] = XZB.J(2048);
            detailHeaders[PZB.T(1576)] = XZB.J(2379);
            detailHeaders[PZB.T(1580)] = XZB.J(1696);
            detailHeaders[PZB.T(1584)] = XZB.J(1687);
            detailHeaders[PZB.T(1588)] = XZB.J(1639);
            if (headers.SequenceEqual(valueHeaders))
            {
                return CsvImportEntityType.NominalLedger;
            }
            if (headers.SequenceEqual(balanceHeaders))
            {
                return CsvImportEntityType.Chart;
            }
            if (headers.SequenceEqual(detailHeaders))
            {
                return CsvImportEntityType.TransactionJournal;
            }
            // For a file that matches none of the three lists, the headers are joined into one
            // line for the message, and an extra line of text is added when that line contains one
            // fixed character.
            string headerLine = string.Join(XZB.J(3012), headers);
            if (headerLine.Contains((char)PZB.T(1604)))
            {
                headerLine = ThreeStringConcatenator.Concat(headerLine, Environment.NewLine, XZB.J(3015));
            }
            throw new Exception(ThreeStringConcatenator.Concat(XZB.J(3092), headerLine, XZB.J(3012)));
        }

        /// <summary>
        /// The array length comes from a constant, not from the field count of the record, and the
        /// record is copied in starting at a fixed index.
        /// </summary>
        public static string[] ReadFields(CsvReader.CsvReader reader)
        {
            string[] fields = StringArrayFactory.Create(PZB.T(1608));
            reader.CopyCurrentRecordTo(fields, PZB.T(1612));
            return fields;
        }
    }
}
