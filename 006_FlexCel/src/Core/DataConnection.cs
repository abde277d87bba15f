using System;
using System.Collections.Generic;

namespace FlexCel.Core
{
    /// <summary>
    /// Indicates a web page table or tables that are copied to the spreadsheet.
    /// </summary>
    public class TDataConnectionTable
    {
        private String FTableName;
        /// <summary>
        /// A null value means no index is set, so the table is identified by its name alone.
        /// </summary>
        private Int32? FTableIndex;

        /// <summary>
        /// Creates a new instance of <see cref="TDataConnectionTable"/>
        /// </summary>
        public TDataConnectionTable()
        {
        }

        /// <summary>
        /// The name of the web table or a special value to indicate an entire data type. Possible values are "?QT_ALL_TABLES_ON_PAGE", "?QT_ALL_FORMATTED_TEXT_ON_PAGE" or "?QT_ALL_PREFORMATTED_TEXT_ON_PAGE".
        /// </summary>
        public string TableName
        {
            get => FTableName;
            set => FTableName = value;
        }

        /// <summary>
        /// A zero based index pointing to the web table in the web page.
        /// </summary>
        public Int32? TableIndex
        {
            get => FTableIndex;
            set => FTableIndex = value;
        }

        /// <summary>
        /// Compares this object to another object an returns true if they are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as TDataConnectionTable;
            // The as cast gives null for null or for an object of an unrelated type, so both cases
            // are unequal.
            if (o == null) return false;

            // String inequality here is an ordinal, case-sensitive comparison of values. Null
            // equals only null, and null is not equal to an empty string.
            if (FTableName != o.FTableName) return false;
            // Nullable comparison makes two missing indexes equal, while a missing index never
            // equals any value, including 0.
            if (FTableIndex != o.FTableIndex) return false;
            return true;
        }

        /// <summary>
        /// Gets a HashCode. 
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses the index when there is one and falls back to the name otherwise.
            // Equal objects always share both fields, so they always get the same hash. Tables
            // with the same index but different names collide, which is allowed.
            if (FTableIndex != null) return FTableIndex.Value.GetHashCode();
            if (FTableName != null) return FTableName.GetHashCode();
            return 0;
        }        
    }

    /// <summary>
    /// Represents the tables collection of a <see cref="TDataConnectionWebQueryProperties"/>
    /// </summary>
    public class TDataConnectionTables
    {
        private readonly List<TDataConnectionTable> FTables = new List<TDataConnectionTable>();

        /// <summary>
        /// Creates a new instance of <see cref="TDataConnectionTables"/>
        /// </summary>
        public TDataConnectionTables()
        {
        }

        /// <summary>
        /// The number of tables in the data connection.
        /// </summary>
        public int Count
        {
            get { return FTables.Count; }
        }

        /// <summary>
        /// Adds a new table to the list of tables that contain the web query result.
        /// </summary>
        public void Add(TDataConnectionTable aTable)
        {
            // A null table is accepted and stored. Equals and GetHashCode of the collection handle
            // null entries.
            FTables.Add(aTable);
        }

        /// <summary>
        /// Removes a table from the list of tables that contain the web query result.
        /// </summary>
        public void RemoveAt(int index)
        {
            // The index must be within 0 and Count - 1, or List.RemoveAt throws
            // ArgumentOutOfRangeException. Later entries shift down by one.
            FTables.RemoveAt(index);
        }

        /// <summary>
        /// Removes all tables from the tables list.
        /// </summary>
        public void Clear()
        {
            FTables.Clear();
        }

        /// <summary>
        /// Returns the table from the list at a given position.
        /// </summary>
        public TDataConnectionTable this[int index]
        {
            get
            {
                // The index must be within 0 and Count - 1. The setter cannot append, so use Add
                // for new entries.
                return FTables[index];
            }
            set
            {
                FTables[index] = value;
            }
        }

        /// <summary>
        /// Compares an object with this object and returns true if they are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as TDataConnectionTables;
            // A null or an object of another type is never equal to this collection.
            if (o == null) return false;

            // Collections of different sizes are unequal before any entry is looked at.
            if (FTables.Count != o.FTables.Count) return false;

            for (int i = 0; i < FTables.Count; i++)
            {
                // The static object.Equals treats two null entries as equal and a null against a
                // non-null entry as unequal. Only when both entries are non-null does it call
                // TDataConnectionTable.Equals. Entries are compared position by position, so the
                // same tables in a different order make the collections unequal.
                if (!Equals(FTables[i], o.FTables[i])) return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a hash for this object.
        /// </summary>
        public override int GetHashCode()
        {
            var ret = Count;

            for (int i = 0; i < Count; i++)
            {
                // Null entries are skipped but still use up their position i, so later entries are
                // mixed in with their real index. Seeding with Count keeps an empty collection
                // distinct from one that holds only nulls. For example, an empty list starts from
                // 0 and a list of two nulls starts from 2.
                if (FTables[i] != null) ret = HashCoder.IncrementalHash(ret, FTables[i].GetHashCode(), i);
            }
                        
            return ret;
        }        
    }
    /// <summary>
    /// Holds information specific to a web query.
    /// </summary>
    public class TDataConnectionWebQueryProperties
    {
        private bool FXml;
        private bool FSourceData;
        private bool FParsePre;
        private bool FConsecutiveDelimiters;
        private bool FFirstRow;
        private bool FXl97;
        private bool FTextDates;
        private bool FXl2000;
        private String FUrl;
        private String FPost;
        private bool FHtmlTables;
        private TDataConnectionHtmlFormat FHtmlFormat;
        /// <summary>
        /// The collection is created once and is only exposed through a getter. Callers change its
        /// contents but can never replace or null it.
        /// </summary>
        private readonly TDataConnectionTables FTables = new TDataConnectionTables();
        private String FEditPage;

        /// <summary>
        /// Creates a new instance of TDataConnectionWebQueryProperties
        /// </summary>
        public TDataConnectionWebQueryProperties()
        {
        }

        /// <summary>
        /// A string specifying the original URL used to display the HTML edit controls in the Edit Web Query dialog box when editing this query in Excel.
        /// </summary>
        public string EditPage
        {
            get { return FEditPage; }
            set { FEditPage = value; }
        }

        /// <summary>
        /// Specifies how much formatted information is contained when the Web page is brought into Excel as a range. E.g. Full HTML formatting.
        /// </summary>
        public TDataConnectionHtmlFormat HtmlFormat
        {
            get { return FHtmlFormat; }
            set { FHtmlFormat = value; }
        }

        /// <summary>
        /// Specifies whether or not to download only HTML tables or all the text in the source page.
        /// </summary>
        public bool HtmlTables
        {
            get { return FHtmlTables; }
            set { FHtmlTables = value; }
        }

        /// <summary>
        /// A string to send with the HTTP request when executing the query, if HTTP POST is being used. The maximum length of the Post attribute is 255 characters.
        /// </summary>
        public string Post
        {
            get { return FPost; }
            set { FPost = value; }
        }

        /// <summary>
        /// The URL of the source data.
        /// </summary>
        public string Url
        {
            get { return FUrl; }
            set { FUrl = value; }
        }

        /// <summary>
        /// Specifies whether extra formatting should be used for Excel 2000, Excel 2002, or later. For an import operation, if a one row table containing only the column headers is encountered, Excel by default uses Bold or Italic for the characters in the header row cells.
        /// </summary>
        public bool Xl2000
        {
            get { return FXl2000; }
            set { FXl2000 = value; }
        }

        /// <summary>
        /// Indicates whether dates and numbers should be imported as text.
        /// </summary>
        public bool TextDates
        {
            get { return FTextDates; }
            set { FTextDates = value; }
        }

        /// <summary>
        /// Specifies whether the Web Query results are to appear in a text-only format, in the default format for RTF controls, or in the default format for HTML controls. If this attribute is present, it overrides the other format attributes. e.g. the data will be loaded as HTML format if Xl97=false.
        /// </summary>
        public bool Xl97
        {
            get { return FXl97; }
            set { FXl97 = value; }
        }

        /// <summary>
        /// Specifies whether the first row of the incoming data is the column header row.
        /// </summary>
        public bool FirstRow
        {
            get { return FFirstRow; }
            set { FFirstRow = value; }
        }

        /// <summary>
        /// Specifies whether consecutive delimiters in the input source are to be treated as one delimiter.
        /// </summary>
        public bool ConsecutiveDelimiters
        {
            get { return FConsecutiveDelimiters; }
            set { FConsecutiveDelimiters = value; }
        }

        /// <summary>
        /// Specifies whether data in PRE tags should be parsed before being imported into Excel.
        /// </summary>
        public bool ParsePre
        {
            get { return FParsePre; }
            set { FParsePre = value; }
        }

        /// <summary>
        /// If true, the web query is based on an entire page of source data from a web site.
        /// </summary>
        public bool SourceData
        {
            get { return FSourceData; }
            set { FSourceData = value; }
        }

        /// <summary>
        /// Whether the query is for HTML documents or XML documents. HTML and XML can be downloaded into data ranges, PivotTable reports, XML tables, and for HTML only, hyperlinks.
        /// </summary>
        public bool Xml
        {
            get { return FXml; }
            set { FXml = value; }
        }

        /// <summary>
        /// Contains a collection of table tags for the tables that are to be copied to the spreadsheet.
        /// </summary>
        public TDataConnectionTables Tables
        {
            get { return FTables; }
        }

        /// <summary>
        /// Compares an object with this object and returns true if they are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as TDataConnectionWebQueryProperties;
            // A null or an object of another type is never equal to these properties.
            if (o == null) return false;

            // The tables are compared by content through TDataConnectionTables.Equals. The field
            // is readonly and set when it is declared, so neither side is ever null here.
            if (!Equals(FTables, o.FTables)) return false;

            if (FXml != o.FXml) return false;
            if (FSourceData != o.FSourceData) return false;
            if (FParsePre != o.FParsePre) return false;
            if (FConsecutiveDelimiters != o.FConsecutiveDelimiters) return false;
            if (FFirstRow != o.FFirstRow) return false;
            if (FXl97 != o.FXl97) return false;
            if (FTextDates != o.FTextDates) return false;
            if (FXl2000 != o.FXl2000) return false;
            // The URL and post data compare ordinally and case-sensitively. A null and an empty
            // string count as different settings.
            if (FUrl != o.FUrl) return false;
            if (FPost != o.FPost) return false;
            if (FHtmlTables != o.FHtmlTables) return false;
            // The format is compared by its enum value, so any two distinct values are unequal.
            if (FHtmlFormat != o.FHtmlFormat) return false;
            if (FEditPage != o.FEditPage) return false;

            return true;
        }        

        /// <summary>
        /// Returns a hash for this object.
        /// </summary>
        public override int GetHashCode()
        {
            // This must hash the same fields that Equals compares. If a field is added to Equals
            // but not here, the hash still stays valid. If a field is hashed here but not compared
            // in Equals, equal objects could get different hashes.
            return HashCoder.GetHashObj(FTables, FXml, FSourceData, FParsePre, FConsecutiveDelimiters, FFirstRow, FXl97, 
                FTextDates, FXl2000, FUrl, FPost, FHtmlTables, FHtmlFormat, FEditPage);
        }            
    }

    /// <summary>
    /// Specifies the position and type of one column in a text file import.
    /// </summary>
    public class TDataConnectionTextField
    {
        /// <summary>
        /// The position is 0-based. For example, a value of 20 means the column starts at the 21st
        /// character of each line.
        /// </summary>
        private int FPosition;
        private TDataConnectionFieldType FFieldType;
        
        /// <summary>
        /// Creates a new instance of <see cref="TDataConnectionTextField"/>
        /// </summary>
        public TDataConnectionTextField()
        {
        }

        /// <summary>
        /// Specifies the 0-based position of the each column within imported data relative to the text file beginning. For example, to import three columns located at the beginning, middle, and near the end of a text file, specify the start position of each field as 0, 20 and 70 respectively. 
        /// </summary>
        public int Position
        {
            get => FPosition;
            set => FPosition = value;
        }

        /// <summary>
        /// The data type of the column.
        /// </summary>
        public TDataConnectionFieldType FieldType
        {
            get => FFieldType;
            set => FFieldType = value;
        }


        /// <summary>
        /// Compares this object to another object an returns true if they are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as TDataConnectionTextField;
            // A null or an object of another type is never equal to this field.
            if (o == null) return false;

            // Fields at the same position but with different types are unequal, and so are fields
            // of the same type at different positions.
            if (FPosition != o.FPosition) return false;
            if (FFieldType != o.FFieldType) return false;
            return true;
        }

        /// <summary>
        /// Gets a HashCode. 
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses exactly the two fields that Equals compares. Keep the two methods in
            // step.
            return HashCoder.GetHashObj(FPosition, FFieldType);
        }        
    }

    /// <summary>
    /// Represents the collection of columns used in a text file import.
    /// </summary>
    public class TDataConnectionTextFields
    {
        private readonly List<TDataConnectionTextField> FFields = new List<TDataConnectionTextField>();

        /// <summary>
        /// Creates a new instance of <see cref="TDataConnectionTextFields"/>
        /// </summary>
        public TDataConnectionTextFields()
        {
        }

        /// <summary>
        /// The number of fields in the collection.
        /// </summary>
        public int Count
        {
            get { return FFields.Count; }
        }

        /// <summary>
        /// Adds a new field to the list of fields.
        /// </summary>
        public void Add(TDataConnectionTextField aField)
        {
            // A null field is accepted. Equals and GetHashCode of the collection handle null
            // entries.
            FFields.Add(aField);
        }

        /// <summary>
        /// Removes a field from the list of fields.
        /// </summary>
        public void RemoveAt(int index)
        {
            // The index must be within 0 and Count - 1, or List.RemoveAt throws
            // ArgumentOutOfRangeException.
            FFields.RemoveAt(index);
        }

        /// <summary>
        /// Removes all fields from the fields list.
        /// </summary>
        public void Clear()
        {
            FFields.Clear();
        }

        /// <summary>
        /// Returns the field from the list at a given position.
        /// </summary>
        public TDataConnectionTextField this[int index]
        {
            get
            {
                // The index must be within 0 and Count - 1. The setter replaces an existing entry
                // and cannot append.
                return FFields[index];
            }
            set
            {
                FFields[index] = value;
            }
        }

        /// <summary>
        /// Compares an object with this object and returns true if they are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as TDataConnectionTextFields;
            if (o == null) return false;

            // Collections of different sizes are unequal before any entry is looked at.
            if (FFields.Count != o.FFields.Count) return false;

            for (int i = 0; i < FFields.Count; i++)
            {
                // The static object.Equals makes null entries equal only to null entries. The
                // order of the fields is significant.
                if (!Equals(FFields[i], o.FFields[i])) return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a hash for this object.
        /// </summary>
        public override int GetHashCode()
        {
            var ret = Count;

            for (int i = 0; i < Count; i++)
            {
                // This works like the table collection hash. Nulls are skipped, positions are
                // kept, and the seed is the number of fields.
                if (FFields[i] != null) ret = HashCoder.IncrementalHash(ret, FFields[i].GetHashCode(), i);
            }
                        
            return ret;
        }        
    }
}
