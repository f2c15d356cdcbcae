/*
 * Sends a MAC address to request a factory reset and reads back an error code followed by a PNIO
 * status.
 */
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
	class ResetFactorySettingsCommand
	{
		private byte[]						_Mac;
		internal uint						errorCode;
		internal uint						pnioStatus;

		#region Properties

		public byte[] Mac
		{
			get { return _Mac; }
			set { _Mac = value; }
		}

		#endregion

		#region IOnlineDataNodeOperation Members

		public void Write(IDataNodeWriter writer, ProfinetOnlineService pnService)
		{
			// The MAC array is written as given, so Mac must be set before Write.
			writer.Write(Mac);
		}

		public bool Read(IServiceTagReader reader, ProfinetOnlineService pnService)
		{
			errorCode = reader.ReadUInt();
			pnioStatus = reader.ReadUInt();
			return true;
		}

		#endregion
	}
}
