/*
 * Gives access to the registered target setting "library-management\blacklisted-libraries"; the
 * provider is asked again on every read, and nothing is cached.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.LibManEditor
{
	[TypeGuid("{1E2A70DA-7025-4AEB-89FC-B4AB344C0721}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
		internal static IRegisteredTargetSetting BlacklistedLibraries
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("library-management\\blacklisted-libraries");
			}
		}
	}
}
