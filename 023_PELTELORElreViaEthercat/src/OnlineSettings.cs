/*
 * Reads GUID-valued entries from the "online" section of a device's target settings and
 * instantiates the types they name. GetOnlineSetting walks the settings list, the device's
 * settings and the section, returning null when any level is absent. GetOnlineSettingGuid turns a
 * missing entry into Guid.Empty, and a wrong type or malformed value into OnlineSettingsException.
 * CreateCustomClassInstance returns null for Guid.Empty and otherwise creates the instance,
 * wrapping lookup failures in the same exception.
 */
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat {
   using PELTELOR.ElreVia.Core;

   internal abstract class OnlineSettings {
      #region constants
      internal static string SECTION    = "online";
      internal static string ETC_SERVICE = "customized-etcservices";
      #endregion

      /// <summary>
      /// Creates an instance of a class specified by a TargetSetting 
      /// </summary>
      /// <param name="stSettingToGet">Name of the Targetsetting</param>
      /// <param name="dev">Current DeviceObject</param>
      /// <returns></returns>
      internal static object CreateCustomClassInstance(string stSettingToGet, IDeviceObject dev) {
         Guid onlineSettingGuid = GetOnlineSettingGuid(stSettingToGet, dev);
         // An absent setting yields null rather than an error, so callers must treat null as no
         // custom class.
         if (onlineSettingGuid == Guid.Empty)
            return null;

         try {
            return APEnvironment.Create(onlineSettingGuid);
         }
         catch (TypeNotFoundException) {
            throw new OnlineSettingsException(dev, stSettingToGet, "Could not instantiate specified type (Guid " + onlineSettingGuid.ToString() + ") - Is your profile missing the plugin implementing it?");
         }
         catch (MissingVersionConstraintException) {
            throw new OnlineSettingsException(dev, stSettingToGet, "Could not instantiate specified type (Guid " + onlineSettingGuid.ToString() + ") - Is your profile missing the plugin implementing it?");
         }
      }

      internal static Guid GetOnlineSettingGuid(string stSettingToGet, IDeviceObject dev) {
         ITargetSetting setting = GetOnlineSetting(stSettingToGet, dev);
         if (setting == null)
            return Guid.Empty;

         // Identifier is the only accepted setting type, and its default value holds the GUID
         // string that gets parsed.
         if (setting.Type != SettingType.Identifier) {
            throw new OnlineSettingsException(dev, stSettingToGet, "expected type 'string' but found '" + setting.TypeName + "'");
         }
         try {
            // A null DefaultValue, or one that is not a string, reaches the Guid constructor as
            // null, which throws ArgumentNullException rather than FormatException, so it is not
            // wrapped.
            return new Guid(setting.DefaultValue as string);
         }
         catch (FormatException) {
            throw new OnlineSettingsException(dev, stSettingToGet, "expected a GUID string but found '" + setting.DefaultValue + "'");
         }
      }

      internal static ITargetSetting GetOnlineSetting(string stSettingToGet, IDeviceObject dev) {
         ITargetSettingsList list = APEnvironment.TargetSettingsMgr.Settings;
         if (list == null)
            return null;
         // dev is dereferenced here without a check, so a null device throws.
         IDeviceIdentification identity = dev.DeviceIdentification;
         ITargetSettings settings = list.GetTargetSettingsById(identity);
         if (settings == null)
            return null;
         ITargetSection section = settings.Sections[SECTION];
         if (section == null)
            return null;
         return section.Settings[stSettingToGet];
      }
   }
   internal class OnlineSettingsException : Exception {
      public IDeviceObject m_dev;
      public OnlineSettingsException(IDeviceObject dev, string stSetting, string message) :
         base("Setting '" + stSetting + "': " + message) {
         m_dev = dev;
      }
   }
}
