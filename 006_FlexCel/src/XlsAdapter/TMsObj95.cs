/*
 * Reads an MsObj95 drawing-object record: its object type, cell anchor and anchor mode, shape name
 * and attached formula, all from fixed offsets in the record data. Optional trailing fields are
 * guarded by length checks and yield 0 or a marker value when the record is too short. ShapeName
 * and GetObjectFormula rely on Picture_cchNameWithPad and cbMacro to locate the variable-length
 * parts. Below BIFF5, the formula is rebuilt from the name list instead of from record bytes.
 */
using System;
using FlexCel.Core;
using System.Text;

namespace FlexCel.XlsAdapter
{
	#region TMsObj95
	/// <summary>
	/// MsObj. Does some special stuff for biff 8.
	/// </summary>
	internal class TMsObj95: TxBaseRecord
	{
		[Borrower]
		internal ExcelFile xls;
		internal Encoding CodePage;

		internal TMsObj95(byte[] aData, ExcelFile aXls, TContinueRecord aContinueRec, Encoding aCodePage):base(BiffRecordId.MsObj95, aData, aContinueRec)
		{
			xls = aXls;
			CodePage = aCodePage;
		}


		internal TObjectType ObjType()
		{
			// The type code is the word at offset 4; codes not listed, such as 10, give Unknown.
			switch(BitOps.GetWord(Data, 4))
			{
				case 0:
					return TObjectType.Group;
				case 1:
					return TObjectType.DrawnLine;
				case 2:
					return TObjectType.Rectangle;
				case 3:
					return TObjectType.Ellipse;
				case 4:
					return TObjectType.Button;
				case 5:
					return TObjectType.Diagram;
				case 6:
					return TObjectType.TextBox;
				case 7:
					return TObjectType.CComment;
				case 8:
					return TObjectType.Pict;
				case 9:
					return TObjectType.CheckBox;
				case 11:
					return TObjectType.List;
				case 12:
					return TObjectType.GroupBox;
				case 13:
					return TObjectType.ComboBox;
				case 14:
					return TObjectType.DropDown;
				case 15:
					return TObjectType.Spin;
				case 16:
					return TObjectType.ScrollBar;
				case 17:
					return TObjectType.Label;
				case 18:
					return TObjectType.Line;
				case 19:
					return TObjectType.MacroButton;
				case 20:
					return TObjectType.PictureLink;
				default:
					return TObjectType.Unknown;
			}
		}


		public TClientAnchor Anchor()
		{
			return new TClientAnchor(AnchorType, Row1, Dy1, Col1, Dx1, Row2, Dy2, Col2, Dx2);
		}


		public TFlxAnchorType AnchorType
		{
			get
			{
				// Two bits of byte 18 pick the mode: both set gives MoveAndSizeWithCells, only
				// 0x20 gives NoMove, only 0x40 gives Absolute, and neither gives MoveWithCells.
				bool SizeObjChanges = (Data[18] & 0x20) > 0;
				bool SizeObjMoves = (Data[18] & 0x40) > 0;

				if (SizeObjChanges)
				{
					if (SizeObjMoves) return TFlxAnchorType.MoveAndSizeWithCells;
					return TFlxAnchorType.NoMove;
				}
				else
				{
					if (SizeObjMoves) return TFlxAnchorType.Absolute;
					return TFlxAnchorType.MoveWithCells;
				}
			}
		}

		/// <summary>
		/// Column words come before row words in the data: Col1 at 22, Row1 at 26, Col2 at 30 and
		/// Row2 at 34, each followed by its offset word.
		/// </summary>
		public int Row1 {get {return GetWord(26);}}
		public int Dy1 {get {return GetWord(28);}}
		public int Col1 {get {return GetWord(22);}}
		public int Dx1 {get {return GetWord(24);}}
		public int Row2 {get {return GetWord(34);}}
		public int Dy2 {get {return GetWord(36);}}
		public int Col2 {get {return GetWord(30);}}
		public int Dx2 {get {return GetWord(32);}}

		public TObjectProperties Properties
		{
			get
			{
				TObjectProperties ret = new TObjectProperties(Anchor());
				return ret;
			}
		}


		public int cbMacro
		{
			get
			{
				if (Data.Length <= 55) return 0; //Checkboxes do not have this.
 					return GetWord(56);
			}
		}

		public int Picture_cbPictFmla
		{
			get
			{
				const int Index = 62;
				if (Data.Length <= Index) return 0; //Macro Buttons do not have this.
				return GetWord(Index);
			}
		}

		public int Picture_cchName
		{
			get
			{
				// 0x7fff marks a missing padded name area; being above 255, it makes ShapeName
				// return null.
				if (Picture_cchNameWithPad == 0) return 0x7fff;
				if (Data.Length <= 64) return 255;
				return Data[64];
			}
		}

		public int Picture_cchNameWithPad
		{
			get
			{
				// Zero when the data ends at or before byte 70, byte 68 is 14, or byte 70 is zero;
				// otherwise byte 70 is rounded down to a multiple of 16 and 32 is added, so 20
				// gives 48.
				if (Data.Length <= 70 || Data[68] == 14) return 0;
				if (Data[70] == 0) return 0;
				return 32 + (Data[70] / 16) * 16;
			}
		}

		public string ShapeName(Encoding CodePage, int BiffVersion)
		{
			// Returns null for versions before BIFF5, for groups, and when the name length exceeds
			// 255; otherwise the name is read from offset 70.
			if (BiffVersion < BiffVersionData.BIFF5) return null;
			if (ObjType() == TObjectType.Group) return null;
			if (Picture_cchName > 255) return null;

			return StrOps.GetBiff5String(false, Data, 70, Picture_cchName, CodePage);
		}

		public TObjFormula GetObjectFormula(Encoding FmlaCodePage, int BiffVersion, TNameRecordList Names, TFunctionCache FunctionCache, TExternSheetList ExternSheetList, TExternSheetInFileList ExternSheetsInFile)
		{
			if (ObjType() == TObjectType.Group) return null;

			if (BiffVersion < BiffVersionData.BIFF5) return GetObjectFormulaBiff34(Names);

			if (Picture_cbPictFmla <= 0) return null;

			// The formula follows the padded name and the macro bytes, with its length in the word
			// just before it: padding 48 and no macro puts the length at 116 and the tokens at
			// 118.
			return ReadFMLA(70 + Picture_cchNameWithPad + cbMacro, GetWord(68 + Picture_cchNameWithPad + cbMacro), FmlaCodePage, BiffVersion, Names, FunctionCache, ExternSheetList, ExternSheetsInFile);
		}

		private TObjFormula GetObjectFormulaBiff34(TNameRecordList names)
		{
			if (Data.Length < 66) return null;
			// Byte 65 holds a 1-based index into the name list; an index out of range or an empty
			// entry gives null.
			int ObjIdIndex = Data[65] - 1;

			if (ObjIdIndex < 0 || ObjIdIndex >= names.Count) return null;

			TNameRecord nm = names[ObjIdIndex];

			if (nm == null || nm.Data == null) return null;

			if (nm.Name != null && nm.Name.Length > 1 && nm.Name[0] == '\x0C') //Control name, should be same as macro from name.
			{
				return new TObjFormula(nm.Data.Clone());
			}

			// Other names become a one-token formula that refers to the name by its 1-based index.
			TBaseParsedToken[] arr = new TBaseParsedToken[1];

			arr[0] = new TNameToken(Ptg.Name, ObjIdIndex + 1);

			return new TObjFormula(new TParsedTokenList(arr));
		}


		private TObjFormula ReadFMLA(int position, int len, Encoding FmlaCodePage, int BiffVersion, TNameRecordList Names, TFunctionCache FunctionCache, TExternSheetList ExternSheetList, TExternSheetInFileList ExternSheetsInFile)
		{
			TBiff5FormulaConverter f = new TBiff5FormulaConverter();
			// Converts the BIFF5 tokens between position and position+len into the newer token
			// format.
			f.LoadBiff5(Data, position, position+len, ExternSheetList, ExternSheetsInFile, TPxlVersion.v2003, FmlaCodePage, BiffVersion, true);

			int newSize = f.Size;
			byte[] Ret = new byte[4 + newSize]; //4: cce, cbAlgorithm

			f.CopyToPtr(Ret, 4);
			// Both header words hold the token size minus ExtraSize, and parsing starts at offset
			// 4, where CopyToPtr placed the converted tokens.
			int fmlalen = newSize - f.ExtraSize;
			BitOps.SetWord(Ret, 0, fmlalen);
			BitOps.SetWord(Ret, 2, fmlalen);

			int ptr = 4;
			return new TObjFormula(Ret,ref ptr, Names, FunctionCache);
		} 		
	}
	#endregion
}
