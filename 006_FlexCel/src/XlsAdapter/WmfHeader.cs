/*
 * Wraps a 22-byte buffer whose fields are read and written in place through BitConverter at fixed
 * offsets: a 32-bit Key at 0, 16-bit fields from 4 to 15, a 32-bit Reserved at 16 and CheckSum at
 * 20. XlsMetafiles.ToWMF fills it, computes CheckSum over Data and writes Data ahead of the
 * picture.
 */
using System;

namespace FlexCel.XlsAdapter
{
	internal class WmfHeader
	{
		private readonly byte[] FData;
		
		internal WmfHeader()
		{
			FData = new byte[22]; 	
		}
		
		internal uint Key
		{
			get
			{
				return unchecked((uint)BitConverter.ToInt32(FData, 0));
			}

			set
			{
				BitConverter.GetBytes(value).CopyTo(FData, 0);
			}
		}

		internal short Handle
		{
			get
			{
				return BitConverter.ToInt16(FData, 4);
			}
			set
			{
				BitConverter.GetBytes(value).CopyTo(FData, 4);
			}
		}

		internal short Left
		{
			get
			{
				return BitConverter.ToInt16(FData, 6);
			}

			set
			{
				BitConverter.GetBytes(value).CopyTo(FData, 6);
			}
		}

		internal short Top
		{
			get
			{
				return BitConverter.ToInt16(FData, 8);
			}
			set
			{
				BitConverter.GetBytes(value).CopyTo(FData, 8);
			}
		}

		internal short Right
		{
			get
			{
				return BitConverter.ToInt16(FData, 10);
			}
			set
			{
				BitConverter.GetBytes(value).CopyTo(FData, 10);
			}
		}

	
		internal short Bottom
		{
			get
			{
				return BitConverter.ToInt16(FData, 12);
			}
			set
			{
				BitConverter.GetBytes(value).CopyTo(FData, 12);
			}
		}

		internal ushort Inch
		{
			get
			{
				return BitConverter.ToUInt16(FData, 14);				
			}
			set
			{
				BitConverter.GetBytes(value).CopyTo(FData, 14);
			}
		}
		
		internal int Reserved
		{
			get
			{
				return BitConverter.ToInt32(FData, 16);
			}
			set
			{
				BitConverter.GetBytes(value).CopyTo(FData, 16);
			}
		}

		internal ushort CheckSum
		{
			get
			{
				return BitConverter.ToUInt16(FData, 20);
			}

			set
			{
				BitConverter.GetBytes(value).CopyTo(FData, 20);
			}
		}

		/// <summary>
		/// The buffer itself is returned, not a copy, so later setter calls change what callers
		/// already hold.
		/// </summary>
		internal byte[] Data
		{
			get
			{
				return FData;
			}
		}
	}
}
