using System;

namespace FlexCel.Core
{
	internal static class BitOps
	{
		internal static void IncCardinal(byte[] Data, int tPos, long Offset)
		{
#if NETCOREAPP
			checked

#endif
			{
				long val = GetCardinal(Data, tPos) + Offset;
				SetCardinal(Data, tPos, val);
			}
		}

		internal static int GetWord(byte[] Data, int tPos)
		{
			return Data[tPos] | (Data[tPos + 1] << 8);
		}

		internal static void SetWord(byte[] Data, int tPos, int number)
		{
			Data[tPos] = (byte)(number);
			Data[tPos + 1] = (byte)(number >> 8);
		}

		internal static long GetCardinal(byte[] Data, int tPos)
		{
			return (uint)(Data[tPos] |
				           (Data[tPos + 1] << 8) |
				           (Data[tPos + 2] << 16) |
				           (Data[tPos + 3] << 24));
		}

		internal static long GetInt64(byte[] Data, int tPos)
		{
			return (Data[tPos] |
			         (Data[tPos + 1] << 8) |
			         (Data[tPos + 2] << 16) |
			         ((long)Data[tPos + 3] << 24) |
			         ((long)Data[tPos + 4] << 32) |
			         ((long)Data[tPos + 5] << 40) |
			         ((long)Data[tPos + 6] << 48) |
			         ((long)Data[tPos + 7] << 56));
		}

		internal static int GetInt32(byte[] Data, int tPos)
		{
			return (Data[tPos] |
			         (Data[tPos + 1] << 8) |
			         (Data[tPos + 2] << 16) |
			         (Data[tPos + 3] << 24));
		}



		internal static void SetCardinal(byte[] Data, int tPos, long number)
		{

			Data[tPos] = (byte)(number);
			Data[tPos + 1] = (byte)(number >> 8);
			Data[tPos + 2] = (byte)(number >> 16);
			Data[tPos + 3] = (byte)(number >> 24);
		}

		internal static void SetInt64(byte[] Data, int tPos, long number)
		{
			Data[tPos] = (byte)(number);
			Data[tPos + 1] = (byte)(number >> 8);
			Data[tPos + 2] = (byte)(number >> 16);
			Data[tPos + 3] = (byte)(number >> 24);
			Data[tPos + 4] = (byte)(number >> 32);
			Data[tPos + 5] = (byte)(number >> 40);
			Data[tPos + 6] = (byte)(number >> 48);
			Data[tPos + 7] = (byte)(number >> 56);
		}


		internal static int GetIncMaxMin(int X, int N, int Max, int Min)
		{
			checked
			{
				if (N + X > Max) X = Max;
				else if (N + X < Min) X = Min;
				else X += N;
			}
			return X;
		}

		internal static int BoolToBit(bool Value, int ofs)
		{
			if (Value) return 1 << (ofs & 0x1f);
			return 0;
		}

		internal static bool CompareMem(byte[] a1, byte[] a2)
		{
			if (a1 == null)
				if (a2 == null || a2.Length == 0) return true;
				else return false;
			if (a2 == null)
				if (a1.Length == 0) return true;
				else return false;
			if (a1.Length != a2.Length) return false;
			for (int i = 0; i < a1.Length; i++) if (a1[i] != a2[i]) return false;
			return true;
		}

		/// <summary>
		/// Not ignorecase compare of Ascii strings.
		/// </summary>
		/// <param name="a1"></param>
		/// <param name="a2"></param>
		internal static bool CompareMem(byte[] a1, byte[] a2, int a2Pos)
		{
			for (int i = 0; i < a1.Length; i++) if (a1[i] != a2[i + a2Pos]) return false;
			return true;
		}

		/// <summary>
		/// Ordinal compare of ascii strings
		/// </summary>
		/// <param name="a1"></param>
		/// <param name="a2"></param>
		internal static int CompareMemOrdinal(byte[] a1, byte[] a2)
		{
			if (a1 == null)
				if (a2 == null || a2.Length == 0) return 0;
				else return -1;
			if (a2 == null)
				if (a1.Length == 0) return 0;
				else return 1;
			int ret = a1.Length.CompareTo(a2.Length); if (ret != 0) return ret;
			for (int i = 0; i < a1.Length; i++)
			{
				if (a1[i] < a2[i]) return -1;
				if (a1[i] > a2[i]) return 1;
			}
			return 0;
		}


		internal static int GetBool(params bool[] b)
		{
			int ret = 0;
			int mask = 1;
			for (int i = 0; i < b.Length; i++)
			{
				if (b[i]) ret |= mask;
				mask <<= 1;
			}
			return ret;
		}
	}
}
