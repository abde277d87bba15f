/*
 * Decrypts and encrypts byte ranges with RC4, rekeying every 1024 bytes of stream position through
 * the subclass's MakeKey. Decode first moves the keystream to the requested position with
 * SkipBytes, then XORs the data, crossing block boundaries as needed, and records the end position
 * in LastStreamPos. The keystream state lives in RC4 and is shared by every call, so within one
 * block each call must start at or after the previous end position.
 */
using System;
using System.Text;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal abstract class TRC4EncryptionEngine : TEncryptionEngine
    {
        protected TFlexCelRC4 RC4;

        private int Block;
        private long LastStreamPos;

        private const int RekeyBlock = 1024;

        protected byte[] Digest;

        protected abstract void MakeKey(uint aBlock, byte[] aDigest);

        protected TRC4EncryptionEngine()
        {
            RC4 = new TFlexCelRC4();
            Block = 0;
            LastStreamPos = 0;
        }

        internal override byte[] Decode(byte[] Data, long StreamPosition, int StartPos, int Count, int RecordLen)
        {
            // Only Count bytes starting at StartPos are copied, at the same offsets as in Data.
            // The rest of Result stays zero.
            byte[] Result = new byte[Data.Length];
            SkipBytes(StreamPosition);
            Array.Copy(Data, StartPos, Result, StartPos, Count);

            int NewStartPos = StartPos;
            long NewStreamPos = StreamPosition;
            int NewCount = Count;

            // Example: StreamPosition 1000 and Count 50 in block 0 end at 1050, which is in block
            // 1. The first 24 bytes use the block 0 key, the key is rebuilt for block 1, and the
            // last 26 bytes use the new key.
            while (this.Block != (NewStreamPos + NewCount) / RekeyBlock)
            {
                int SkippedBytes = RekeyBlock - (int)(NewStreamPos % RekeyBlock);
                RC4.Encrypt(Result, NewStartPos, SkippedBytes);
                NewStartPos += SkippedBytes;
                NewStreamPos += SkippedBytes;
                NewCount -= SkippedBytes;

                Block += 1;
                MakeKey((uint)Block, Digest);
            }

            RC4.Encrypt(Result, NewStartPos, NewCount);
            LastStreamPos = StreamPosition + Count;
            return Result;
        }

        internal override byte[] Encode(byte[] Data, long StreamPosition, int StartPos, int Count, int RecordLen)
        {
            return Decode(Data, StreamPosition, StartPos, Count, RecordLen); //This is a stream cipher so this works both ways.
        }

        internal override byte Encode(byte Data, long StreamPosition, int RecordLen)
        {
            byte[] d = new byte[] { Data };
            return Encode(d, StreamPosition, 0, d.Length, RecordLen)[0];
        }
        internal override ushort Encode(ushort Data, long StreamPosition, int RecordLen)
        {
            byte[] d = BitConverter.GetBytes(Data);
            return BitConverter.ToUInt16(Encode(d, StreamPosition, 0, d.Length, RecordLen), 0);
        }
        internal override uint Encode(uint Data, long StreamPosition, int RecordLen)
        {
            byte[] d = BitConverter.GetBytes(Data);
            return (uint)BitOps.GetCardinal(Encode(d, StreamPosition, 0, d.Length, RecordLen), 0);
        }


        private void SkipBytes(long Position)
        {
            // Within the same block, only the gap since the last call is skipped. On a new block
            // the key is rebuilt and the offset inside that block is skipped; for example,
            // position 2100 rekeys block 2 and discards 52 bytes.
            int SkippedBytes = (int)(Position - LastStreamPos);
            int NewBlock = (int)(Position / RekeyBlock);
            if (NewBlock != this.Block)
            {
                this.Block = NewBlock;
                MakeKey((uint)NewBlock, Digest);
                SkippedBytes = (int)(Position % RekeyBlock);
            }

            RC4.Encrypt(null, 0, SkippedBytes);
        }
    }
}
