using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using FlexCel.Core;
using System.Drawing.Imaging;
#if (WINFORMS)
using FlexCel.Render;
#endif
#if (COMPACTFRAMEWORK)
using FlexCel.Compact;
#endif

namespace FlexCel.XlsAdapter
{
    internal struct TBackupImage
    {
        internal byte[] Data;
        internal TXlsImgType ImgType;
        public TBackupImage Clone()
        {
            TBackupImage Result = new TBackupImage();
            Result.ImgType = ImgType;
            if (Data != null)
            {
                Result.Data = new byte[Data.Length];
                Data.CopyTo(Result.Data, 0);
            }
            return Result;
        }
    }


    /// <summary> 
    /// This class stores an image in the blip store.
    /// </summary>
    /// <include file='../../Doc/XlsDocumentation.xml' path='Extra_Internal_Info/class[@name="TEscherBSERecord"]/desc/*'/>
    /// <include file='../../Doc/XlsDocumentation.xml' path='Extra_Internal_Info/class[@name="TEscherBSERecord"]/include/*'/>
    internal class TEscherBSERecord: TEscherDataRecord
    {
        internal int BStorePos = 0;
        internal TCellAddressRange TmpImageLink; //when importing a file we don't know base rows and cols, so we'll keep this as a temp var.

        private TBackupImage BackupImage;

        internal TEscherBSERecord(TEscherRecordHeader aEscherHeader, TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent)
            : base(aEscherHeader, aDwgGroupCache, aDwgCache, aParent)
        {

        }

        private void EnsureBackupImage()
        {
            if (BackupImage.Data == null)
            {
                if (ImageType() == TXlsImgType.Tiff)
                {
                    using (MemoryStream p = new MemoryStream())
                    {
                        TXlsImgType ImgType;
                        SaveGraphicToStream(Data, p, out ImgType);
                        BackupImage.Data = PlatformSpecific.ImgConvert(p.ToArray(), out BackupImage.ImgType);
                    }
                }

            }
        }

        internal void AddRef()
        {
            BitOps.IncCardinal(Data, 24, 1);
        }

        internal void Release()
        {
            BitOps.IncCardinal(Data, 24, -1);
            if (References == 0 && DwgGroupCache.BStore != null) DwgGroupCache.BStore.ContainedRecords.Remove(this);
        }

        internal override void SaveToStream(IDataStream DataStream, TSaveData SaveData, TBreakList BreakList)
        {
            EnsureBackupImage();
            if (BackupImage.Data != null)
            {
                TEscherBSERecord bse = EscherGraphToBSE.Convert(BackupImage.Data, BackupImage.ImgType, DwgGroupCache, DwgCache);
                if (bse.BackupImage.Data != null) FlxMessages.ThrowException(FlxErr.ErrBadxls);
                BitOps.SetCardinal(bse.Data, 24, References);
                bse.SaveToStream(DataStream, SaveData, BreakList);
            }
            else
                base.SaveToStream(DataStream, SaveData, BreakList);
        }

        internal override long TotalSizeNoSplit()
        {
            EnsureBackupImage();
            if (BackupImage.Data != null)
            {
                TEscherBSERecord bse = EscherGraphToBSE.Convert(BackupImage.Data, BackupImage.ImgType, DwgGroupCache, DwgCache);
                if (bse.BackupImage.Data != null) FlxMessages.ThrowException(FlxErr.ErrBadxls);
                return bse.TotalSizeNoSplit();
            }
            return base.TotalSizeNoSplit();
        }

        protected override TEscherRecord DoCopyTo(int RowOfs, int ColOfs, TEscherDwgCache NewDwgCache, TEscherDwgGroupCache NewDwgGroupCache, TSheetInfo SheetInfo)
        {
            TEscherBSERecord Result = (TEscherBSERecord)base.DoCopyTo(RowOfs, ColOfs, NewDwgCache, NewDwgGroupCache, SheetInfo);
            BitOps.SetCardinal(Result.Data, 24, 0);
            Result.BackupImage = BackupImage.Clone();
            return Result;
        }

        internal long References
        {
            get
            {
                return BitOps.GetCardinal(Data, 24);
            }
        }

        /// <summary>
        /// -1 if this is < aRecord.
        /// 0 if this = aRecord.
        /// 1 if this > aRecord.
        /// </summary>
        internal override int CompareRec(TEscherRecord aRecord)
        {
            if (aRecord == null) return 1;
            if (TotalDataSize < aRecord.TotalDataSize) return -1;
            if (TotalDataSize > aRecord.TotalDataSize) return 1;
            TEscherBSERecord aBse = (TEscherBSERecord)aRecord;

            for (int i = 8; i < 20; i += 4)
            {
                if (Data[i] < aBse.Data[i]) return -1;
                if (Data[i] > aBse.Data[i]) return 1;
            }

            return CompareFullData(Data, aBse.Data);
        }

        private static int CompareFullData(byte[] Data, byte[] aData)
        {
            for (int i = 36 + NameSize(Data); i < Data.Length; i ++)
            {
                if (Data[i] < aData[i]) return -1;
                if (Data[i] > aData[i]) return 1;
            }

            return 0;
        }

        internal void CopyFromData(byte[] BSEHeader, TEscherRecordHeader BlipHeader, Stream BlipData)
        {
            if (36 + NameSize(Data) + BlipData.Length + BlipHeader.Len != TotalDataSize)
                XlsMessages.ThrowException(XlsErr.ErrBadBlip);

            BSEHeader.CopyTo(Data, 0);
            BlipHeader.Data.CopyTo(Data, 36 + NameSize(Data));
            Sh.Read(BlipData, Data, 36 + NameSize(Data) + BlipHeader.Len, (int)BlipData.Length);
            LoadedDataSize = TotalDataSize;
        }

        internal void SaveGraphicToStream(Stream aData, out TXlsImgType aDataType)
        {
            SaveGraphicToStream(Data, aData, out aDataType);
        }

        internal TXlsImgType ImageType()
        {
            return GetImageType(Data); 
        }

        /// <summary>
        /// Puts the image on the stream.
        /// </summary>
        /// <param name="Data">Full blipstore data. It contains image type and the actual image prefixed by a header.</param>
        /// <param name="DestData">Data stream</param>
        /// <param name="aDataType">Type of the image (png, bmp, tiff, etc)</param>
        public static void SaveGraphicToStream(byte[] Data, Stream DestData, out TXlsImgType aDataType)
        {
            aDataType = GetImageType(Data);

            SaveGraphicToStream(Data, 36 + NameSize(Data), DestData, aDataType);
        }

        private static byte NameSize(byte[] Data)
        {
            return Data[3];
        }

        private static TXlsImgType GetImageType(byte[] Data)
        {
            switch ((Msoblip)Data[0])
            {
                case Msoblip.msoblipEMF: return TXlsImgType.Emf;
                case Msoblip.msoblipWMF: return TXlsImgType.Wmf;
                case Msoblip.msoblipJPEG:
                case Msoblip.msoblipCMYKJPEG: return TXlsImgType.Jpeg;
                case Msoblip.msoblipPNG: return TXlsImgType.Png;
                case Msoblip.msoblipDIB: return TXlsImgType.Bmp;
                case Msoblip.msoblipTIFF: return TXlsImgType.Tiff;
            }
            return TXlsImgType.Unknown;
        }

        /// <summary>
        /// Puts the image on the stream.
        /// </summary>
        /// <param name="Data">Full blipstore data. It contains image type and the actual image prefixed by a header.</param>
        /// <param name="DestData">Data stream</param>
        /// <param name="aDataType">Type of the image (png, bmp, tiff, etc)</param>
        /// <param name="DataStartPos">Position where the actual image begins</param>
        public static void SaveGraphicToStream(byte[] Data, Int32 DataStartPos, Stream DestData, TXlsImgType aDataType)
        {
            if (DestData == null) return;
            int NameSize = 0;
            if (aDataType == TXlsImgType.Emf || aDataType == TXlsImgType.Wmf) NameSize = 24;
            int BlipBegin = DataStartPos + 17 + NameSize;

            int ContentType = BitOps.GetWord(Data, DataStartPos) & 0xfffe;
            switch (aDataType)
            {
                case TXlsImgType.Emf:
                    if (ContentType == 0x3d40) BlipBegin += 16;
                    break;
                case TXlsImgType.Wmf:
                    if (ContentType == 0x2160) BlipBegin += 2;
                    break;
                case TXlsImgType.Jpeg:
                    if (ContentType == 0x46a0 || ContentType == 0x6E00) BlipBegin += 17;
                    break;
                case TXlsImgType.Png:
                    if (ContentType == 0x6e00) BlipBegin += 16;
                    break;
                case TXlsImgType.Bmp:
                    if (ContentType == 0x7a80) BlipBegin += 16;
                    break;
                case TXlsImgType.Pict:
                    if (ContentType == 0xd4e0) BlipBegin += 16;
                    break;
                case TXlsImgType.Tiff:
                    if (ContentType == 0x6e00) BlipBegin += 16;
                    break;
            }

            if (aDataType == TXlsImgType.Wmf)
            {
                byte[] NewHeader = new byte[22];
                BitOps.SetWord(NewHeader, 0, 0xcdd7);
                BitOps.SetCardinal(NewHeader, 6, (uint)(40 + Data.Length - BlipBegin));
                int W = BitOps.GetWord(Data, BlipBegin);
                int u, u2;
                int x = 0;
                int unitsperinch = 96;
                if (W <= 0x9ac6)
                {
                    u = BitOps.GetWord(Data, BlipBegin + 6);
                    u2 = u;
                    unitsperinch = 1;
                }
                else
                {
                    u = BitOps.GetWord(Data, BlipBegin + 14);
                    x = BitOps.GetWord(Data, BlipBegin + 18);
                    u2 = BitOps.GetWord(Data, BlipBegin + 22);

                    if (u2 == 0 && u < 96) u2 = u;
                }

                if (u < 0x10000)
                {
                    W = W + unitsperinch * (1 << ((u2 & 7)));
                }
                else
                {
                    if (x != 0 && u2 > 8)
                    {
                        W = W + unitsperinch * (1 << ((u2 & 7)));
                    }
                }

                BitOps.SetWord(NewHeader, 10, (ushort)(40 + W));

                DestData.Write(NewHeader, 0, NewHeader.Length);
            }

            if (aDataType == TXlsImgType.Emf)
            {
                XlsMetafiles.ToWMF(Data, BlipBegin, DestData, false);
            }
            else if (aDataType == TXlsImgType.Wmf)
            {
                XlsMetafiles.ToWMF(Data, BlipBegin, DestData, true);
            }
            else
                DestData.Write(Data, BlipBegin, Data.Length - BlipBegin);
        }
    }
}
