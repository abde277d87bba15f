/*
 * Holds the settings of an external data connection as three plain value classes: options for
 * importing a text file, an ordered list of query parameters, and a single parameter. Properties
 * read and write their backing fields directly, with no validation. Each class overrides Equals
 * and GetHashCode so that two instances with the same field values count as equal. Equality nests:
 * the text import settings compare their text fields object, and the parameter list compares its
 * entries one by one in order.
 */
using System;
using System.Collections.Generic;

namespace FlexCel.Core
{
    public class TDataConnectionTextImportProperties
    {
        /// <summary>
        /// Created once per instance and exposed only through a getter, so callers change this same
        /// object rather than swap it; it also takes part in Equals and GetHashCode.
        /// </summary>
        private readonly TDataConnectionTextFields FTextFields = new TDataConnectionTextFields();
        private bool FPromptForFileName;
        private TDataConnectionFileType FFileType;
        private string FCharacterSet;
        private int FFirstRow;
        private string FSourceFile;
        private bool FIsDelimited;
        private string FDecimalSeparator;
        private string FThousandsSeparator;
        private bool FTabIsDelimiter;
        private bool FSpaceIsDelimiter;
        private bool FCommaIsDelimiter;
        private bool FSemicolonIsDelimiter;
        private bool FConsecutiveDelimiters;
        private TDataConnectionQualifier FQualifier;
        private string FDelimiter;

        ///<summary>Creates a new TDataConnectionTextImportProperties instance.</summary>
        public TDataConnectionTextImportProperties()
        {
        }

        /// <summary>
        /// Returns the shared instance itself, so changes made through it change this object's
        /// equality and hash.
        /// </summary>
        public TDataConnectionTextFields TextFields
        {
            get { return FTextFields; }
        }

        public bool PromptForFileName
        {
            get { return FPromptForFileName; }
            set { FPromptForFileName = value; }
        }

        public TDataConnectionFileType FileType
        {
            get { return FFileType; }
            set { FFileType = value; }
        }

        public string CharacterSet
        {
            get { return FCharacterSet; }
            set { FCharacterSet = value; }
        }

        public int FirstRow
        {
            get { return FFirstRow; }
            set { FFirstRow = value; }
        }

        public string SourceFile
        {
            get { return FSourceFile; }
            set { FSourceFile = value; }
        }

        public bool IsDelimited
        {
            get { return FIsDelimited; }
            set { FIsDelimited = value; }
        }

        public string DecimalSeparator
        {
            get { return FDecimalSeparator; }
            set { FDecimalSeparator = value; }
        }

        public string ThousandsSeparator
        {
            get { return FThousandsSeparator; }
            set { FThousandsSeparator = value; }
        }

        public bool TabIsDelimiter
        {
            get { return FTabIsDelimiter; }
            set { FTabIsDelimiter = value; }
        }

        public bool SpaceIsDelimiter
        {
            get { return FSpaceIsDelimiter; }
            set { FSpaceIsDelimiter = value; }
        }

        public bool CommaIsDelimiter
        {
            get { return FCommaIsDelimiter; }
            set { FCommaIsDelimiter = value; }
        }

        public bool SemicolonIsDelimiter
        {
            get { return FSemicolonIsDelimiter; }
            set { FSemicolonIsDelimiter = value; }
        }

        public bool ConsecutiveDelimiters
        {
            get { return FConsecutiveDelimiters; }
            set { FConsecutiveDelimiters = value; }
        }

        public TDataConnectionQualifier Qualifier
        {
            get { return FQualifier; }
            set { FQualifier = value; }
        }

        public string Delimiter
        {
            get { return FDelimiter; }
            set { FDelimiter = value; }
        }

	#region Overrides
		 
	    /// <summary>
	    /// Compares every field, returning false at the first mismatch; string fields use the ==
	    /// operator, which compares by value, so two null strings count as equal and a null differs
	    /// from an empty string.
	    /// </summary>
	    public override bool Equals(object obj)
	    {
	        TDataConnectionTextImportProperties other = obj as TDataConnectionTextImportProperties;
	        if (other == null) return false;
	
	        // object.Equals handles a null on either side and otherwise calls the text fields' own
	        // Equals, so their equality rules decide this comparison.
	        if (!object.Equals(FTextFields, other.FTextFields)) return false;
	        if (FPromptForFileName != other.FPromptForFileName) return false;
	        if (FFileType != other.FFileType) return false;
	        if (FCharacterSet != other.FCharacterSet) return false;
	        if (FFirstRow != other.FFirstRow) return false;
	        if (FSourceFile != other.FSourceFile) return false;
	        if (FIsDelimited != other.FIsDelimited) return false;
	        if (FDecimalSeparator != other.FDecimalSeparator) return false;
	        if (FThousandsSeparator != other.FThousandsSeparator) return false;
	        if (FTabIsDelimiter != other.FTabIsDelimiter) return false;
	        if (FSpaceIsDelimiter != other.FSpaceIsDelimiter) return false;
	        if (FCommaIsDelimiter != other.FCommaIsDelimiter) return false;
	        if (FSemicolonIsDelimiter != other.FSemicolonIsDelimiter) return false;
	        if (FConsecutiveDelimiters != other.FConsecutiveDelimiters) return false;
	        if (FQualifier != other.FQualifier) return false;
	        if (FDelimiter != other.FDelimiter) return false;
	        
            return true;
	    }
	
	    /// <summary>
	    /// Hashes exactly the fields Equals compares, so equal instances give equal hashes; a field
	    /// added to one method must be added to the other.
	    /// </summary>
	    public override int GetHashCode()
	    {
	        return HashCoder.GetHashObj(
                FTextFields,
	            FPromptForFileName,
	            FFileType,
	            FCharacterSet,
	            FFirstRow,
	            FSourceFile,
	            FIsDelimited,
	            FDecimalSeparator,
	            FThousandsSeparator,
	            FTabIsDelimiter,
	            FSpaceIsDelimiter,
	            FCommaIsDelimiter,
	            FSemicolonIsDelimiter,
	            FConsecutiveDelimiters,
	            FQualifier,
	            FDelimiter);
	    }
	
	    #endregion
    }

    public class TDataConnectionParameters
    {
        /// <summary>
        /// Order matters: Equals and GetHashCode walk this list by index, so the same parameters in
        /// another order give a different result.
        /// </summary>
        private readonly List<TDataConnectionParameter> FParameters = new List<TDataConnectionParameter>();

        ///<summary>Creates a new TDataConnectionParameters instance.</summary>
        public TDataConnectionParameters()
        {
        }

        public int Count
        {
            get { return FParameters.Count; }
        }

        /// <summary>
        /// No null or duplicate check is made, so the same parameter object can appear more than
        /// once and a null entry is allowed.
        /// </summary>
        public void Add(TDataConnectionParameter aParameter)
        {
            FParameters.Add(aParameter);
        }

        /// <summary>
        /// Follows List behaviour: an index below zero or at or beyond Count throws
        /// ArgumentOutOfRangeException, and later entries shift down by one.
        /// </summary>
        public void RemoveAt(int index)
        {
            FParameters.RemoveAt(index);
        }

        public void Clear()
        {
            FParameters.Clear();
        }

        /// <summary>
        /// Setting an index replaces the entry in place; the list does not grow, so index must
        /// already be below Count.
        /// </summary>
        public TDataConnectionParameter this[int index]
        {
            get { return FParameters[index]; }
            set { FParameters[index] = value; }
        }

	#region Overrides
		 
	    /// <summary>
	    /// Lists are equal only when they have the same length and matching entries at each
	    /// position, so [a, b] and [b, a] are not equal.
	    /// </summary>
	    public override bool Equals(object obj)
	    {
	        TDataConnectionParameters other = obj as TDataConnectionParameters;
	        if (other == null) return false;
	        if (FParameters.Count != other.FParameters.Count) return false;
	        for (int i = 0; i < FParameters.Count; i++)
	        {
	            // object.Equals lets two null entries match and makes a null and a non-null entry
	            // differ, without throwing.
	            if (!object.Equals(FParameters[i], other.FParameters[i])) return false;
	        }
	        
	        return true;
	    }
	
	    public override int GetHashCode()
	    {
	        // Seeding with Count keeps lists that differ only in their number of null entries
	        // apart: [null] starts at 1 and [null, null] at 2, and both keep that value because
	        // nulls add nothing.
	        int r = Count;
            for (int i = 0; i < Count; i++)
            {
                // Null entries are skipped, but the index i is still passed for the others, so
                // each entry's position feeds into the result.
                if (FParameters[i] != null) r = HashCoder.IncrementalHash(r, FParameters[i].GetHashCode(), i);
            }		
            return r;        
	    }
	
	    #endregion
    }

    /// <summary>
    /// Several typed value slots (AsBoolean, AsDouble, AsInteger, AsString, AsCell) sit side by
    /// side; nothing here ties ParameterType to which slot is set or stops more than one from being
    /// set.
    /// </summary>
    public class TDataConnectionParameter
    {
        private string FName;
        private int FSqlType;
        private TDataConnectionParameterType FParameterType;
        private bool FRefreshOnChange;
        private string FPrompt;
        /// <summary>
        /// Nullable, so null means unset and differs from false or 0.
        /// </summary>
        private bool? FAsBoolean;
        private double? FAsDouble;
        private int? FAsInteger;
        private string FAsString;
        private string FAsCell;

        ///<summary>Creates a new TDataConnectionParameter instance.</summary>
        public TDataConnectionParameter()
        {
        }

        public string Name
        {
            get { return FName; }
            set { FName = value; }
        }

        public int SqlType
        {
            get { return FSqlType; }
            set { FSqlType = value; }
        }

        public TDataConnectionParameterType ParameterType
        {
            get { return FParameterType; }
            set { FParameterType = value; }
        }

        public bool RefreshOnChange
        {
            get { return FRefreshOnChange; }
            set { FRefreshOnChange = value; }
        }

        public string Prompt
        {
            get { return FPrompt; }
            set { FPrompt = value; }
        }

        public bool? AsBoolean
        {
            get { return FAsBoolean; }
            set { FAsBoolean = value; }
        }

        public double? AsDouble
        {
            get { return FAsDouble; }
            set { FAsDouble = value; }
        }

        public int? AsInteger
        {
            get { return FAsInteger; }
            set { FAsInteger = value; }
        }

        public string AsString
        {
            get { return FAsString; }
            set { FAsString = value; }
        }

        public string AsCell
        {
            get { return FAsCell; }
            set { FAsCell = value; }
        }

	#region Overrides
		 
	    /// <summary>
	    /// On nullable fields, != returns false when both are null and true when only one is, so an
	    /// unset value and false or 0 compare as different.
	    /// </summary>
	    public override bool Equals(object obj)
	    {
	        TDataConnectionParameter other = obj as TDataConnectionParameter;
	        if (other == null) return false;
	        if (FName != other.FName) return false;
	        if (FSqlType != other.FSqlType) return false;
	        if (FParameterType != other.FParameterType) return false;
	        if (FRefreshOnChange != other.FRefreshOnChange) return false;
	        if (FPrompt != other.FPrompt) return false;
	        if (FAsBoolean != other.FAsBoolean) return false;
	        if (FAsDouble != other.FAsDouble) return false;
	        if (FAsInteger != other.FAsInteger) return false;
	        if (FAsString != other.FAsString) return false;
	        if (FAsCell != other.FAsCell) return false;
	
	        return true;
	    }
	
	    /// <summary>
	    /// An unset nullable adds 0, and so can a set value: AsInteger null and AsInteger 0 both
	    /// give 0 here. The hashes may then match, but Equals still tells them apart.
	    /// </summary>
	    public override int GetHashCode()
	    {
	        return HashCoder.GetHashObj(
	            FName,
	            FSqlType,
	            FParameterType,
	            FRefreshOnChange,
	            FPrompt,
	            FAsBoolean != null ? FAsBoolean.GetHashCode() : 0,
	            FAsDouble != null ? FAsDouble.GetHashCode() : 0,
	            FAsInteger != null ? FAsInteger.GetHashCode() : 0,
	            FAsString,
	            FAsCell);
	    }		
		
	    #endregion

    }
}
