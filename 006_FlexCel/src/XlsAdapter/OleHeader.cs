/*
 * Holds OLE property-set data in simple containers. TPropIdOffset pairs a property id with its
 * offset and sorts by offset. TUnconvertedString keeps raw name bytes until a code page is
 * supplied, and TUnconvertedOlePropertyName uses it to build a TOlePropertyName. TPropertyList
 * maps ids to value and type pairs, and TFileProps groups the core, extended and custom property
 * sets.
 */
using System;
using FlexCel.Core;

#nullable disable
namespace FlexCel.XlsAdapter
{
    internal struct TPropIdOffset : System.IComparable
    {
        internal uint Id;
        internal uint Offset;

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            // Ordering uses Offset alone, so entries with different Ids but equal offsets compare
            // as equal, and null sorts before any entry.
            return Offset.CompareTo(((TPropIdOffset)obj).Offset);
        }
    }

    /// <summary>
    /// Class for unconverted strings in ole properties
    /// </summary>
    internal class TUnconvertedOlePropertyName
    {
        internal uint Id;
        internal TUnconvertedString Name;

        internal FlexCel.Core.TOlePropertyName ConvertToPropertyName(LazyEncoding CodePage)
        {
            // Id passes through ulong to long, so any uint value stays non-negative.
            ulong WId = Id;
            string WName = Name.ConvertToString(CodePage);
            var Res = new FlexCel.Core.TOlePropertyName((long)WId, WName);

            return Res;
        }

    }

    internal class TUnconvertedString
    {
        internal byte[] Value;
        internal bool UseUnicode;

        internal TUnconvertedString(byte[] aValue, bool aUseUnicode)
        {
            Value = aValue;
            UseUnicode = aUseUnicode;
        }

        internal string ConvertToString(LazyEncoding CodePage)
        {
            if (UseUnicode)
            {
                int ValLen = Value.Length;
                while (ValLen > 1 && Value[ValLen - 1] == 0 && Value[ValLen - 2] == 0) ValLen -= 2;
                if (ValLen == 0) return String.Empty;
                return System.Text.Encoding.Unicode.GetString(Value, 0, ValLen);
            }
            else
            {
                int ValLen = Value.Length;
                while (ValLen > 0 && Value[ValLen - 1] == 0) ValLen--;
                if (ValLen == 0) return String.Empty;
                return CodePage.GetString(Value, ValLen);
            }
        }

    }

    internal struct TOleValAndType
    {
        public readonly int ValueType;
        public readonly object Value;

        public TOleValAndType(int aValueType, object aValue)
        {
            ValueType = aValueType;
            Value = aValue;
        }
    }


    /// <summary>
    /// Uses a Dictionary to simulate a property list
    /// </summary>
    internal sealed class TPropertyList : System.Collections.Generic.Dictionary<uint, TOleValAndType>
    {
    }

    internal class TFileProps
    {
        internal TCoreFileProps Core;
        internal TExtendedFileProps Extended;
        internal TCustomFileProps Custom;
        
        internal void Clear()
        {
            // Clearing sets all three groups to null rather than emptying them.
            Core = null;
            Extended = null;
            Custom = null;
        }
    }

}
