/*
 * Turns a workbook password into cipher keys and checks it against stored verifier data for three
 * schemes: standard AES in ECB mode, agile AES with a separate key per purpose, and an older RC4
 * scheme. VerifyPass first stores the UTF-16 password in the key object and runs the salted,
 * iterated hash (PreCalcKey). It then calls CalcKey with a scheme-specific block key, which fills
 * the shared Key and IV fields that the AES engine or RC4 cipher uses next. Each CalcKey call
 * overwrites Key and IV, so each decryption must use them before the next derivation.
 * TEncryptionUtils supplies the AES engine, random bytes, array fitting and capped stream copying,
 * and two small structs pair parts with their URIs.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Plain holder pairing a chart with the URI it was read from and a TSheetAndId value.
	/// </summary>
	internal struct TXlsxChartAndUri
	{
		public string ChartUri;

		/// <summary>The chart content</summary>
		public TXlsxChartSpace Chart;

		public TSheetAndId SheetAndId;

		public TXlsxChartAndUri(string aChartUri, TXlsxChartSpace aChart, TSheetAndId aSheetAndId)
		{
			ChartUri = aChartUri;
			Chart = aChart;
			SheetAndId = aSheetAndId;
		}
	}

	/// <summary>
	/// Plain holder pairing a source URI with a TPartsAndRelationships value.
	/// </summary>
	internal struct TXlsxWebExtAndUri
	{
		public string SourceUri;

		public FlexCel.Core.TPartsAndRelationships Parts;

		public TXlsxWebExtAndUri(string aSourceUri, FlexCel.Core.TPartsAndRelationships aParts)
		{
			SourceUri = aSourceUri;
			Parts = aParts;
		}
	}

	internal static class TEncryptionUtils
	{
		public const int AgileSegmentSize =  4096;

		/// <summary>
		/// Tries AesCryptoServiceProvider and falls back to AesManaged if that constructor throws.
		/// Key size, padding and chaining mode all come from the parameters, and an unsupported
		/// algorithm throws before the engine is returned. The caller disposes the engine.
		/// </summary>
		public static Aes CreateEngine(TEncryptionParameters EncryptionParameters)
		{
			Aes engine;
			try
			{
				engine = new AesCryptoServiceProvider();
			} 
			catch
			{
				engine = new AesManaged();
			}
			engine.KeySize = CalcKeySizeInBits(EncryptionParameters);
			engine.Padding = EncryptionParameters.Padding;
			engine.Mode = EncryptionParameters.ChainingMode;
			return engine;
		}

		/// <summary>
		/// Only the three AES variants map to a size; any other algorithm raises
		/// ErrBadEncryptionParams.
		/// </summary>
		private static int CalcKeySizeInBits(TEncryptionParameters EncryptionParameters)
		{
			switch (EncryptionParameters.Algorithm)
			{
				case FlexCel.Core.TEncryptionAlgorithm.AES_128:
					return 128;
				case FlexCel.Core.TEncryptionAlgorithm.AES_192:
					return 192;
				case FlexCel.Core.TEncryptionAlgorithm.AES_256:
					return 256;
				default:
					XlsMessages.ThrowException(XlsErr.ErrBadEncryptionParams);
					return 128; // Only needed because visual studio complains the method doesn't return anything.
			}
		}

		/// <summary>
		/// Forces Value to exactly PadSize bytes. For example, a 20-byte SHA-1 hash with PadSize 16
		/// keeps its first 16 bytes, and a 10-byte value gets six PadValue bytes appended. On equal
		/// lengths the same array is returned, not a copy.
		/// </summary>
		public static byte[] PadArray(byte[] Value, int PadSize, byte PadValue)
		{
			if (Value.Length == PadSize) return Value;

			var Ret = new byte[PadSize];
			if (Value.Length< Ret.Length)
			{
				Array.Copy(Value, Ret,Value.Length);
				for (int i = Value.Length; i < Ret.Length; i++)
				{
					Ret[i]= PadValue;
				}
			}
			else
			{
				Array.Copy(Value, Ret,Ret.Length);
			}
			return Ret;
		}
		
		/// <summary>
		/// Copies in 4096-byte chunks, and a MaxSize of zero or less means no limit. The limit is
		/// checked against the output's total Length. With MaxSize 16, an empty output and a
		/// 32-byte read, 16 bytes are written and copying stops with the rest of the input unread.
		/// </summary>
		public static void CopyStream(Stream InputStream, Stream OutputStream, long MaxSize)
		{
			var buffer = new byte[4096]; 

			int bytesRead;
			while ((bytesRead = InputStream.Read(buffer, 0, buffer.Length)) > 0) 
			{
				if (MaxSize > 0 && OutputStream.Length + bytesRead > MaxSize)
				{
					OutputStream.Write(buffer, 0, (int)(MaxSize - OutputStream.Length));
					return;
				}
				OutputStream.Write(buffer, 0, bytesRead);
			}
		}

		/// <summary>
		/// Unlimited chunked copy into an OLE2 stream, running until the source read returns zero.
		/// </summary>
		internal static void CopyStream(Stream SourceStream, TOle2File DataStream)
		{
			var buffer = new byte[4096]; 

			int bytesRead;
			while ((bytesRead = SourceStream.Read(buffer, 0, buffer.Length)) > 0) 
			{
				DataStream.Write(buffer, 0, bytesRead);
			}
		}

		
		/// <summary>
		/// Fills Size bytes from the cryptographic random generator; salts and the RC4 verifier
		/// come from here.
		/// </summary>
		public static byte[] GetRandom(int Size)
		{
			var Ret = new byte[Size];
#pragma warning disable SYSLIB0023 // Type or member is obsolete
			RNGCryptoServiceProvider p = new RNGCryptoServiceProvider();
#pragma warning restore SYSLIB0023 // Type or member is obsolete
			p.GetBytes(Ret);
			return Ret;
		}


	}

	/// <summary>
	/// Padding defaults to None, so data fed to the engine must already fill whole blocks unless a
	/// caller changes it.
	/// </summary>
	internal class TEncryptionParameters
	{
		public FlexCel.Core.TEncryptionAlgorithm Algorithm;
		public CipherMode ChainingMode;
		public PaddingMode Padding = PaddingMode.None;

		public TEncryptionParameters()
		{}

		/// <summary>
		/// ECB ignores any IV, so the IV that standard keys derive has no effect on the cipher.
		/// </summary>
		public static TEncryptionParameters CreateStandard(FlexCel.Core.TEncryptionAlgorithm aAlgorithm)
		{
			var Ret = new TEncryptionParameters();
			Ret.Algorithm = aAlgorithm;
			Ret.ChainingMode = CipherMode.ECB;
			return Ret;
		}
	}

	/// <summary>
	/// Password-derived state shared by all schemes. Salt, Password and SpinCount must be set and
	/// PreCalcKey run before CalcKey, because CalcKey hashes PrecomputedKey with a block key;
	/// subclasses decide how that hash becomes Key and IV.
	/// </summary>
	internal abstract class TEncryptionKey
	{ 
		public int SpinCount;
		public int BlockSize;
		public int KeySizeInBytes;
		public byte[] Salt;
		public byte[] Password;
		public string HashAlgorithmStr;

		/// <summary>
		/// Result of the spin loop, kept so each CalcKey can derive a different key without
		/// repeating it.
		/// </summary>
		private byte[] PrecomputedKey;
		public byte[] Key;
		public byte[] IV;

		public readonly bool VariableIV;

		protected TEncryptionKey(bool aVariableIV)
		{
			VariableIV = aVariableIV;
		}

		/// <summary>
		/// A null side returns the other array itself rather than a copy, and two nulls give null.
		/// </summary>
		protected static byte[] Concat(byte[] h1, byte[] h2)
		{
			if (h1 == null) return h2;
			if (h2 == null) return h1;

			var h = new byte[unchecked(h1.Length + h2.Length)];
			Array.Copy(h1, h, h1.Length);
			Array.Copy(h2, 0, h, h1.Length, h2.Length);
			return h;
		}

		/// <summary>
		/// HashAlgorithmStr is never set by the standard and RC4 key constructors, so those keys
		/// reach the default branch unless something sets the field.
		/// </summary>
		public HashAlgorithm CreateHasher()
		{
			switch (HashAlgorithmStr)
			{
			case "SHA256":
				return CreateSHA256();
			case "SHA512":
				return CreateSHA512();
			default: //default is SHA1 (16.4.2 Data Encryption)
				return CreateSHA1();
			}
		}


#pragma warning disable SYSLIB0021 // Type or member is obsolete
		/// <summary>
		/// Each factory tries the CNG class and falls back to the generic Create method if
		/// construction throws.
		/// </summary>
		private static HashAlgorithm CreateSHA1()
		{
			HashAlgorithm Ret;
			try
			{ 
				Ret = new SHA1Cng(); //SHA1CryptoServiceProvider() cannot be used, as it doesn't support getting intermediate computations.          
			}
			catch
			{
				Ret = SHA1.Create();
			}

			return Ret;
		}

		private static HashAlgorithm CreateSHA512()
		{
			HashAlgorithm Ret;
			try
			{ 
				Ret = new SHA512Cng(); //SHA512CryptoServiceProvider() cannot be used, as it doesn't support getting intermediate computations.          
			}
			catch
			{
				Ret = SHA512.Create();
			}

			return Ret;
		}

		private static HashAlgorithm CreateSHA256()
		{
			HashAlgorithm Ret;
			try
			{ 
				Ret = new SHA256Cng(); //SHA256CryptoServiceProvider() cannot be used, as it doesn't support getting intermediate computations.          
			}
			catch
			{
				Ret = SHA256.Create();
			}
			
			return Ret;
		}
#pragma warning restore SYSLIB0021 // Type or member is obsolete


		/// <summary>
		/// Converts bits to bytes, e.g. 160 bits of SHA-1 to 20.
		/// </summary>
		internal long HashSizeBytes()
		{
			using (var Hash = this.CreateHasher())
			{
				return Hash.HashSize / 8;
			}
		}

		/// <summary>
		/// First hashes Salt followed by Password, then runs SpinCount rounds. Each round hashes a
		/// buffer whose first four bytes SetCardinal fills from the round index, followed by the
		/// previous hash. With SpinCount 0 the result is just the first hash, and one hasher serves
		/// every round because ComputeHash starts fresh each call.
		/// </summary>
		public virtual void PreCalcKey()
		{
			//ECMA 376 Parts 1-4, section 15.2.4.8
			byte[] h = Concat(Salt, Password);
			using (var hasher = CreateHasher())
			{
				h = hasher.ComputeHash(h);
				for (int i = 0; i < SpinCount; i++)
				{
					var iterator = new byte[4 + h.Length];
					iterator.SetCardinal(0, i);
					Array.Copy(h, 0, iterator, 4, h.Length);
					h = hasher.ComputeHash(iterator);
				}
			}
			this.PrecomputedKey = h;
		}

		/// <summary>
		/// Replaces both Key and IV, so a key needed for an earlier step must already have been
		/// used before this runs again.
		/// </summary>
		public void CalcKey(byte[] KeyBlockKey, byte[] IVBlockKey)
		{
			using (var hasher = CreateHasher())
			{
				byte[] b2 = hasher.ComputeHash(Concat(this.PrecomputedKey, KeyBlockKey));

				this.Key = DeriveKey(hasher, b2);
				this.IV = DeriveIV(hasher, IVBlockKey);
			}
		}

		internal byte []Hash(byte[] value)
		{
			using(var hasher = CreateHasher())
			{
				return hasher.ComputeHash(value);
			}
		}

		protected abstract byte[] DeriveKey(HashAlgorithm hasher, byte[] hfinal);
		protected abstract byte[] DeriveIV(HashAlgorithm hasher, byte[] BlockKey);
		/// <summary>
		/// Recomputes IV for a data segment; only the agile key does anything here.
		/// </summary>
		public abstract void CalcDataIV(long SegNum);

	}


	/// <summary>
	/// Standard key: 50000 rounds, 16-byte blocks, and a key built from two hashes of padded
	/// buffers rather than from the password hash directly.
	/// </summary>
	internal class TStandardEncryptionKey: TEncryptionKey
	{
		/// <summary>
		/// Block key that the standard and RC4 verifiers pass to CalcKey.
		/// </summary>
		public static readonly byte[] BlockKey = new byte[8];


		public TStandardEncryptionKey(byte[] aSalt, int aKeySize):
			base(false)
		{
			this.SpinCount = 50000;
			this.BlockSize = 16;
			this.KeySizeInBytes = aKeySize;
			this.Salt = aSalt;
		}

		/// <summary>
		/// The block key is ignored and a placeholder returned, as the cipher runs in ECB.
		/// </summary>
		protected override byte[] DeriveIV(HashAlgorithm hasher, byte[] aBlockKey)
		{
			return new byte[4]; //no IV needed.
		}

		protected override byte[] DeriveKey(HashAlgorithm hasher, byte[] hfinal)
		{
			//ECMA 376 Parts 1-4, section 15.2.4.9
			int requiredKeyLength = this.KeySizeInBytes;
			byte[] b1 = GetX(hasher, hfinal, 0x36);
			byte[] b2 = GetX(hasher, hfinal, 0x5c);

			var derivedKey = new byte[requiredKeyLength];
			// The key takes bytes from b1 first and then from b2. With a 16-byte key and a
			// 20-byte SHA-1 hash, only b1 is used.
			for (int i = 0; i < derivedKey.Length; i++)
			{
				if(i < b1.Length) derivedKey[i] = b1[i];
				else derivedKey[i] = b2[i - b1.Length];
			}
			return derivedKey;
		}

		/// <summary>
		/// Fills 64 bytes with initValue, XORs the hash into the leading bytes, then hashes the
		/// buffer. hfinal must be at most 64 bytes. With a 20-byte SHA-1 input, bytes 20 to 63 keep
		/// initValue.
		/// </summary>
		private static byte[] GetX(HashAlgorithm hasher, byte[] hfinal, byte initValue)
		{
			int generatedKeyLength = hfinal.Length;

			var cbBuff = new byte[64];

			for (int i = 0; i < cbBuff.Length; i++)
			{
				cbBuff[i] = initValue;
			}

			for (int i = 0; i < generatedKeyLength; i++)
			{
				cbBuff[i] = (byte) (cbBuff[i] ^ hfinal[i]); 
			}

			return hasher.ComputeHash(cbBuff);
		}

		public override void CalcDataIV(long SegNum)
		{	
		}
	}


	/// <summary>
	/// Agile key: the verifier input, the verifier hash and the data key value are each decrypted
	/// under a key from their own block key.
	/// </summary>
	internal class TAgileEncryptionKey: TEncryptionKey
	{
		public static readonly byte[] VerifierHashInputBlockKey = { 0xfe, 0xa7, 0xd2, 0x76, 0x3b, 0x4b, 0x9e, 0x79 };
		public static readonly byte[] VerifierHashValueBlockKey = { 0xd7, 0xaa, 0x0f, 0x6d, 0x30, 0x61, 0x34, 0x4e };
		public static readonly byte[] VerifierKeyValueBlockKey = { 0x14, 0x6e, 0x0b, 0xe7, 0xab, 0xac, 0xd0, 0xd6 };

		public TAgileEncryptionKey():
			base(true)
		{}

		/// <summary>
		/// Prepares a key for saving with 100000 rounds and a fresh 16-byte salt. A null password
		/// skips PreCalcKey, so a later CalcKey would hash only the block key.
		/// </summary>
		public static TAgileEncryptionKey CreateForWriting(string aPassword, int KeySizeInBytes)
		{
			var Ret = new TAgileEncryptionKey();
			Ret.SpinCount = 100000;
			Ret.BlockSize = 16;
			Ret.KeySizeInBytes = KeySizeInBytes;
			Ret.Salt = TEncryptionUtils.GetRandom(16);

			if (aPassword != null)
			{
				Ret.Password = Encoding.Unicode.GetBytes(aPassword);
				Ret.PreCalcKey();
			}

			return Ret;
		}

		/// <summary>
		/// SetCardinal writes the segment number into a 4-byte block key, so each segment gets a
		/// different IV from the same salt.
		/// </summary>
		public override void CalcDataIV(long SegNum)
		{	
			var blockKey = new byte[4];
			blockKey.SetCardinal(0, SegNum);
			CalcDataIV(blockKey);
		}

		public void CalcDataIV(byte[] BlockKey)
		{
			using (var hasher = CreateHasher())
			{      
				this.IV = DeriveIV(hasher, BlockKey);
			}
		}


		/// <summary>
		/// With SHA-512 and a 32-byte key, the 64-byte hash is cut to 32. With SHA-1 and a 32-byte
		/// key, the 20-byte hash gets twelve 0x36 bytes appended.
		/// </summary>
		protected override byte[] DeriveKey(HashAlgorithm hasher, byte[] hfinal)
		{
			return TEncryptionUtils.PadArray(hfinal, KeySizeInBytes, 0x36);
		}

		/// <summary>
		/// A null block key, which the verifiers pass through CalcKey, fits the salt itself to
		/// BlockSize. Otherwise the IV is the hash of salt plus block key cut to BlockSize, e.g. a
		/// 20-byte SHA-1 hash cut to 16.
		/// </summary>
		protected override byte[] DeriveIV(HashAlgorithm hasher, byte[] BlockKey)
		{
			var hfinal = this.Salt;
			if (BlockKey != null)
			{
				hfinal = hasher.ComputeHash(Concat(this.Salt, BlockKey));
			}

			return TEncryptionUtils.PadArray(hfinal, this.BlockSize, 0x36); 
		}
	}


	/// <summary>
	/// RC4-scheme key: 50 rounds, and the final hash used directly as the key with no IV.
	/// </summary>
	internal class TXls2003EncryptionKey: TEncryptionKey
	{
		public TXls2003EncryptionKey(byte[] aSalt, int aKeySize):
			base(false)
		{
			this.SpinCount = 50;
			this.BlockSize = 16;
			this.KeySizeInBytes = aKeySize;
			this.Salt = aSalt;
		}

		protected override byte[] DeriveIV(HashAlgorithm hasher, byte[] BlockKey)
		{
			return null; //unused
		}

		/// <summary>
		/// The whole hash is returned; the length the cipher uses is passed separately to
		/// PrepareKey as KeySizeInBytes.
		/// </summary>
		protected override byte[] DeriveKey(HashAlgorithm hasher, byte[] hfinal)
		{
			return hfinal;
		}

		public override void CalcDataIV(long SegNum)
		{	
		}
	}

	/// <summary>
	/// The base VerifyPass only loads the password into the key. Subclasses call it first, then
	/// decrypt and compare their stored values.
	/// </summary>
	internal abstract class TEncryptionVerifier
	{
		protected TEncryptionVerifier()
		{}

		internal virtual bool VerifyPass(string Password, TEncryptionParameters EncParams, TEncryptionKey Key, int DataKeySizeInBytes)
		{
			FillPassword(Password, Key);
			return true;
		}

		/// <summary>
		/// A null password or one over 255 characters is rejected with ErrBadPassword before any
		/// hashing.
		/// </summary>
		public static void FillPassword(string Password, TEncryptionKey Key)
		{
			if (Password == null) XlsMessages.ThrowException(XlsErr.ErrBadPassword);
			if (Password.Length > 255) XlsMessages.ThrowException(XlsErr.ErrBadPassword);

			Key.Password = System.Text.Encoding.Unicode.GetBytes(Password);
			Key.PreCalcKey();
		}

		/// <summary>
		/// Keeps at most MaxSize bytes of plaintext, dropping anything after the value being
		/// checked.
		/// </summary>
		protected static byte[] DecryptBytes(byte[] EncryptedVerifier, ICryptoTransform Decryptor, int MaxSize)
		{
			byte[] Ret;
			using (var InStream = new MemoryStream(EncryptedVerifier))
			using (CryptoStream csDecrypt = new CryptoStream(InStream, Decryptor, CryptoStreamMode.Read))
			{
				Ret = GetBytesFromCryptoStream(csDecrypt, MaxSize);
			}
			return Ret;
		}

		/// <summary>
		/// FlushFinalBlock runs before the buffer is read, so the last block is part of the result.
		/// </summary>
		public static byte[] EncryptBytes(byte[] DecryptedData, ICryptoTransform Encryptor, int PadMultiple)
		{
			using (var MemFileErrors = new MemoryStream())
			using (CryptoStream csDecrypt = new CryptoStream(MemFileErrors, Encryptor, CryptoStreamMode.Write))
			{
				csDecrypt.Write(DecryptedData, 0, DecryptedData.Length);
				csDecrypt.FlushFinalBlock();
				return MemFileErrors.ToArray();
			}
		}

		static private byte [] GetBytesFromCryptoStream(CryptoStream cs, int MaxSize)
		{
			using (var x = new MemoryStream())
			{
				TEncryptionUtils.CopyStream(cs, x, MaxSize);
				return x.ToArray();
			}
		}
	}

	internal class TStandardEncryptionVerifier: TEncryptionVerifier
	{
		public byte[] EncryptedVerifier;
		public int VerifierHashSizeBytes;
		public byte[] EncryptedVerifierHash;

		public TStandardEncryptionVerifier()
		{}

		internal override bool VerifyPass(string Password, TEncryptionParameters EncParams, TEncryptionKey Key, int DataKeySizeInBytes)
		{
			if(!base.VerifyPass(Password, EncParams, Key, DataKeySizeInBytes)) return false;

			// The IV argument is null, so the standard key returns its placeholder IV.
			Key.CalcKey(TStandardEncryptionKey.BlockKey, null);
			byte[] verifier, verifierHash;
			using (var engine = TEncryptionUtils.CreateEngine(EncParams))
			using(var decryptor = engine.CreateDecryptor(Key.Key, Key.IV))
			{
				// One decryptor serves both values, first the verifier capped at 16 bytes and then
				// its hash capped at 32.
				verifier = DecryptBytes(EncryptedVerifier, decryptor, 16);
				verifierHash = DecryptBytes(EncryptedVerifierHash, decryptor, 32);
			}
			using(HashAlgorithm hasher = Key.CreateHasher())
			{
				byte[] computedHash = hasher.ComputeHash(verifier);

				// Only VerifierHashSizeBytes bytes are compared, so a 32-byte decrypted buffer
				// holding a 20-byte SHA-1 digest can still match.
				if (FlexCel.Core.FlxUtils.CompareMem(verifierHash, 0, computedHash, 0, VerifierHashSizeBytes))
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// RC4 verifier: the first constructor takes stored values for checking, and the second
	/// generates new ones for saving.
	/// </summary>
	internal class TXls2003EncryptionVerifier: TEncryptionVerifier
	{
		public byte[] EncryptedVerifier;
		public int VerifierHashSizeBytes;
		public byte[] EncryptedVerifierHash;

		internal TXls2003EncryptionVerifier(byte[] aEncryptedVerifier, byte[] aEncryptedVerifierHash)
		{
			this.EncryptedVerifier = aEncryptedVerifier;
			this.VerifierHashSizeBytes = aEncryptedVerifierHash.Length;
			this.EncryptedVerifierHash = aEncryptedVerifierHash;
		}

		/// <summary>
		/// Hashes a random 16-byte verifier, then encrypts the verifier and its hash in place with
		/// one RC4 instance, verifier first; VerifyPass applies the cipher in the same order. The
		/// key must already hold a precomputed password hash, as CalcKey runs here. Only 16 bytes
		/// of the hash are compared later.
		/// </summary>
		internal TXls2003EncryptionVerifier(TEncryptionKey Key)
		{
			this.EncryptedVerifier = TEncryptionUtils.GetRandom(16);
			this.VerifierHashSizeBytes = 16; //For RC4.
			using(HashAlgorithm hasher = Key.CreateHasher())
			{
				this.EncryptedVerifierHash = hasher.ComputeHash(EncryptedVerifier);
			}

			//Encrypt

			Key.CalcKey(TStandardEncryptionKey.BlockKey, null);
			var cipher = new TFlexCelRC4();
			cipher.PrepareKey(Key.Key, Key.KeySizeInBytes);
			cipher.Encrypt(EncryptedVerifier, 0, EncryptedVerifier.Length);
			cipher.Encrypt(EncryptedVerifierHash, 0, EncryptedVerifierHash.Length);
		}

		internal override bool VerifyPass(string Password, TEncryptionParameters EncParams, TEncryptionKey Key, int DataKeySizeInBytes)
		{
			if(!base.VerifyPass(Password, EncParams, Key, DataKeySizeInBytes)) return false;

			Key.CalcKey(TStandardEncryptionKey.BlockKey, null);
			// RC4 works in place, so the stored arrays are copied first and stay encrypted for
			// another attempt.
			var EncryptedVerifier = new byte[this.EncryptedVerifier.Length];
			Array.Copy(this.EncryptedVerifier, 0, EncryptedVerifier, 0, this.EncryptedVerifier.Length);
			var EncryptedVerifierHash = new byte[this.EncryptedVerifierHash.Length];
			Array.Copy(this.EncryptedVerifierHash, 0, EncryptedVerifierHash, 0, this.EncryptedVerifierHash.Length);

			//Decrypt
			var rc4 = new TFlexCelRC4();
			rc4.PrepareKey(Key.Key, Key.KeySizeInBytes);
			rc4.Encrypt(EncryptedVerifier, 0, EncryptedVerifier.Length); //when decrypting, encrypt again to get the original.
			rc4.Encrypt(EncryptedVerifierHash, 0, EncryptedVerifierHash.Length);

			using(HashAlgorithm hasher = Key.CreateHasher())
			{
				byte[] computedHash = hasher.ComputeHash(EncryptedVerifier);

				if (FlexCel.Core.FlxUtils.CompareMem(EncryptedVerifierHash, 0, computedHash, 0, VerifierHashSizeBytes))
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Agile verifier holding three encrypted values, each under a key derived from its own block
	/// key.
	/// </summary>
	internal class TAgileEncryptionVerifier: TEncryptionVerifier
	{
		public byte[] EncryptedVerifierHashValue;
		public byte[] EncryptedVerifierHashInput;
		public byte[] EncryptedKeyValue;

		public TAgileEncryptionVerifier()
		{}

		/// <summary>
		/// The hash-input key must be used before CalcKey derives the hash-value key, since both
		/// share Key and IV. On success Key.Key is replaced by the decrypted data key.
		/// </summary>
		internal override bool VerifyPass(string Password, TEncryptionParameters EncParams, TEncryptionKey Key, int DataKeySizeInBytes)
		{
			if(!base.VerifyPass(Password, EncParams, Key, DataKeySizeInBytes)) return false;

			using (var engine = TEncryptionUtils.CreateEngine(EncParams))
			{
				Key.CalcKey(TAgileEncryptionKey.VerifierHashInputBlockKey, null);

				byte[] verifierHash;
				using (var decryptor = engine.CreateDecryptor(Key.Key, Key.IV))
				{
					// The decrypted input is capped at the salt length, then hashed.
					verifierHash = DecryptBytes(EncryptedVerifierHashInput, decryptor, Key.Salt.Length);
					verifierHash = Key.Hash(verifierHash);				
				}

				Key.CalcKey(TAgileEncryptionKey.VerifierHashValueBlockKey, null);
				byte[] computedVerifierHash;
				using (var decryptor = engine.CreateDecryptor(Key.Key, Key.IV))
				{
					// Capped to the computed hash's length so padding after it does not affect the
					// comparison.
					computedVerifierHash = DecryptBytes(EncryptedVerifierHashValue, decryptor, verifierHash.Length);
				}

				if (!FlexCel.Core.FlxUtils.CompareMem(computedVerifierHash, verifierHash))
				{
					return false;
				}
				CalcDataKey(Key, engine, DataKeySizeInBytes);
			}
			return true;

		}

		/// <summary>
		/// Derives a key from the third block key, decrypts the stored data key, and keeps
		/// DataKeySizeInBytes bytes; IV stays the salt-derived value.
		/// </summary>
		private void CalcDataKey(TEncryptionKey Key, Aes Engine, int DataKeySizeInBytes)
		{
			Key.CalcKey(TAgileEncryptionKey.VerifierKeyValueBlockKey, null);
			using (var decryptor = Engine.CreateDecryptor(Key.Key, Key.IV))
			{
				Key.Key = DecryptBytes(EncryptedKeyValue, decryptor, DataKeySizeInBytes);
			}
		}
	}
}
