/*
 * Decodes a read-only error-bar record. Data[0] drives both Direction and BarType, and Data[1] is
 * cast straight to the error-type enum. Any nonzero Data[2] marks a T shape, and an 8-byte double
 * is read from offset 4.
 */
using System;

using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal class TChartSerAuxErrBarRecord: TxChartBaseRecord
	{
		internal TChartSerAuxErrBarRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}

		public TChartErrorBarDirection Direction
		{
			get
			{
				// Only values 1 and 2 give X; every other value, including 3 and 4, falls to Y.
				switch (Data[0])
				{
					case 1:
					case 2:
						return TChartErrorBarDirection.X;
					default:
						return TChartErrorBarDirection.Y;
				}
			}
		}

		public TChartErrorBarErrorType ErrorType 
		{
			get
			{
				return (TChartErrorBarErrorType)Data[1];
			}
		}

		public bool IsTShaped
		{
			get
			{
				return Data[2] > 0;
			}
		}

		public double NumValue 
		{
			get
			{
				// BitConverter reads the eight bytes in the running machine's byte order.
				return BitConverter.ToDouble(Data, 4);
			}
		}


		/// <summary>
		/// Data[0] values 1 and 3 give Plus, 2 and 4 give Minus, and anything else gives Both.
		/// </summary>
		public TChartErrorBarBarType BarType 
		{
			get
			{
				switch (Data[0])
				{
					case 1:
					case 3:
						return TChartErrorBarBarType.Plus;
					case 2:
					case 4:
						return TChartErrorBarBarType.Minus;
					default:
						return TChartErrorBarBarType.Both;
				}
			}
		}

	}
}
