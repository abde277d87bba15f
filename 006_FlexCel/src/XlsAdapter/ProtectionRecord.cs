/*
 * Holds the workbook and sheet protection records and the file encryption header. TFilePassRecord
 * reads its data to decide the encryption scheme, then builds the matching TEncryptionEngine from
 * fixed or computed offsets. The protect-flag records share TBaseProtectRecord, which keeps a
 * single flag word at offset 0. TFileSharingRecord and TPasswordRecord store a password hash word,
 * computed with TXorEncryption.CalcHash. TPasswordRecord also carries xlsx hash settings in fields
 * outside its byte data, so it must copy them by hand in DoCopyTo.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	#region TEncryptionEngine
	/// <summary>
	/// The contract an encryption scheme must meet. Every encode and decode overload takes the
	/// stream position and the record length along with the data. An engine can also give back the
	/// FILEPASS record it needs and its length, and can test a password.
	/// </summary>
	internal abstract class TEncryptionEngine 
	{
		#region Public Methods
		internal abstract byte[] Decode(byte[] Data, long StreamPosition, int StartPos, int Count, int RecordLen);
		internal abstract byte[] Encode(byte[] Data, long StreamPosition, int StartPos, int Count, int RecordLen);
		internal abstract byte Encode(byte Data, long StreamPosition, int RecordLen);
		internal abstract ushort Encode(ushort Data, long StreamPosition, int RecordLen);
		internal abstract uint Encode(uint Data, long StreamPosition, int RecordLen);
		internal abstract byte[] GetFilePassRecord();
		internal abstract int GetFilePassRecordLen();
		internal abstract bool CheckHash(string Password);
		#endregion
	
	}
	#endregion

	#region TFilePassRecord
	internal class TFilePassRecord: TxBaseRecord
	{

		readonly bool IsPxl;

		#region Constructors
		internal TFilePassRecord(int aId, byte[] aData, bool aIsPxl, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{
			IsPxl = aIsPxl;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The first word picks the scheme: 0 is XOR, 1 with a version word of 1 is standard, and any
		/// other value is treated as strong encryption. Pxl files skip this test.
		/// </summary>
		internal TEncryptionType EncryptionType
		{
			get
			{
				if (IsPxl) return TEncryptionType.PxlPassword;
				if (GetWord(0) == 0x0000) return TEncryptionType.XorPassword;
				if (GetWord(0) == 0x0001 && GetWord(2) == 0x0001) return TEncryptionType.StandardEncryption;
				return TEncryptionType.StrongEncryption;
			}
		}

		#endregion

		#region Public Methods
		internal TEncryptionEngine CreateEncryptionEngine(string Password)
		{
			// Pxl files use the same TXorEncryption engine, but its two words are read from
			// offsets 28 and 30 instead of 2 and 4.
			if (IsPxl) return new TXorEncryption(GetWord(28), GetWord(30), Password);
			if (EncryptionType == TEncryptionType.XorPassword) return new TXorEncryption(GetWord(2), GetWord(4), Password);
			// The three 16-byte arrays sit back to back: 6 to 21, 22 to 37 and 38 to 53.
			if (EncryptionType == TEncryptionType.StandardEncryption) return new TStandardEncryption(GetArray(6, 16), GetArray(22, 16), GetArray(38, 16));

			if (EncryptionType == TEncryptionType.StrongEncryption) 
			{
				// The algorithm is checked on the raw data before any offsets below are read.
				TStrongEncryption.CheckSupportedAlgorithm(Data);

				//Mandatory Encryption Info
				int offset = 10 + GetWord(8);
				int encryptionInfoLen = (int)GetCardinal(offset);
				// A zero-length info block is rejected rather than read.
				if (encryptionInfoLen == 0)
				{
					XlsMessages.ThrowException(XlsErr.ErrEncryptionTypeNotImplemented);
				}
				byte[] padding = GetArray(offset + 4, encryptionInfoLen);
				byte[] keyValue = GetArray(offset + 4 + encryptionInfoLen, 32);

				//Encryption verifier
				long salt = GetCardinal(offset + 4 + encryptionInfoLen + 32);
				// A salt of zero is rejected in the same way.
				if (salt == 0)
				{
					XlsMessages.ThrowException(XlsErr.ErrEncryptionTypeNotImplemented);
				}
				byte[] encryptedVerifier = GetArray(offset + 4 + encryptionInfoLen + 32 + 36, 32);

				return new TStrongEncryption(GetWord(2), padding, keyValue, encryptedVerifier);
			}
			XlsMessages.ThrowException(XlsErr.ErrEncryptionTypeNotImplemented);
			return null;

		}
		#endregion
	}
	#endregion

	#region TWriteProtRecord
	internal class TWriteProtRecord: TxBaseRecord
	{
		#region Constructors
		internal TWriteProtRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec){}
		
		/// <summary>
		/// Builds the record with empty data, so it carries no fields.
		/// </summary>
		internal TWriteProtRecord(): base(BiffRecordConsts.WriteProtect, FlexCel.Core.ArrayHelper.Empty<byte>(), null)
		{

		}
		#endregion
	}
	#endregion

	#region TWriteAccessRecord
	internal class TWriteAccessRecord: TxBaseRecord
	{
		#region Constructors
		internal TWriteAccessRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec){}

		#endregion

		#region Properties
		internal string UserName
		{
			get
			{
				string res;
				string s;
				long next;
				// Reads the string at offset 0. The end position it returns is not used.
				StrOps.GetSimpleString(true, Data, 0, false, XlsBiff.BiffVersion, out s, out next);
				res = s;
				
				return res;
			}
			set
			{
				// A null name is written as an empty string and the name is cut to 32 characters.
				// It is then written as a string with a one-byte length at offset 0. Every byte
				// after it up to the end of the existing Data is set to 32, the ASCII space, so
				// any text from an older, longer name is blanked out. Data is never resized.
				string s = value ?? string.Empty;
				if (s.Length > 32) s = s.Substring(0, 32);

				TExcelString xls = new TExcelString(TStrLenLength.h1b, s, null, false);				
				xls.CopyToPtr(Data, 0);

				int i = xls.TotalSize();
				while (i< Data.Length)
				{
					Data[i] = 32;
					i++;
				}
			}
		}

		internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
		{
			// When the save settings exclude write-access records, nothing is written at all.
			if ((SaveData.ExcludedRecords & TExcludedRecords.WriteAccessRecords) > TExcludedRecords.None) return;
			base.SaveToStream (Workbook, SaveData, Row);
		}
		#endregion
	}
	#endregion

	#region TFileSharingRecord
	internal class TFileSharingRecord: TxBaseRecord
	{
		#region Constructors
		internal TFileSharingRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec){}
		
		/// <summary>
		/// Builds the record as a flag word at offset 0, a hash word at offset 2 and the user
		/// string at offset 4. When PassIsHash is true, the password is taken as hex text and
		/// converted only if it has at most four characters. A longer value leaves the hash at 0,
		/// because the new array starts zeroed.
		/// </summary>
		internal TFileSharingRecord(bool aRecommendReadOnly, string aPassword, string aUser, bool PassIsHash): base(BiffRecordConsts.FileSharing, FlexCel.Core.ArrayHelper.Empty<byte>(), null)
		{
			if (aUser == null) aUser = string.Empty;
			TExcelString u = new TExcelString(TStrLenLength.h1b, aUser, null, false);
			// Data must be allocated before RecommendReadOnly and the hash are set, since both
			// write into it with SetWord.
			Data = new byte[2+2+u.TotalSize()];
		
			RecommendReadOnly = aRecommendReadOnly;

			if (PassIsHash)
			{
				if (aPassword == null || aPassword.Length == 0)
				{
					SetWord(2, 0);
				}
				else if (aPassword.Length <= 4)
				{
					SetWord(2, PlatformSpecific.HexToNumber(aPassword));
				}
			}
			else
			{
				SetPassword(aPassword);
			}

			u.CopyToPtr(Data, 4);
		}
		#endregion

		#region Properties
		internal bool RecommendReadOnly
		{
			get
			{
				// Only the exact value 1 reads as true. Any other nonzero value reads as false.
				return GetWord(0) == 0x0001;
			}
			set
			{
				if(value) SetWord(0, 0x0001); else SetWord(0, 0);
			}
		}
		#endregion
		#region Public Methods
		internal void SetPassword(string Pass)
		{
			// A null or empty password stores a hash of 0.
			if (Pass == null || Pass.Length == 0) SetWord(2, 0); else SetWord(2, TXorEncryption.CalcHash(Pass));
		}
		
		internal int HashedPass
		{
			get
			{
				return GetWord(2);
			}
		}

		internal string User
		{
			get
			{
				string u;
				long next;
				StrOps.GetSimpleString(true, Data, 4, false, XlsBiff.BiffVersion, out u, out next);
				return u;
			}
		}

		#endregion
	}

	#endregion

	#region TBaseProtectRecord
	internal class TBaseProtectRecord: TxBaseRecord
	{
		#region Constructors
		internal TBaseProtectRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec){}
		#endregion
		#region Properties
		internal bool Protected
		{
			get
			{
				// Only a word of exactly 1 counts as protected. The setter always writes 1 or 0.
				return GetWord(0) == 0x0001;
			}
			set
			{
				if (value) SetWord(0, 0x0001); else SetWord(0, 0);
			}
		}

		#endregion
	}

	internal class TProtectRecord: TBaseProtectRecord
	{
		#region Constructors
		internal TProtectRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec){}

		/// <summary>
		/// The two zeroed bytes hold only the flag word, so a new record starts unprotected.
		/// </summary>
		internal TProtectRecord(): base(BiffRecordConsts.Protect, new byte[2], null){}

		internal TProtectRecord(bool Protect): this()
		{
			Protected = Protect;
		}
		#endregion
	}

	internal class TObjProtectRecord: TBaseProtectRecord
	{
		#region Constructors
		internal TObjProtectRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec){}
		
		internal TObjProtectRecord(): base(BiffRecordConsts.ObjProtect, new byte[2], null){}
	
		#endregion
	}

	internal class TWindowProtectRecord: TBaseProtectRecord
	{
		#region Constructors
		internal TWindowProtectRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec){}
		
		internal TWindowProtectRecord(): base(BiffRecordConsts.WindowProtect, new byte[2], null){}

		internal TWindowProtectRecord(bool Protect): this()
		{
			Protected = Protect;
		}
		#endregion
	}

	internal class TScenProtectRecord: TBaseProtectRecord
	{
		#region Constructors
		internal TScenProtectRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec){}

		internal TScenProtectRecord(): base(BiffRecordConsts.ScenProtect, new byte[2], null){}

		#endregion
	}
	#endregion

	#region TPasswordRecord
	internal class TPasswordRecord: TxBaseRecord
	{
		/// <summary>
		/// These xlsx settings live outside Data, so the base copy does not carry them. DoCopyTo
		/// copies them explicitly.
		/// </summary>
		internal string XlsxAlgorithmName;
		internal string XlsxHashValue;
		internal string XlsxSaltValue;
		internal int XlsxSpinCount;

		#region Constructors
		internal TPasswordRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec){}

		internal TPasswordRecord(): base(BiffRecordConsts.Password, new byte[2], null){}

		internal TPasswordRecord(int Hash): this()
		{
			SetWord(0, Hash);
		}

		internal TPasswordRecord(string aXlsxAlgorithmName, string aXlsxHashValue, string aXlsxSaltValue, int aXlsxSpinCount): this()
		{
			XlsxAlgorithmName = aXlsxAlgorithmName;
			XlsxHashValue = aXlsxHashValue;
			XlsxSaltValue = aXlsxSaltValue;
			XlsxSpinCount = aXlsxSpinCount;
		}
		#endregion
		#region Public Methods
		internal void SetPassword(string Pass)
		{
			// The xlsx settings are cleared first so HasXlsxValue turns false. This way a new
			// password never sits beside a stale xlsx hash.
			XlsxAlgorithmName = null;
			XlsxHashValue = null;
			XlsxSaltValue = null;
			XlsxSpinCount = 0;

			if (Pass == null || Pass.Length == 0) SetWord(0, 0); else SetWord(0, TXorEncryption.CalcHash(Pass));
		}
		
		internal int GetHash()
		{
			return GetWord(0);
		}

		internal bool HasXlsValue
		{
			// A hash word of 0 means no xls password is stored.
			get { return GetWord(0) != 0; }
		}

		internal bool HasXlsxValue
		{
			get
			{
				return !string.IsNullOrEmpty(XlsxHashValue);
			}
		}

		#endregion

		#region CopyToOperations
		protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
		{
			// The base copy duplicates the byte data. The cast holds because the copy is made from
			// this TPasswordRecord.
			TPasswordRecord br = (TPasswordRecord)base.DoCopyTo(SheetInfo);
			br.XlsxAlgorithmName = XlsxAlgorithmName;
			br.XlsxHashValue = XlsxHashValue;
			br.XlsxSaltValue = XlsxSaltValue;
			br.XlsxSpinCount = XlsxSpinCount;
			return br;
		}
		#endregion
	}
	#endregion
}
