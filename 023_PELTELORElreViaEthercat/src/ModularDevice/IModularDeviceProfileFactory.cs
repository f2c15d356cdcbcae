using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat.ModularDevice
{
	/// <summary>Creates the modular device profile of a device (a plug-in named by the device's "PluginGUID" parameter).</summary>
	public interface IModularDeviceProfileFactory
	{
		IModularDeviceProfile CreateProfile(IDeviceObject device);
	}
}
