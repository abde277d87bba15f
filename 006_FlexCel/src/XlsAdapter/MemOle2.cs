/*
 * Collects bytes written in BIFF record format, low byte first, into a wrapped stream through the
 * IDataStream writing methods. The parameterless constructor creates its own MemoryStream and owns
 * it, so Dispose closes it; a stream passed in by the caller is left open. Once writing is done,
 * the accumulated bytes can be copied out with GetBytes or SaveBytes, and GetBytes works only when
 * the stream is memory-backed. The encryption data is a single instance created with null and
 * returned unchanged.
 */
using System;
using FlexCel.Core;

#nullable disable
namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// Provides an efficient mechanism to work as an stream of bytes, but with
    /// the capability to save to an ole file easily.
    /// </summary>
    internal class MemOle2 : IDataStream, IDisposable
    {
        /// <summary>
        /// Creates an empty Ole2 file that writes to memory.
        /// </summary>
        internal MemOle2()
            : this(new System.IO.MemoryStream())
        {
            // Set only here, so Dispose closes the internally created memory stream but never a
            // stream supplied by a caller.
            OwnsStream = true;
        }

        /// <summary>
        /// Creates an empty Ole2 file that writes to an stream determined by the user.
        /// </summary>
        internal MemOle2(System.IO.Stream aStream)
        {
            Ms = aStream;
        }

        internal byte[] GetBytes()
        {
            // Only a memory-backed stream can be turned into an array; any other stream raises an
            // internal error.
            if (!(Ms is System.IO.MemoryStream)) FlxMessages.ThrowException(FlxErr.ErrInternal);
            return ((System.IO.MemoryStream)Ms).ToArray();
        }

        internal void SaveBytes(byte[] NewData, int PosNewData)
        {
            // Rewinds first so the whole stream, from its first byte, is read into NewData
            // starting at PosNewData; the array needs at least Length bytes free after that
            // offset.
            Ms.Position = 0;
            FlexCel.Core.Sh.Read(Ms, NewData, PosNewData, (int)Ms.Length);
        }
        internal long Size { get { return Ms.Length; } }

        private readonly System.IO.Stream Ms;
        private readonly TEncryptionData FEncryption = new TEncryptionData(null);

        private readonly bool OwnsStream;

        #region IDataStream Members

        public void WriteHeader(ushort Id, ushort Len)
        {
            // The record header is four bytes, id then length, each low byte first; for example,
            // Id 0x0809 with Len 16 is written as 09 08 10 00.
            Ms.WriteByte((byte)(Id & 0xFF));
            Ms.WriteByte((byte)((Id >> 8) & 0xFF));
            Ms.WriteByte((byte)(Len & 0xFF));
            Ms.WriteByte((byte)((Len >> 8) & 0xFF));
        }

        public void WriteRow(int Row)
        {
            Biff8Utils.CheckRow(Row);
            // The row is checked by Biff8Utils.CheckRow before it is narrowed to 16 bits.
            Write16((UInt16)Row);
        }

        public void WriteCol(int Col)
        {
            Biff8Utils.CheckCol(Col);
            Write16((UInt16)Col);
        }

        public void WriteColByte(int Col)
        {
            Biff8Utils.CheckCol(Col);
            // The column is checked and then stored in a single byte, so only its low 8 bits are
            // written.
            WriteByte((byte)Col);
        }

        public void WriteByte(byte Buffer)
        {
            Ms.WriteByte(Buffer);
        }

        public void Write16(UInt16 Buffer)
        {
            // Little-endian order: 0x1234 is written as 34 then 12.
            Ms.WriteByte((byte)Buffer);
            Ms.WriteByte((byte)(Buffer >> 8));
        }

        public void Write32(UInt32 Buffer)
        {
            Ms.WriteByte((byte)Buffer);
            Ms.WriteByte((byte)(Buffer >> 8));
            Ms.WriteByte((byte)(Buffer >> 16));
            Ms.WriteByte((byte)(Buffer >> 24));
        }

        public void Write32(Int32 Buffer)
        {
            // The cast reinterprets the bits, so -1 is written as FF FF FF FF.
            Write32((UInt32)Buffer);
        }

        public void Write(byte[] Buffer, int Count)
        {
            Ms.Write(Buffer, 0, Count);
        }

        public void Write(byte[] Buffer, int StartPos, int Count)
        {
            Ms.Write(Buffer, StartPos, Count);
        }

        public void WriteRaw(byte[] Buffer, int Count)
        {
            // The raw variants write exactly the same bytes as Write does here, with nothing
            // transformed on the way.
            Ms.Write(Buffer, 0, Count);
        }

        public void WriteRaw(byte[] Buffer, int StartPos, int Count)
        {
            Ms.Write(Buffer, StartPos, Count);
        }

        public long Position
        {
            get
            {

                return Ms.Position;
            }
        }

        public string FileName
        {
            get
            {
                // Only a file-backed stream has a name; memory or other streams report an empty
                // string.
                if (FlxUtils.IsType(Ms, out System.IO.FileStream AsFileStream)) return AsFileStream.Name;
                return String.Empty;
            }
        }

        public TEncryptionData Encryption
        {
            get
            {
                return FEncryption;
            }
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            if (OwnsStream)
            {
                Ms.Close();
            }
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
