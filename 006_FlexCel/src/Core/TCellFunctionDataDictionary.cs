/*
 * Maps strings to TCellFunctionData values, using the default case-sensitive string comparer.
 */
using System.Collections.Generic;
using System.Security.Permissions;
using FlexCel.Core;
using FlexCel.Render;

namespace FlexCel.Core
{
	internal class TCellFunctionDataDictionary : Dictionary<string, TCellFunctionData>
	{
		public TCellFunctionDataDictionary() { }
	}


}
