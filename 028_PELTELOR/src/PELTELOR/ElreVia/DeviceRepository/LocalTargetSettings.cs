/*
 * Exposes two target settings as static properties. Each one is looked up by its path in the
 * environment's target settings provider on every access, and nothing is cached.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Target settings used by the device repository.
	/// </summary>
	[TypeGuid("{2C84E308-0148-43B9-82B2-9E1CFCE47289}")]
	internal class LocalTargetSettings : PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsUser
	{
		internal static PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting RuntimeVersion
		{
			get 
			{
				// The backslash is escaped, so the provider receives the path
				// runtime_identification\version; the placeholder libraries setting below is
				// looked up the same way.
				return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version");
			}
		}
		internal static PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting PlaceholderLibraries
		{
			get 
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("library-management\\placeholder-libraries");
			}
		}

	}
}
