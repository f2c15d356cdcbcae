using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// The device descriptions of each repository source, kept in memory. A lookup goes through
	/// the sources in the order they were first added to, so the first source that has a device
	/// answers for it.
	/// </summary>
	internal class DeviceCache
	{
		private class IdentificationComparer : IEqualityComparer<IDeviceIdentification>
		{
			public bool Equals(IDeviceIdentification x, IDeviceIdentification y)
			{
				return DeviceIdentificationComparer.CompareStatic(x, y) == 0;
			}

			public int GetHashCode(IDeviceIdentification id)
			{
				return DeviceIdentificationComparer.GetHashCodeStatic(id);
			}
		}

		private LList<IRepositorySource> _sources = new LList<IRepositorySource>();
		private LDictionary<IRepositorySource, LDictionary<IDeviceIdentification, IDeviceDescription>> _devicesBySource = new LDictionary<IRepositorySource, LDictionary<IDeviceIdentification, IDeviceDescription>>();

		/// <summary>
		/// Adds the device to the source, replacing a device with the same identification there.
		/// </summary>
		internal void AddDevice(IDeviceDescription device, IRepositorySource source)
		{
			LDictionary<IDeviceIdentification, IDeviceDescription> devices;
			if (!_devicesBySource.TryGetValue(source, out devices))
			{
				devices = new LDictionary<IDeviceIdentification, IDeviceDescription>(new IdentificationComparer());
				_devicesBySource.Add(source, devices);
				_sources.Add(source);
			}
			devices[device.DeviceIdentification] = device;
		}

		internal void RemoveDevice(IDeviceIdentification device, IRepositorySource source)
		{
			LDictionary<IDeviceIdentification, IDeviceDescription> devices;
			if (source != null && _devicesBySource.TryGetValue(source, out devices))
				devices.Remove(device);
		}

		internal IDeviceDescription GetDevice(IDeviceIdentification device, out IRepositorySource source)
		{
			foreach (IRepositorySource src in _sources)
			{
				IDeviceDescription descr;
				if (_devicesBySource[src].TryGetValue(device, out descr))
				{
					source = src;
					return descr;
				}
			}
			source = null;
			return null;
		}

		/// <summary>
		/// A new collection of the devices of all sources; a device that several sources hold is
		/// listed once, from the first of them.
		/// </summary>
		internal IDeviceCollection GetDevices()
		{
			DeviceCollection result = new DeviceCollection();
			HashSet<IDeviceIdentification> seen = new HashSet<IDeviceIdentification>(new IdentificationComparer());
			foreach (IRepositorySource src in _sources)
			{
				foreach (KeyValuePair<IDeviceIdentification, IDeviceDescription> entry in _devicesBySource[src])
				{
					if (seen.Add(entry.Key))
						result.Add(entry.Value);
				}
			}
			return result;
		}

		/// <summary>
		/// A new collection of the devices of one source.
		/// </summary>
		internal IDeviceCollection GetDevices(IRepositorySource source)
		{
			DeviceCollection result = new DeviceCollection();
			LDictionary<IDeviceIdentification, IDeviceDescription> devices;
			if (_devicesBySource.TryGetValue(source, out devices))
			{
				foreach (IDeviceDescription device in devices.Values)
					result.Add(device);
			}
			return result;
		}
	}
}
