using System.Globalization;
using System.Resources;
using FlexCel.Core;

namespace FlexCel.XlsAdapter 
{
	[Keep]
	internal static class XlsMessages
	{
		[Keep] //this is called through reflection from other flexcel components. If not used, it will be removed in trimming.
		internal static readonly ResourceManager rm = new ResourceManager("FlexCel.XlsAdapter.XlsMessages", AssemblyHelper.GetFlexCelAssembly());
		/// <summary>
		/// With no arguments the resource text is returned without string.Format, so braces in it
		/// are left as they are.
		/// </summary>
		public static string GetString(XlsErr ResName, params object[] args)
		{
			if (args.Length == 0)
				return rm.GetString(ResName.ToString());
            else
                return string.Format(CultureInfo.CurrentCulture, rm.GetString(ResName.ToString()), args);
		}

		public static void ThrowException(XlsErr ResName, params object[] args)
		{
			throw new FlexCelXlsAdapterException(GetString(ResName, args), ResName);
		}
	}
}
