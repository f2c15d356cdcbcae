using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.LibManEditor
{
	[TypeGuid("{1E2A70DA-7025-4AEB-89FC-B4AB344C0721}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
		/// <summary>
		/// Read from the target settings on every access, so a changed setting is seen without a
		/// cached copy.
		/// </summary>
		internal static IRegisteredTargetSetting BlacklistedLibraries
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("library-management\\blacklisted-libraries");
			}
		}
	}
}
