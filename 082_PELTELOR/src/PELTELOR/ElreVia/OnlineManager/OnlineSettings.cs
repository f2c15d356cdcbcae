using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.OnlineManager
{
	#region OnlineSettingsException

	/// <summary>
	/// Exception thrown by GetOnlineSetting...() methods if the target setting's format
	/// does not match the code's expectations.
	/// </summary>
	class OnlineSettingsException : Exception
	{
		/// <summary>
		/// Reference to the device for which this file was reffered to.
		/// </summary>
		public IDeviceObject m_dev;

		/// <summary>
		/// Constructor of the exception
		/// </summary>
		/// <param name="dev">device object</param>
		/// <param name="stSetting">setting's name</param>
		/// <param name="message">exception message</param>
		public OnlineSettingsException(IDeviceObject dev, string stSetting, string message)
			: base ("Setting '" + stSetting + "': " + message)
		{
			this.m_dev = dev;
		}
	}

	#endregion
	
	#region OnlineSettingsFormat

	/// <summary>
	/// Constant strings representing the names of sections and settings within
	/// the target settings.
	/// </summary>
	abstract class OnlineSettingsFormat
	{
		/// <summary>
		/// Abstract with a protected constructor, so the class only holds static names.
		/// </summary>
		protected OnlineSettingsFormat() {}

		/// <summary>
		/// Section containing settings for the online engine.
		/// </summary>
		internal static string SECTION = "onlinemanager";

		/// <summary>
		/// Online settings (the names of the settings must be searched for in the settings file and the objekt must be created)
		/// </summary>
		internal static string ONLINE_DEVICE = "OnlineDevice-typeguid";
		internal static string ONLINE_APPL		= "OnlineApplication-typeguid";
		internal static string ONLINE_DEVICE_EXT		= "OnlineDeviceExt-typeguid";

		/// <summary>
		/// Unlike the entries above, this is a full path made of section name and setting name, not
		/// a name looked up inside SECTION.
		/// </summary>
		internal static string ONLINE_COM_BUFFER_SIZE_PATH		= "onlinemanager\\communication-buffer-size";
	}

	#endregion

	#region OnlineSettings

	/// <summary>
	/// Online settings (the names of the settings must be searched for in the settings file and the objekt must be created)
	/// </summary>
	abstract class OnlineSettings
	{
		/// <summary>
		/// Creates a custom class instance silently
		/// </summary>
		/// <param name="stSettingToGet">the online setting name to get custum class instance for affected online object</param>
		/// <param name="ident">IDeviceIdentification of corresponding device object</param>
		/// <returns>created custom class instance or null</returns>
		internal static object CreateCustomClassInstanceSilently(string stSettingToGet, IDeviceIdentification ident)
		{
			// A null ident and any failure (missing setting, non-string value, bad GUID text,
			// failed creation) all yield null.
			object oCustomObject = null;
            if (ident != null)
            {
                try
                {
                    ITargetSetting setting = GetOnlineSetting(stSettingToGet, ident);
                    if (setting != null && setting.Type == SettingType.String)
                    {
                        // DefaultValue carries the type GUID as text; a null or malformed value
                        // throws inside the try and is absorbed there.
                        oCustomObject = APEnvironment.TryCreate(new Guid(setting.DefaultValue as string));
                    }
                }
                catch
                {}
            }
			return oCustomObject;
		}

		/// <summary>
		/// Creates a custom class instance for configuration
		/// </summary>
		/// <param name="stSettingToGet">the online setting name to get custum class instance for affected online object</param>
		/// <param name="dev">device object</param>
		/// <returns></returns>
		internal static object CreateCustomClassInstance(string stSettingToGet, IDeviceObject dev)
		{
			// Unlike the silent variant, a badly formatted setting surfaces here as
			// OnlineSettingsException; a setting that is not there gives null.
			Guid guidAddressSettingPage = GetOnlineSettingGuid(stSettingToGet, dev);
			if (guidAddressSettingPage == System.Guid.Empty)
			{
				return null;
			}
			try
			{
				// A GUID that is configured but has no installed implementation is turned into
				// OnlineSettingsException, with the same message for both causes.
				return APEnvironment.Create(guidAddressSettingPage);
			}
			catch (TypeNotFoundException)   // for case that GUID of an address device exists in target setting file but is not installed as plugin
			{
				throw new OnlineSettingsException(dev, stSettingToGet, "Could not instantiate specified type (Guid " + guidAddressSettingPage.ToString() + ") - Is your profile missing the plugin implementing it?");
			}
            catch (MissingVersionConstraintException)
            {
                throw new OnlineSettingsException(dev, stSettingToGet, "Could not instantiate specified type (Guid " + guidAddressSettingPage.ToString() + ") - Is your profile missing the plugin implementing it?");
            }
		}

		/// <summary>
		/// Searches for the setting with the given name in the device configuration
		/// and returns its value converted into a GUID.
		/// </summary>
		/// <param name="stSettingToGet">name of the setting to read out</param>
		/// <param name="dev">device whose configuration is to be scanned</param>
		/// <returns>the setting's value as a GUID or Guid.Empty if no element could be found</returns>
		/// <exception cref="PELTELOR.ElreVia.OnlineManager.OnlineSettingsException">if the element was found but had and unexpected type or an unexpected value</exception>
		internal static Guid GetOnlineSettingGuid(string stSettingToGet, IDeviceObject dev)
		{
            // A missing device or setting counts as not configured and gives Guid.Empty rather
            // than an exception.
            if (dev == null)
            {
                return Guid.Empty;
            }

			ITargetSetting setting = GetOnlineSetting(stSettingToGet, dev.DeviceIdentification);
			if (setting == null)
			{
				return Guid.Empty;
			}

			if (setting.Type != SettingType.String)
				throw new OnlineSettingsException(dev, stSettingToGet, "expected type 'string' but found '" + setting.TypeName + "'");
			try
			{
				// Accepts any text form the Guid(string) constructor parses, with or without
				// braces.
				return new Guid(setting.DefaultValue as string);
			}
			catch (FormatException)
			{
				throw new OnlineSettingsException(dev, stSettingToGet, "expected a GUID string but found '" + setting.DefaultValue + "'");
			}
		}

		/// <summary>
		/// Searches for the setting with the given name in the global settings file and returns the found ITargetSettings object.
		/// </summary>
		/// <param name="stSettingToGet">name of the setting to read out</param>
		/// <param name="di">the IDeviceIdentification of a device whose configuration is to be scanned</param>
		/// <returns>the found setting or null if no element could be found</returns>
		internal static ITargetSetting GetOnlineSetting(string stSettingToGet, IDeviceIdentification di)
		{
			if (di == null)
			{
				return null;
			}

			ITargetSettingsList list = APEnvironment.TargetSettingsMgr.Settings;
			if (list == null)
			{
				return null;
			}
			
			// An exact match on the identification comes first; a stub settings object counts as
			// not found.
			ITargetSettings ts = list.GetTargetSettingsById(di);
			if (ts == null || ts is IStubTargetSettings)
			{
				Version ver;
				if (Version.TryParse(di.Version, out ver))
				{
					// try to find other version
					IDeviceIdentification pBiggest = null;
					IDeviceCollection pDeviceColl = APEnvironment.DeviceRepository.GetAllDevices();
					if (pDeviceColl != null)
					{
						Version verDevice;
						foreach (IDeviceDescription pDevDesc in pDeviceColl)
						{
							if (pDevDesc.DeviceIdentification.Id == di.Id && 
								pDevDesc.DeviceIdentification.Type == di.Type && 
								Version.TryParse(pDevDesc.DeviceIdentification.Version, out verDevice) && 
								verDevice > ver)
							{
								ver = verDevice;
								pBiggest = pDevDesc.DeviceIdentification;
							}
						}
						// With no newer version, ts stays as looked up, which can still be the
						// stub.
						if (pBiggest != null)
						{
							ts = list.GetTargetSettingsById(pBiggest);
						}
					}
				}
			}
			if (ts == null)
			{
				return null;
			}
			// All online settings sit in the "onlinemanager" section; a missing section or setting
			// gives null.
			ITargetSection section = ts.Sections[OnlineSettingsFormat.SECTION];
			if (section == null)
			{
				return null;
			}
			return section.Settings[stSettingToGet];
		}
	}

	#endregion
}
