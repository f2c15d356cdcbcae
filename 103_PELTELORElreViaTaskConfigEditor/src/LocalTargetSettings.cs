/*
 * Exposes one registered target setting, the runtime version, fetched by its path from the
 * environment's target settings provider each time the property is read.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	[TypeGuid("{C1EA8A21-9C26-46A4-8A14-D6A88E1CA5D5}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
		#region TargetSettingRegistrations

		internal static IRegisteredTargetSetting RuntimeVersion
		{get{return(APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_identification\version"));}}

		#endregion TargetSettingRegistrations

	}
}
