using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// The target settings that the device communication editor reads, addressed by their paths in
	/// the settings tree. Each access asks the provider anew.
	/// </summary>
	internal static class LocalTargetSettings
	{
		internal static IRegisteredTargetSetting RuntimeVersion { get { return Get("runtime_identification\\version"); } }
		internal static IRegisteredTargetSetting DisableSecureOnlineMode { get { return Get("runtime_features\\disable_secure_online_mode"); } }
		internal static IRegisteredTargetSetting CommunicationAliasId { get { return Get("runtime_features\\communication_alias_id"); } }
		internal static IRegisteredTargetSetting InteractiveLoginWink { get { return Get("runtime_features\\interactive_login_wink"); } }
		internal static IRegisteredTargetSetting SetActivePathForChild { get { return Get("runtime_features\\set_active_path_for_child"); } }
		internal static IRegisteredTargetSetting ShowAccessRightsPage { get { return Get("device-user-management\\show-access-rights-page"); } }

		private static IRegisteredTargetSetting Get(string stPath)
		{
			return APEnvironment.TargetSettingsProvider.GetSetting(stPath);
		}
	}
}
