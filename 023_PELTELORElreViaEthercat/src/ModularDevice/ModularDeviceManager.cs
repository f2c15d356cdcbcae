using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat.ModularDevice
{
	/// <summary>
	/// Finds the modular device profile of a device: a connector of the device description holds the
	/// type guid of the profile plug-in in its "PluginGUID" parameter (id 1000).
	/// </summary>
	public class ModularDeviceManager
	{
		internal const long PARAMID_PLUGINGUID = 1000;

		static ModularDeviceManager s_instance;

		public ModularDeviceManager()
		{
			s_instance = this;
		}

		public static ModularDeviceManager Instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new ModularDeviceManager();
				return s_instance;
			}
		}

		/// <summary>The profile factory that the device names; null for a device that is not modular.</summary>
		public IModularDeviceProfileFactory GetProfileFactory(IDeviceObject device)
		{
			if (device == null)
				return null;
			foreach (IConnector connector in device.Connectors)
			{
				IParameterSet paramSet = connector.HostParameterSet;
				IParameter param = paramSet == null ? null : paramSet.GetParameter(PARAMID_PLUGINGUID);
				Guid typeGuid;
				if (param == null || !Guid.TryParse(param.Value, out typeGuid))
					continue;
				try
				{
					IModularDeviceProfileFactory factory = APEnvironment.Create(typeGuid) as IModularDeviceProfileFactory;
					if (factory != null)
						return factory;
				}
				catch (Exception)
				{
				}
			}
			return null;
		}

		public bool CheckModularDevice(IDeviceObject device)
		{
			return GetProfileFactory(device) != null;
		}
	}
}
