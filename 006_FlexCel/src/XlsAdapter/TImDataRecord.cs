/*
 * Extracts picture data from an ImData record and its chain of continue records, pairing it with
 * the MsObj95 record read before it for anchor and shape name. ImgType picks the format from
 * header words, and ImgData builds the bytes through GetDataStream. Bitmaps are re-encoded to PNG,
 * while enhanced data is returned as stored.
 */
using FlexCel.Core;
using System.IO;
using System.Text;

namespace FlexCel.XlsAdapter
{
	#region TImDataRecord
	/// <summary>
	/// ImData
	/// </summary>
	internal class TImDataRecord: TxBaseRecord
	{
		internal TMsObj95 LastObj;
		
		internal TImDataRecord(byte[] aData, TMsObj95 aLastObj, TContinueRecord aContinueRec):base(BiffRecordId.ImData, aData, aContinueRec)
		{
			LastObj = aLastObj;
		}

		internal TBaseImageProperties GetImgProps(Encoding CodePage, bool HasObjectFormula, int BiffVersion)
		{
			// LastObj must be set, since both the anchor and the shape name come from it.
			var ImgProps = new TImageProperties(LastObj.Anchor(), null, LastObj.ShapeName(CodePage, BiffVersion));	
			ImgProps.IsCameraObject = HasObjectFormula;
			return ImgProps;
		}

		internal TXlsImgType ImgType()
		{
		    // Word 4 selects the format; 0xe counts as Enhanced only when word 10 is 1, and every
		    // other case is Unknown.
		    switch(GetWord(4))
			{
				case 9:
					return TXlsImgType.Bitmap;
				case 0xe:
					if (GetWord(10) == 1) return TXlsImgType.Enhanced;
					break;
			}
			return TXlsImgType.Unknown;
		}

		internal byte[] ImgData()
		{
			if (ImgType() == TXlsImgType.Bitmap)
			{
				using (MemoryStream DataStream = GetDataStream(true)) 
				{
 					// Writing left the position at the end, so it is reset before the loader
 					// reads; a stream the loader rejects yields null.
 					DataStream.Position = 0;
					using (TUIImage img = TUIImage.FromStream(DataStream))
					{
						if (img == null) return null;
						using (MemoryStream Ret = new MemoryStream())
						{
							TXlsImgType ActualFormat = img.Save(Ret, TXlsImgType.Png);
							return Ret.ToArray();
						}
					}
				}
			}

			if (ImgType() == TXlsImgType.Enhanced)
			{
				using (MemoryStream DataStream = GetDataStream(false)) 
				{
					return DataStream.ToArray();
				}
			}
			return null;
		}

		private MemoryStream GetDataStream(bool IsBmp)
		{
			long ImgLength = GetWord(6);
			MemoryStream DataStream = new MemoryStream();

			if (IsBmp)
			{
				// Bitmaps get a 16-byte prefix holding word 0xc1c6 and, at offset 8, the image
				// length plus the prefix size, followed by the record bytes from offset 12.
				byte[] MetaFileHeader = new byte[0x10];
				BitOps.SetWord(MetaFileHeader, 0, 0xc1c6);
				BitOps.SetCardinal(MetaFileHeader, 8, (uint)(0x10 + ImgLength));
				DataStream.Write(MetaFileHeader, 0, MetaFileHeader.Length);
			}

			int FirstByte = IsBmp? 12: 8;

			DataStream.Write(Data, FirstByte, Data.Length - FirstByte);

			TContinueRecord CurContinue = this.ContinueRec;

			// Continue records are appended in chain order so data split across records becomes
			// contiguous; the caller disposes the returned stream.
			while (CurContinue != null)
			{
				DataStream.Write(CurContinue.Data, 0, CurContinue.Data.Length);
				CurContinue = CurContinue.ContinueRec;
			}

			return DataStream;
		}
	}
	#endregion
}
