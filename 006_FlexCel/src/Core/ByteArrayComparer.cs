#if !COMPACTFRAMEWORK //EqualityComparer not in CF.
using System.Collections.Generic;

namespace FlexCel.Core
{
	//This class is useful for using a byte[] or a string as key for dictionaries. (byte[] doesn't compare to other byte[] with same contents as equal)
	internal class ByteArrayComparer: EqualityComparer<byte[]>, IComparer<byte[]>
	{
		public override bool Equals(byte[] x, byte[] y)
		{
			if (x == null)
            {
                if (y == null) return true;
                else return false;
            }
            else if (y == null) return false;
			return FlxUtils.CompareMem(x, y);
		}
		

		public override int GetHashCode(byte[] obj)
		{
			//It is fast assuming obj is ASCII
			int hash = 0;
			for (int i = 0; i < obj.Length; i += 2)
			{
				hash = (hash * 31) ^ obj[i];
			}
			return hash;
		}

		public int Compare(byte[] x, byte[] y)
		{
            if (x == null)
            {
                if (y == null) return 0;
                else return -1;
            }
            else if (y == null) return 1;
            return BitOps.CompareMemOrdinal(x, y);
		}	
	}
}
#endif
