using FlexCel.Core;

namespace FlexCel.Render
{
	internal struct TSubscriptData
	{
		internal readonly double Factor;
		private readonly double FOffset;
		
		internal TSubscriptData(TFlxFontStyles aStyle)
		{
			// Superscript is tested first, so a style with both flags is drawn as superscript.
			if ((aStyle & TFlxFontStyles.Superscript) > 0)
			{
				Factor = 0.6; //Excel has 65.64%, I use 60% to give a bit more space between super and subscripts.
				FOffset = -3;
			}
			else if((aStyle & TFlxFontStyles.Subscript) > 0)
			{
				Factor = 0.6; //Excel has 65.64%, I use 60% to give a bit more space between super and subscripts.
				FOffset = 4;
			}
			else
			{
				Factor = 1.0;
				FOffset = 0.0;
			}
		}

		internal double Offset(IFlxGraphics Canvas, TUIFont MyFont)
		{
			if (FOffset != 0.0)
			{
				// Divides the height of the measured sample text by FOffset. A height of 12 gives
				// -4 for superscript and 3 for subscript.
				return Canvas.MeasureString(TTextAndUnicodeInfo.Mg, MyFont).Height/FOffset;
			}

			return 0f;
		}
	}
}
