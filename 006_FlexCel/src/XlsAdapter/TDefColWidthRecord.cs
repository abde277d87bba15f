/*
 * Writes the default column width as a record with a two-byte payload, to a BIFF data stream or to
 * a Pxl stream, clamping the width to 0..255 on both paths.
 */
namespace FlexCel.XlsAdapter
{
	internal class TDefColWidthRecord: TWordRecord
	{
		public TDefColWidthRecord()
		{
		}

		internal static void SaveRecord(IDataStream DataStream, int DefColWidth)
		{
			if (DefColWidth > 255) DefColWidth = 255;
			if (DefColWidth < 0) DefColWidth = 0;
			
			DataStream.WriteHeader((ushort)IDs.DefColWidth, 2);
			DataStream.Write16((ushort)DefColWidth);
		}

		internal static void SaveToPxl(TPxlStream PxlStream, int DefColWidth)
		{
			PxlStream.WriteByte((byte)IDs.DefColWidth);
			PxlStream.Write16(2);
			if (DefColWidth > 255) DefColWidth = 255;
			if (DefColWidth < 0) DefColWidth = 0;
			// Pxl keeps the width in the high byte of the word, so a width of 8 is written as
			// 0x0800.
			PxlStream.Write16((ushort)(DefColWidth << 8));
			PxlStream.Write16(0);
		}
	}
}
