using System;
using FlexCel.Core;

#if (WPF)
using System.Windows;
#else
using System.Drawing;
#endif

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Wraps the TXF entry in a byte[]
	/// </summary>
	internal class TXFDat
	{
		private readonly byte[] Data;

		#region Constructor
		internal TXFDat(byte[] aData)
		{
			Data = aData;
		}
		#endregion

		#region Data Functions
		internal int Font
		{
			get
			{
				return BitOps.GetWord(Data, 0);
			}
			set
			{
				BitOps.SetWord(Data, 0, value);
			}
		}

		internal int Format
		{
			get
			{
				return BitOps.GetWord(Data, 2);
			}
			set
			{
				BitOps.SetWord(Data, 2, value);
			}
		}

		internal int Options4
		{
			get
			{
				return BitOps.GetWord(Data, 4);
			}
			set
			{
				BitOps.SetWord(Data, 4, value);
			}
		}
		internal int Options6
		{
			get
			{
				return BitOps.GetWord(Data, 6);
			}
			set
			{
				BitOps.SetWord(Data, 6, value);
			}
		}
		internal int Options8
		{
			get
			{
				return BitOps.GetWord(Data, 8);
			}
			set
			{
				BitOps.SetWord(Data, 8, value);
			}
		}

		internal int Options10
		{
			get
			{
				return BitOps.GetWord(Data, 10);
			}
			set
			{
				BitOps.SetWord(Data, 10, value);
			}
		}

		internal int Options12
		{
			get
			{
				return BitOps.GetWord(Data, 12);
			}
			set
			{
				BitOps.SetWord(Data, 12, value);
			}
		}

		internal long Options14
		{
			get
			{
				return BitOps.GetCardinal(Data, 14);
			}
			set
			{
				BitOps.SetCardinal(Data, 14, value);
			}
		}


		internal int Options18
		{
			get
			{
				return BitOps.GetWord(Data, 18);
			}
			set
			{
				BitOps.SetWord(Data, 18, value);
			}
		}


		#endregion

		#region Length
		internal static int Length
		{
			get { return 20; }
		}
		#endregion

		#region Flags
		internal bool IsStyle
		{
			get
			{
				return ((Options4 & 0x4) != 0); //bitt2
			}
			set
			{
				if (value)
					Options4 = Options4 | 0x4;
				else Options4 = Options4 & 0xFFFB;
			}
		}


		#endregion

		#region Parent
		internal int Parent
		{
			get
			{
				return ((Options4 >> 4) & 0xFFF);
			}
			set
			{
				Options4 = (Options4 & 0xF) | ((value << 4) & 0xFFF0);
			}
		}
		#endregion

		#region CellFormat
		internal int CellPattern
		{
			get
			{
				return (int) ((Options14 & 0xFC000000) >> 26); //bits 26-31
			}
		}

		internal int CellFgColorIndex
		{
			get
			{
				return Options18 & 0x7F; //bits 0-6
			}
		}

		internal int CellBgColorIndex
		{
			get
			{
				return (Options18 & 0x3F80) >> 7; //bits 7-13
			}
		}

		internal int CellPattern95
		{
			get
			{
				return Options10 & 0x3F;
			}
		}

		internal int CellFgColorIndex95
		{
			get
			{
				return Options8 & 0x7F;
			}
		}

		internal int CellBgColorIndex95
		{
			get
			{
				return (Options8 & 0x3F80) >> 7;
			}
		}


		#endregion

		internal TFlxBorderStyle GetBorderStyle(int aPos, byte FirstBit)
		{
			return (TFlxBorderStyle)((Data[aPos] & (0xF << FirstBit)) >> FirstBit);
		}

		internal TFlxBorderStyle GetBorderStyle95(int aPos, byte FirstBit)
		{
			return (TFlxBorderStyle)((BitOps.GetWord(Data, aPos) & (0x7 << FirstBit)) >> FirstBit); //3 bits
		}
		
		internal int GetBorderColorIndex(int aPos, byte FirstBit)
		{
			int a = (BitOps.GetWord(Data, aPos) & (0x7F << FirstBit)) >> FirstBit; //7 bits
			return a;
		}

		internal TFlxBorderStyle GetBorderStyleExt(int aPos, byte FirstBit)
		{
			return (TFlxBorderStyle)(unchecked((int)((BitOps.GetCardinal(Data, aPos) >> FirstBit) & 0xF))); //4 bits
		}
		
		internal int GetBorderColorIndexExt(int aPos, byte FirstBit)
		{
			int a = unchecked((int)((BitOps.GetCardinal(Data, aPos) >> FirstBit) & 0x7F)); //7 bits
			return a;
		}

		internal TFlxDiagonalBorder DiagonalStyle
		{
			get
			{
				return (TFlxDiagonalBorder)(unchecked((int)((BitOps.GetCardinal(Data, 10) >> 30) & 0x3))); //2 bits
			}
		}

		internal TVFlxAlignment VAlign
		{
			get
			{
				return (TVFlxAlignment)((Options6 & 0x70) >> 4); //3 bits
			}
		}


		internal THFlxAlignment HAlign
		{
			get
			{
				return (THFlxAlignment)(Options6 & 7);
			}
		}
		
		internal bool WrapText
		{
			get
			{
				return ((Options6 & 0x8) == 0x8); //bit3
			}
		}
		internal int Rotation
		{
			get
			{
				return Data[7];
			}
		}
	}
}
