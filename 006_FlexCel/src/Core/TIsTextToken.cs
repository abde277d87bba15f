#if MONOTOUCH
using Foundation;
using AppKit;
using UIKit;
using CoreGraphics;
#else
using System.Drawing;
#endif
#if (MONODROID || WindowsCE || COMPACTFRAMEWORK || NETSTANDARD1_4)
using SysColors = System.Drawing.SystemColors;
#else
using SysColors = System.Drawing.SystemColors;
#endif

namespace FlexCel.Core
{
	internal sealed class TIsTextToken: TLogicalToken
	{
		internal TIsTextToken(Ptg aId, TFunctionParams aFuncData):
			base(aId, aFuncData)
		{
		}

		/// <summary>
		/// Calculates the formula without checking if the parameters fit inside their intended types.
		/// </summary>
		protected override object Calc(object v1)
		{
			object v = ConvertToAllowedObject(v1, false);
			return v is string;
		}
	}
}
