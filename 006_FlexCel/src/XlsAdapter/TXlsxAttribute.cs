/*
 * Holds one XML attribute's namespace, name, value and prefix so parent tag attributes can be
 * stored together.
 */
namespace FlexCel.XlsAdapter
{
	internal struct TXlsxAttribute
	{
		public string Namespace;
		public string Name;
		public string Value;
		public string Prefix;

		public TXlsxAttribute(string aNamespace, string aName, string aValue, string aPrefix)
		{
			Namespace = aNamespace;
			Name = aName;
			Value = aValue;
			Prefix = aPrefix;
		}
	}

}
