/*
 * Keeps device descriptions in an insertion-ordered list and answers id lookups by scanning that
 * list, caching each hit in a dictionary keyed by the requested id. The internal Add methods only
 * append to the list and leave the cache alone. The vendor queries enumerate the list. One gathers
 * distinct vendor names through dictionary keys, and the other builds a new collection whose
 * vendor matches exactly. The ICollection members forward to the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceRepository {
	/// <summary>
	/// a list of device descriptions
	/// </summary>
	public class DeviceCollection : IDeviceCollection {

		private LDictionary<IDeviceIdentification, IDeviceDescription> _dictDevices = new LDictionary<IDeviceIdentification, IDeviceDescription>();
		private LList<IDeviceDescription> _alDevices = new LList<IDeviceDescription>();

		internal DeviceCollection() { }

		internal void Add(IDeviceDescription device) {
			_alDevices.Add(device);
		}
		internal void AddRange(IDeviceDescription[] devices) {
			_alDevices.AddRange(devices);
		}
		internal void AddRange(DeviceCollection devices) {
			_alDevices.AddRange(devices._alDevices);
		}
		internal bool Contains(IDeviceDescription device) {
			return _alDevices.Contains(device);

		}

		/// <summary>
		/// Checks the cache first. On a miss it returns the first listed device whose
		/// identification compares equal (CompareStatic returns 0) and caches it. Misses are not
		/// cached, so an unknown id rescans the whole list every time and returns null.
		/// </summary>
		internal IDeviceDescription GetDevice(IDeviceIdentification deviceId) {
			IDeviceDescription module;
			if (_dictDevices.TryGetValue(deviceId, out module))
				return module;
			foreach (IDeviceDescription device in _alDevices) {
				if (DeviceIdentificationComparer.CompareStatic(device.DeviceIdentification, deviceId) == 0) {
					_dictDevices.Add(deviceId, device);
					return device;
				}
			}
			return null;
		}

		#region IDeviceCollection Members

		/// <summary>
		/// Returns the names of all vendors in this collection.
		/// </summary>
		public string[] Vendors {
			get {
				LDictionary<string, string> list = new LDictionary<string, string>();
				foreach (IDeviceDescription devDescr in this) {
					// Dictionary keys remove duplicate vendor names, so each vendor appears once
					// however many devices it has.
					if (!list.ContainsKey(devDescr.DeviceInfo.Vendor)) {
						list[devDescr.DeviceInfo.Vendor] = devDescr.DeviceInfo.Vendor;
					}
				}
				string[] vendors = new string[list.Keys.Count];
				list.Keys.CopyTo(vendors, 0);
				return vendors;
			}
		}

		/// <summary>
		/// Returns all devices of a given vendor in this collection.
		/// </summary>
		public IDeviceCollection GetDevicesOfVendor(string stVendor) {
			DeviceCollection devicesOfVendor = new DeviceCollection();
			foreach (IDeviceDescription devDescr in this) {
				// Equals is case-sensitive, so "abc" does not match "ABC".
				if (devDescr.DeviceInfo.Vendor.Equals(stVendor)) {
					devicesOfVendor.Add(devDescr);
				}
			}
			return devicesOfVendor;
		}

		#endregion
		#region ICollection Members

		public bool IsSynchronized {
			get {
				return false;
			}
		}

		public int Count {
			get {
				return _alDevices.Count;
			}
		}

		public void CopyTo(Array array, int index) {
			((ICollection)_alDevices).CopyTo(array, index);
		}

		public object SyncRoot {
			get {
				return ((ICollection)_alDevices).SyncRoot;
			}
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator() {
			return _alDevices.GetEnumerator();
		}

		#endregion
	}
}
