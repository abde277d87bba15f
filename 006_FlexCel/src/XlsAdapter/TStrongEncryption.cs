/*
 * Implements RC4-based strong encryption of xls files on top of the block-rekeying engine in
 * TRC4EncryptionEngine. One constructor rebuilds the key and verifier from values read from a file
 * header. The other derives them from a password and a fresh random 16-byte salt. CheckHash tests
 * a password against the verifier, GetFilePassRecord serializes the header, and MakeKey derives
 * the RC4 key for each 1024-byte block from the block number.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// A class to handle encryption and decryption of strong encrypted Xls 2003 files.
    /// </summary>
    internal class TStrongEncryption : TRC4EncryptionEngine
    {
        private const int SaltSize = 16;
        private readonly TXls2003EncryptionVerifier FVerifier;
        private readonly TEncryptionKey FKey;
        private readonly byte[] Block = new byte[4];
        /// <summary>
        /// Fixed byte string copied verbatim into the header after the provider fields; its length
        /// is part of GetFilePassRecordLen.
        /// </summary>
        private static readonly byte[] CSPName = { (byte)'M', 0, (byte)'i', 0, (byte)'c', 0, (byte)'r', 0, (byte)'o', 0, (byte)'s', 0, (byte)'o', 0, (byte)'f', 0, (byte)'t', 0, (byte)' ', 0, (byte)'B', 0, (byte)'a', 0, (byte)'s', 0, (byte)'e', 0, (byte)' ', 0, (byte)'C', 0, (byte)'r', 0, (byte)'y', 0, (byte)'p', 0, (byte)'t', 0, (byte)'o', 0, (byte)'g', 0, (byte)'r', 0, (byte)'a', 0, (byte)'p', 0, (byte)'h', 0, (byte)'i', 0, (byte)'c', 0, (byte)' ', 0, (byte)'P', 0, (byte)'r', 0, (byte)'o', 0, (byte)'v', 0, (byte)'i', 0, (byte)'d', 0, (byte)'e', 0, (byte)'r', 0, (byte)' ', 0, (byte)'v', 0, (byte)'1', 0, (byte)'.', 0, (byte)'0', 0, 0, 0 };

        private TStrongEncryption()
        {
        }

        internal TStrongEncryption(int KeySize, byte[] Salt, byte[] EncryptedVerifier, byte[] EncryptedVerifierHash)
            : this()
        {
            //From the MS Documentation: An implementation can write any value in this field [KeySize] when reading the file. 
            //Because RC4 Encryption has a variable length key, implementations that approach RC4 by using a binary blob to represent the key can ignore this field.
            // when writing. —Some implementations of RC4 also ignore this value when it is not equal to 0x00000000.

            int ks;
            // A key size outside MinKeySize..MaxKeySize falls back to MaxKeySizeDefault. The bit
            // count is then divided by 8, so an accepted 128 gives a 16-byte key.
            if (KeySize < TEncryptionKey.MinKeySize || KeySize > TEncryptionKey.MaxKeySize) ks = (int)TEncryptionKey.MaxKeySizeDefault; else ks = KeySize;
            FKey = new TXls2003EncryptionKey(Salt, ks / 8);
            FVerifier = new TXls2003EncryptionVerifier(EncryptedVerifier, EncryptedVerifierHash);
        }

        internal TStrongEncryption(string Password, bool Testing)
            : this()
        {
            //Testing parameter is only to get a different constructor to resolve ambiguities.
            FKey = new TXls2003EncryptionKey(TEncryptionUtils.GetRandom(SaltSize), (int)TEncryptionKey.MaxKeySizeDefault / 8); 
            // The key is filled from the password first, and the verifier is then built from that
            // filled key.
            TEncryptionVerifier.FillPassword(Password, FKey);
            FVerifier = new TXls2003EncryptionVerifier(FKey);
        }

        internal override bool CheckHash(string Password)
        {
            // Password must not be null. An empty password is replaced by TRAES.XorConstant2
            // before the check.
            if (Password.Length == 0) Password = TRAES.XorConstant2;
            return CheckPassword(Password);
        }

        internal override int GetFilePassRecordLen()
        {
            return 108 + CSPName.Length;
        }

        internal override byte[] GetFilePassRecord()
        {
            byte[] Result = new byte[this.GetFilePassRecordLen()];
            // Bytes 2 and 3 hold the body length, which is the total minus the 4-byte id and
            // length header.
            BitOps.SetWord(Result, 0, Biff8Utils.FilePassId);
            BitOps.SetWord(Result, 2, GetFilePassRecordLen() - 4);
            BitOps.SetWord(Result, 4, Biff8Utils.STRONG_ENCRYPTION_TYPE);
            BitOps.SetWord(Result, 6, Biff8Utils.STRONG_VERS_MAJOR);
            BitOps.SetWord(Result, 8, Biff8Utils.STRONG_VERS_MINOR);

            int KeySizeInBits = (int)TEncryptionKey.MaxKeySizeDefault;
            BitOps.SetCardinal(Result, 0xC, KeySizeInBits); //this one is essential to verify the passwords.

            BitOps.SetCardinal(Result, 0x10, Biff8Utils.HeaderSize);
            // From offset 0x14 the fields are written in sequence. Each bare count += 4 leaves a
            // zero 32-bit field, at 0x18 and at 0x2C, so the byte string starts at 0x30.
            int count = 0x14;

            BitOps.SetCardinal(Result, count, KeySizeInBits);
            count += 4;
            count += 4; 
            BitOps.SetCardinal(Result, count, SaltSize);
            count += 4;
            BitOps.SetCardinal(Result, count, TAttRC4CryptoResult.HashAlgId);
            count += 4;
            BitOps.SetCardinal(Result, count, TAttRC4CryptoResult.KeyLenBits);
            count += 4;
            BitOps.SetCardinal(Result, count, TAttRC4CryptoResult.ProvType);
            count += 4;
            count += 4;

            Array.Copy(CSPName, 0, Result, count, CSPName.Length);
            count += CSPName.Length;

            BitOps.SetCardinal(Result, count, SaltSize);
            count += 4;
            Array.Copy(FKey.Salt, 0, Result, count, SaltSize);
            count += 16;
            Array.Copy(this.FVerifier.EncryptedVerifier, 0, Result, count, this.FVerifier.EncryptedVerifier.Length);
            count += this.FVerifier.EncryptedVerifier.Length;

            BitOps.SetCardinal(Result, count, TAttRC4CryptoResult.VerifierHashSize);
            count += 4;
            Array.Copy(this.FVerifier.EncryptedVerifierHash, 0, Result, count, TAttRC4CryptoResult.VerifierHashSize);
            count += 20;

            // This check passes only for a 16-byte encrypted verifier: 0x30 + name + 4 + 16 + 16 +
            // 4 + 20 equals 108 + name.
            if (count != this.GetFilePassRecordLen()) FlxMessages.ThrowException(FlxErr.ErrInveralidEncryptionHeaderSize);

            return Result;
        }

        private bool CheckPassword(string Password)
        {
            return FVerifier.VerifyPass(Password, null, FKey, 16); //This is fixed and does not depend on salt size or key size.
        }

        protected override void MakeKey(uint aBlock, byte[] aDigest)
        {
            // The block number fills the 4-byte buffer passed to CalcKey. PrepareKey then resets
            // the RC4 indexes, so the keystream restarts at the start of the block.
            BitOps.SetCardinal(Block, 0, aBlock);
            FKey.CalcKey(Block, null);
            RC4.PrepareKey(FKey.Key, FKey.KeySizeInBytes);
        }

        internal static void CheckSupportedAlgorithm(byte[] data)
        {
            // Each check throws errUnsupportedEncryption on a mismatch. The flags word at 8 must
            // contain all STRONGCRYPTO bits, and the int at 0xC must equal ENCRYPTED. The hash
            // algorithm at 0x14 and the key length at 0x18 must match TAttRC4CryptoResult.
            int flags = BitOps.GetWord(data, 8);
            if ((flags & Biff8Utils.STRONGCRYPTO) != Biff8Utils.STRONGCRYPTO)
            {
                XlsMessages.ThrowException(XlsErr.errUnsupportedEncryption);
            }

            int encryptionType = BitOps.GetInt32(data, 0xC);
            if (encryptionType != Biff8Utils.ENCRYPTED)
            {
                XlsMessages.ThrowException(XlsErr.errUnsupportedEncryption);
            }

            int hashAlgId = BitOps.GetInt32(data, 0x14);
            if (hashAlgId != TAttRC4CryptoResult.HashAlgId)
            {
                XlsMessages.ThrowException(XlsErr.errUnsupportedEncryption);
            }

            int keyLenBits = BitOps.GetInt32(data, 0x18);
            if (keyLenBits != TAttRC4CryptoResult.KeyLenBits)
            {
                XlsMessages.ThrowException(XlsErr.errUnsupportedEncryption);
            }

            int provType = BitOps.GetInt32(data, 0x1C);
            if (provType != TAttRC4CryptoResult.ProvType)
            {
                //A different cryptography provider is accepted, as all of them implement RC4.
            }
        }
    }
}
