using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
	/// <summary>
	/// One frame of the call stack read from a core dump: the POU and instance locations, the
	/// stack pointer and what the compiler tells of the locations. Two entries are equal when the
	/// POU and the instance locations match.
	/// </summary>
	public class CallStackEntry : ICallStackEntry2
	{
		private DataLocation _dlPOU;
		private DataLocation _dlInstance;
		private IDataLocationInformation _dlLocationInfo;
		private ulong _ulStackPointer;

		public CallStackEntry(DataLocation dlPOU, DataLocation dlInstance, ulong ulStackPointer, IDataLocationInformation dlInfo)
		{
			_dlPOU = dlPOU;
			_dlInstance = dlInstance;
			_ulStackPointer = ulStackPointer;
			_dlLocationInfo = dlInfo;
		}

		public IDataLocation LocationPOU
		{
			get { return _dlPOU; }
		}

		public IDataLocation LocationInstance
		{
			get { return _dlInstance; }
		}

		public IDataLocationInformation LocationInformation
		{
			get { return _dlLocationInfo; }
		}

		public ulong StackPointer
		{
			get { return _ulStackPointer; }
		}

		public override bool Equals(object obj)
		{
			CallStackEntry other = obj as CallStackEntry;
			return other != null && _dlPOU.IsEqual(other._dlPOU) && _dlInstance.IsEqual(other._dlInstance);
		}

		public override int GetHashCode()
		{
			return _dlPOU.Area ^ _dlPOU.Offset ^ (_dlInstance.Area << 16) ^ _dlInstance.Offset;
		}
	}
}
