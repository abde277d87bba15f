using System;
using System.Collections.Generic;
using System.Text;

#if(FRAMEWORK30)
using System.Linq;
#endif


namespace FlexCel.Core
{
	#region TDebugItem
	internal class TDebugItem
	{
		internal string Tag;
		internal object Value;
		internal int Level;

		internal TDebugItem(string aTag, object aValue, int aLevel)
		{
			Tag = aTag;
			Value = aValue;
			Level = aLevel;
		}
	}
	#endregion

	#region TDebugStack
	internal class TDebugStack
	{
		private readonly List<TDebugItem> FList;
		private int Level;

		internal TDebugStack()
		{
			FList = new List<TDebugItem>();
		}

		internal TDebugItem Add(string aTag, object aValue)
		{
			TDebugItem d = new TDebugItem(aTag, aValue, Level);
			FList.Add(d);
			return d;
		}
	
		internal void IncLevel()
		{
			Level++;
		}
	
		internal void DecLevel()
		{
			Level--;
		}


		private static void AddPreamble(StringBuilder sb, int aLevel)
		{
			for (int i = 0; i < aLevel; i++)
				sb.Append("    ");
		}

		private void AddArray(ExcelFile Workbook, StringBuilder sb, TFlxFont BaseFont, TRTFList RTF, Array a)
		{
			for (int k = 0; k < (a.Rank < 2? 1: a.GetLength(1)); k++)
			{
				SetColor(Workbook, sb.Length, BaseFont, RTF, BaseFont.Color);
				sb.Append(TFormulaMessages.TokenChar(TFormulaToken.fmArrayStart));

				for (int i = 0; i < a.GetLength(0); i++)
				{
					if (a.Rank < 2) AddValue(Workbook, sb, BaseFont, RTF, a.GetValue(i));
					else AddValue(Workbook, sb, BaseFont, RTF, a.GetValue(i, k));

					SetColor(Workbook, sb.Length, BaseFont, RTF, BaseFont.Color);
					if (i < a.GetLength(0) - 1)
						sb.Append(";");
				}
				sb.Append(TFormulaMessages.TokenChar(TFormulaToken.fmArrayClose));
			}
		}


		private void SetColor(ExcelFile Workbook, int Position, TFlxFont BaseFont, TRTFList RTF, TExcelColor aColor)
		{
			TRTFRun Run;
			Run.FirstChar = Position;
			TFlxFont temp = (TFlxFont)BaseFont.Clone();
			temp.Color = aColor;
			Run.FontIndex = Workbook.AddFont(temp);
			RTF.Add(Run);
		}

		private void AddValue(ExcelFile Workbook, StringBuilder sb, TFlxFont BaseFont, TRTFList RTF, object Value)
		{
			if (Value == null)
				sb.Append("null");
			else
			{
				Array InArray = Value as Array;
				if (InArray != null) AddArray(Workbook, sb, BaseFont, RTF, InArray);
				else
				{
					if (Value is string || Value is TRichString)
					{
						SetColor(Workbook, sb.Length, BaseFont, RTF, TExcelColor.FromArgb(0x808080));
						sb.Append("\"" + Value.ToString() + "\"");
					}
					else
					{
						TExcelColor aColor = TExcelColor.Automatic;
						if (Value is bool) aColor = Colors.Blue;
						else if (Value is TFlxFormulaErrorValue) aColor = Colors.Red;

						if (!aColor.IsAutomatic) SetColor(Workbook, sb.Length, BaseFont, RTF, aColor);
						else
						{
							SetColor(Workbook, sb.Length, BaseFont, RTF, BaseFont.Color);
						}
						sb.Append(Value.ToString());
					}
				}
			}
		}

		public TRichString ToRichString(ExcelFile Workbook, int XF)
		{
			TRTFList RTF = new TRTFList();

			StringBuilder sb = new StringBuilder();
			TFlxFormat F = Workbook.GetFormat(XF);
			F.Font.Style = TFlxFontStyles.Bold;
			int FirstFont = Workbook.AddFont(F.Font);
			F.Font.Style = TFlxFontStyles.None;
			bool FirstItem = true;

			foreach (TDebugItem d in FList)
			{
				if (!FirstItem) sb.Append((char)10);
				FirstItem = false;

				TRTFRun Run;
				Run.FirstChar = sb.Length;
				Run.FontIndex = FirstFont;
				RTF.Add(Run);

				AddPreamble(sb, d.Level);
				sb.Append(d.Tag);
				sb.Append(": ");
				AddValue(Workbook, sb, F.Font, RTF, d.Value);
			}

			return new TRichString(sb.ToString(), RTF, Workbook);
		}


	}
	#endregion
}
