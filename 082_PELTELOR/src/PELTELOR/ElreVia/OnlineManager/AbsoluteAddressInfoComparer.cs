using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Equality comparer used for force list entries.
	/// </summary>
	/// <typeparam name="T">The type of objects to compare</typeparam>
	internal class AbsoluteAddressInfoComparer<T> : IEqualityComparer<object>
	{
		private readonly TargetByteOrder _byteOrder;


		/// <summary>
		/// Creates an instance of the comparer. Requires the target system's byte order to check equality in case of bit addressing.
		/// </summary>
		/// <param name="bo">The byte order used to create the hash code of force items</param>
		public AbsoluteAddressInfoComparer(TargetByteOrder bo)
		{
			_byteOrder = bo;
		}


		public bool Equals(object x, object y)
		{
			bool bEqual = false;

			AbsoluteAddressInfo aaExpX = x as AbsoluteAddressInfo;
			AbsoluteAddressInfo aaExpY = y as AbsoluteAddressInfo;

			if (aaExpX != null && aaExpY != null)
			{
				// Two bit accesses are equal when they hit the same physical bit, even if offset,
				// bit offset and size differ. Example, little endian: offset 10, bit 9, size 2 and
				// offset 11, bit 1, size 1 both give bit 89.
				if (IsBitAccess(aaExpX) && IsBitAccess(aaExpY)) // bit access
				{
					bEqual = aaExpX.Area == aaExpY.Area &&
						GetTotalBitOffset(aaExpX, _byteOrder) == GetTotalBitOffset(aaExpY, _byteOrder);
				}
				else // byte access
				{
					// Byte accesses compare area, offset and bit offset; size is ignored.
					bEqual = aaExpX.Area == aaExpY.Area && aaExpX.BitOffset == aaExpY.BitOffset && aaExpX.Offset == aaExpY.Offset;
				}
			}

			return bEqual;
		}


		/// <summary>
		/// Indicates whether the given address is bit addressed or byte addressed
		/// </summary>
		/// <param name="aiAbs">The address information in question</param>
		/// <returns>True if the address is bit addressed</returns>
		private static bool IsBitAccess(AbsoluteAddressInfo aiAbs)
		{
			// A bit offset of 255 marks a byte access; any other value is a bit access.
			return aiAbs.BitOffset != 255;
		}


		/// <summary>
		/// Calculate the bit address for a given BIT address information.
		/// </summary>
		/// <param name="nOffset">The starting memory address of the variable, reported as the offset in the IAbsoluteAddressInfo</param>
		/// <param name="nBitOffsetOrig">The bit offset of the variable value in memory, independet of byte order, i.e. for BOOLs this is 0 - 7, for WORDs 0 - 15.</param>
		/// <param name="nSizeBytes">The size of the value in bytes</param>
		/// <param name="nByteIdx">The memory location of the byte of the variable / bit to access according to the memory byte order, i.e. first or last byte of the variable.</param>
		/// <param name="nBitOffset">The bit offset within the memory location of the variable. This is at most 7</param>
		/// <param name="byteOrder">The memory byte order, i.e. big endian or little endian.</param>
		private static void GetByteAndBitOffset(int nOffset, int nBitOffsetOrig, int nSizeBytes, out int nByteIdx, out int nBitOffset, TargetByteOrder byteOrder)
		{
			Debug.Assert(0 < nSizeBytes);
			Debug.Assert(0 <= nBitOffsetOrig && nBitOffsetOrig < nSizeBytes * 8);

			int nOffsetInVariable;

			if (byteOrder == TargetByteOrder.BigEndian)
			{
				// Big endian keeps the lowest bits in the last byte. Example: size 2, bit 3 gives
				// byte 1; bit 12 gives byte 0.
				nOffsetInVariable = nSizeBytes - 1 - nBitOffsetOrig / 8;
			}
			else
			{
				nOffsetInVariable = nBitOffsetOrig / 8;
			}

			nByteIdx = nOffset + nOffsetInVariable;
			nBitOffset = nBitOffsetOrig % 8;
		}


		/// <summary>
		/// Create a bit address into memory. See also GetByteAndBitOffset()
		/// </summary>
		/// <param name="aiAbs">The address information to process</param>
		/// <param name="byteOrder">The byte order of the target system</param>
		/// <returns>Bit address of the given information</returns>
		private static int GetTotalBitOffset(AbsoluteAddressInfo aiAbs, TargetByteOrder byteOrder)
		{
			int nByteIdx;
			int nBitOffset;
			// A size of 0 or less is counted as one byte, so the asserts hold and the bit offset
			// must be 0 to 7.
			GetByteAndBitOffset(aiAbs.Offset, aiAbs.BitOffset, Math.Max(1, aiAbs.Size), out nByteIdx, out nBitOffset, byteOrder);
			return nByteIdx * 8 + nBitOffset;
		}
		public int GetHashCode(object obj)
		{
			AbsoluteAddressInfo aaHash = obj as AbsoluteAddressInfo;
			int nHash = 0;

			if (aaHash != null)
			{
				if (IsBitAccess(aaHash))
				{
					// The hash must agree with Equals, so bit accesses hash the physical bit and
					// never the raw offset and size.
					nHash = aaHash.Area ^ GetTotalBitOffset(aaHash, _byteOrder);
				}
				else
				{
					nHash = aaHash.Area ^ aaHash.BitOffset ^ aaHash.Offset;
				}
			}

			return nHash;
		}
	}
}
