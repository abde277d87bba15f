/*
 * Resolves package part paths and carries XML reader state. ResolvePartUri returns a rel that
 * starts with "/" unchanged. Otherwise it appends rel to src's directory and collapses each "/../"
 * together with the segment before it.
 */
using System;

using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal class TOpenXmlManager
	{
		[Borrower]
		internal TOpenXmlNamespaces OpenXmlNamespaces;

		internal TOpenXmlManager(TOpenXmlNamespaces aNamespaces)
		{
			OpenXmlNamespaces = aNamespaces;
		}

		internal static string ResolvePartUri(string src, string rel)
		{
			if (rel.StartsWith("/", StringComparison.Ordinal)) return rel;

			if (string.IsNullOrEmpty(src)) src = "/";

			int i = src.LastIndexOf('/');
			string ret = src.Substring(0, i);
			if (!rel.StartsWith("/", StringComparison.Ordinal)) ret += "/";
			ret += rel;

			// Example: src "/xl/worksheets/sheet1.xml" and rel "../drawings/d.xml" give
			// "/xl/worksheets/../drawings/d.xml", which collapses to "/xl/drawings/d.xml". An
			// empty src yields "/" + rel.
			while (true)
			{
				int k = ret.IndexOf("/../");
				int j = k;
				if (k < 0) break;
				while (k > 0 && ret[--k] != '/');
				ret = ret.Substring(0, k) + ret.Substring(j + 3);
			}

			return ret;
		}

	}

    internal struct TXlState
    {
        internal System.Xml.XmlReader Reader;
        internal TPackagePartReader Part;
        internal string DefaultNamespace;

        internal TXlState(System.Xml.XmlReader aReader, TPackagePartReader aPart, string aDefaultNamespace)
        {
            Reader = aReader;
            Part = aPart;
            DefaultNamespace = aDefaultNamespace;
        }
    }
}
