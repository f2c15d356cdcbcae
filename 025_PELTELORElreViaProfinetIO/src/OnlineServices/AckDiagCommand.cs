/*
 * Carries the API, slot and subslot that address a diagnosis acknowledgement and writes them to
 * the request in that order.
 */
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
	internal class AckDiagCommand
	{
		private uint			_API;
		private ushort			_Slot;
		private ushort			_Subslot;

		public AckDiagCommand()
		{}

		public uint API
		{
			get { return _API; }
			set { _API = value; }
		}

		public ushort Slot
		{
			get { return _Slot; }
			set { _Slot = value; }
		}

		public ushort Subslot
		{
			get { return _Subslot; }
			set { _Subslot = value; }
		}

		#region IOnlineDataNodeOperation Members

		public void Write(IDataNodeWriter writer, ProfinetOnlineService etcService)
		{
			writer.Write(API);
			writer.Write(Slot);
			writer.Write(Subslot);
		}

		public bool Read(IServiceTagReader reader, ProfinetOnlineService etcService)
		{
			// No reply data is read; the call always reports success.
			return true;
		}

		#endregion
	}
}
