using System;

namespace PELTELOR.ElreVia.DeviceEditorSercos3 {

	/// <summary>
	/// Utility class for accessing information from parameters 
	/// </summary>
	internal abstract class PrmDataUtil {

		#region methods

		/// <summary>
		/// Gets the integer value for a parameter at a given offset.
		/// </summary>
		/// <param name="data">Data Array</param>
		/// <param name="lOffset">Offset of the parameter</param>
		/// <param name="type">datatype of the parameter</param>
		/// <returns></returns>
		public static long GetValue(byte[] data, long lOffset, DataType type)
		{
			return GetValue(data, lOffset, type, false);
		}

		/// <summary>
		/// Bitfield types read one byte only, so bBigEndian matters only for whole-byte types; an
		/// offset past the end yields 0 instead of throwing.
		/// </summary>
		public static long GetValue(byte[] data, long lOffset, DataType type, bool bBigEndian)
		{
			if (type.IsBitfield)
			{
				int nValue = 0,
					nMask = 0;

				if (lOffset >= data.Length)
				{
					return 0;
				}

				nValue = data[lOffset];

				// Example: FirstBit 2, LastBit 4 gives mask 0x1C, so byte 0xFF reads as 7 after
				// the shift.
				nMask = CreateBitMask(type.FirstBit, type.LastBit);

				nValue = nValue & nMask;

				// The byte cast keeps the result in 0..255 even if the bit range reaches past bit
				// 7.
				return (byte)((nValue) >> (type.FirstBit));		
			}
			else
			{
				long nValue = 0;
				if (!bBigEndian)
				{
					// Little-endian: byte i is shifted by i*8, and bytes beyond the array count as
					// zero, so a short buffer gives a partial value.
					for (int i = 0; i < type.Size; i++)
					{
						long nWert = 0;
						try
						{
							if ((lOffset + i) < data.Length)
								nWert = ((long)data[lOffset + i] << (i * 8));
						}
						catch { }
						nValue = nValue | nWert;
					}
				}
				else
				{
					for (int i = 0; i < type.Size; i++)
					{
						long nWert = 0;
						try
						{
							// Big-endian: the last byte is least significant; out-of-range bytes
							// are swallowed by the catch and count as zero.
							nWert = ((long)data[lOffset + (type.Size - i - 1)] << (i * 8));
						}
						catch { }
						nValue = nValue | nWert;
					}
				}

				// Sign extension for signed types under 8 bytes. Example: Size 2, value 0xFFFE has
				// bit 15 set, so the upper bits are filled and the result is -2.
				if (type.IsSigned && type.Size < 8 && (nValue & (1L << (type.Size * 8 - 1))) != 0)
				{
					nValue |= (long)((long)-1L << type.Size * 8);
				}

				return nValue;
			}
		}


		/// <summary>
		/// Sets the integer value for a parameter at a given offset.
		/// </summary>
		/// <param name="data">Data Array</param>
		/// <param name="lOffset">Offset of the parameter</param>
		/// <param name="type">datatype of the parameter</param>
		/// <param name="nValue">integer value, that should be placed at the offset</param>
		public static byte[] SetValue(byte[] data, long lOffset, DataType type, long nValue)
		{
			return SetValue(data, lOffset, type, nValue, false);
		}

		/// <summary>
		/// Returns the same array it was given, changed in place, not a copy.
		/// </summary>
		public static byte[] SetValue(byte[] data, long lOffset, DataType type, long nValue, bool bBigEndian)
		{
			if (type.IsBitfield)
			{
				int nOldValue = 0,
					nMask = 0,
					nNewValue = (byte)nValue;

				if (lOffset >= data.Length)
				{
					throw new ArgumentOutOfRangeException("lOffset", lOffset, "Offset has to be smaller than size of data");
				}

				nOldValue = data[lOffset];

				nMask = CreateBitMask(type.FirstBit, type.LastBit);

				// Clears the field first so bits outside FirstBit..LastBit in the byte are kept.
				nOldValue = nOldValue & ~nMask;

				nOldValue |= ((nNewValue << type.FirstBit) & nMask);

				data[lOffset] = (byte)nOldValue;
			}
			else
			{
				// Unlike GetValue, writes that would run past the array throw rather than
				// truncate.
				if (lOffset + type.Size > data.Length)
				{
					throw new ArgumentOutOfRangeException(
						"lOffset",
						lOffset,
						"Offset + size has to be smaller than size of data");
				}
				long nTmpValue = nValue;
				if (!bBigEndian)
				{
					for (int i = 0; i < type.Size; i++)
					{
						data[lOffset + i] = (byte)(nTmpValue & 0xFF);
						nTmpValue = nTmpValue >> 8;
					}
				}
				else
				{
					// Big-endian writes the least significant byte at the highest offset; higher
					// bits of nValue beyond Size bytes are discarded.
					for (int i = type.Size - 1; i >= 0; i--)
					{
						data[lOffset + i] = (byte)(nTmpValue & 0xFF);
						nTmpValue = nTmpValue >> 8;
					}
				}
			}
			return data;
		}

		/// <summary>
		/// Sets the value of data as a array
		/// </summary>
		/// <param name="data"></param>
		/// <param name="lOffset"></param>
		/// <param name="type"></param>
		/// <param name="abyArray"></param>
		/// <returns></returns>
		public static byte[] SetValueAsArray(byte[] data, long lOffset, DataType type, byte[] abyArray)
		{
			if (type.IsBitfield)
			{
				int nOldValue = 0,
					nMask = 0;
				byte nNewValue;
				if (lOffset >= data.Length)
				{
					throw new ArgumentOutOfRangeException("lOffset", lOffset, "Offset has to be smaller than size of data");
				}

				nOldValue = data[lOffset];

				nMask = CreateBitMask(type.FirstBit, type.LastBit);

				nOldValue = nOldValue & ~nMask;

				// Picks the source byte by FirstBit / 8, but the shift uses FirstBit % 8; when
				// that byte is missing from abyArray the data stays unchanged.
				int index = type.FirstBit / 8;

				if (index >= 0 && index < abyArray.Length)
				{
					nNewValue = abyArray[index];
				
					nOldValue |= ((nNewValue << (type.FirstBit % 8)) & nMask);

					data[lOffset] = (byte)nOldValue;
				}
			}
			else
			{
				if (lOffset + type.Size > data.Length)
				{
					throw new ArgumentOutOfRangeException(
						"lOffset",
						lOffset,
						"Offset + size has to be smaller than size of data");
				}
				// Bytes beyond abyArray's length keep their previous contents; they are not
				// zeroed.
				for (int i = 0; i < type.Size; i++)
				{
					if (i < abyArray.Length)
					{
						data[lOffset + i] = abyArray[i];
					}
				}
			}

			return data;
		}

		/// <summary>
		/// Creates a bit mask Length of 32bit
		/// </summary>
		/// <param name="nFirstBit"></param>
		/// <param name="nLastBit"></param>
		public static int CreateBitMask(int nFirstBit, int nLastBit)
		{
			// The width is LastBit - FirstBit + 1; example: 0..7 gives 0xFF. A width of 32 or more
			// does not fit an int shift.
			int nMask = ((1 << ((nLastBit - nFirstBit) + 1)));
			nMask--;
			return nMask << nFirstBit;
		}

		/// <summary>
		/// Gets the value of a parameter as a string
		/// </summary>
		/// <param name="data"></param>
		/// <param name="lOffset"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public static string GetValueAsString(byte[] data, long lOffset, DataType type)
		{
			string stValue = string.Empty;
			if (type.IsBitfield)
			{
				int nValue = 0, nMask = 0;

				if (lOffset >= data.Length)
				{
					return string.Empty;
				}

				nValue = data[lOffset];

				nMask = CreateBitMask(type.FirstBit, type.LastBit);

				nValue = nValue & nMask;

				// A bitfield yields a single character whose code is the field value, not its
				// digits.
				char actChar = (char)((nValue) >> (type.FirstBit));

				stValue += actChar;
			}
			else
			{
				// Each byte maps to one char (Latin-1 range); bytes past the array become spaces,
				// so the result is always Size chars long.
				for (int i = 0; i < type.Size; i++)
				{
					char actVal = ' ';
					try
					{
						actVal = (char)data[lOffset + i];
					}
					catch { }
					stValue += actVal;
				}
			}
			return stValue;
		}

		/// <summary>
		/// Sets the value of a parameter as a string
		/// </summary>
		/// <param name="data"></param>
		/// <param name="lOffset"></param>
		/// <param name="type"></param>
		/// <param name="stValue"></param>
		/// <returns></returns>
		public static byte[] SetValueAsString(byte[] data, long lOffset, DataType type, string stValue)

		{
			if (type.IsBitfield)
			{
				int nOldValue = 0,
					nMask = 0,
					nNewValue = (byte)stValue.ToCharArray()[0];

				if (lOffset >= data.Length)
				{
					throw new ArgumentOutOfRangeException("lOffset", lOffset, "Offset has to be smaller than size of data");
				}

				nOldValue = data[lOffset];

				nMask = CreateBitMask(type.FirstBit, type.LastBit);

				nOldValue = nOldValue & ~nMask;

				nOldValue |= ((nNewValue << type.FirstBit) & nMask);

				data[lOffset] = (byte)nOldValue;
			}
			else
			{
				if (lOffset + type.Size > data.Length)
				{
					throw new ArgumentOutOfRangeException(
						"lOffset",
						lOffset,
						"Offset + size has to be smaller than size of data");
				}

				char[] arrValue = stValue.ToCharArray();
				// Shorter strings leave the remaining bytes untouched; longer strings are cut to
				// Size, and chars above 0xFF lose their high byte.
				for (int i = 0; i < type.Size && i < arrValue.Length; i++)
				{
					data[lOffset + i] = (byte)arrValue[i];
				}
			}

			return data;

		}
		#endregion

	}
}
