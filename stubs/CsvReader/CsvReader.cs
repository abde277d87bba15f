// Stand-in for the fast CSV reader of namespace CsvReader: reads comma-separated records with
// double-quoted fields ("" inside quotes is one quote; quoted fields may span lines), skips empty
// lines, and reports a malformed record by MalformedCsvException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CsvReader.Exceptions;

namespace CsvReader
{
    public enum MissingFieldAction
    {
        ParseError,
        ReplaceByEmpty,
        ReplaceByNull
    }

    public enum ParseErrorAction
    {
        RaiseEvent,
        AdvanceToNextLine,
        ThrowException
    }

    public class CsvReader : IDisposable
    {
        private readonly TextReader reader;
        private readonly bool hasHeaders;
        private string[] headers;
        private string[] fields;
        private int fieldCount = -1;
        private int lineNumber;

        public CsvReader(TextReader reader, bool hasHeaders)
        {
            this.reader = reader;
            this.hasHeaders = hasHeaders;
        }

        public MissingFieldAction MissingFieldAction { get; set; }

        /// <summary>
        /// AdvanceToNextLine skips a malformed record; any other action throws.
        /// </summary>
        public ParseErrorAction DefaultParseErrorAction { get; set; }

        /// <summary>
        /// The first record when the reader has headers, else no names.
        /// </summary>
        public string[] GetFieldHeaders()
        {
            if (hasHeaders && headers == null)
            {
                headers = ReadRecord() ?? new string[0];
                fieldCount = headers.Length;
            }
            return headers ?? new string[0];
        }

        public bool ReadNextRecord()
        {
            GetFieldHeaders();
            while (true)
            {
                try
                {
                    fields = ReadRecord();
                    return fields != null;
                }
                catch (MalformedCsvException) when (DefaultParseErrorAction == ParseErrorAction.AdvanceToNextLine)
                {
                }
            }
        }

        public string this[int field]
        {
            get
            {
                if (fields == null || field < 0 || field >= fields.Length)
                {
                    throw new ArgumentOutOfRangeException(nameof(field), field, "No such field in the current record.");
                }
                return fields[field];
            }
        }

        public void CopyCurrentRecordTo(string[] array, int index)
        {
            fields.CopyTo(array, index);
        }

        public void Dispose()
        {
            reader.Dispose();
        }

        /// <summary>
        /// The next non-empty record shaped to the field count of the headers or of the first
        /// record, or null at the end; the whole record is consumed even when it is malformed.
        /// </summary>
        private string[] ReadRecord()
        {
            string text;
            do
            {
                text = reader.ReadLine();
                lineNumber++;
                if (text == null)
                {
                    return null;
                }
            } while (text.Length == 0);
            int firstLine = lineNumber;
            string next;
            while (text.Count(c => c == '"') % 2 == 1 && (next = reader.ReadLine()) != null)
            {
                text += "\n" + next;
                lineNumber++;
            }
            List<string> record = Split(text, firstLine);
            if (fieldCount < 0)
            {
                fieldCount = record.Count;
            }
            if (record.Count > fieldCount)
            {
                throw Malformed(firstLine, "the record has " + record.Count + " fields, " + fieldCount + " expected");
            }
            if (record.Count < fieldCount && MissingFieldAction == MissingFieldAction.ParseError)
            {
                throw Malformed(firstLine, "the record has " + record.Count + " fields, " + fieldCount + " expected");
            }
            while (record.Count < fieldCount)
            {
                record.Add(MissingFieldAction == MissingFieldAction.ReplaceByEmpty ? string.Empty : null);
            }
            return record.ToArray();
        }

        private static List<string> Split(string text, int line)
        {
            var record = new List<string>();
            var field = new StringBuilder();
            int i = 0;
            while (true)
            {
                field.Clear();
                if (i < text.Length && text[i] == '"')
                {
                    for (i++; ; i++)
                    {
                        if (i >= text.Length)
                        {
                            throw Malformed(line, "a quoted field is not closed");
                        }
                        if (text[i] == '"')
                        {
                            if (i + 1 < text.Length && text[i + 1] == '"')
                            {
                                i++;
                            }
                            else
                            {
                                break;
                            }
                        }
                        field.Append(text[i]);
                    }
                    i++;
                    if (i < text.Length && text[i] != ',')
                    {
                        throw Malformed(line, "text follows the closing quote of field " + (record.Count + 1));
                    }
                }
                else
                {
                    for (; i < text.Length && text[i] != ','; i++)
                    {
                        field.Append(text[i]);
                    }
                }
                record.Add(field.ToString());
                if (i >= text.Length)
                {
                    return record;
                }
                i++;
            }
        }

        private static MalformedCsvException Malformed(int line, string reason)
        {
            return new MalformedCsvException("The CSV data is malformed at line " + line + ": " + reason + ".");
        }
    }
}

namespace CsvReader.Exceptions
{
    public class MalformedCsvException : Exception
    {
        public MalformedCsvException(string message) : base(message)
        {
        }
    }
}
