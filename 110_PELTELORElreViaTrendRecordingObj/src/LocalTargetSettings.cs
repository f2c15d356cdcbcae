using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
	/// <summary>
	/// The target settings that the trend recording reads. Each key is "section\\setting".
	/// </summary>
	internal class LocalTargetSettings : ITargetSettingsUser
	{
		internal static IRegisteredTargetSetting RuntimeVersion
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version"); }
		}

		internal static IRegisteredTargetSetting TrendRecordingDisabled
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting("trendrecording\\disabled"); }
		}
	}
}
