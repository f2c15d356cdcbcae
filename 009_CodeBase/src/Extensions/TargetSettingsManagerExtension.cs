using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace CodeBase.Extensions
{
	/// <summary>Extend methods of ITargetSettingsManager objects</summary>
	[SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "TODO: Fix and remove this when possible.")]
	public static class TargetSettingsManagerExtension
	{
		// ncrunch: no coverage start
		private static ITargetSettingsProvider TargetSettingsProvider
		{
			get { return ComponentManager.Singleton.GetSystemInstance<ITargetSettingsProvider>(); }
		}
		// ncrunch: no coverage end

		/// <summary>Getting setting of an <see cref="int"/> with default value</summary>
		/// <param name="deviceSettings">Device specific setting</param>
		/// <param name="path">Path of specific device settings</param>
		/// <param name="defaultValue">Default value when don't exists</param>
		/// <returns>The value</returns>
		public static int GetSettingValue(this ITargetSettings deviceSettings, string path, int defaultValue)
		{
			// The setting is registered with its default before reading, so a device without this
			// entry yields the default value.
			return ((ITargetSettingsManager2)SystemInstances.TargetSettingsMgr).RegisterSetting(path, defaultValue).GetIntValue(deviceSettings);
        }

		/// <summary>Getting setting of an <see cref="bool"/> with default value</summary>
		/// <param name="deviceSettings">Device specific setting</param>
		/// <param name="path">Path of specific device settings</param>
		/// <param name="defaultValue">Default value when don't exists</param>
		/// <returns>The value</returns>
		public static bool GetSettingValue(this ITargetSettings deviceSettings, string path, bool defaultValue)
		{
			return ((ITargetSettingsManager2)SystemInstances.TargetSettingsMgr).RegisterSetting(path, defaultValue).GetBoolValue(deviceSettings);
		}

		/// <summary>Returns the setting value</summary>
		/// <param name="targetSettingsMgr">Local TargetSettingsManager</param>
		/// <param name="projectHandle">Project Handle</param>
		/// <param name="path">Option path</param>
		/// <returns>Option value</returns>
		public static bool GetSettingBooleanValue(this ITargetSettingsManager targetSettingsMgr, int projectHandle, string path)
		{
			// The lookup always uses the PLC device of the project, so the setting read is the one
			// of that device's target settings.
			IDeviceIdentification deviceId = DeviceHelper.GetPlcDeviceIdentification(projectHandle);
			ITargetSettings deviceSettings = targetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
			// The setting is taken from the provider by path without registering it, unlike
			// GetSettingValue, so no default is supplied here.
			ITargetSetting setting = TargetSettingsProvider.GetSetting(path);
			
			return setting.GetBoolValue(deviceSettings);
		}
	}
}
