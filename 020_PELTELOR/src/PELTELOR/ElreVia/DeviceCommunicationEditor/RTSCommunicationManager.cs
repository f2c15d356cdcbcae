using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// The licence containers (dongles) of a device's runtime, reached through the online device.
	/// The device stand-ins offer no licence container service, so every request is refused: the
	/// licences of a device stay as they are.
	/// </summary>
	public class RTSCommunicationManager
	{
		private readonly IOnlineDevice5 _onlineDevice;

		internal RTSCommunicationManager(IOnlineDevice5 onlineDevice)
		{
			_onlineDevice = onlineDevice;
		}

		internal IList<DongleItem> ReadListOfDongles(out bool doContinue)
		{
			doContinue = false;
			throw Refused();
		}

		internal IList<LicenseItem> ReadLicensePerDongle(DongleItem dongle, out bool doContinue)
		{
			doContinue = false;
			throw Refused();
		}

		internal string CreateContextFile(DongleItem dongle, HashSet<uint> firmCodes, out bool doContinue)
		{
			doContinue = false;
			throw Refused();
		}

		internal void ActivateUpdatedContextFile(string stInformation, DongleItem dongle, out bool doContinue)
		{
			doContinue = false;
			throw Refused();
		}

		private NotSupportedException Refused()
		{
			return new NotSupportedException("The device offers no licence container service.");
		}
	}
}
