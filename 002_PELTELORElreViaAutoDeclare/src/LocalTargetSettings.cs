using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// Accessors for the target settings that the auto declaration reads, addressed by their paths in
	/// the settings tree. Each access asks the provider anew.
	/// </summary>
	internal static class LocalTargetSettings
	{
		internal static IRegisteredTargetSetting LintDataTypes { get { return Get("codegenerator\\lint-data-types"); } }
		internal static IRegisteredTargetSetting LRealDataType { get { return Get("codegenerator\\lreal-data-type"); } }

		private static IRegisteredTargetSetting Get(string stPath)
		{
			return APEnvironment.TargetSettingsProvider.GetSetting(stPath);
		}
	}
}
