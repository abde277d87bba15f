/*
 * Holds a tag's name, namespace, prefix and attribute array; in a default instance all four are
 * null.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    struct TParentTag
    {
        internal string Name;

        internal string Namespace;

        internal string NamespacePrefix;

        internal TXlsxAttribute[] Atts;

    }
}
