/*
 * Rewrites a formula's parsed-token bytes between the older layouts (file versions 2 to 5) and the
 * version 8 layout, in either direction. Load walks the token stream from Pos to fPos, copying
 * runs of unchanged bytes with Flush and replacing operand tokens with converted payloads from
 * ConvertToBiff8 or ConvertToBiff5. The result is built in ParsedTokens as a list of byte chunks,
 * and the bytes after the token stream are held in Extra. Size and CopyToPtr then write the chunks
 * followed by Extra. LoadBiff5 throws on an unsupported token, while LoadBiff8 returns it as an
 * error value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    #region Helper Classes


    internal partial class TBiff5FormulaConverter
    {


        #region Privates

        /// <summary>
        /// Output chunks in formula order: runs of source bytes copied verbatim alternate with
        /// converted operand payloads. ChangeLastOp relies on the last chunk ending with the token
        /// byte of the operand being converted.
        /// </summary>
        private readonly List<byte[]> ParsedTokens;
        /// <summary>
        /// Bytes after the token stream, such as array constant data; FixArrayValues may rewrite
        /// and lengthen them during a version 5 to 8 load.
        /// </summary>
        private byte[] Extra;

        #endregion

        #region Constructors

        /// <summary>
        /// Starts empty so that Size and CopyToPtr give zero-length output before any load.
        /// </summary>
        internal TBiff5FormulaConverter()
        {
            ParsedTokens = new List<byte[]>();
            Extra = ArrayHelper.Empty<byte>();
        }

        #endregion

        #region Convert Biff5 to 8

        /// <summary>
        /// Converts an old-format cell or area address at tPos into the version 8 layout at rPos,
        /// advancing both offsets. In the old layout, the relative flags sit in bits 14-15 of each
        /// row word and the column is one byte; in version 8 the row is a full word and the flags
        /// move to the top bits of a column word.
        /// </summary>
        private static void ConvertRowsAndColumns5To8(byte[] Data, byte[] Result, ref int tPos, ref int rPos, bool IsArea)
        {
            int row = BitOps.GetWord(Data, tPos);
            int lrow = 0;
            // Only the 14 row bits are kept; the flag bits are moved into the column word below.
            BitOps.SetWord(Result, rPos, row & 0x3FFF);
            rPos += 2;
            tPos += 2;

            if (IsArea)
            {
                lrow = BitOps.GetWord(Data, tPos);
                int erow = lrow & 0x3FFF;
                // A last row of 0x3FFF (the old maximum) can be widened to 0xFFFF, so a
                // full-column area keeps spanning every row.
                if (erow == 0x3FFF && FlxConsts.KeepMaxRowsAndColumnsWhenUpdating) erow = 0xFFFF;
                BitOps.SetWord(Result, rPos, erow);
                rPos += 2;
                tPos += 2;
            }

            // Column low byte, then the row flags as its high byte. Example: row word 0xC005 with
            // column byte 0x02 gives row 5 and column word 0xC002.
            Result[rPos] = Data[tPos];
            ++rPos;
            ++tPos;
            Result[rPos] = (byte)((row >> 8) & 0xC0);
            ++rPos;

            if (IsArea)
            {
                Result[rPos] = Data[tPos];
                ++rPos;
                ++tPos;
                Result[rPos] = (byte)((lrow >> 8) & 0xC0);
                ++rPos;
            }

        }

        /// <summary>
        /// Consumes the 14-byte old 3D header (a signed word, 8 further bytes and two sheet words)
        /// and writes the 2-byte sheet index word of the version 8 reference. Rows and columns
        /// follow, handled by the caller.
        /// </summary>
        private static void Convert3D5To8(bool IsErr, bool IsRef, TExternSheetList ExternSheetList, byte Token, byte[] Data, byte[] Result, ref int tPos, ref int rPos)
        {
            short iSupbook = unchecked((short)BitOps.GetWord(Data, tPos));
            // For a non-negative first word, the 14 bytes are skipped and the result's sheet word
            // is left at zero.
            if (iSupbook >= 0)
            {
                if (IsErr)
                {
                    if (IsRef) Data[tPos-5] += 32;
                    else Data[tPos-5] += 64;
                }
                tPos += 14;
                rPos += 2;
            }
            else
            {
                // For a negative first word, the first and last sheet words at offsets 10 and 12
                // are registered in ExternSheetList, and the returned index becomes the sheet
                // word.
                tPos += 10;
                BitOps.SetWord(Result, rPos, ExternSheetList.AddExternSheet(BitOps.GetWord(Data, tPos), BitOps.GetWord(Data, tPos+2)));
                tPos += 4;
                rPos += 2;
            }
        }

        /// <summary>
        /// Converts the payload of one old-format operand token at tPos, which Load has already
        /// placed just past the token byte. Returns the version 8 payload and advances tPos past
        /// the old payload. When a 2D token must become 3D (Force3D, or a sheet index set by a
        /// preceding 0x1A token), ChangeLastOp rewrites the already-flushed token byte to match the
        /// new payload size.
        /// </summary>
        private byte[] ConvertToBiff8(TExternSheetList ExternSheetList, TExternSheetInFileList ExternSheetsInFile, byte Token, byte[] Data, ref int tPos, ref int ExtraPos, Encoding CodePage, int BiffVersion, bool Force3D, int ExternalSheetIndex)
        {
            byte[] Result;
            int rPos = 0;
            Ptg BaseToken = TBaseParsedToken.CalcBaseToken((Ptg)Token);

            switch (BaseToken)
            {
                // Names are valid inside a 0x1A sheet scope only when that sheet is an add-in
                // referring to a local sheet. They become a 3D name; any other scoped name becomes
                // a one-byte error operand.
                case Ptg.tk_Name:
                    if (ExternalSheetIndex >= 0)
                    {
                        if ((ExternSheetsInFile != null && ExternSheetList != null) && ExternSheetsInFile.IsAddin(ExternalSheetIndex))
                        {
                            if (ExternSheetsInFile.IsRefToLocalSheet(ExternalSheetIndex))
                            {
                                // Token - BaseToken preserves the token's class offset. If Token
                                // is BaseToken + 0x20, the new token is tk_Name3d + 0x20.
                                ChangeLastOp(Token - (int)BaseToken + (int)Ptg.tk_Name3d);
                                Result = new byte[6];
                                BitOps.SetWord(Result, 0, ExternSheetList.AddExternSheet(unchecked(-10), 0));
                                BitOps.SetWord(Result, 2, BitOps.GetWord(Data, tPos));
                            }
                            else Result = CreateRefErr(Token, BaseToken);
                        }
                        else Result = CreateRefErr(Token, BaseToken);
                    }
                    else
                    {
                        // The unscoped name keeps its index word; the remaining two bytes stay
                        // zero.
                        Result = new byte[4];
                        BitOps.SetWord(Result, 0, BitOps.GetWord(Data, tPos));
                    }
                    // The old name payload length depends on the file version, so the source is
                    // skipped by 4, 10 or 14 bytes while the output stays fixed.
                    switch (BiffVersion)
                    {
                        case (int)TExcelFileFormat.v2: tPos += 4; break;
                        case (int)TExcelFileFormat.v3: case (int)TExcelFileFormat.v4: tPos += 10; break;
                        case (int)TExcelFileFormat.v5: tPos += 14; break;
                        default: XlsMessages.ThrowException(XlsErr.ErrInvalidFileFormat); break;
                    }
                    return Result;

                case Ptg.tk_Ref: case Ptg.tk_RefN:
                    if (Force3D || ExternalSheetIndex >= 0)
                    {
                        ChangeLastOp(Token - (int)BaseToken + (int)Ptg.tk_Ref3d);
                        Result = new byte[6];
                        // Convert2D5To3D8 writes at rPos and advances it, so the address follows
                        // at the offset it leaves.
                        Convert2D5To3D8(ExternSheetList, ExternSheetsInFile, ExternalSheetIndex, Data, Result, ref rPos);
                        ConvertRowsAndColumns5To8(Data, Result, ref tPos, ref rPos, false);
                        return Result;
                    }
                    // A plain 3-byte old reference grows to the 4-byte version 8 layout: a row
                    // word plus a column word.
                    Result = new byte[4];
                    ConvertRowsAndColumns5To8(Data, Result, ref tPos, ref rPos, false);
                    return Result;
                
                case Ptg.tk_Area: case Ptg.tk_AreaN:
                    if (Force3D || ExternalSheetIndex >= 0)
                    {
                        ChangeLastOp(Token - (int)BaseToken + (int)Ptg.tk_Area3d);
                        Result = new byte[10];
                        Convert2D5To3D8(ExternSheetList, ExternSheetsInFile, ExternalSheetIndex, Data, Result, ref rPos);
                        ConvertRowsAndColumns5To8(Data, Result, ref tPos, ref rPos, true);
                        return Result;
                    }
                    Result = new byte[8];
                    ConvertRowsAndColumns5To8(Data, Result, ref tPos, ref rPos, true);
                    return Result;
                
                case Ptg.tk_RefErr:
                    if (Force3D || ExternalSheetIndex >= 0)
                    {
                        ChangeLastOp(Token - (int)BaseToken + (int)Ptg.tk_RefErr3d);
                        Result = new byte[6];
                        // The sheet word is zero, and the remaining four address bytes are zero
                        // too. The old 3-byte error payload is skipped.
                        BitOps.SetWord(Result, rPos, 0);
                        rPos += 2;
                        tPos += 3;
                        return Result;
                    }
                    tPos += 3;
                    // The 2D error form keeps no address data: 3 source bytes become 4 zero bytes.
                    return new byte[4];
                
                case Ptg.tk_AreaErr:
                    if (Force3D || ExternalSheetIndex >= 0)
                    {
                        ChangeLastOp(Token - (int)BaseToken + (int)Ptg.tk_AreaErr3d);
                        Result = new byte[10];
                        BitOps.SetWord(Result, rPos, 0);
                        rPos += 2;
                        // The old area error payload is 6 bytes (two row words and two column
                        // bytes); the output is all zeros.
                        tPos += 6;
                        return Result;
                    }
                    tPos += 6;
                    return new byte[8];
                
                case Ptg.tk_Array:
                    switch(BiffVersion)
                    {
                        case (int)TExcelFileFormat.v2: tPos += 6; break;
                        case (int)TExcelFileFormat.v3: case (int)TExcelFileFormat.v4: case (int)TExcelFileFormat.v5: tPos += 7; break;
                        default: XlsMessages.ThrowException(XlsErr.ErrInvalidFileFormat); break;
                    }
                    // Each array token owns the next array block in Extra, in token order, so
                    // ExtraPos must carry over between calls within one Load.
                    ExtraPos = FixArrayValues(ExtraPos, CodePage);


                    // The version 8 array token payload is 7 zero bytes, whatever the old length.
                    return new byte[7];

                case Ptg.tk_Name3d:
                    Result = new byte[6];
                    // Only the name index at offset 10 of the 24-byte old payload is kept; the
                    // leading sheet word of the result stays zero.
                    BitOps.SetWord(Result, 2, BitOps.GetWord(Data, tPos + 10));
                    tPos += 24;
                    return Result;

                case Ptg.tk_Ref3d: case Ptg.tk_RefErr3d:
                    Result = new byte[6];
                    // An old 3D reference is 14 header bytes plus 3 address bytes; the output is a
                    // 2-byte sheet word plus a 4-byte address.
                    Convert3D5To8(BaseToken == Ptg.tk_RefErr3d, true, ExternSheetList, Token, Data, Result, ref tPos, ref rPos);
                    ConvertRowsAndColumns5To8(Data, Result, ref tPos, ref rPos, false);
                    return Result;

                case Ptg.tk_Area3d: case Ptg.tk_AreaErr3d:
                    Result = new byte[10];
                    Convert3D5To8(BaseToken == Ptg.tk_AreaErr3d, false, ExternSheetList, Token, Data, Result, ref tPos, ref rPos);
                    ConvertRowsAndColumns5To8(Data, Result, ref tPos, ref rPos, true);
                    return Result;

                // Any other operand is not convertible, and the whole load fails.
                default: 
                    XlsMessages.ThrowException(XlsErr.ErrInvalidParsedTokenValue, Token); 
                    return null;
            }
        }

        /// <summary>
        /// Rewrites the current token into the error-operand form with the same class offset, and
        /// returns its one-byte payload, left zero.
        /// </summary>
        private byte[] CreateRefErr(byte Token, Ptg BaseToken)
        {
            ChangeLastOp(Token - (int)BaseToken + (int)Ptg.tk_Err);
            byte[] Result = new byte[1];
            return Result;
        }

        /// <summary>
        /// Overwrites the last byte of the last flushed chunk, which Load ensures is the token
        /// being converted. The checked cast throws if the computed token does not fit in a byte.
        /// </summary>
        private void ChangeLastOp(int newtoken)
        {
            byte[] rk = ParsedTokens[ParsedTokens.Count-1];
            //OK to change it since output is going to go to xls, it won't be shared.
            checked {rk[rk.Length - 1] = (byte)newtoken;}
        }

        /// <summary>
        /// Rewrites one array constant in Extra, starting at ExtraPos, from the old encoding to
        /// version 8, and returns the offset just past it. The header is a column-count byte (0
        /// means 256) and a row-count word, both stored in version 8 as count minus one.
        /// </summary>
        private int FixArrayValues(int ExtraPos, Encoding CodePage)
        {
            int cols = Extra[ExtraPos];
            if (cols == 0) cols = 0x100;

            // Example: 3 columns and 2 rows are rewritten as 2 and 1; a column byte of 0 means 256
            // and is stored as 255.
            Extra[ExtraPos] = (byte)(cols - 1);
            int rows = BitOps.GetWord(Extra, ExtraPos + 1);

            BitOps.SetWord(Extra, ExtraPos + 1, rows - 1);
            ExtraPos += 3;
            // The values are edited through a list because string values change length; Extra is
            // replaced by the list's contents at the end.
            List<byte> IntExtra = new List<byte>(Extra);

            for (int i = 0; i < rows; i++)
                for (int j = 0; j < cols; j++)
                {
                    byte b = IntExtra[ExtraPos]; ExtraPos++;
                    int Length;
                    String s;
                    TExcelString xl;
                    byte[] b8;
                    switch (b)
                    {

                        // Value types 0, 1, 4 and 16 each carry a fixed 8-byte payload and are
                        // copied as they are.
                        case 0: ExtraPos += 8; break;
                        case 1: ExtraPos += 8; break;
                        // A string stored with a one-byte length is re-encoded with the code page
                        // as a string with a word length. Its Length + 1 old bytes are replaced,
                        // and ExtraPos is moved past the new bytes.
                        case 2:
                            Length = IntExtra[ExtraPos];
                            s = StrOps.GetBiff5String(false, IntExtra.ToArray(), ExtraPos, CodePage);


                            xl = new TExcelString(TStrLenLength.sle_BiffWord, s, null, false);
                            b8 = new byte[xl.TotalSize()];
                            xl.CopyToPtr(b8, 0);
                            IntExtra.RemoveRange(ExtraPos, Length + 1);
                            IntExtra.InsertRange(ExtraPos, b8);
                            ExtraPos += b8.Length;
                            break;
                        case 4: ExtraPos += 8; break;
                        case 16: ExtraPos += 8; break;

                        // Any other value type aborts the conversion.
                        default: XlsMessages.ThrowException(XlsErr.ErrInvalidArrayValue, b); break;

                    }
                }
            Extra = IntExtra.ToArray();
            return ExtraPos;
        }


        #endregion

        #region Convert Biff8 to 5

        /// <summary>
        /// Converts a version 8 cell or area address at tPos into the old layout at rPos. Returns
        /// true when a row is above 0x3FFF and cannot be stored. In that case the offsets may
        /// already have moved, but the caller discards the whole conversion.
        /// </summary>
        private static bool ConvertRowsAndColumns8To5(byte[] Data, byte[] ResultData, ref int tPos, ref int rPos, bool IsArea)
        {
            int r1 = BitOps.GetWord(Data, tPos);
            if (r1 > 0x3FFF) return true;
            tPos += 2;

            int r2 = 0;
            if (IsArea)
            {
                r2 = BitOps.GetWord(Data, tPos);
                if (r2 > 0x3FFF) return true;
                tPos += 2;
            }

            int c1 = BitOps.GetWord(Data, tPos);
            tPos += 2;

            int c2 = 0;
            if (IsArea)
            {
                c2 = BitOps.GetWord(Data, tPos);
                tPos += 2;
            }

            // The column word's flag bits 14-15 go back into the row word. Example: row 5 with
            // column word 0xC002 gives row word 0xC005 and column byte 0x02.
            BitOps.SetWord(ResultData, rPos, (r1 & 0x3FFF) | (c1 & 0xC000));
            rPos += 2;

            if (IsArea)
            {
                BitOps.SetWord(ResultData, rPos, (r2 & 0x3FFF) | (c2 & 0xC000));
                rPos += 2;
            }



            // Only the low column byte is kept, because the old layout stores the column in one
            // byte.
            ResultData[rPos] = (byte)(c1 & 0xFF);
            rPos += 1;
            if (IsArea)
            {
                ResultData[rPos] = (byte)(c2 & 0xFF);
                rPos += 1;
            }

            return false;
            
        }


        /// <summary>
        /// Writes the 14-byte old 3D header for a version 8 extern sheet index at tPos: a 0xFFFF
        /// word, 8 zero bytes and the first and last sheet positions. Returns true when the
        /// reference cannot be expressed, in which case the caller returns null.
        /// </summary>
        private static bool Convert3D8To5(TWorkbookGlobals Globals, TReferences References, byte Token, byte[] Data, byte[] ResultData, ref int tPos, ref int rPos)
        {
            BitOps.SetWord(ResultData, rPos, 0xFFFF);
            rPos += 2;

            Array.Clear(ResultData, rPos, 8);
            rPos += 8;

            String sSheetName;
            String sLastSheetName;

            int FirstSheetIndex, LastSheetIndex;
            bool Addin;
            String Name;
            References.GetSheetsFromExternSheet(BitOps.GetWord(Data, tPos), out FirstSheetIndex, out LastSheetIndex, out Addin, out Name);

            // Add-in references cannot be mapped to sheet positions, so conversion fails.
            if (Addin) return true;
            
            References.GetSheetNames(BitOps.GetWord(Data, tPos), Globals, out sSheetName, out sLastSheetName);
            tPos +=2;

            // The extern sheet entry is resolved to sheet names and then to their positions in
            // this workbook; a negative position means a name was not found.
            int iSheet = Globals.BoundSheets.SheetNames[sSheetName];
            if (iSheet < 0) return true;
              
            int iLastSheet = Globals.BoundSheets.SheetNames[sLastSheetName];
            if (iLastSheet < 0) return true;

            // Positions must fit in a 16-bit word below 0xFFFF.
            if (iSheet >= 0xFFFF || iLastSheet >= 0xFFFF)
            {
                return true;
            }
            
            BitOps.SetWord(ResultData, rPos, iSheet);
            rPos += 2;
            BitOps.SetWord(ResultData, rPos, iLastSheet);
            rPos += 2;
            return false;

        }


        /// <summary>
        /// Converts the payload of one version 8 operand at tPos into the old layout, advancing
        /// tPos past the version 8 payload. Returns null for any token or address that cannot be
        /// expressed, which makes Load stop with an error value for that token.
        /// </summary>
        private static byte[] ConvertToBiff5(TWorkbookGlobals Globals, TReferences References, byte Token, byte[] Data, ref int tPos)
        {

            byte[] Result;
            int rPos = 0;
            Ptg BaseToken = TBaseParsedToken.CalcBaseToken((Ptg)Token);

            switch (BaseToken)
            {

                case Ptg.tk_Name:
                    // The old name payload is 14 bytes, holding only the name index word copied
                    // here; the 4-byte version 8 payload is skipped.
                    Result = new byte[14];
                    BitOps.SetWord(Result, 0, BitOps.GetWord(Data, tPos));
                    tPos += 4;
                    return Result;

                case Ptg.tk_Ref: case Ptg.tk_RefN:
                    Result = new byte[3];
                    if (ConvertRowsAndColumns8To5(Data, Result, ref tPos, ref rPos, false)) return null;
                    return Result;

                case Ptg.tk_Area: case Ptg.tk_AreaN:
                    Result = new byte[6];
                    if (ConvertRowsAndColumns8To5(Data, Result, ref tPos, ref rPos, true)) return null;
                    return Result;

                case Ptg.tk_RefErr:
                    // Error forms keep only their size: 4 and 8 version 8 bytes become 3 and 6
                    // zero bytes.
                    tPos += 4;
                    return new byte[3];

                case Ptg.tk_AreaErr:
                    tPos += 8;
                    return new byte[6];

                case Ptg.tk_Name3d:
                    // Builds the 24-byte old 3D name: a 0xFFFF leading word and, at offset 10, the
                    // name index taken from offset 2 of the 6-byte version 8 payload.
                    Result = new byte[24];
                    BitOps.SetWord(Result, 0, 0xFFFF);
                    BitOps.SetWord(Result, 10, BitOps.GetWord(Data, tPos + 2));
                    tPos += 6;
                    return Result;

                case Ptg.tk_Ref3d: case Ptg.tk_RefErr3d: 
                    // 17 bytes is the 14-byte 3D header plus a 3-byte address; the area form below
                    // uses 14 + 6 = 20.
                    Result = new byte[17];
                    if (Convert3D8To5(Globals, References, Token, Data, Result, ref tPos, ref rPos)) return null;
                    if (ConvertRowsAndColumns8To5(Data, Result, ref tPos, ref rPos, false)) return null;
                    return Result;

                case Ptg.tk_Area3d: case Ptg.tk_AreaErr3d: 
                    Result = new byte[20];
                    if (Convert3D8To5(Globals, References, Token, Data, Result, ref tPos, ref rPos)) return null;
                    if (ConvertRowsAndColumns8To5(Data, Result, ref tPos, ref rPos, true)) return null;
                    return Result;

                default: 
                    return null;
            }
        }
                
        #endregion

        /// <summary>
        /// Appends Data[bPos..tPos) as one unchanged chunk and moves bPos up to tPos; does nothing
        /// when the run is empty.
        /// </summary>
        private void Flush(byte[] Data, ref int bPos, int tPos)
        {
            if (bPos >= tPos) return;
            byte[] tk = new byte[tPos - bPos];
            Array.Copy(Data, bPos, tk, 0, tPos - bPos);
            ParsedTokens.Add(tk);
            bPos = tPos;
        }

        /// <summary>
        /// Scans tokens from Pos up to fPos, converting in the direction given by ConvertType and
        /// filling ParsedTokens and Extra. Returns null on success, or the first token it cannot
        /// handle; ParsedTokens may then be partly filled. bPos marks the start of the pending
        /// unchanged run, and tPos marks the scan position.
        /// </summary>
        private TFormulaErrorValue Load(byte[] Data, int Pos, int fPos, TFmlaConvert ConvertType, TPxlVersion PxlVersion, TExternSheetList ExternSheetList, TExternSheetInFileList ExternSheetsInFile, TWorkbookGlobals Globals, TReferences References, Encoding CodePage, int BiffVersion, bool Force3D)
        {
            // Bytes after fPos are kept as Extra; when fPos is the end of Data, Extra keeps its
            // previous value, which is empty for a new instance.
            if (fPos < Data.Length)
            {
                Extra = new byte[Data.Length - fPos];
                Array.Copy(Data, fPos, Extra, 0, Extra.Length);
            }
            int ExtraPos = 0;
			
			
            int tPos = Pos;
            int bPos = Pos;
            // Set by a 0x1A token and cleared by 0x1B; while it is non-negative, operands are
            // converted to 3D forms.
            int ExternalSheetIndex = -1;

            while (tPos < fPos)
            {
                byte Token = Data[tPos];
                // Version 8 input starting with token 0x01 or 0x02 is not converted.
                if (ConvertType == TFmlaConvert.Biff8Fmla && Token < 0x03) return new TFormulaErrorValue(Token);
                if (Token >= 0x03 && Token <= 0x16) tPos += 1; //fast track for the default case
                else if (XlsTokens.Is_tk_Operand(Token))
                {
                    tPos += 1;
                    // Flushing just after the token byte makes it the last byte of ParsedTokens,
                    // so the conversion can rewrite it with ChangeLastOp.
                    Flush(Data, ref bPos, tPos);
                    if (ConvertType == TFmlaConvert.Biff5Fmla)
                        ParsedTokens.Add(ConvertToBiff8(ExternSheetList, ExternSheetsInFile, Token, Data, ref tPos, ref ExtraPos, CodePage, BiffVersion, Force3D, ExternalSheetIndex));
                    else
                    {
                        byte[] rk = ConvertToBiff5(Globals, References, Token, Data, ref tPos);
                        if (rk == null) return new TFormulaErrorValue(Token);
                        ParsedTokens.Add(rk);
                    }
                    // The old payload is replaced, so the pending run restarts after it.
                    bPos = tPos;
                    
                }
                else switch (Token)
                {
                    case 0x01: case 0x02:
                        // In version 2 this token takes 4 bytes; a zero byte is appended so it
                        // takes the 5 bytes it has in later versions.
                        if (BiffVersion == (int)TExcelFileFormat.v2)
                        {
                            tPos += 4;
                            Flush(Data, ref bPos, tPos);
                            ParsedTokens.Add(new byte[1]);
                        }
                        else
                        {
                            tPos += 5;
                        }
                        break;

                    case 0x17:
                        if (PxlVersion == TPxlVersion.v1)
                        {
                            // Old-style string constants are re-encoded with the code page: the
                            // token byte is flushed, and the converted string replaces the length
                            // byte and characters.
                            tPos += 1;
                            Flush(Data, ref bPos, tPos);    //Save what we had before.
                            string s = CodePage.GetString(Data, tPos + 1, Data[tPos]);
                            TExcelString xl = new TExcelString(TStrLenLength.sle_BiffChar, s, null, false);
                            byte[] str = new byte[xl.TotalSize()];
                            xl.CopyToPtr(str, 0);

                            ParsedTokens.Add(str);
                            tPos += Data[tPos] + 1;
                            bPos = tPos;
                        }
                        else
                        {
                            // Other strings are skipped unchanged: the token byte, one more byte
                            // and the string length from GetStrLen.
                            tPos += 2 + (int)StrOps.GetStrLen(false, Data, tPos + 1, false, 0);
                        }
                        break;

                    case 0x19:
                        bool ForceArrayConvert = false;
                        if ((Data[tPos + 4] & 0xFF00) > 0x40) //check 2nd token
                        {
                            Flush(Data, ref bPos, tPos);
                            ForceArrayConvert = true;
                        }

                        if (BiffVersion > (int)TExcelFileFormat.v2 && ((Data[tPos + 5] & 0xFF00) > 0x40)) //check 3rd token
                        {
                            Flush(Data, ref bPos, tPos);
                            ForceArrayConvert = true;
                        }
                        // When the high nibble of the byte at tPos+2 is 0x10, a variable part is
                        // also skipped: count + 4 bytes in version 2, or (count + 1) * 8 bytes
                        // otherwise.
                        if ((Data[tPos + 2] & 0xF0) == 0x10)
                        {
                            if (BiffVersion == (int)TExcelFileFormat.v2)
                                tPos += Data[tPos + 3] + 4;
                            else
                                tPos += (BitOps.GetWord(Data, tPos + 3) + 1) * 8;

                        }

                        if (BiffVersion == (int)TExcelFileFormat.v2)
                            tPos += 5;
                        else
                            tPos += 7;

                        // Unless ForceArrayConvert is set, these bytes stay in the pending run and
                        // are copied unchanged.
                        if (ForceArrayConvert) bPos = tPos;

                        if (BiffVersion == (int)TExcelFileFormat.v2 && ForceArrayConvert)
                        {
                            Flush(Data, ref bPos, tPos);
                            ParsedTokens.Add(new byte[1]);
                            
                        }

                        break;

                    case 0x1A:
                        Flush(Data, ref bPos, tPos);
                        // The sheet index is the byte at offset 3 (version 2) or 5, minus one. For
                        // example, a byte of 3 makes operands refer to sheet index 2. The token
                        // itself is dropped from the output, because bPos moves past it.
                        ExternalSheetIndex = BiffVersion == (int)TExcelFileFormat.v2? ((int) Data[tPos + 3]) - 1 : ((int) Data[tPos + 5]) - 1;
                        tPos = tPos + (BiffVersion == (int)TExcelFileFormat.v2 ? 4 : 6);
                        bPos = tPos;
                        break;

                    // Ends the 0x1A scope and is also dropped from the output.
                    case 0x1B:
                        Flush(Data, ref bPos, tPos);
                        tPos = tPos + (BiffVersion == (int)TExcelFileFormat.v2 ? 4 : 6);
                        bPos = tPos;
                        ExternalSheetIndex = -1;                        
                        break;

                    // These tokens are copied unchanged; only their fixed lengths are skipped.
                    case 0x1C: case 0x1D:
                        tPos += 2;
                        break;

                    case 0x1E: tPos += 3;
                        break;

                    case 0x1F:
                        tPos += 9;
                        break;

                    case 0x21: case 0x41: case 0x61:
                        // Function tokens: sz is the length of the bytes after the token in
                        // version 2, where a pad byte is added.
                        AdaptFunction(Data, BiffVersion, ref tPos, ref bPos, 1);
                        break;

                    case 0x22: case 0x42: case 0x62:
                        AdaptFunction(Data, BiffVersion, ref tPos, ref bPos, 2);
                        break;

                    case 0x29: case 0x2E: case 0x2F:
                    case 0x49: case 0x4E: case 0x4F:
                    case 0x69: case 0x6E: case 0x6F:
                        // These tokens are removed from the output: the run before them is
                        // flushed, and bPos skips 2 (version 2) or 3 bytes.
                        Flush(Data, ref bPos, tPos);
                        if (BiffVersion == (int)TExcelFileFormat.v2) tPos += 2; else tPos += 3;
                        bPos = tPos;
                        break;

                    case 0x26: case 0x27: case 0x28:
                    case 0x46: case 0x47: case 0x48:
                    case 0x66: case 0x67: case 0x68:
                        // Also removed from the output, skipping 6 (version 2) or 7 bytes.
                        Flush(Data, ref bPos, tPos);
                        if (BiffVersion == (int)TExcelFileFormat.v2) tPos += 6; else tPos += 7;
                        bPos = tPos;
                        break;

                    default: return new TFormulaErrorValue(Token);
                }

            }

            // Writes the final pending run; without it, trailing operators would be lost.
            Flush(Data, ref bPos, tPos);
            return null;

        }

        /// <summary>
        /// Steps over a function token, whose old version 2 form is one byte shorter. Example: with
        /// sz = 2, version 2 consumes 3 bytes and appends a zero pad byte, making 4, the same as
        /// the 2 + sz bytes consumed for versions 3 to 8.
        /// </summary>
        private void AdaptFunction(byte[] Data, int BiffVersion, ref int tPos, ref int bPos, int sz)
        {
            switch (BiffVersion)
            {
                case (int) TExcelFileFormat.v2:
                    tPos += 1 + sz;
                    Flush(Data, ref bPos, tPos);
                    ParsedTokens.Add(new byte[1]);
                    return;

                case (int) TExcelFileFormat.v3: case (int) TExcelFileFormat.v4: case (int) TExcelFileFormat.v5: case (int) TExcelFileFormat.v8:
                    tPos += 2 + sz;
                    return;
                default: XlsMessages.ThrowException(XlsErr.ErrInvalidFileFormat); break;
           }

        }

		/// <summary>
		/// Converts old-format formula bytes between Pos and fPos to version 8, with the bytes
		/// after fPos as Extra. Throws on the first token it cannot convert.
		/// </summary>
		internal void LoadBiff5(byte[] Data, int Pos, int fPos, TExternSheetList ExternSheetList, TExternSheetInFileList ExternSheetsInFile, TPxlVersion PxlVersion, Encoding CodePage, int BiffVersion, bool Force3D)
		{
			TFormulaErrorValue Token = Load(Data, Pos, fPos, TFmlaConvert.Biff5Fmla, PxlVersion, ExternSheetList, ExternSheetsInFile, null, null, CodePage, BiffVersion, Force3D);
			if (Token != null) XlsMessages.ThrowException(XlsErr.ErrInvalidParsedTokenValue, Token.Token);
		}
		
        internal TFormulaErrorValue LoadBiff8(byte[] Data, int Pos, TWorkbookGlobals Globals, TReferences References)
        {
            // The whole array after Pos is treated as tokens, so Extra stays empty. Code page 1252
            // is passed because this direction creates no strings from code-page bytes; the
            // failing token is returned to the caller instead of throwing.
            return Load(Data, Pos, Data.Length, TFmlaConvert.Biff8Fmla, TPxlVersion.v2, null, null, Globals, References, EncodingHelper.GetEncoding(1252), (int) TExcelFileFormat.v8, false);
        }



        /// <summary>
        /// The exact byte count CopyToPtr writes: all chunks plus Extra.
        /// </summary>
        internal int Size
        {
            get
            {
                int RetVal = Extra.Length;
                for (int i = ParsedTokens.Count - 1; i >= 0; --i)
                {
                    RetVal += ParsedTokens[i].Length;
                }
                return RetVal;
            }
        }
        /// <summary>
        /// Writes the chunks in order followed by Extra. The assert expects the output to end
        /// exactly at the end of Result, so Result must be Pos + Size bytes long.
        /// </summary>
        internal void CopyToPtr(byte[] Result, int Pos)
        {
            int rPos = Pos;

            for (int i = 0; i < ParsedTokens.Count; i++)
            {
                byte[] rk = ParsedTokens[i];
                Array.Copy(rk, 0, Result, rPos, rk.Length);
                rPos += rk.Length;
            }

            Array.Copy(Extra, 0, Result, rPos, Extra.Length);
            rPos += Extra.Length;
            Debug.Assert(rPos == Result.Length);
        }

        /// <summary>
        /// Length of the trailing data, which may differ from the source after array strings are
        /// re-encoded.
        /// </summary>
        public int ExtraSize
        {
            get
            {
                return Extra.Length;
            }
        }
    }
    #endregion

}
