using System;
using System.Globalization;
using FlexCel.Core;
#if (WPF)
using System.Windows.Media;
#else
using System.Drawing;
#endif

#if (WPF)
	using GraphicsUnit = FlexCel.Render.FlxGraphicsUnit;
	using FontStyle = FlexCel.Render.FlxFontStyle;
#endif

namespace FlexCel.XlsAdapter
{
	internal static class TBuiltInStyles
	{
		#region Private Members
		private static readonly string[] InternalNames = new string[]			{
			FlxConvert.StyleGood,
			FlxConvert.StyleComma,
			FlxConvert.StyleAccent1_40_percent,
			FlxConvert.StyleAccent2_40_percent,
			FlxConvert.StyleAccent3_40_percent,
			FlxConvert.StyleAccent4_40_percent,
			FlxConvert.StyleAccent5_40_percent,
			FlxConvert.StyleAccent6_40_percent,
			FlxConvert.StyleAccent2_60_percent,
			FlxConvert.StyleAccent3_60_percent,
			FlxConvert.StyleAccent1_60_percent,
			FlxConvert.StyleAccent6_60_percent,
			FlxConvert.StyleAccent4_60_percent,
			FlxConvert.StyleAccent5_60_percent,
			FlxConvert.StyleNormal,
			FlxConvert.StyleNeutral,
			FlxConvert.StyleHeading1,
			FlxConvert.StyleBad,
			FlxConvert.StyleComma0,
			FlxConvert.StyleCalculation,
			FlxConvert.StyleTitle,
			FlxConvert.StyleHyperlink,
			FlxConvert.StyleFollowed_Hyperlink,
			FlxConvert.StyleLinked_Cell,
			FlxConvert.StyleHeading2,
			FlxConvert.StyleHeading3,
			FlxConvert.StyleWarning_Text,
			FlxConvert.StyleCurrency0,
			FlxConvert.StyleCheck_Cell,
			FlxConvert.StyleHeading4,
			FlxConvert.StyleOutput,
			FlxConvert.StyleNote,
			FlxConvert.StyleCurrency,
			FlxConvert.StyleAccent4,
			FlxConvert.StyleAccent5,
			FlxConvert.StyleAccent6,
			FlxConvert.StyleAccent1,
			FlxConvert.StyleAccent2,
			FlxConvert.StyleAccent3,
			FlxConvert.StyleTotal,
			FlxConvert.StyleInput,
			FlxConvert.StylePercent,
			FlxConvert.StyleAccent6_20_percent,
			FlxConvert.StyleAccent5_20_percent,
			FlxConvert.StyleAccent4_20_percent,
			FlxConvert.StyleExplanatory_Text,
			FlxConvert.StyleAccent2_20_percent,
			FlxConvert.StyleAccent3_20_percent,
			FlxConvert.StyleAccent1_20_percent,


		};


		private static readonly TStyleCategory[] Categories = new TStyleCategory[]			
			{	
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				
				TStyleCategory.None,
				TStyleCategory.None,
			
				TStyleCategory.None,
				TStyleCategory.None,
			
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
			
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				TStyleCategory.None,
				
				TStyleCategory.None,
				
			};

		#endregion

		#region Internal Methods

		private static TFlxFormat GetInternalNameDef(int BuiltInId)
		{
			if (BuiltInId<FlxConvert.BasicStyleGood) return null; //information formats and others don't have a cell style.

			//standard 2007 is here, because we only need a very few xf at time, so it doesn't worth it to put the whole xf in memory, only the few we need.
			TFlxFormat Fmt = TFlxFormat.CreateStandard2007();

			Fmt.IsStyle = true;
			switch ((TBuiltInStyle)BuiltInId)
			{
						
				case TBuiltInStyle.Comma:
				{
					Fmt.Format = FlxConvert.FormatComma;
					break;
				}
				case TBuiltInStyle.Comma0:
				{
					Fmt.Format = FlxConvert.FormatComma0;
					break;
				}


				case TBuiltInStyle.Currency:
				{
					Fmt.Format = FlxConvert.FormatCurrency;
					break;
				}
				case TBuiltInStyle.Currency0:
				{
					Fmt.Format = FlxConvert.FormatCurrency0;
					break;
				}
				case TBuiltInStyle.Percent:
				{
					Fmt.Format = "0%";
					Fmt.Font.Family = (byte)FlxConvert.BasicStylePercentFontFamily;
					break;
				}
				case TBuiltInStyle.Hyperlink:
				{
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Hyperlink);
					Fmt.Font.Underline = TFlxUnderline.Single;
					Fmt.VAlignment = TVFlxAlignment.Automatic;
					Fmt.Locked = true;
					break;
				}
				case TBuiltInStyle.Followed_Hyperlink:
				{
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.FollowedHyperlink);
					Fmt.Font.Underline = TFlxUnderline.Single;
					Fmt.VAlignment = TVFlxAlignment.Automatic;
					Fmt.Locked = true;
					break;
				}
				case TBuiltInStyle.Note:
				{
					Fmt.Borders.Left.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Left.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleNoteBorderLeftColor);

					Fmt.Borders.Right.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Right.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleNoteBorderRightColor);

					Fmt.Borders.Top.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Top.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleNoteBorderTopColor);

					Fmt.Borders.Bottom.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Bottom.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleNoteBorderBottomColor);

					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = FlxConvert.ToExcelColor(FlxConvert.BasicStyleNoteFillColor);

					break;
				}

				case TBuiltInStyle.Warning_Text:
				{
					Fmt.Font.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleWarningTextColor);
					break;
				}

				case TBuiltInStyle.Calculation:
				{
					Fmt.Font.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleCalculationColor);
					Fmt.Font.Style = TFlxFontStyles.Bold;

					Fmt.Borders.Left.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Left.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleCalculationBorderLeftColor);

					Fmt.Borders.Right.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Right.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleCalculationBorderRightColor);

					Fmt.Borders.Top.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Top.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleCalculationBorderTopColor);

					Fmt.Borders.Bottom.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Bottom.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleCalculationBorderBottomColor);

					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = FlxConvert.ToExcelColor(FlxConvert.BasicStyleCalculationFillColor);

					break;
				}

				case TBuiltInStyle.Check_Cell:
				{
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Background2);
					Fmt.Font.Style = TFlxFontStyles.Bold;

					Fmt.Borders.Left.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Left.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleCheckCellBorderLeftColor);

					Fmt.Borders.Right.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Right.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleCheckCellBorderRightColor);

					Fmt.Borders.Top.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Top.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleCheckCellBorderTopColor);

					Fmt.Borders.Bottom.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Bottom.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleCheckCellBorderBottomColor);

					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = FlxConvert.ToExcelColor(FlxConvert.BasicStyleCheckCellFillColor);

					break;
				}

				case TBuiltInStyle.Linked_Cell:
				{
					Fmt.Font.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleLinkedCellColor);

					Fmt.Borders.Bottom.Style = TFlxBorderStyle.Double;
					Fmt.Borders.Bottom.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleLinkedCellBorderBottomColor);

					break;
				}

				case TBuiltInStyle.Heading_1:
				{
					Fmt.Font.Size20 = FlxConvert.BasicStyleHeadingSize;
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Text2);
					Fmt.Font.Style = TFlxFontStyles.Bold;

					Fmt.Borders.Bottom.Style = TFlxBorderStyle.Medium;
					Fmt.Borders.Bottom.Color = TExcelColor.FromTheme(TThemeColor.Accent1);

					break;
				}
				case TBuiltInStyle.Heading_2:
				{
					Fmt.Font.Size20 = FlxConvert.BasicStyleHeadingSize - 40;
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Text2);
					Fmt.Font.Style = TFlxFontStyles.Bold;

					Fmt.Borders.Bottom.Style = TFlxBorderStyle.Medium;
					Fmt.Borders.Bottom.Color = TExcelColor.FromTheme(TThemeColor.Accent1, 0.5);

					break;
				}
				

				case TBuiltInStyle.Heading_3:
				{
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Text2);
					Fmt.Font.Style = TFlxFontStyles.Bold;

					Fmt.Borders.Bottom.Style = TFlxBorderStyle.Medium;
					Fmt.Borders.Bottom.Color = TExcelColor.FromTheme(TThemeColor.Accent1, 0.5);

					break;
				}

				case TBuiltInStyle.Heading_4:
				{
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Text2);
					Fmt.Font.Style = TFlxFontStyles.Bold;

					break;
				}
				
				case TBuiltInStyle.Title:
				{
					Fmt.Font.Name = FlxConvert.BasicStyleTitleFont;
					Fmt.Font.Size20 = FlxConvert.BasicStyleHeadingSize;
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Text2);
					Fmt.Font.Style = TFlxFontStyles.Bold;
					Fmt.Font.Scheme = TFontScheme.Major;
					break;
				}

				case TBuiltInStyle.Total:
				{
					Fmt.Font.Style = TFlxFontStyles.Bold;

					Fmt.Borders.Top.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Top.Color = TExcelColor.FromTheme(TThemeColor.Accent1);

					Fmt.Borders.Bottom.Style = TFlxBorderStyle.Double;
					Fmt.Borders.Bottom.Color = TExcelColor.FromTheme(TThemeColor.Accent1);

					break;
				}


				case TBuiltInStyle.Input:
				{
					Fmt.Font.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleInputColor);

					Fmt.Borders.Left.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Left.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleInputBorderLeftColor);

					Fmt.Borders.Right.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Right.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleInputBorderRightColor);

					Fmt.Borders.Top.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Top.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleInputBorderTopColor);

					Fmt.Borders.Bottom.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Bottom.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleInputBorderBottomColor);

					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = FlxConvert.ToExcelColor(FlxConvert.BasicStyleInputFillColor);

					break;
				}
				case TBuiltInStyle.Output:
				{
					Fmt.Font.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleOutputColor);
					Fmt.Font.Style = TFlxFontStyles.Bold;

					Fmt.Borders.Left.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Left.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleOutputBorderLeftColor);

					Fmt.Borders.Right.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Right.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleOutputBorderRightColor);

					Fmt.Borders.Top.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Top.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleOutputBorderTopColor);

					Fmt.Borders.Bottom.Style = TFlxBorderStyle.Thin;
					Fmt.Borders.Bottom.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleOutputBorderBottomColor);

					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = FlxConvert.ToExcelColor(FlxConvert.BasicStyleOutputFillColor);

					break;
				}

				case TBuiltInStyle.Explanatory_Text:
				{
					Fmt.Font.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleExplanatoryTextColor);
					Fmt.Font.Style = TFlxFontStyles.Italic;
					break;
				}


				case TBuiltInStyle.Normal:
				{
					break;
				}
				#region Themed Colors
				

				case TBuiltInStyle.Accent1_40_percent:
				{
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent1, 0.6);

					break;
				}
				
				case TBuiltInStyle.Accent2_40_percent:
				{
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent2, 0.6);
					break;
				}

				case TBuiltInStyle.Accent3_40_percent:
				{
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent3, 0.6); 
					break;
				}
				
				case TBuiltInStyle.Accent4_40_percent:
				{
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent4, 0.6);
					break;
				}

				case TBuiltInStyle.Accent5_40_percent:
				{
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent5, 0.6);
					break;
				}

				case TBuiltInStyle.Accent6_40_percent:
				{
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent6, 0.6);
					break;
				}
				
				case TBuiltInStyle.Accent2_60_percent:
				{
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Accent2);
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent2, 0.4);

					break;
				}

				case TBuiltInStyle.Accent3_60_percent:
				{
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Accent3);
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent3, 0.4);
					break;
				}

				case TBuiltInStyle.Accent1_60_percent:
				{
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Accent1);
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent1, 0.4);
					break;
				}

				case TBuiltInStyle.Accent6_60_percent:
				{
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Accent6);
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent6, 0.4);
					break;
				}

				case TBuiltInStyle.Accent4_60_percent:
				{
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Accent4);
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent4, 0.4);
					break;
				}

				case TBuiltInStyle.Accent5_60_percent:
				{
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Accent5);
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent5, 0.4);
					break;
				}

				case TBuiltInStyle.Good:
				{
					Fmt.Font.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleGoodTextColor);
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = FlxConvert.ToExcelColor(FlxConvert.BasicStyleGoodFillColor);
					break;
				}

				case TBuiltInStyle.Neutral:
				{
					Fmt.Font.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleNeutralTextColor);
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = FlxConvert.ToExcelColor(FlxConvert.BasicStyleNeutralFillColor);
					break;
				}

				case TBuiltInStyle.Bad:
				{
					Fmt.Font.Color = FlxConvert.ToExcelColor(FlxConvert.BasicStyleBadTextColor);
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = FlxConvert.ToExcelColor(FlxConvert.BasicStyleBadFillColor);
					break;
				}
				

				case TBuiltInStyle.Accent1:
				{
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Background1);
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent1);
					break;
				}
				
				
				case TBuiltInStyle.Accent2:
				{
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Background1);
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent2);
					break;
				}
				
				
				case TBuiltInStyle.Accent3:
				{
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Background1);
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent3);
					break;
				}
				
				
				case TBuiltInStyle.Accent4:
				{
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Background1);
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent4);

					break;
				}
				
				
				case TBuiltInStyle.Accent5:
				{
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Background1);
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent5);

					break;
				}
				
				
				case TBuiltInStyle.Accent6:
				{
					Fmt.Font.Color = TExcelColor.FromTheme(TThemeColor.Background1);
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent6);

					break;
				}
				

				case TBuiltInStyle.Accent6_20_percent:
				{
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent6, 0.8);
					break;
				}

				case TBuiltInStyle.Accent5_20_percent:
				{
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent5, 0.8);
					break;
				}

				case TBuiltInStyle.Accent4_20_percent:
				{
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent4, 0.8);
					break;
				}


				case TBuiltInStyle.Accent2_20_percent:
				{
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent2, 0.8);		
					break;
				}

				case TBuiltInStyle.Accent3_20_percent:
				{
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent3, 0.8);
					break;
				}

				case TBuiltInStyle.Accent1_20_percent:
				{
					Fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
					Fmt.FillPattern.FgColor = TExcelColor.FromTheme(TThemeColor.Accent1, 0.8);
				
					break;
				}
				#endregion
			}
			return Fmt;
		}
		#endregion

		#region Utility Methods
		internal static string GetName(byte Id, int Level)
		{
			if (Id>= InternalNames.Length) return FlxConvert.BasicStylePrefix + Id.ToString(CultureInfo.InvariantCulture);
			if (Id == (byte)TBuiltInStyle.RowLevel || Id == (byte)TBuiltInStyle.ColLevel) 
			{
				string BaseName = InternalNames[Id];
				int LevelNameFix = Level + 1;
				return  BaseName + LevelNameFix.ToString(CultureInfo.InvariantCulture);
			}

			return InternalNames[Id];
		}

		internal static bool IsBuiltInGlobal(int Id)
		{
			return Id < FlxConvert.StyleNormalInt;
		}
		
		internal static int GetIdAndLevel(string Name, out int Level)
		{
			Level = 0;
			if (Name == null) return FlxConvert.BasicStyleNormal;
			Name = Name.Trim();
			if (String.Equals(InternalNames[(int)TBuiltInStyle.Normal], Name, StringComparison.OrdinalIgnoreCase)) return (int)TBuiltInStyle.Normal;

			for (int i = 0; i < InternalNames.Length; i++)
			{
				if (String.Equals(InternalNames[i], Name, StringComparison.OrdinalIgnoreCase)) return i; //Standard styles.

			}

			for (int i = 0; i < (int)TBuiltInStyle.Non_Excel_Styles; i++)
			{
				if (String.Compare(InternalNames[i], 0, Name, 0, InternalNames[i].Length, StringComparison.OrdinalIgnoreCase) == 0)
				{
					if (Name.Length > InternalNames[i].Length)
					{
						string s = Name.Substring(InternalNames[i].Length);
						if (s.Length == 1 && s[0] > '0' && (s[0] <= '7'))
						{
							Level = s[0] - '1';
							return i;
						}
					}
				}
			}

			return FlxConvert.BasicStylePrefixInt;
		}

		internal static TStyleCategory GetCategory(int StyleId)
		{
			if (StyleId < FlxConvert.BasicStyleNormal || StyleId >= Categories.Length) return TStyleCategory.None;

			return Categories[StyleId];
		}


		#endregion

		#region Internal Methods
		internal static TFlxFormat GetDefaultStyle(int BuiltinId, int Level)
		{
			return GetInternalNameDef(BuiltinId);
		}
		#endregion
	}
}
