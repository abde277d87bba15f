/*
 * Builds extended and custom document-property models. TExtendedFileProps.FromOle2 reads manager,
 * company and template from standard OLE properties, and it decodes the hyperlink base from a
 * custom property through GetLinkBaseString. TCustomFileProps keeps every custom property in two
 * dictionaries at once: one is keyed by TIdAndFmtId (format id plus property id) and one by
 * case-insensitive name. Its Add and SetProperty methods write both, so a lookup by either key
 * finds the same object. Null names become "", and null or empty format ids become the
 * user-defined format id before any key is built.
 */
using System;
using System.Collections.Generic;
using System.Text;

using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal class TExtendedFileProps
    {
        public string Manager;
        public string Company;
        public string Template;
        public string HyperlinkBase;

        internal static TExtendedFileProps FromOle2(ExcelFile xls)
        {
            TExtendedFileProps ret = new TExtendedFileProps();
            ret.Manager = Convert.ToString(xls.GetStandardOLEProperty(TPropertyId.Manager));
            ret.Company = Convert.ToString(xls.GetStandardOLEProperty(TPropertyId.Company));
            ret.Template = Convert.ToString(xls.GetStandardOLEProperty(TPropertyId.Template));

            TDocumentCustomProperty HyperlinkBase = xls.GetCustomProperty(FlxBlips.HyperLinkBaseName);
            ret.HyperlinkBase = GetLinkBaseString(HyperlinkBase);
            
            return ret;
        }

        internal static string GetLinkBaseString(TDocumentCustomProperty HyperlinkBase)
        {
            if (string.IsNullOrEmpty(HyperlinkBase.Value) == false)
            {
                // The value is read as Base64, and text that is not valid Base64 makes
                // Convert.FromBase64String throw a FormatException.
                byte[] valueBytes = Convert.FromBase64String(HyperlinkBase.Value); //try as blip
                int endIndex = valueBytes.Length - 1;
                // Steps back three bytes at a time while the last three examined are all zero, so
                // trailing zero padding is excluded. Example: 12 bytes ending in three zeros, with
                // bytes 6 to 8 not all zero, move endIndex from 11 to 8, and then 6 bytes from
                // offset 4 are decoded.
                while (endIndex > 2 && valueBytes[endIndex - 2] == 0 && valueBytes[endIndex - 1] == 0 && valueBytes[endIndex] == 0)
                    endIndex = endIndex - 3;
                // With endIndex at 4 or below no text is decoded, and "" is returned, as it is for
                // a null or empty value.
                if (endIndex > 4)
                {
                    // Reads from offset 4 up to and including endIndex, rounded up to whole UTF-16
                    // characters, and drops the trailing null characters.
                    string ret = Encoding.Unicode.GetString(valueBytes, 4, Math.Min(endIndex - 2, valueBytes.Length - 4) & ~1).TrimEnd('\0');
                    return ret;
                }
            }

            return "";
        }
    }

    /// <summary>
    /// Composite dictionary key. Two keys are equal only when both the format id string (ordinal
    /// ==) and the integer property id match, and GetHashCode combines the same two fields so that
    /// equal keys hash alike.
    /// </summary>
    internal struct TIdAndFmtId
    {
        public string FmtId;
        public Int32 PId;
        public TIdAndFmtId(string aFmtid, Int32 aPid)
        {
            FmtId = aFmtid;
            PId = aPid;
        }
        public override bool Equals(object obj)
        {
            TIdAndFmtId other;
            // Objects that are not a TIdAndFmtId compare unequal.
            if (!FlxUtils.IsValType<TIdAndFmtId>(obj, out other)) return false;

            return this == other;
        }

        public static bool operator ==(TIdAndFmtId a, TIdAndFmtId b)
        {
            return a.FmtId == b.FmtId && a.PId == b.PId;
        }
        public static bool operator !=(TIdAndFmtId a, TIdAndFmtId b)
        {
            return a.FmtId != b.FmtId || a.PId != b.PId;
        }
        public override int GetHashCode()
        {
            return HashCoder.GetHashObj(FmtId, PId);
        }
    }

    internal class TCustomFileProps
    {
        /// <summary>
        /// Both maps hold the same property objects. ValuesById feeds AllProperties and HasProps,
        /// while ValuesByName serves GetProperty.
        /// </summary>
        private readonly Dictionary<TIdAndFmtId, TDocumentCustomProperty> ValuesById = new Dictionary<TIdAndFmtId, TDocumentCustomProperty>();

        private readonly Dictionary<string, TDocumentCustomProperty> ValuesByName = new Dictionary<string, TDocumentCustomProperty>(StringComparer.OrdinalIgnoreCase);

        public TCustomFileProps()
        {
 
        }

        /// <summary>
        /// Stores or replaces the property under both its id pair and its name. A later Add with
        /// the same id pair, or with the same name ignoring case, overwrites the earlier entry in
        /// that map.
        /// </summary>
        internal void Add(string name, string fmtid, Int32 pid, string linktarget, TDocumentCustomPropertyType propType, string value)
        {
            name = (name ?? "");
            fmtid = FmtIdNotNull(fmtid);


            TDocumentCustomProperty prop = new TDocumentCustomProperty(name, fmtid, pid, linktarget, propType, value);
            ValuesById[new TIdAndFmtId(fmtid, pid)] = prop;
            ValuesByName[name] = prop;
        }

        /// <summary>
        /// Works like the other overload but also passes the raw type text through to the property.
        /// </summary>
        internal void Add(string name, string fmtid, Int32 pid, string linktarget, TDocumentCustomPropertyType propType, string value, string propTypeStr)
        {
            name = (name ?? "");
            fmtid = FmtIdNotNull(fmtid);


            TDocumentCustomProperty prop = new TDocumentCustomProperty(name, fmtid, pid, linktarget, propType, value, propTypeStr);
            ValuesById[new TIdAndFmtId(fmtid, pid)] = prop;
            ValuesByName[name] = prop;
        }

        private TDocumentCustomProperty[] GetSortedProperties()
        {
            TDocumentCustomProperty[] ret = new TDocumentCustomProperty[ValuesById.Values.Count];
            int i = 0;
            foreach (TDocumentCustomProperty p in ValuesById.Values)
            {
                ret[i] = p;
                i++;
            }
            // Example: properties with PId 3 and 2 come out with PId 2 first, and two properties
            // with PId 2 are ordered by ordinal FmtId comparison.
            Array.Sort<TDocumentCustomProperty>(ret, (x, y) =>
            {
                int Result = x.PId.CompareTo(y.PId); //sorting by key first and then by FmtId allows a single property to be merged from different streams
                if (Result != 0) return Result; else return string.CompareOrdinal(x.FmtId, y.FmtId);
            });

            return ret;

        }


        private string FmtIdNotNull(string fmtId)
        {
            if (string.IsNullOrEmpty(fmtId)) return FlxConvert.UserDefinedFmtId; else return fmtId;
        }

        internal bool HasProps()
        {
			// Properties of type ContentType do not count, so a collection holding only those
			// reports no properties, and an empty one also returns false.
			foreach (TDocumentCustomProperty p in ValuesById.Values)
			{
				if (p.PropType != TDocumentCustomPropertyType.ContentType) return true;
			}

			return false;
        }


        /// <summary>
        /// Returns names in GetSortedProperties order, one per id pair, so two entries that share a
        /// name appear twice.
        /// </summary>
        internal string[] AllProperties()
        {
            TDocumentCustomProperty[] props = GetSortedProperties();
            string[] names = new string[props.Length];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = props[i].Name;
            }
            return names;
        }

        internal TDocumentCustomProperty GetProperty(string name)
        {
            TDocumentCustomProperty ret;
            name = (name??"");
            if (ValuesByName.TryGetValue(name, out ret)) return ret;

            // Lookup ignores case, and a missing name yields TDocumentCustomProperty.Empty.
            return TDocumentCustomProperty.Empty;
        }



        internal void SetProperty(string name, TDocumentCustomPropertyType proptype, string value, Int32 pid)
        {
            name = (name ??"");
            // A null or empty value deletes the property instead of storing it.
            if (string.IsNullOrEmpty(value))
            {
                ValuesByName.Remove(name);
                List<TIdAndFmtId> ToRemove = new List<TIdAndFmtId>();
                // ValuesById is keyed by id, so it is scanned for matching names. Keys are
                // collected first because removing entries from a Dictionary while enumerating it
                // throws InvalidOperationException.
                foreach (TDocumentCustomProperty prop in ValuesById.Values)
                {
                    if (string.Compare(prop.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        ToRemove.Add(new TIdAndFmtId(prop.FmtId, prop.PId));
                    }
                }

                foreach (TIdAndFmtId r in ToRemove)
                {
                    ValuesById.Remove(r);
                }
            }
            else
            {
                // New values go under the user-defined format id with the given pid, replacing any
                // entry that has the same pid and format id.
                TDocumentCustomProperty prop = new TDocumentCustomProperty(name, FmtIdNotNull(null), pid, null, proptype, value);
                ValuesByName[name] = prop;
                ValuesById[new TIdAndFmtId(FmtIdNotNull(null), pid)] = prop;
            }
        }
    }
}
