using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CoreDump
{
	/// <summary>
	/// The raw stack memory of the call stack frames, as RawStackSectionCreator writes it: the
	/// frame count, per frame the running end offset of its data and its pointer, then the data of
	/// all frames back to back.
	/// </summary>
	internal class RawStackSection : CoreDumpSection
	{
		private int _pointerSize;
		private LList<byte[]> _frames = new LList<byte[]>();

		internal RawStackSection(SwappingBinaryReader binReader, TocEntryFlags flags, uint offset, uint size, int pointerSize)
			: base(binReader, flags, offset, size)
		{
			_pointerSize = pointerSize;
		}

		public override void Load()
		{
			BinReader.Position = Offset;
			int count = BinReader.MetaReadInt32();
			uint[] ends = new uint[count];
			for (int i = 0; i < count; i++)
			{
				ends[i] = BinReader.MetaReadUInt32();
				if (_pointerSize == 4)
					BinReader.MetaReadUInt32();
				else
					BinReader.MetaReadUInt64();
			}
			uint start = 0;
			for (int i = 0; i < count; i++)
			{
				_frames.Add(BinReader.ReadBytes((int)(ends[i] - start)));
				start = ends[i];
			}
		}

		/// <summary>
		/// The bytes of the stack relative address in the frame epIndex; empty when the frame or
		/// the range is not in the dump.
		/// </summary>
		internal byte[] GetRawData(int epIndex, AddressInfoWrapper aiw)
		{
			IStackRelativeAddressInfo adrInfo = aiw.AddressInfo as IStackRelativeAddressInfo;
			if (adrInfo == null || epIndex < 0 || epIndex >= _frames.Count)
				return new byte[] { };
			byte[] frame = _frames[epIndex];
			if (adrInfo.Offset < 0 || aiw.Size < 0 || (long)adrInfo.Offset + aiw.Size > frame.Length)
				return new byte[] { };
			byte[] retVal = new byte[aiw.Size];
			Array.Copy(frame, adrInfo.Offset, retVal, 0, aiw.Size);
			return retVal;
		}
	}
}
