/*
 * Converts row, column and XF indexes to and from the fields of a BIFF8 record and checks their
 * ranges, throwing through XlsMessages when a value does not fit.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal static class Biff8Utils
	{
		#region Biff8 Expanding and Contracting
		/// <summary>
		/// -1 becomes the maximum row only while KeepMaxRowsAndColumnsWhenUpdating is set.
		/// Otherwise it passes through unchanged.
		/// </summary>
		internal static int ExpandBiff8Row(int r)
		{
			if (r == -1 && FlxConsts.KeepMaxRowsAndColumnsWhenUpdating) return FlxConsts.Max_Rows;
			return r;
		}

		internal static int ExpandBiff8Col(int c)
		{
			if (c == -1 && FlxConsts.KeepMaxRowsAndColumnsWhenUpdating) return FlxConsts.Max_Columns;
			return c;
		}


		/// <summary>
		/// A negative coordinate is moved to 0 with offset 0. One above 16384 is moved to 0x4000
		/// with offset 0xfff.
		/// </summary>
		internal static void CheckChart(ref int Coord, ref int Dx)
		{
			if (Coord < 0)
			{
				Coord = 0;
				Dx = 0;
			}
			if (Coord > 16384)
			{
				Coord = 0x4000;
				Dx = 0xfff;
			}
		}

		internal static void CheckRow(int Row)
		{
			// The row is reported one-based in the message.
			if (Row < 0 || Row > FlxConsts.Max_Rows)
				XlsMessages.ThrowException(XlsErr.ErrInvalidRowNumber, Row + 1, 1);
		}

		internal static void CheckCol(int Col)
		{
			if (Col < 0 || Col > FlxConsts.Max_Columns)
				XlsMessages.ThrowException(XlsErr.ErrInvalidColumnNumber, Col + 1, 1);
		}

		internal static void CheckXF(int xf)
		{
			if (xf < 0 || xf > 0xFFFF)
				XlsMessages.ThrowException(XlsErr.ErrInvalidXfIndex);
		}

		internal static int CheckAndContractBiff8Row(int r)
		{
			// With the switch set, -1 is stored as 65535 without going through CheckRow.
			if (r == -1 && FlxConsts.KeepMaxRowsAndColumnsWhenUpdating) return ushort.MaxValue;
			CheckRow(r);
			return r;
		}

		internal static int CheckAndContractBiff8Col(int c)
		{
			if (c == -1 && FlxConsts.KeepMaxRowsAndColumnsWhenUpdating) return ushort.MaxValue;
			CheckCol(c);
			return c;
		}

		internal static int CheckAndContractRelativeBiff8Row(int r)
		{
			// The offset must fit in a signed 16-bit value. The ushort cast keeps its
			// two's-complement bits, so -1 becomes 65535.
			if (r >= 32768 || r < -32768) XlsMessages.ThrowException(XlsErr.ErrInvalidRowNumber, r, 4);

			unchecked
			{
				r = (ushort)r;
			}
			return r;
		}

		internal static int CheckAndContractRelativeBiff8Col(int c)
		{
			// Offsets from -255 to 254 pass the check, and the byte cast maps -1 to 255.
			if (c >= 0xFF || c < -0xFF) XlsMessages.ThrowException(XlsErr.ErrInvalidColumnNumber, c, 2);

			unchecked
			{
				c = (byte)c;
			}
			return c;
		}
		#endregion
	}
}
