namespace FlexCel.Core
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    ///     <para>
    ///         This class provides with methods to read files from a zip archive.
    ///     </para>    
    ///     <para>In general it will be accessed throug a <see cref = "TExcelFile"/> but it can also
    ///         be used directly.
    ///     </para>
    ///     <para>
    ///         <b>Example:</b>
    ///         <code>
    /// // Load a zip and print the names of all files.
    /// TZippyReader zr = new TZippyReader();
    /// try
    /// {
    ///    zr.Open(@"d:\test.zip");
    ///    for (int i = 0; i &lt; zr.FileCount(); i++)
    ///    {
    ///       Console.WriteLine(zr.GetFileName(i));
    ///    }
    /// }
    /// finally
    /// {
    ///    zr.Close();
    /// }
    /// 
    /// 
    /// // C#
    /// // Same test using a C# using block.
    /// using (TZippyReader zr = new TZippyReader())
    /// {
    ///       zr.Open(@"d:\test.zip");
    ///       for (int i = 0; i &lt; zr.FileCount(); i++)
    ///       {
    ///       Console.WriteLine(zr.GetFileName(i));
    ///       }
    /// }
    /// 
    /// // C# Alt.
    /// If we didn't create a "using" scope, we would need to dispose the reader explicitly.
    /// TZippyReader zr = new TZippyReader
    /// zr.Open(@"d:\test.zip");
    /// try
    /// {
    ///    for (int i = 0; i &lt; zr.FileCount(); i++)
    ///    {
    ///    Console.WriteLine(zr.GetFileName(i));
    ///    }
    /// }
    /// finally
    /// {
    ///    zr.Dispose();
    /// }
    /// 
    /// 
    /// 'Visual Basic
    /// Using zr As New TZippyReader()
    ///    zr.Open("d:\test.zip")
    ///    For i As Integer = 0 To zr.FileCount() - 1
    ///       Console.WriteLine(zr.GetFileName(i))
    ///    Next
    ///    End Using  
    /// 
    /// 
    /// 'Visual Basic Alt.
    /// If we didn't create a "using" scope, we would need to dispose the reader explicitly.
    /// Dim zr as TZippyReader()
    /// zr.Open("d:\test.zip")
    /// try
    ///    For i As Integer = 0 To zr.FileCount() - 1
    ///       Console.WriteLine(zr.GetFileName(i))
    ///    Next
    /// finally
    ///    zr.Dispose()
    /// End Try  
    /// 
    ///         </code>
    ///     </para>
    /// </summary>
    public class TZippyReader : IDisposable
    {
        #region Variables
        private readonly TZipFileList FFileList;
        private Stream FZipStream;
        private bool FOwnsStream;
        #endregion

        #region Headers

        internal const int CentralHeaderFileSignature = 0x02014b50;
        internal const int LocalHeaderFileSignature = 0x04034b50;
        internal const int EndOfCentralDiskSignature = 0x06054b50;
        internal const int Zip64EndOfCentralDirSignature = 0x06064B50;
        internal const int Zip64CentralDirLocatorSignature = 0x07064B50;

        #endregion

        #region Constructors

        /// <summary>
        ///     Creates a reader to read files from a zip archive.
        /// </summary>
        public TZippyReader()
        {
            this.FFileList = new TZipFileList(false);
        }

        /// <summary>
        ///     Creates a reader to read files from a zip archive.
        /// </summary>
        /// <param name = "caseInsensitiveFiles">
        ///     If true, file names will be stored using case insensitive comparition. Do not use unless
        ///     absolutely necessary, as it can lead to lookup problems.
        /// </param>
        public TZippyReader(bool caseInsensitiveFiles)
        {
            this.FFileList = new TZipFileList(caseInsensitiveFiles);
        }

        #endregion

        private static readonly Encoding FileNameASCIIEncoding = GetFileNameASCIIEncoding();

        #region Public Methods

        /// <summary>
        ///     Load the Central Directory from the specified file.
        /// </summary>
        /// <param name = "aZipFileName">File Name to read.</param>
        public void Open(string aZipFileName)
        {
            this.Open(new FileStream(aZipFileName, FileMode.Open, FileAccess.Read, FileShare.Read), true);
        }

        /// <summary>
        ///     Load the Central Directory from the specified stream.
        /// </summary>
        /// <param name = "aStream">Stream to read the zip from.</param>
        /// <param name="aOwnsStream">If set to true, the aStream will be owned by this reader and will be disposed when done with the file.</param>
        public void Open(Stream aStream, bool aOwnsStream)
        {
            if (!this.TryOpen(aStream, aOwnsStream))
            {
                FlxMessages.ThrowException(FlxErr.ErrBadXlsCorrupted);
            }
        }

        /// <summary>
        ///     Load the Central Directory from the specified stream.
        /// </summary>
        /// <param name = "aStream">Stream to read the zip from.</param>
        /// <param name="aOwnsStream">If set to true, the aStream will be owned by this reader and will be disposed when done with the file.</param>
        public bool TryOpen(Stream aStream, bool aOwnsStream)
        {
            // Any archive opened before is released first, so reopening the same reader does not
            // leak a stream it owns.
            this.Close();

            try
            {
                this.FOwnsStream = aOwnsStream;
                this.FZipStream = aStream;

                if (!this.LoadCentralDirectory(aStream, this.FFileList))
                {
                    return false;
                }
            }
            catch (Exception)
            {
                this.Close();
                throw;
            }

            // When the directory is invalid, false is returned with the stream still stored, and
            // it is released by the next Close or Dispose if owned.
            return true; //If we succeded, we will leave the stream open, so it can be read.
        }

        /// <summary>
        ///     Closes the opened zip.
        /// </summary>
        public void Close()
        {
            if (this.FFileList != null)
            {
                this.FFileList.Clear();
            }

            if (this.FOwnsStream && this.FZipStream != null)
            {
                this.FZipStream.Dispose();
                this.FZipStream = null;
            }
        }

        /// <summary>
        ///     Extracts the file with the specified name into the destination file.
        /// </summary>
        /// <param name = "aFileName">Name of the file to extract (including extension). CasE Matters.</param>
        /// <param name = "aNameOnDisk">Path of the location where we want to extract the file.</param>
        public void ExtractFile(string aFileName, string aNameOnDisk)
        {
            this.ExtractFile(this.FFileList.ItemsByName(aFileName), aNameOnDisk);
        }

        /// <summary>
        ///     Extracts the file with the specified name into the destination file.
        /// </summary>
        /// <param name = "Index">Index of the file on this zip file. A Value between 0 and <see cref = "FileCount"/></param>
        /// <param name = "aNameOnDisk">Path of the location where we want to extract the file.</param>
        public void ExtractFile(int Index, string aNameOnDisk)
        {
            this.ExtractFile(this.FFileList.ItemsByIndex(Index), aNameOnDisk);
        }

        /// <summary>
        ///     Copies the contents of a stream into another, starting at the current position of the input stream.
        /// </summary>
        /// <param name = "input">Input stream.</param>
        /// <param name = "output">Output stream.</param>
        public static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[XlsConsts.SizeOf1K];
            int len;
            // Copying starts at the input's current position and continues until Read returns 0,
            // in chunks of XlsConsts.SizeOf1K.
            while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, len);
            }
        }

        #endregion

        #region Private Methods

        private void ExtractFile(TZipFileInfo fi, string aNameOnDisk)
        {
            if (String.IsNullOrEmpty(fi.FileName))
            {
                return;
            }

            string dir = Path.GetDirectoryName(aNameOnDisk);
            if (!String.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }

            //This is a directory, no need to copy anything.
            if (fi.FileName[fi.FileName.Length - 1] == '/')
            {
                return;
            }

            using (FileStream aDest = new FileStream(aNameOnDisk, FileMode.Create))
            {
                using (Stream aSrc = this.GetFile(fi))
                {
                    CopyStream(aSrc, aDest);
                }
            }
            // The time from the archive is applied as the creation time, after the using block has
            // closed the file.
            File.SetCreationTime(aNameOnDisk, fi.FileDateTime);
        }

        #endregion

        #region Dynamic Interface
        /// <summary>
        ///     Returns number of files on this zip.
        /// </summary>
        public int FileCount()
        {
            return this.FFileList.Count;
        }

        /// <summary>
        ///     Returns true if the specified file exists within this zip file.
        /// </summary>
        /// <param name = "aFileName">Name of the file to look for (including extension). Case Matters.</param>
        public bool FileExists(string aFileName)
        {
            return this.FFileList.Contains(aFileName);
        }

        /// <summary>
        ///     Returns a file inside this zip as a stream. Always use this stream inside a "using" clause to ensure proper
        ///     disposition.
        /// </summary>
        /// <param name = "aFileName">Name of the file on the zip (including extension). Case Matters.</param>
        /// <example>
        /// <code>
        /// // C#
        /// using( Stream s = zr.GetFile("test.txt"))
        /// {
        ///    for(int i = 0; i &lt; s.Length; i++)
        ///    {
        ///       byte b = (byte) s.ReadByte();
        ///    }
        /// }
        /// 
        /// 'Visual Basic
        /// using s As Stream = zr.GetFile("test.txt");
        ///    For i As Integer = 0 To s.Length -1
        ///       Dim b as Byte = Convert.ToByte(s.reaByte())
        ///    Next
        /// End Using
        /// 
        /// </code>    
        /// </example>
        public Stream GetFile(string aFileName)
        {
            return this.GetFile(this.FFileList.ItemsByName(aFileName));
        }

        /// <summary>
        ///     Returns a file inside this zip as a stream. Always use this stream inside a "using" clause to ensure proper
        ///     disposition.
        /// </summary>
        /// <param name = "Index">Index of the file on the zip (from 0 to <see cref = "FileCount"/>).</param>
        /// <example>
        /// <code>
        /// // C#
        /// using( Stream s = zr.GetFile(0))
        /// {
        ///    for(int i = 0; i &lt; s.Length; i++)
        ///    {
        ///       byte b = (byte) s.ReadByte();
        ///    }
        /// }
        /// 
        /// 'Visual Basic
        /// using s As Stream = zr.GetFile(0);
        ///    For i As Integer = 0 To s.Length -1
        ///       Dim b as Byte = Convert.ToByte(s.reaByte())
        ///    Next
        /// End Using
        /// 
        /// </code>    
        /// </example>
        public Stream GetFile(int Index)
        {
            return this.GetFile(this.FFileList.ItemsByIndex(Index));
        }

        private TZippyFileInfo GetFileInfo(TZipFileInfo fi)
        {
            return new TZippyFileInfo
                       {
                           FileName = fi.FileName,
                           CompressionMode = fi.CompressionMode,
                           FileDateTime = fi.FileDateTime,
                           CompressedSize = fi.CompressedSize,
                           UncompressedSize = fi.UncompressedSize,
                           CRC = fi.CRC
                       };
        }
        /// <summary>
        /// Returns a <see cref="TZippyFileInfo"/> object for a file inside this zip file.
        /// </summary>
        public TZippyFileInfo GetFileInfo(int Index)
        {
            return GetFileInfo(this.FFileList.ItemsByIndex(Index));
        }

        /// <summary>
        /// Returns a <see cref="TZippyFileInfo"/> object for a file inside this zip file.
        /// </summary>
        public TZippyFileInfo GetFileInfo(string aFileName)
        {
            return GetFileInfo(this.FFileList.ItemsByName(aFileName));
        }

        private Stream GetFile(TZipFileInfo aFileInfo)
        {
            // Entries share the one archive stream. The returned stream reads from its current
            // position, so this call moves it to the entry's local header, and reading two entries
            // at once is not supported.
            this.FZipStream.Position = aFileInfo.StreamStart;

            if (!ReadLocalFileHeader(this.FZipStream))
            {
                FlxMessages.ThrowException(FlxErr.ErrBadXlsCorrupted);
            }

            switch (aFileInfo.CompressionMode)
            {
                case TCompressionMode.Store:
                    // The stream is left open after Close, because TryOpen keeps it open on
                    // success and the reader needs it for every GetFile.
                    return new TStoredStream(this.FZipStream, aFileInfo, true);

                case TCompressionMode.DeflateX:
                    return new TXDecompressStream(this.FZipStream, aFileInfo);
            }

            FlxMessages.ThrowException(FlxErr.ErrBadXls_InvalidCompressionMethod);
            return null;
        }
        /// <summary>
        ///     Gets the name of the file in the specified index of this zip.
        /// </summary>
        /// <param name = "Index">Index of the file. A value from 0 to <see cref = "FileCount"/></param>
        public string GetFileName(int Index)
        {
            return this.FFileList.ItemsByIndex(Index).FileName;
        }
        /// <summary>
        ///     Returns true if aZipFileName is a valid zip file.
        /// </summary>
        /// <param name = "aZipFileName">File to check.</param>
        public static bool IsZipValid(string aZipFileName)
        {
            using (FileStream aStream = new FileStream(aZipFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return TZippyReader.IsZipValid(aStream);
            }
        }

        /// <summary>
        ///     Receives a file name like dir1/dir2/dir3/myfile and returns "myfile".
        /// </summary>
        public static string ExtractFileName(string aFileName)
        {
            if (String.IsNullOrEmpty(aFileName))
            {
                return aFileName;
            }

            int p = aFileName.LastIndexOf('/');
            if (p < 0)
            {
                return aFileName;
            }

            // For a directory entry such as "a/b/", this returns an empty string.
            return aFileName.Substring(p + 1);
        }
        /// <summary>
        ///     Receives a file name like dir1/dir2/dir3/myfile and returns "dir1/dir2/dir3/".
        /// </summary>
        public static string ExtractFilePath(string aFileName)
        {
            if (String.IsNullOrEmpty(aFileName))
            {
                return aFileName;
            }

            int p = aFileName.LastIndexOf('/');
            if (p < 0)
            {
                return "";
            }

            return aFileName.Substring(0, p + 1);
        }

        /// <summary>
        ///     Returns true if aStream is a valid zip file.
        /// </summary>
        /// <param name = "aStream">File to check.</param>
        public static bool IsZipValid(Stream aStream)
        {
            return LoadCentralDirectory(aStream, null);
        }

        /// <summary>
        /// Files may be null. In that case the archive is only checked for validity and nothing is
        /// stored, which is how IsZipValid uses it.
        /// </summary>
        private static bool LoadCentralDirectory(Stream aStream, TZipFileList Files)
        {
            int eocdLength = TCentralDirectoryEnd.StructLength;

            long len = aStream.Length;
            int eocdFoundCount = 0;
            int pointerInBuffer = eocdLength;
            int bufferStartInStream = 0;
            int bufferLength = 0; //just an initial value to force to read the stream

            byte[] buffer = null;
            int bufferPosInStream = 0;

            // The scan walks backwards from the end of the stream one byte at a time, and at most
            // 0xFFFF + 1 candidate positions are tried, because the archive comment that may
            // follow the end record is limited to 0xFFFF bytes.
            while (eocdFoundCount <= 0xFFFF)
            {
                // A new chunk of up to 64K is read when the pointer runs past the start of the
                // current buffer. Chunks overlap by eocdLength - 1 bytes, so a record that
                // straddles two chunks is still seen whole in the next one.
                if (bufferLength - pointerInBuffer < 0) //we will read the stream each 64k, or when we get to the buffer end.
                {
                    pointerInBuffer = eocdLength;
                    bufferLength = 0x10000;
                    if (len - bufferStartInStream < bufferLength)
                    {
                        bufferLength = (int)(len - bufferStartInStream);
                    }

                    // The stream is too short to hold even one end record, so it cannot be a zip.
                    if (bufferLength < eocdLength)
                    {
                        return false;
                    }

                    buffer = new byte[bufferLength];
                    // The offset is negative and counts from the end of the stream. On the first
                    // pass, with a 100000 byte stream, it is -65536 and the buffer covers bytes
                    // 34464 to 99999.
                    bufferPosInStream = -bufferStartInStream - bufferLength;

                    aStream.Seek(bufferPosInStream, SeekOrigin.End);
                    Sh.Read(aStream, buffer, 0, bufferLength);
                    bufferStartInStream += bufferLength - eocdLength + 1; // we need a full eocd in the next loop of the buffer.
                }

                if (buffer == null || buffer.Length == 0)
                {
                    return false;
                }

                #region check for end of central directory record signature
                TCentralDirectoryEnd cde = TCentralDirectoryEnd.Create();
                Array.Copy(buffer, bufferLength - pointerInBuffer, cde.Data, 0, TCentralDirectoryEnd.StructLength);
                #endregion

                // A candidate is accepted only when its comment length equals the number of bytes
                // scanned past it, so the record must end exactly at the end of the stream. For
                // example, a 10 byte comment is matched on the eleventh try, when eocdFoundCount
                // is 10.
                if (cde.Signature == EndOfCentralDiskSignature && cde.ZIPFileCommentLength == eocdFoundCount)
                {
                    #region Zip64 Stuff.

                    TZip64CentralDirectoryEnd pce64 = new TZip64CentralDirectoryEnd();

                    // An offset of 0xFFFFFFFF or an entry count of 0xFFFF means the real value is
                    // kept in the Zip64 end record, which is found through the locator just before
                    // this record.
                    bool isZip64 = cde.OffsetOfStartWithRespectToDisk == 0xFFFFFFFF || cde.Entries == 0xFFFF;
                    if (isZip64)
                    {
                        // The absolute position of the end record is len + bufferPosInStream +
                        // (bufferLength - pointerInBuffer), that is, the start of the buffer plus
                        // the index of the record in it.
                        if (!TZippyReader.ReadZip64CentralDirectoryEnd(aStream, len + bufferPosInStream + bufferLength - pointerInBuffer, out pce64))
                        {
                            return false;
                        }
                    }
                    #endregion

                    // The Zip64 value replaces a 32 bit field only when that field is saturated.
                    // Otherwise the normal field is used even when the Zip64 record was read.
                    long cd = pce64.Data != null && cde.OffsetOfStartWithRespectToDisk == 0xFFFFFFFF ? pce64.OffsetOfCentralDirectory : cde.OffsetOfStartWithRespectToDisk;
                    long numEntries = pce64.Data != null && cde.Entries == 0xffff ? pce64.Entries : cde.Entries;
                    // The central directory has to lie before this position. ReadFileInfo and
                    // ReadOneFileInfo use it as the upper bound, so no read runs into the end
                    // record.
                    long eocdLocation = len - bufferStartInStream + bufferLength - pointerInBuffer;
                    return ReadFileInfo(aStream, Files, eocdLocation, cd, numEntries);
                }

                eocdFoundCount++;
                pointerInBuffer++;
            }

            return false;
        }

        private static bool ReadZip64CentralDirectoryEnd(Stream aStream, long StartCD, out TZip64CentralDirectoryEnd pce64)
        {
            // The Zip64 locator is a fixed size record placed immediately before the end of
            // central directory record.
            aStream.Seek(StartCD - TZip64CentralDirectoryLocator.StructLength, SeekOrigin.Begin);

            #region Central Directory locator
            //http://www.pkware.com/documents/casestudies/APPNOTE.TXT 4.3.15
            TZip64CentralDirectoryLocator pce64l = TZip64CentralDirectoryLocator.Create();
            Sh.Read(aStream, pce64l.Data, 0, TZip64CentralDirectoryLocator.StructLength);

            if (pce64l.Signature != Zip64CentralDirLocatorSignature)
            {
                pce64 = new TZip64CentralDirectoryEnd();
                return false;
            }
            #endregion

            #region Central Directory
            aStream.Seek(pce64l.RelativeOffsetZip64CentralDir, SeekOrigin.Begin);
            pce64 = TZip64CentralDirectoryEnd.Create();
            Sh.Read(aStream, pce64.Data, 0, pce64.Data.Length);
            if (pce64.Signature != Zip64EndOfCentralDirSignature)
            {
                return false;
            }
            #endregion
            return true;
        }

        private static bool ReadFileInfo(Stream aStream, TZipFileList Files, long cde, long Offset, long Entries)
        {
            // A central directory offset that is negative, or not before the end record, means the
            // archive is corrupt.
            if (Offset < 0 || Offset >= cde)
            {
                return false;
            }

            long posFirstFileText = aStream.Seek(Offset, SeekOrigin.Begin);

            if (Files != null)
            {
                Files.Clear();
            }

            // Entries comes from the archive and is not checked against the stream size. Every
            // read below is bounded by cde instead, so a count that is too large stops at the
            // first header that does not fit.
            for (int i = 0; i < Entries; i++)
            {
                TZipFileInfo fi = TZippyReader.ReadOneFileInfo(aStream, cde);
                if (fi == null)
                    return false;

                if (Files != null)
                    Files.Add(fi);
            }

            return true;
        }

        private static TZipFileInfo ReadOneFileInfo(Stream aStream, long cde)
        {
            TFileHeaderCentralDirFirst cdf = TFileHeaderCentralDirFirst.Create();
            // Each fixed part of the header is checked against the end record position before it
            // is read. An entry that runs past the end record gives null and makes the whole
            // directory invalid.
            if (aStream.Position + TFileHeaderCentralDirFirst.StructLength > cde) return null;
            Sh.Read(aStream, cdf.Data, 0, TFileHeaderCentralDirFirst.StructLength);

            if (cdf.Signature != CentralHeaderFileSignature)
            {
                return null;
            }

            TFileHeaderCommon cdc = TFileHeaderCommon.Create();
            if (aStream.Position + TFileHeaderCommon.StructLength > cde) return null;
            Sh.Read(aStream, cdc.Data, 0, TFileHeaderCommon.StructLength);

            TFileHeaderCentralDirLast cdl = TFileHeaderCentralDirLast.Create();
            if (aStream.Position + TFileHeaderCentralDirLast.StructLength > cde) return null;
            Sh.Read(aStream, cdl.Data, 0, TFileHeaderCentralDirLast.StructLength);

            bool IsValid;
            string FileName = ReadString(aStream, cdc.FileNameLength, IsUTF8(cdc.BitFlag), out IsValid);
            // Backslashes are changed to forward slashes so that later lookups, directory
            // detection and ExtractFileName/ExtractFilePath can rely on '/' alone.
            FileName = FileName.Replace('\\', '/');
            if (!IsValid)
            {
                return null;
            }
       
            // This reads the extra field in full, so the stream ends up positioned at the file
            // comment whether or not a Zip64 block is present.
            TZip64ExtraField ef = TZippyReader.ReadZip64ExtraField(aStream, cdc.ExtraFieldLength);

            if (aStream.Position + cdl.FileCommentLength > cde) return null;
            aStream.Seek(cdl.FileCommentLength, SeekOrigin.Current); //We don't need to store file comments.

            // The values in the Zip64 block are read in order, and each one belongs to the next
            // saturated 32 bit field.
            long[] z64Values = { ef.UncompressedSize, ef.CompressedSize, ef.RelativeOffsetOfLocalHeader };
            int z64Index = 0;
            long uncompressed64 = cdc.UncompressedSize == 0xFFFFFFFF ? z64Values[z64Index++] : 0;
            long compressed64 = cdc.CompressedSize == 0xFFFFFFFF ? z64Values[z64Index++] : 0;
            long offset64 = cdl.RelativeOffsetOfLocalHeader == 0xFFFFFFFF ? z64Values[z64Index++] : 0;

            return new TZipFileInfo(
                FileName,
                GetZip64(cdc.VersionNeededToExtract, cdl.RelativeOffsetOfLocalHeader, offset64),
                (TCompressionMode)cdc.CompressionMethod,
                GetDateTime(cdc.LastModFileDate, cdc.LastModFileTime),
                cdc.CRC,
                GetZip64(cdc.VersionNeededToExtract, cdc.CompressedSize, compressed64),
                GetZip64(cdc.VersionNeededToExtract, cdc.UncompressedSize, uncompressed64)
                );
        }    

        private static TZip64ExtraField ReadZip64ExtraField(Stream aStream, ushort extraFieldLength)
        {
            TZip64ExtraField z64 = new TZip64ExtraField();
            if (extraFieldLength == 0)
                return z64;
            byte[] extraField = new byte[extraFieldLength];
            Sh.Read(aStream, extraField, 0, extraField.Length);

            int j = 0;
            // Each block has a 2 byte id and a 2 byte size, followed by size bytes of data. Blocks
            // other than 0x0001 are skipped, and j is moved past their data.
            while (j + 4 < extraField.Length)
            {
                int headerID = BitOps.GetWord(extraField, j);
                j += 2;
                int dataSize = BitOps.GetWord(extraField, j);
                j += 2 + dataSize;

                if (headerID != 0x0001)
                { continue; }

                if (j > extraField.Length)
                {  //we didn't have enough bytes to read the last integer
                    return z64;
                }

                // The Zip64 block holds only the values whose 32 bit fields are saturated, always
                // in the order uncompressed size, compressed size, local header offset. The data
                // size decides how many of them are read.
                if (dataSize >= 8)
                {
                    z64.UncompressedSize = BitOps.GetInt64(extraField, j - dataSize);
                }
                if (dataSize >= 16)
                {
                    z64.CompressedSize = BitOps.GetInt64(extraField, j - dataSize + 8);
                }
                if (dataSize >= 24)
                {
                    z64.RelativeOffsetOfLocalHeader = BitOps.GetInt64(extraField, j - dataSize + 16);
                }
            }
            return z64;
        }

        private static long GetZip64(ushort versionNeededToExtract, uint val32, long val64)
        {
            // The 64 bit value is used only when the version needed to extract is at least 0x2d
            // (4.5) and the 32 bit field holds the 0xFFFFFFFF marker.
            if (versionNeededToExtract >= 0x002d && val32 == 0xFFFFFFFF)
            {
                return val64;
            }
            return val32;
        }

        /// <summary>
        ///     Reads the local file header and advances the position of the stream to the start of the file data.
        /// </summary>
        /// <returns>Sets the position of the stream until the local header. true if the local file header was read succesfull</returns>
        private static bool ReadLocalFileHeader(Stream aStream)
        {
            long len = aStream.Length;

            #region First part of file Header
            TFileHeaderLocalFirst flh = TFileHeaderLocalFirst.Create();
            if (aStream.Position + TFileHeaderLocalFirst.StructLength > len) return false;
            Sh.Read(aStream, flh.Data, 0, TFileHeaderLocalFirst.StructLength);

            if (flh.Signature != LocalHeaderFileSignature)
            {
                return false;
            }
            #endregion


            TFileHeaderCommon hc = TFileHeaderCommon.Create();
            if (aStream.Position + TFileHeaderCommon.StructLength > len) return false;
            Sh.Read(aStream, hc.Data, 0, TFileHeaderCommon.StructLength);

            // The name and extra field of the local header can differ from those in the central
            // directory, so their lengths are taken from this header.
            if (aStream.Position + hc.FileNameLength + hc.ExtraFieldLength > len) return false;
            aStream.Seek(hc.FileNameLength + (int)hc.ExtraFieldLength, SeekOrigin.Current); //We don't need to store these.

            return true;
        }

        private static string ReadString(Stream aStream, uint aLen, bool aUTF8, out bool IsValid)
        {
            IsValid = false;
            string s = "";
            if (aStream.Position + aLen > aStream.Length) return s;

            byte[] aData = new byte[aLen];
            Sh.Read(aStream, aData, 0, (int)aLen);
            if (aUTF8)
                s = Encoding.UTF8.GetString(aData, 0, aData.Length);
            else
                s = TZippyReader.FileNameASCIIEncoding.GetString(aData, 0, aData.Length);
            IsValid = true;
            return s;
        }

        private static Encoding GetFileNameASCIIEncoding()
        {
            try
            {
                // When the default encoding cannot be obtained, file names fall back to ASCII.
                return EncodingHelper.GetEncoding(ExcelEncoding.Default) ?? EncodingHelper.ASCII;  //this will return null if encoding is not there.
            }
            catch
            {
                //Mono doesnt' support reading encoding 0, so we will just use ascii
                return EncodingHelper.ASCII;
            }
        }

        private static bool IsUTF8(ushort flag)
        {
            // Bit 11 of the general purpose flag marks the name as UTF-8. Otherwise the fallback
            // encoding chosen at startup is used.
            return (flag & (1 << 11)) != 0;
        }

        /// <summary>
        /// DOS date and time fields are clamped so that DateTime never throws. Years are counted
        /// from 1980, and seconds are stored halved: for example, a time value of 0x6C2F gives
        /// 13:33:30.
        /// </summary>
        internal static DateTime GetDateTime(ushort aDate, ushort aTime)
        {

            //Just in case they are bad formed...
            int month = (aDate >> 5) & 0x0F;
            if (month < 1) month = 1;
            if (month > 12) month = 12;

            int day = aDate & 0x1F;
            if (day < 1) day = 1;
            if (day > 31) day = 31;

            int year = (aDate >> 9) + 1980;
            if (year < 0) year = 0;
            if (year > 9999) year = 9999;

            int hour = aTime >> 11;
            if (hour < 0) hour = 0;
            if (hour > 23) hour = 23;

            int min = (aTime >> 5) & 0x3F;
            if (min < 0) min = 0;
            if (min > 59) min = 59;

            // A stored value of 30 or 31 gives 60 or 62 seconds, which are clamped to 59.
            int sec = (aTime & 0x1F) * 2;
            if (sec < 0) sec = 0;
            if (sec > 59) sec = 59;

            return new DateTime(year, month, day, hour, min, sec, 0);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        ///     Disposes all resources used by this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Disposes all the resources used by this object.
        /// </summary>
        /// <param name="disposing">True if we are disposing, false if we are finalizing.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Close();
            }
        }
        #endregion
    }
}
