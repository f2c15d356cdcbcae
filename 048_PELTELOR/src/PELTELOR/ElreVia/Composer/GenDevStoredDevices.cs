using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Maps each position in the module tree to the device chosen there. Several positions can hold
	/// the same device guid.
	/// </summary>
	[TypeGuid("{ED8DB831-D9A0-429F-8903-CE3CFAF94B32}")]
	[StorageVersion("3.5.2.0")]
	public class GenDevStoredDevices : GenericObject2
	{
		[DefaultSerialization("PathedDevices")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("3.5.2.0")]
		Dictionary<GenDevStoredDevicePath, Guid> m_PathedDevices;
		public GenDevStoredDevices() : base()
		{
			m_PathedDevices = new Dictionary<GenDevStoredDevicePath, Guid>();
		}

		#region IGenDevStoredDevices Members

		public IEnumerable<Guid> AllDeviceGuids
		{
			get
			{
				// Values can repeat because several paths may point to the same device.
				return m_PathedDevices.Values.Unique();
			}
		}


		public IEnumerable<GenDevStoredDevicePath> AllPathes
		{
			get
			{
				return m_PathedDevices.Keys;
			}
		}

		public bool IsDeviceGuidSet(Guid gd)
		{
			// Scans every entry, since devices are stored as values, not keys.
			return m_PathedDevices.ContainsValue(gd);
		}

		/// <summary>
		/// Setzt den für den id-pfad passenden Path auf den neuen Wert
		/// </summary>
		/// <param name="devObj">Der DevicePath zum Setzen des neuen Devices</param>
		/// <param name="gdDevice">Guid des neuen ausgewählten Devices</param>
		public void Set(IGenDevDeviceObj devObj, Guid gdDevice)
		{
			GenDevStoredDevicePath path = new GenDevStoredDevicePath(devObj);
			Set(path, gdDevice);
		}

		public void Set(GenDevStoredDevicePath path, Guid gdDevice)
		{
			// The indexer overwrites an existing entry for an equal path instead of throwing as
			// Add would.
			m_PathedDevices[path] = gdDevice;
		}

		/// <summary>
		/// Entfernt das Device aus den gespeicherten Devices, wenn noch nicht vorhanden wird nichts getan
		/// </summary>
		/// <param name="path">Der DevicePath des zu entfernenden Devices</param>
		public void Remove(GenDevStoredDevicePath path)
		{
			Guid guidHelp;
			if (m_PathedDevices.TryGetValue(path, out guidHelp))
			{
				m_PathedDevices.Remove(path);
			}
		}
		public void Remove(IGenDevDeviceObj devObj)
		{
			GenDevStoredDevicePath path = new GenDevStoredDevicePath(devObj);
			Remove(path);
		}
		public void Remove(Guid gdDev)
		{
			// Keys are copied first because removing from the dictionary while enumerating its
			// Keys throws InvalidOperationException.
			List<GenDevStoredDevicePath> lstPathesToDel = new List<GenDevStoredDevicePath>(m_PathedDevices.Keys);
			foreach (GenDevStoredDevicePath path in lstPathesToDel)
			{
				// Every path pointing to the device is removed, not just the first.
				if (m_PathedDevices[path].Equals(gdDev))
					m_PathedDevices.Remove(path);
			}
		}

		/// <summary>
		/// Gibt die Guid eines zu einem Device gehörenden Eintrages zurück
		/// </summary>
		/// <param name="devObj">Der DevicePath des zu holenden Devices</param>
		/// <returns>Die Guid des gefundenen Devices</returns>
	
		public Guid Get(IGenDevDeviceObj devObj)
		{
			GenDevStoredDevicePath path = new GenDevStoredDevicePath(devObj);
			return Get(path);
		}

		/// <summary>
		/// Returns Guid.Empty when nothing is stored for the path, so callers cannot tell that
		/// apart from a stored empty guid.
		/// </summary>
		public Guid Get(GenDevStoredDevicePath path)
		{
			Guid guidHelp;
			if (m_PathedDevices.TryGetValue(path, out guidHelp))
			{
				return guidHelp;
			}
			return Guid.Empty;
		}
		public void Clear()
		{
			m_PathedDevices.Clear();
		}
		#endregion

	}

	/// <summary>
	/// The chain of instance guids from the root down to the device's module, plus the device ID.
	/// Equality and hashing both go through ToString.
	/// </summary>
	[TypeGuid("{3177F8B8-6EDF-4D8E-AFDE-3BBBD604452D}")]
	[StorageVersion("3.5.2.0")]
	public class GenDevStoredDevicePath : GenericObject2, IList<Guid>
	{
		[StorageVersion("3.5.2.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerialization("GuidPath")]
		List<Guid> m_GuidPath;

		[StorageVersion("3.5.2.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerialization("DeviceID")]
		string m_DeviceID;
		public GenDevStoredDevicePath()
			: base()
		{
			m_GuidPath = new List<Guid>();
			m_DeviceID = String.Empty;
		}
		public GenDevStoredDevicePath(String deviceID, IEnumerable<Guid> guidpath)
		{
			// The sequence is copied, so later changes to the caller's collection do not reach
			// this path.
			m_GuidPath = new List<Guid>(guidpath);
			m_DeviceID = deviceID;
		}
		public GenDevStoredDevicePath(IGenDevDeviceObj devObj)
		{
			m_GuidPath = new List<Guid>();
			//Wir extrahieren die Infos über die gebrauchte ID des Devices und holen uns den GuidPath bis ganz nach oben
			foreach (String stDeviceID in devObj.ModuleDeviceObj.Devices.Keys)
			{
				//ist nur wichtig, wenn das Device auch direkt im Parent als multiinstance drin hängt
				if (devObj.ModuleDeviceObj.Devices[stDeviceID] == devObj)
				{
					// If the device is not found directly in its module's Devices, the ID stays
					// null. ToString then adds nothing, the same as an empty ID.
					m_DeviceID = stDeviceID;
					break;
				}
			}
			IGenDevModuleObj mobOwner = devObj.ModuleDeviceObj;
			//Solange wie nun die Instanzen hoch, muss bei dem mobOwner der Parent geholt werden, da wir im mod-Pfad sind
			while (mobOwner != null && mobOwner.Instance != null && mobOwner.Instance.MetaObject != null)
			{
				// Inserting at 0 while walking upward keeps the list root-first. Walking A, then
				// its parent B, then the root C gives [C, B, A]. The walk stops at the first
				// module with no instance or no meta object.
				m_GuidPath.Insert(0, mobOwner.Instance.InstanceGuid);
				mobOwner = mobOwner.Parent;
			}
		}

		#region IList<Guid> Members

		public int IndexOf(Guid item)
		{
			return m_GuidPath.IndexOf(item);
		}

		public void Insert(int index, Guid item)
		{
			m_GuidPath.Insert(index, item);
		}

		public void RemoveAt(int index)
		{
			m_GuidPath.RemoveAt(index);
		}

		public Guid this[int index]
		{
			get
			{
				return m_GuidPath[index];
			}
			set
			{
				m_GuidPath[index] = value;
			}
		}

		#endregion

		#region ICollection<Guid> Members

		public void Add(Guid item)
		{
			m_GuidPath.Add(item);
		}

		public void Clear()
		{
			m_GuidPath.Clear();
		}

		public bool Contains(Guid item)
		{
			return m_GuidPath.Contains(item);
		}

		public void CopyTo(Guid[] array, int arrayIndex)
		{
			m_GuidPath.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return m_GuidPath.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(Guid item)
		{
			return m_GuidPath.Remove(item);
		}

		#endregion

		#region IEnumerable<Guid> Members

		public IEnumerator<Guid> GetEnumerator()
		{
			return m_GuidPath.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return m_GuidPath.GetEnumerator();
		}

		#endregion

		#region Object overloaded methods

		/// <summary>
		/// Each guid prints as 36 characters with no separator, followed by the device ID. For
		/// guids g1 and g2 with ID "DI", the result is g1g2DI.
		/// </summary>
		public override string ToString()
		{
			String stRes = String.Empty;
			for (int i = 0; i < m_GuidPath.Count; i++)
			{
				stRes += m_GuidPath[i].ToString();
			}
			return stRes + m_DeviceID;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is GenDevStoredDevicePath))
				return false;
			// Two paths are equal when their text forms match.
			return (ToString() == (obj as GenDevStoredDevicePath).ToString());
		}

		/// <summary>
		/// The hash comes from the list contents. Changing a path with Add, Insert, Remove or the
		/// indexer while it is a dictionary key stops the dictionary from finding that entry.
		/// </summary>
		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}
		#endregion

		#region Compare Operators
		/// <summary>
		/// Equals is called on left, so left must not be null.
		/// </summary>
		public static bool operator ==(GenDevStoredDevicePath left, GenDevStoredDevicePath right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(GenDevStoredDevicePath left, GenDevStoredDevicePath right)
		{
			return !left.Equals(right);
		}
		#endregion
	}
}
