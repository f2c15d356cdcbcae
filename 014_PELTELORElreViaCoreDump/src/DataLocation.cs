using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CoreDump
{
	/// <summary>
	/// A location in a data area as the call stack of a dump names it: no retain copy, no bit.
	/// </summary>
	public class DataLocation : IDataLocation
	{
		private ushort _usArea;
		private int _iOffset;

		public DataLocation(ushort usArea, int iOffset)
		{
			_usArea = usArea;
			_iOffset = iOffset;
		}

		public bool HasRetainLocation
		{
			get { return false; }
		}

		public int OffsetRetain
		{
			get { return 0; }
		}

		public ushort AreaRetain
		{
			get { return 0xFFFF; }
		}

		public bool IsRelativ
		{
			get { return false; }
		}

		public bool IsBitLocation
		{
			get { return false; }
		}

		public ushort Area
		{
			get { return _usArea; }
		}

		public int Offset
		{
			get { return _iOffset; }
		}

		public byte BitNr
		{
			get { return 0xFF; }
		}

		public bool IsEqual(IDataLocation locIn)
		{
			DataLocation loc = locIn as DataLocation;
			return loc != null && Area == loc.Area && Offset == loc.Offset;
		}
	}
}
