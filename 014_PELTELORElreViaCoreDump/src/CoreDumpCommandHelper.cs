using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
	/// <summary>
	/// Helpers of the core dump commands.
	/// </summary>
	internal static class CoreDumpCommandHelper
	{
		/// <summary>
		/// The runtime system version of the device that runs the application; 0.0.0.0 when it is
		/// not known (no application or a device that does not tell it).
		/// </summary>
		internal static Version GetRuntimeVersion(Guid applicationGuid)
		{
			IOnlineApplication onlApp = SystemInstances.OnlineMgr.GetApplication(applicationGuid);
			IOnlineDevice17 device = onlApp == null ? null : onlApp.OnlineDevice as IOnlineDevice17;
			return device == null || device.RuntimeSystemVersion == null ? new Version(0, 0, 0, 0) : device.RuntimeSystemVersion;
		}
	}
}
