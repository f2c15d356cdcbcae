using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// The target settings the EtherCAT part reads, by their paths in the settings tree. Each access
	/// asks the provider anew.
	/// </summary>
	internal static class LocalTargetSettings
	{
		internal static IRegisteredTargetSetting CustomizedOnlineMgr { get { return Get("online\\customizedonlinemgr"); } }
		internal static IRegisteredTargetSetting SupportMicroseconds { get { return Get("taskconfiguration\\supportmicroseconds"); } }

		private static IRegisteredTargetSetting Get(string stPath)
		{
			return APEnvironment.TargetSettingsProvider.GetSetting(stPath);
		}
	}
}
