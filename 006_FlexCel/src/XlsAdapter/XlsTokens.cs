/*
 * Defines formula token ids and tests that classify a token byte. Most tests accept three ids for
 * the same token, 0x20 apart (for example 0x24, 0x44 and 0x64 for Ref), so a caller can check the
 * kind without first reducing the byte. Is_tk_Operand folds the two higher forms onto the first
 * and then checks the operand ranges; the Err constants are the distances from a token's id to its
 * error form.
 */
namespace FlexCel.XlsAdapter
{
    internal static class XlsTokens
    {
        internal const int tk_Exp=0x01;
        internal const int tk_Table = 0x02;

        internal const int tk_MissArg = 0x16;
        internal const int tk_Str = 0x17;
        internal const int tk_Attr = 0x19;
        internal const int tk_Sheet = 0x1A;
        internal const int tk_EndSheet = 0x1B;
        internal const int tk_Err = 0x1C;
        internal const int tk_Bool = 0x1D;
        internal const int tk_Int = 0x1E;
        internal const int tk_Num = 0x1F;


        internal const int tk_MemArea = 0x26;
        internal const int tk_MemErr = 0x27;
        internal const int tk_MemNoMem = 0x28;
        internal const int tk_MemFunc = 0x29;

        internal const int tk_MemAreaN = 0x2E;
        internal const int tk_MemNoMemN = 0x2F;


        /// <summary>
        /// E.g. Ref 0x24 + 0x06 = 0x2A (RefErr) and Area 0x25 + 0x06 = 0x2B (AreaErr).
        /// </summary>
        internal const int tk_RefToRefErr = 0x06;
        internal const int tk_AreaToAreaErr = 0x06;
        /// <summary>
        /// Ref3D 0x3A + 0x02 = 0x3C and Area3D 0x3B + 0x02 = 0x3D.
        /// </summary>
        internal const int tk_Ref3DToRef3DErr = 0x02;
        internal const int tk_Area3DToArea3DErr = 0x02;
        /// <summary>
        /// Negative: RefN 0x2C - 2 = 0x2A and AreaN 0x2D - 2 = 0x2B, the RefErr and AreaErr ids.
        /// </summary>
        internal const int tk_RefNToRefNErr = -2;
        internal const int tk_AreaNToAreaNErr = -2;

        /// <summary>
        /// Only the one inclusive range 0x03 to 0x11 is checked, with no higher forms.
        /// </summary>
        internal static bool IsBinaryOp(byte b)
        {
            return b >= 0x03 && b <= 0x11;
        }
        
        internal static bool IsUnaryOp(byte b)
        {
            return b >= 0x12 && b <= 0x15;
        }

        internal static bool Is_tk_Func(byte b)
        {
            return (b == 0x21 || b == 0x41) ? true : b == 0x61 ? true : false;
        }
        internal static bool Is_tk_FuncVar(byte b)
        {
            return (b == 0x22 || b == 0x42) ? true : b == 0x62 ? true : false;
        }
        internal static bool Is_tk_Array(byte b)
        {
            return (b == 0x20 || b == 0x40) ? true : b == 0x60 ? true : false;
        }
        internal static bool Is_tk_Name(byte b)
        {
            return (b == 0x23 || b == 0x43) ? true : b == 0x63 ? true : false;
        }
        internal static bool Is_tk_Ref(byte b)
        {
            return (b == 0x24 || b == 0x44) ? true : b == 0x64 ? true : false;
        }
        internal static bool Is_tk_Area(byte b)
        {
            return (b == 0x25 || b == 0x45) ? true : b == 0x65 ? true : false;
        }
        internal static bool Is_tk_RefErr(byte b)
        {
            return (b == 0x2A || b == 0x4A) ? true : b == 0x6A ? true : false;
        }
        internal static bool Is_tk_AreaErr(byte b)
        {
            return (b == 0x2B || b == 0x4B) ? true : b == 0x6B ? true : false;
        }
        internal static bool Is_tk_RefN(byte b)
        {
            return (b == 0x2C || b == 0x4C) ? true : b == 0x6C ? true : false;
        }
        internal static bool Is_tk_AreaN(byte b)
        {
            return (b == 0x2D || b == 0x4D) ? true : b == 0x6D ? true : false;
        }
        internal static bool Is_tk_NameX(byte b)
        {
            return (b == 0x39 || b == 0x59) ? true : b == 0x79 ? true : false;
        }
        internal static bool Is_tk_Ref3D(byte b)
        {
            return (b == 0x3A || b == 0x5A) ? true : b == 0x7A ? true : false;
        }
        internal static bool Is_tk_Area3D(byte b)
        {
            return (b == 0x3B || b == 0x5B) ? true : b == 0x7B ? true : false;
        }
        internal static bool Is_tk_Ref3DErr(byte b)
        {
            return (b == 0x3C || b == 0x5C) ? true : b == 0x7C ? true : false;
        }
        internal static bool Is_tk_Area3DErr(byte b)
        {
            return (b == 0x3D || b == 0x5D) ? true : b == 0x7D ? true : false;
        }

        internal static bool Is_tk_Operand(byte b)
        {
            // Folding: 0x44 and 0x64 both become 0x24; bytes below 0x40 or above 0x7F are left as
            // they are.
            if (b >= 0x40 && b <= 0x5F) b = (byte)(b - 0x20);
            else if (b >= 0x60 && b <= 0x7F) b = (byte)(b - 0x40);

            // After folding, Array 0x20, Name to Area 0x23-0x25, RefErr to AreaN 0x2A-0x2D and
            // NameX to Area3DErr 0x39-0x3D count as operands; functions at 0x21-0x22 do not, e.g.
            // 0x61 folds to 0x21 and returns false.
            return b == 0x20 ? true : b >= 0x23 && b <= 0x25 ? true : b >= 0x2A && b <= 0x2D ? true : b >= 0x39 && b <= 0x3D ? true : false;
            
        }
    }
}
