using System;
using System.IO;

namespace FlexCel.Core
{
    /// <summary>
    /// Creates a compressed zip file.
    /// </summary>
    public class TZippyWriter: IDisposable
    {
        /// <summary>
        /// Entries added so far, in the order they were written. Add appends one per entry,
        /// FinalizeZipFile walks the list to write the central directory, and Close clears it, so
        /// list order is directory order.
        /// </summary>
        readonly
            TZipFileList FFileList;

        /// <summary>
        /// Target stream for the whole archive. It is null until CreateZip and null again after
        /// Close, which is what turns a second Close into a no-op.
        /// </summary>
        Stream FZipStream;
        bool FOwnsStream;
        /// <summary>
        /// Entry stream handed out by the latest Add; FinalizeLocalFile closes it and patches its
        /// header. It is not reset afterwards, and the empty list check in FinalizeLocalFile is
        /// what ignores a stale value.
        /// </summary>
        Stream FCurrentStream;

        /// <summary>
        /// Creates a new instance of TZippyWriter.
        /// </summary>
        public TZippyWriter()
        {
            FFileList = new TZipFileList(true);
        }

        #region Public Methods

        /// <summary>
        /// Closes the inner stream and finishes the compressed file.
        /// </summary>
        public void Close()
        {
            // Runs before anything is cleared, because writing the pending entry and the central
            // directory needs both FFileList and FZipStream.
            FinalizeZipFile();
            if (FFileList != null) FFileList.Clear();
            if (FOwnsStream && FZipStream != null)
            {
                FZipStream.Close();
            }
            // Nulling the stream makes later Close or Dispose calls skip FinalizeZipFile, so the
            // directory is written only once.
            FZipStream = null;
        }

        /// <summary>
        /// Creates a new zip file from a file name on the fly (This will not store the complete compressed file in memory)
        /// </summary>
        /// <param name="aZipFileName">Name of the file to save</param>
        public void CreateZip(string aZipFileName)
        {
            FileStream x = new FileStream(aZipFileName, FileMode.Create);
            // On failure the file stream is closed here because the writer never took it. On
            // success the writer owns it, and Close closes it.
            try
            {
                CreateZip(x, true);
            }
            catch(Exception)
            {
                x.Close();
                throw;
            }
        }

        /// <summary>
        /// Creates a new zip file from a stream on the fly (This will not store the complete compressed file in memory)
        /// </summary>
        /// <param name="aStream">Stream that receives the compressed file.</param>
        /// <param name="aOwnsStream">If true, the created zip will own this stream.</param>
        public void CreateZip(Stream aStream, bool aOwnsStream)
        {
            // Finishes and releases any archive already in progress on the previous stream before
            // switching, so reusing one writer never mixes two archives.
            Close();
            FZipStream = aStream;
            FOwnsStream = aOwnsStream;
        }

        /// <summary>
        /// Adds a file or folder to the current zip file.
        /// </summary>
        /// <param name="aFileName">Name of the file in the compressed file.</param>
        /// <param name="aFileDateTime">A DateTime with the modified date of the file.</param>
        /// <param name="CompressionMode">Tells if the file will be compressed, stored, or defined based on the file extenssion.</param>
        /// <returns>A stream that holds the file data in the compressed file.</returns>
        public Stream Add(string aFileName, DateTime aFileDateTime, TCompressionMode CompressionMode)
        {
            // Closing the previous entry first means only one entry stream is open at a time; the
            // stream returned by an earlier Add must not be written after this call.
            FinalizeLocalFile();

            // Auto resolves from the name, e.g. "photo.JPG" gives Stored and "sheet.xml" gives
            // Deflated.
            if (CompressionMode == TCompressionMode.Auto)
                CompressionMode = GetCompressionMode(aFileName);

            // The entry records where its local header starts, with CRC and sizes at zero until
            // FixLocalHeader fills them in. FZipStream must already be set by CreateZip.
            FFileList.Add(new TZipFileInfo(aFileName, FZipStream.Position, CompressionMode, aFileDateTime, 0, 0, 0));
            // The local header goes out before any data, so the entry stream created below starts
            // writing right after it.
            WriteHeader(FFileList.Last(), true);

            switch (CompressionMode)
            {
                case TCompressionMode.Stored:
                    FCurrentStream = new TStoredStream(FZipStream, FFileList.Last(), true);
                    break;

                case TCompressionMode.Deflated:
                    FCurrentStream = new TXCompressStream(FZipStream, FFileList.Last());
                    break;

                default:
                    // Any mode other than Stored or Deflated is refused through FlxMessages.
                    FlxMessages.ThrowException(FlxErr.ErrCompressionMethodNotSupported);
                    break;
            }
            return FCurrentStream;
        }

        /// <summary>
        /// Adds a file or folder to the current zip file.
        /// </summary>
        /// <param name="aFileName">Name of the file in the compressed file.</param>
        /// <param name="CompressionMode">Tells if the file will be compressed, stored, or defined based on the file extenssion.</param>
        /// <returns>A stream that holds the file data in the compressed file.</returns>
        public Stream Add(string aFileName, TCompressionMode CompressionMode)
        {
            // Uses the timestamp that TZippyReader.GetDateTime returns for two zero arguments.
            return Add(aFileName, TZippyReader.GetDateTime(0, 0), CompressionMode);
        }

        /// <summary>
        /// Adds a file or folder to the current zip file.
        /// </summary>
        /// <param name="aFileName">Name of the file in the compressed file.</param>
        /// <returns>A stream that holds the file data in the compressed file.</returns>
        public Stream Add(string aFileName)
        {
            return Add(aFileName, TZippyReader.GetDateTime(0, 0), TCompressionMode.Auto);
        }

        /// <summary>
        /// Adds a file to the compressed file.
        /// </summary>
        /// <param name="aNameOnDisk">Name of the import file in the disk</param>
        /// <param name="aNameOnZip">Name of the file in the compressed file.</param>
        /// <param name="aFileDateTime">A DateTime with the modified date of the file.</param>
        /// <param name="CompressionMode">Tells if the file will be compressed, stored, or defined based on the file extenssion.</param>
        public void AddFile(string aNameOnDisk, string aNameOnZip, DateTime aFileDateTime, TCompressionMode CompressionMode)
        {
            // The disk file is opened read-only and shared for reading, and the using block closes
            // it after copying. The zip entry itself stays open until the next Add or Close.
            using (FileStream aDataStream = new FileStream(aNameOnDisk, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                AddStream(aDataStream, aNameOnZip, aFileDateTime, CompressionMode);
            }
        }

        /// <summary>
        /// Adds a stream to the compressed file.
        /// </summary>
        /// <param name="aDataStream">Stream to add. Must be readable.</param>
        /// <param name="aNameOnZip">Name of the file in the compressed file.</param>
        /// <param name="aFileDateTime">A DateTime with the modified date of the file.</param>
        /// <param name="CompressionMode">Tells if the file will be compressed, stored, or defined based on the file extenssion.</param>
        public void AddStream(Stream aDataStream, string aNameOnZip, DateTime aFileDateTime, TCompressionMode CompressionMode)
        {
            // Copies aDataStream into the entry stream returned by Add; that entry is finalized
            // only by the next Add or by Close.
            Stream aTargetStream = Add(aNameOnZip, aFileDateTime, CompressionMode);
            TZippyReader.CopyStream(aDataStream, aTargetStream);
        }

        /// <summary>
        /// Gets the compression mode to use depending on the file extension.
        /// </summary>
        /// <param name="aFileName">File name to check.</param>
        /// <returns></returns>
        public static TCompressionMode GetCompressionMode(string aFileName)
        {
            // An empty name, or one ending in '/', is a folder entry with no data and is stored.
            if (aFileName.Length == 0 || aFileName[aFileName.Length - 1] == '/')
                return TCompressionMode.Stored; //Folder.
            
            // Path.GetExtension includes the dot, and the comparisons below ignore case, so
            // "A.XLSX" matches ".xlsx".
            string ext = Path.GetExtension(aFileName);
            if (string.Equals(ext, ".zip", StringComparison.OrdinalIgnoreCase))
                return TCompressionMode.Stored; //Already compressed;
            if (string.Equals(ext, ".docx", StringComparison.OrdinalIgnoreCase))
                return TCompressionMode.Stored; //Already compressed;
            if (string.Equals(ext, ".xlsx", StringComparison.OrdinalIgnoreCase))
                return TCompressionMode.Stored; //Already compressed;

            // Image and metafile extensions listed here are stored rather than deflated.
            if (string.Equals(ext, ".jpeg", StringComparison.OrdinalIgnoreCase))
                return TCompressionMode.Stored;
            if (string.Equals(ext, ".jpg", StringComparison.OrdinalIgnoreCase))
                return TCompressionMode.Stored;
            if (string.Equals(ext, ".gif", StringComparison.OrdinalIgnoreCase))
                return TCompressionMode.Stored;
            if (string.Equals(ext, ".wmf", StringComparison.OrdinalIgnoreCase))
                return TCompressionMode.Stored;
            if (string.Equals(ext, ".emf", StringComparison.OrdinalIgnoreCase))
                return TCompressionMode.Stored;

            // Every other name, including one with no extension, is deflated.
            return TCompressionMode.Deflated;
        }

        #endregion

        /// <summary>
        /// Writes a zip64 extended information extra field: tag 0x0001, then a data size equal to
        /// the buffer length minus the 4 bytes of tag and size, then the uncompressed and
        /// compressed sizes as 64-bit values. Only a buffer longer than 20 bytes also gets the
        /// header offset, e.g. 28 bytes holds both sizes and the offset, while 20 bytes holds only
        /// the sizes.
        /// </summary>
        private void WriteZip64Entries(int sizeOfOneZip64FileEntry, TZipFileInfo zipFileInfo)
        {
            byte[] Zip64Entry = new byte[sizeOfOneZip64FileEntry];
            BitOps.SetWord(Zip64Entry, 0, 0x0001);
            BitOps.SetWord(Zip64Entry, 2, sizeOfOneZip64FileEntry - 4);
            BitOps.SetInt64(Zip64Entry, 4, zipFileInfo.UncompressedSize);
            BitOps.SetInt64(Zip64Entry, 12, zipFileInfo.CompressedSize);
            if (sizeOfOneZip64FileEntry > 20)
            {
                BitOps.SetInt64(Zip64Entry, 20, zipFileInfo.StreamStart);
            }
            FZipStream.Write(Zip64Entry, 0, Zip64Entry.Length);
        }

        /// <summary>
        /// True when any value would not fit a 32-bit zip field. uint.MaxValue itself counts as too
        /// big because 0xFFFFFFFF is the marker telling readers to look in the zip64 field.
        /// </summary>
        private bool NeedsZip64(long compressedSize, long uncompressedSize, long streamStart)
        {
            return compressedSize >= uint.MaxValue || uncompressedSize >= uint.MaxValue || streamStart >= uint.MaxValue;
        }

        /// <summary>
        /// Same rule for the end of central directory record, whose entry counts are 16-bit; e.g.
        /// 65535 entries already need zip64 because 0xFFFF is the marker value.
        /// </summary>
        private bool CDNeedsZip64(long StartCD, long SizeOfCD, int FilesCount)
        {
            return StartCD >= uint.MaxValue || SizeOfCD >= uint.MaxValue || FilesCount >= 0xffff;
        }

        /// <summary>
        /// Values from 0 to 65534 pass through and anything else becomes 0xFFFF. This matches the
        /// CDNeedsZip64 threshold, so a clamped count always comes with zip64 records.
        /// </summary>
        private static ushort Trunc16(long size)
        {
            if (size < ushort.MaxValue && size >= ushort.MinValue)
                return (ushort)size;
            return ushort.MaxValue;
        }

        /// <summary>
        /// With AllToNeg true the field is forced to 0xFFFFFFFF even for small values. When either
        /// local size needs zip64, both 32-bit size fields therefore carry the marker.
        /// </summary>
        private static uint Trunc32(bool AllToNeg, long size)
        {
            if (AllToNeg)
                return unchecked((uint)-1);
            if (size < uint.MaxValue && size >= uint.MinValue)
                return (uint)size;
            return unchecked((uint)-1);
        }

        /// <summary>
        /// Values from 0 to 4294967294 pass through, and anything else becomes the 0xFFFFFFFF
        /// marker.
        /// </summary>
        private static uint Trunc32(long size)
        {
            if (size < uint.MaxValue && size >= uint.MinValue)
                return (uint)size;
            return unchecked((uint)-1);
        }

        /// <summary>
        /// Rewrites an entry's local header once its data is written and the CRC and sizes are
        /// known. It seeks back into FZipStream, so that stream must be seekable. The old position
        /// is restored in finally, so the next entry or the central directory continues at the end
        /// of the data.
        /// </summary>
        private void FixLocalHeader(TZipFileInfo aFileInfo, uint CRC32, long CompressedSize, long UnCompressedSize)
        {
            long oldPos = FZipStream.Position;

            try
            {
                // The header offset is passed as zero, so only the two sizes decide whether the
                // local header needs zip64.
                bool Need64 = NeedsZip64(CompressedSize, UnCompressedSize, 0);

                //Add empty zip64 file info
                FZipStream.Position = aFileInfo.StreamStart + 30;
                byte[] BuffWord = new byte[2];
                if (Need64)
                {
                    BitOps.SetWord(BuffWord, 0, 0x0001);
                    FZipStream.Write(BuffWord, 0, BuffWord.Length);
                }

                // In a local header, offset 14 holds the CRC-32, followed by the 32-bit compressed
                // and uncompressed sizes.
                FZipStream.Position = aFileInfo.StreamStart + 14;
                //Fix header
                aFileInfo.CRC = CRC32;
                aFileInfo.CompressedSize = CompressedSize;
                aFileInfo.UncompressedSize = UnCompressedSize;


                byte[] Buff = new byte[4];
                BitOps.SetCardinal(Buff, 0, CRC32);
                FZipStream.Write(Buff, 0, Buff.Length);

                // When Need64 is true, both sizes become 0xFFFFFFFF and the real 64-bit sizes are
                // written further down.
                BitOps.SetCardinal(Buff, 0, Trunc32(Need64, CompressedSize));
                FZipStream.Write(Buff, 0, Buff.Length);

                BitOps.SetCardinal(Buff, 0, Trunc32(Need64, UnCompressedSize));
                FZipStream.Write(Buff, 0, Buff.Length);

                if (Need64)
                {
                    //Store real sizes on zip64 field.
                    FZipStream.Seek(aFileInfo.StreamStart + 28 + System.Text.Encoding.UTF8.GetBytes(aFileInfo.FileName).Length + 4, SeekOrigin.Begin);

                    byte[] Buff64 = new byte[8];
                    BitOps.SetInt64(Buff64, 0, UnCompressedSize);
                    FZipStream.Write(Buff64, 0, Buff64.Length);
                    BitOps.SetInt64(Buff64, 0, CompressedSize);
                    FZipStream.Write(Buff64, 0, Buff64.Length);
                }
                else
                {
                    //Remove zip64 field
                    FZipStream.Seek(aFileInfo.StreamStart + 26 + System.Text.Encoding.UTF8.GetBytes(aFileInfo.FileName).Length, SeekOrigin.Begin);

                    byte[] FixedBuf = new byte[6];
                    BitOps.SetWord(FixedBuf, 0, 0);
                    BitOps.SetWord(FixedBuf, 2, (ushort)4);
                    BitOps.SetWord(FixedBuf, 4, (ushort)0xffff);

                    FZipStream.Write(FixedBuf, 0, FixedBuf.Length);
                }
            }
            finally 
            {
                FZipStream.Position = oldPos;
            }
        }

        /// <summary>
        /// Packs dt into MS-DOS date and time words. The date holds the day in bits 0-4, the month
        /// in bits 5-8 and the years since 1980 in bits 9-15. The time holds halved seconds in bits
        /// 0-4, the minute in bits 5-10 and the hour in bits 11-15. Years outside 1980 to 2107
        /// leave both words zero. Within that range the checked casts cannot overflow: the largest
        /// date is 31 | 12&lt;&lt;5 | 127&lt;&lt;9 = 65439.
        /// </summary>
        private void SetFileDateTime(DateTime dt, out ushort Date, out ushort Time)
        {
            Date = 0;
            Time = 0;

            if (dt.Year >= 1980 && dt.Year <= 2107)
            {
                Date = checked((ushort)(dt.Day | (dt.Month << 5) | ((dt.Year - 1980) << 9)));
                // Seconds are halved because the format has two-second resolution, so 59 seconds
                // is stored as 29.
                Time = checked((ushort)((dt.Second >> 1) | (dt.Minute << 5) | (dt.Hour << 11)));
            }
        }

        /// <summary>
        /// Completes the entry from the last Add: it takes the CRC and sizes from the entry stream,
        /// closes that stream and patches the local header.
        /// </summary>
        private void FinalizeLocalFile()
        {
            // No entry stream yet, as on the first Add of a new writer.
            if (FCurrentStream == null)
                return;
            
            // After Close has cleared the list, FCurrentStream still points at the last entry of
            // the previous archive. The empty list stops that stream from being closed and patched
            // again on the next archive's first Add.
            if (FFileList.Count < 1) return;

            uint CRC32 = 0;
            long StreamStart = 0;
            long UnCompressedSize = 0;
            TStoredStream s = FCurrentStream as TStoredStream;
            if (s != null)
            {
                CRC32 = s.CRC32;
                // A writing TStoredStream rejects any move of its position, so FZipStream sits at
                // the end of the data and subtracting the length gives the data start. E.g.
                // position 1130 with 1000 bytes written gives start 130.
                StreamStart = FZipStream.Position - FCurrentStream.Length;
                UnCompressedSize = FCurrentStream.Length; 
            }
            else
            {
                TXCompressStream xs = FCurrentStream as TXCompressStream;
                if (xs != null)
                {
                    CRC32 = xs.CRC32;
                    // For deflated data the start is the zip position captured when the stream was
                    // created, right after the header.
                    StreamStart = xs.StartPos;
                    UnCompressedSize = xs.UnCompressedLength; 

                }
                else
                    FlxMessages.ThrowException(FlxErr.ErrInternal);
            }
            
            // Close must come before measuring: closing the DeflateStream writes its remaining
            // compressed bytes, and its leaveOpen flag keeps FZipStream open.
            FCurrentStream.Close();
            // The compressed size is the count of bytes between the data start and the current zip
            // position, e.g. start 130 and position 530 give 400. For stored entries this equals
            // the uncompressed length.
            FixLocalHeader(FFileList.Last(), CRC32, FZipStream.Position - StreamStart, UnCompressedSize);
        }

        /// <summary>
        /// Appends the central directory after the last entry. It writes one header per entry in
        /// list order, then the zip64 end records if needed, then the classic end record. It
        /// returns at once when no zip is open.
        /// </summary>
        private void FinalizeZipFile()
        {
            if (FZipStream == null) return;
            FinalizeLocalFile();

            // The directory offset is captured before writing, because both end records must point
            // to it.
            long StartCD = FZipStream.Position;
            for (int i = 0; i < FFileList.Count; i++)
            {
                WriteHeader(FFileList.ItemsByIndex(i), false);
            }

            long SizeCD = FZipStream.Position - StartCD;

            if (CDNeedsZip64(StartCD, SizeCD, FFileList.Count))
            {
                // The locator points at the zip64 end record, so that record's position is taken
                // before it is written.
                long Zip64Start = FZipStream.Position;

                WriteZip64EndOfCentralDirectoryRecord(StartCD, SizeCD);

                WriteZip64EndOfCentralDirectoryLocator(Zip64Start);
            }

            // The classic record is always written last. Fields too large for it are clamped to
            // 0xFFFF or 0xFFFFFFFF, which tells readers to use the zip64 record just before it;
            // e.g. 70000 entries are stored as 65535.
            WriteEndOfCentralDirectory(StartCD, SizeCD);
        }

        private void WriteZip64EndOfCentralDirectoryRecord(long StartCD, long SizeOfCD)
        {
            TZip64CentralDirectoryEnd End64 = TZip64CentralDirectoryEnd.Create();
            End64.Signature = 0x06064b50;
            // The size field excludes the leading 12 bytes, which are the signature and the size
            // field itself.
            End64.SizeOfRecord = End64.Data.Length - 12;
            // Version 45 is the zip format version that introduced zip64.
            End64.VersionMadeBy = 45;
            End64.VersionNeededToExtract = 45;
            End64.NumberOfThisDisk = 0;
            End64.NumberOfDiskWithStart = 0;
            End64.EntriesOnThisDisk = FFileList.Count;
            End64.Entries = FFileList.Count;
            End64.SizeOfCentralDirectory = SizeOfCD;
            End64.OffsetOfCentralDirectory = StartCD;
            FZipStream.Write(End64.Data, 0, End64.Data.Length);
        }

        private void WriteZip64EndOfCentralDirectoryLocator(long OffsetToZip64EndOfCD)
        {
            TZip64CentralDirectoryLocator Locator = TZip64CentralDirectoryLocator.Create();
            Locator.Signature = 0x07064b50;
            Locator.NumberOfThisDisk = 0;
            Locator.RelativeOffsetZip64CentralDir = OffsetToZip64EndOfCD;
            Locator.TotalNumberOfDisks = 1;

            FZipStream.Write(Locator.Data, 0, Locator.Data.Length);
        }

        private void WriteEndOfCentralDirectory(long StartCD, long SizeCD)
        {
            TCentralDirectoryEnd End = TCentralDirectoryEnd.Create();
            End.Signature = 0x06054b50;
            End.NumberOfThisDisk = 0;
            End.NumberOfDiskWithStart = 0;
            End.EntriesOnThisDisk = Trunc16(FFileList.Count);
            End.Entries = Trunc16(FFileList.Count);
            End.SizeOfCentralDirectory = Trunc32(SizeCD);
            End.OffsetOfStartWithRespectToDisk = Trunc32(StartCD);
            End.ZIPFileCommentLength = 0;
            // Writes the first 22 bytes of End.Data, the fixed part of the record. With a comment
            // length of zero, nothing follows them.
            FZipStream.Write(End.Data, 0, 22);
        }

        /// <summary>
        /// Disposes the current instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Implements IDisposable.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Dispose(true) finishes the archive through Close; with disposing false nothing is
            // done.
            if (disposing) Close();
        }

    }

    #region Internal Classes

    /// <summary>
    /// A stream view over a window of the zip stream, starting where the zip stream stood when the
    /// view was created. Positions are relative to that start, and the zip stream is resynced to
    /// the window before each read or write. In writing mode it appends uncompressed entry data and
    /// keeps a running CRC. Otherwise the window length comes from the entry's CompressedSize.
    /// </summary>
    internal class TStoredStream: Stream
    {
        readonly Stream FZipStream;
        /// <summary>
        /// Absolute offset in FZipStream of relative position 0.
        /// </summary>
        readonly long FZipStart;

        long FPosition;
        long FStreamLen;
        /// <summary>
        /// When true the stream only appends: Read fails, and so does any seek that changes the
        /// position.
        /// </summary>
        readonly bool FWriting;
        uint FCRC32;

        public TStoredStream(Stream aZipStream, TZipFileInfo aZipFileInfo, bool aWriting)
        {
            FZipStream = aZipStream;
            FPosition = 0;

            FZipStart = aZipStream.Position;
            // For a new entry this is zero and grows with each Write.
            FStreamLen = aZipFileInfo.CompressedSize;
            FWriting = aWriting;
        }

        internal void CheckPos(long p)
        {
            // Valid positions run from 0 to FStreamLen inclusive, so seeking exactly to the end is
            // allowed.
            if (p < 0 || p > FStreamLen) 
                FlxMessages.ThrowException(FlxErr.ErrWrongPosition);
        }

        public uint CRC32 { get { return FCRC32; } }
        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override void Flush()
        {
            FZipStream.Flush();
        }

        public override long Length
        {
            get { return FStreamLen; }
        }

        public override long Position
        {
            get { return FPosition; }
            set
            {
                // Position changes go through Seek so that the range check and the writing rule
                // apply.
                long x = Seek(value, SeekOrigin.Begin);
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (FWriting)
                FlxMessages.ThrowException(FlxErr.ErrWrongWriteOperation);

            // Other code may have moved the shared zip stream between calls, so it is put back at
            // this window's position.
            if (FZipStream.Position != FZipStart + FPosition)
                FZipStream.Position = FZipStart + FPosition;

            // Reads are clamped to the bytes left in the window, so at the end Read returns 0
            // instead of reading past the entry.
            if (count > (FStreamLen - FPosition)) count = (int)(FStreamLen - FPosition);
            int result = FZipStream.Read(buffer, offset, count);
            FPosition += result;
            return result;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            long OldPos = FPosition;
            switch (origin)
            {
                case SeekOrigin.Begin:
                    {
                        CheckPos(offset);
                        long newPos = FZipStream.Seek(FZipStart + offset, SeekOrigin.Begin);
                        FPosition = offset;
                        break;
                    }

                case SeekOrigin.Current:
                    {
                        CheckPos(FPosition + offset);
                        FZipStream.Seek(FZipStart + FPosition + offset, SeekOrigin.Begin);
                        FPosition = FPosition + offset;

                        break;
                    }

                case SeekOrigin.End:
                    {
                        CheckPos(FStreamLen  + offset);
                        long newPos = FZipStream.Seek(FZipStart + FStreamLen + offset, SeekOrigin.Begin);
                        FPosition = FStreamLen + offset;
                        break;
                    }
            }
            // In writing mode only a seek that leaves the position unchanged is accepted. This
            // keeps the data contiguous, which lets FinalizeLocalFile derive the start from the
            // length.
            if (FWriting && FPosition!=OldPos)
                FlxMessages.ThrowException(FlxErr.ErrWrongWriteOperation);

            return FPosition;
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (FZipStream.Position != FZipStart + FPosition)
                FZipStream.Position = FZipStart + FPosition;

            FZipStream.Write(buffer, offset, count);
            // The CRC covers every written byte and is updated chunk by chunk; FinalizeLocalFile
            // reads it through CRC32.
            TZipCRC.UpdateCRC(ref FCRC32, buffer, offset, count);
            FPosition += count;
            // The length grows with every write, which relies on writes always appending at the
            // end.
            FStreamLen += count;
        }
    }

    /// <summary>
    /// Inflates an entry from a base stream that may be shared with other code; Length reports the
    /// uncompressed size taken from the entry info.
    /// </summary>
    internal class TXDecompressStream : System.IO.Compression.DeflateStream
    {
        readonly long FCompressedLength;
        long LastPosition;
        readonly Stream _BaseStream;

        public TXDecompressStream(Stream aZipStream, TZipFileInfo aZipFileInfo)
            : base(aZipStream, System.IO.Compression.CompressionMode.Decompress, true)
        {
            FCompressedLength = aZipFileInfo.UncompressedSize;
            LastPosition = aZipStream.Position;
            _BaseStream = aZipStream;
        }

        public override long Length
        {
            get
            {
                return FCompressedLength;
            }
        }

        public override int Read(byte[] array, int offset, int count)
        {
            // Puts the base stream back where the previous read left it, so moves of the shared
            // stream between reads do not disturb inflation.
            if (_BaseStream.Position != LastPosition) _BaseStream.Position = LastPosition;
            int read = base.Read(array, offset, count);
            // Remembers where DeflateStream left the base stream, which may be past the bytes it
            // has returned so far because it reads ahead.
            LastPosition = _BaseStream.Position;
            return read;
        }
    }

    /// <summary>
    /// Deflates entry data into the zip stream, which the base constructor's leaveOpen flag keeps
    /// open. It counts the uncompressed bytes and computes their CRC. FinalizeLocalFile reads
    /// CRC32, StartPos and UnCompressedLength after closing it.
    /// </summary>
    internal class TXCompressStream : System.IO.Compression.DeflateStream
    {
        long FUnCompressedLength;
        readonly long FStreamStart;
        uint FCRC32;
        readonly Stream FZipStream;

        public TXCompressStream(
            [Keep]
            Stream aZipStream, TZipFileInfo aZipFileInfo)
            : base(aZipStream, System.IO.Compression.CompressionMode.Compress, true)
        {
            FZipStream = aZipStream;
            // Captured before any compressed byte is written, so it marks the start of the entry's
            // data.
            FStreamStart = aZipStream.Position;            
        }

        public uint CRC32
        {
            get
            {
                return FCRC32;
            }
        }

        public override long Length
        {
            get
            {
                // Gives the compressed bytes written so far; data still buffered inside
                // DeflateStream is not counted until it is flushed or closed.
                return FZipStream.Position - FStreamStart;
            }
        }

        internal long StartPos
        {
            get
            {
                return FStreamStart;
            }
        }

        internal long UnCompressedLength
        {
            get
            {
                return FUnCompressedLength;
            }
        }

        public override void Write(byte[] array, int offset, int count)
        {
            base.Write(array, offset, count);
            // The CRC and the length are computed over the uncompressed input, which is what the
            // zip headers record.
            TZipCRC.UpdateCRC(ref FCRC32, array, offset, count);
            FUnCompressedLength += count;
        }
    }

    /// <summary>
    /// Table-driven CRC-32 using the reflected polynomial 0xEDB88320 from the zip format.
    /// </summary>
    internal static class TZipCRC
    {
        private static readonly UInt32[] CRCCache = InitCrcCache();

        static UInt32[] InitCrcCache()
        {
            UInt32[] CRCCache = new UInt32[0x100];
            // Each of the 256 table entries is the CRC of one byte value after eight shift-and-xor
            // steps.
            for (uint i = 0; CRCCache.Length > i; ++i)
            {
                unchecked
                {
                    UInt32 r = i;
                    for (Int32 j = 8; j > 0; --j)
                    {
                        if ((r & 1) > 0)
                        {
                            r >>= 1;
                            r ^= 0xEDB88320;
                        }
                        else
                        {
                            r >>= 1;
                        }
                    }
                    CRCCache[i] = r;
                }
            }
            return CRCCache;
        }

        internal static void UpdateCRC(ref uint FCRC32, byte[] Data, int Offset, int Count)
        {
            // Inverting on entry and again on exit lets a stored CRC be passed back in, so
            // chunk-by-chunk updates match one call over all the data. Starting from 0 gives the
            // usual initial value of 0xFFFFFFFF, and with Count 0 the value is unchanged.
            FCRC32 = unchecked(FCRC32 ^ (UInt32)0xffffffff);
            for (int i = 0; i < Count; i++)
            {
                byte b = Data[Offset + i];
                // Each byte picks a table entry by the low byte of CRC xor data, and the rest of
                // the CRC shifts down eight bits.
                FCRC32 = unchecked(((FCRC32 >> 8) & 0x00FFFFFF) ^ CRCCache[(Int32)(FCRC32 ^ b) & 0xFF]);
            }
            FCRC32 = FCRC32 ^ 0xffffffff;
        }
    }

    #endregion
}
