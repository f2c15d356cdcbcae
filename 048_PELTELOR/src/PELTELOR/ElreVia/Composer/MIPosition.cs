/*
 * Packs a module instance position into a long, passed through PositionHelper. Bits 0 to 15 hold a
 * 16-bit CRC of the subeditor's GUID and bits 16 to 39 hold a 24-bit subeditor-specific value.
 * Decode accepts a value only when bits 40 to 47 are zero, which the 2^24 limit keeps true for
 * positions built here. Ordering, equality and hashing all use these same two fields.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	class MIPosition : IComparable<MIPosition>, IComparable, IEquatable<MIPosition>
	{
		private const ushort CRC16_POLY = 0x8005; // = x^15+x^2+1 (x^16 omitted)

		public MIPosition(long lPos)
		{
			if (!Decode(lPos, out this.m_usEditorCRC, out this.m_uiEditorSpecific))
				throw new ArgumentException("Invalid position encoding");
		}

		/// <summary>
		/// Larger values would spill into bit 40 and above, which Decode reads as a non-zero type
		/// and rejects.
		/// </summary>
		public MIPosition(Guid gdSubeditor, uint uiEditorSpecific)
		{
			// Values of 2^24 or more are rejected.
			if (uiEditorSpecific >= (1 << 24))
				throw new ArgumentOutOfRangeException("uiEditorSpecific");
			this.m_usEditorCRC = Get16BitChecksum(gdSubeditor);
			this.m_uiEditorSpecific = uiEditorSpecific;
		}

		public static bool IsValid(long lPos)
		{
			ushort us;
			uint ui;
			return MIPosition.Decode(lPos, out us, out ui);
		}

		public ushort EditorCRC {
			get { return m_usEditorCRC; }
		}

		public uint EditorSpecific {
			get { return m_uiEditorSpecific; }
		}

		public bool InEditor(Guid gdSubeditor)
		{
			// Only checksums are compared, so any GUID with the same 16-bit CRC also matches.
			return EditorCRC == Get16BitChecksum(gdSubeditor);
		}

		public long ToPosition()
		{
			// For example, checksum 0x1234 with specific value 5 gives 0x51234.
			long posx = (long)EditorCRC | ((long)EditorSpecific << 16);
			return PositionHelper.CombinePosition(posx, 0);
		}

		#region IComparable<MIPosition> Members

		public int CompareTo(MIPosition other)
		{
			// The checksum decides first, so checksum 3 with value 9 sorts before checksum 4 with
			// value 0.
			if (this.EditorCRC > other.EditorCRC || (EditorCRC == other.EditorCRC && EditorSpecific > other.EditorSpecific))
				return 1;
			if (this.EditorCRC == other.EditorCRC && this.EditorSpecific == other.EditorSpecific)
				return 0;
			return -1;
		}

		#endregion

		#region IComparable Members

		public int CompareTo(object obj)
		{
			if (!(obj is MIPosition))
				throw new InvalidOperationException("CompareTo: not a MIPosition");

			return CompareTo((MIPosition)obj);
		}

		#endregion

		#region IEquatable<MIPosition> Members

		public bool Equals(MIPosition other)
		{
			if (ReferenceEquals(other, null))
				return false;
			return EditorCRC == other.EditorCRC && EditorSpecific == other.EditorSpecific;
		}

		#endregion

		public override bool Equals(object obj)
		{
			if (!(obj is MIPosition))
				return false;
			return Equals((MIPosition)obj);
		}

		public override int GetHashCode()
		{
			return this.EditorCRC ^ this.EditorSpecific.GetHashCode();
		}

		public static bool operator <(MIPosition pos1, MIPosition pos2)
		{
			return pos1.CompareTo(pos2) < 0;
		}

		public static bool operator >(MIPosition pos1, MIPosition pos2)
		{
			return pos1.CompareTo(pos2) > 0;
		}

		public static bool operator ==(MIPosition pos1, MIPosition pos2)
		{
			if (ReferenceEquals(pos1, null))
				return ReferenceEquals(pos2, null);
			return pos1.Equals(pos2);
		}

		public static bool operator !=(MIPosition pos1, MIPosition pos2)
		{
			return !(pos1 == pos2);
		}

		static ushort Get16BitChecksum(Guid gd)
		{
			gd.ToByteArray();
			return CRC16(gd.ToByteArray());
		}

		static bool Decode(long lPos, out ushort usEditorCRC, out uint uiEditorSpecific)
		{
			long posx;
			short pos;
			PositionHelper.SplitPosition(lPos, out posx, out pos);

			// Bits 40 to 47 act as a type tag. Only type 0 carries this layout; any other tag
			// leaves both outputs zero and returns false.
			long lType = (posx >> 40) & 0xFF;
			if (lType == 0) {
				usEditorCRC = (ushort)(posx & 0xFFFF);
				uiEditorSpecific = (uint)((posx >> 16) & 0xFF_FFFF);
				return true;
			}

			usEditorCRC = 0;
			uiEditorSpecific = 0;
			return false;
		}

		// a polynomail-division-based CRC computer with poly x^16 + x^15 + x^2 + 1
		static ushort CRC16(byte[] bytes)
		{
			ushort cs = 0;
			// Each byte is fed least significant bit first. The register starts at zero, shifts
			// left, and is XORed with the polynomial whenever the incoming bit differs from the
			// bit shifted out. For byte 0x01, the first step gives 0x8005.
			for (int i = 0; i != bytes.Length; i++) {
				byte b = bytes[i];
				for (int j = 0; j != 8; j++) {
					ushort bit = (ushort)((b >> j) & 1);
					ushort carry = (ushort)((cs >> 15) & 1);
					cs <<= 1;
					if (bit != carry)
						cs ^= CRC16_POLY;
				}
			}
			return cs;
		}
		ushort m_usEditorCRC;
		uint m_uiEditorSpecific;
	}
}
