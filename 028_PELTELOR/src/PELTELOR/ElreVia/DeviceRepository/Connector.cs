/*
 * Reads one connector description from an XML element and answers queries about it, and collects
 * such connectors in a simple list. The constructor pulls the module type, role, interface, ids
 * and flags from attributes, then walks the child elements for a display name, driver settings and
 * extra interfaces. Adapters, host parameters and custom items are not stored here; they are
 * looked up on the owning description's device object by matching connector id. The bus cycle flag
 * and task guid stay writable after parsing.
 */
#region using

using System;
using System.Collections;
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;
using System.Runtime.InteropServices;

#endregion

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// One connector as described in device description XML; the parsed values are fixed after
	/// construction except NeedsBusCycle and BusCycleTaskGuid.
	/// </summary>
	public class Connector : IConnector8
	{
		private ushort _usModuleType;
		private string _stInterface = "";
		private StringRef _visibleInterfaceName;
		private ConnectorRole _role;
		private LList<string> _alAdditionalInterfaces = new LList<string>();
		private DeviceDescriptionBase _owner;
		private IParameterSet _hostParameterSet;
		/// <summary>
		/// Stays -1 when the connectorId attribute is missing, empty or not an integer; it is the
		/// key used to find the live connector on the device object.
		/// </summary>
		private int _nConnectorId = -1;
		/// <summary>
		/// Stays -1 under the same conditions as the connector id.
		/// </summary>
		private int _nHostPath = -1;
		private LocalizedStringTable _strings;
		private bool _bExplicit;
		private bool _bNeedsBusCycle;
		/// <summary>
		/// Not read from XML; it stays Guid.Empty until a caller sets it.
		/// </summary>
		private Guid _guidBusCycleTask = Guid.Empty;

		/// <summary>
		/// The reader must sit on the connector element. It is left just past that element, whether
		/// the element is empty or has children, so the caller can keep reading its siblings.
		/// moduleType must hold a whole number from 0 to 65535, or ushort.Parse throws.
		/// </summary>
		internal Connector(LocalizedStringTable stringTable, XmlReader reader, DeviceDescriptionBase owner)
		{
			_strings = stringTable;
			_owner = owner;
			_usModuleType = ushort.Parse(reader.GetAttribute("moduleType"));
			string stRole = reader.GetAttribute("role");
			// Only the exact value "child" gives a client connector; any other value, or no role
			// attribute at all, gives a host connector.
			if ("child".Equals(stRole))
			{
				_role = ConnectorRole.CLIENT;
			}
			else
			{
				_role = ConnectorRole.HOST;
			}
			// Interning lets connectors that name the same interface share one string instance.
			_stInterface = string.Intern(reader.GetAttribute("interface"));
			_nConnectorId = ParseInt(reader.GetAttribute("connectorId"), -1);
			_nHostPath = ParseInt(reader.GetAttribute("hostpath"), -1);
			_bExplicit = ParseBool(reader.GetAttribute("explicit"), false);
			_alAdditionalInterfaces.Clear();

			// An empty element has no end tag, so Skip is the only step needed to move past it.
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}

			if (!reader.IsEmptyElement)
			{
				reader.Read();
				// Each case must move the reader past the element it handles, or the loop would
				// visit the same node again.
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name)
						{
							case "InterfaceName":
								_visibleInterfaceName = new StringRef(reader);
								break;
							case "DriverInfo":
								ReadDriverInfo(reader);
								break;
							case "AdditionalInterface":
								// stRole is reused to hold the interface attribute; if that
								// attribute is missing, null is added to the list.
								stRole = reader.GetAttribute("interface");
								_alAdditionalInterfaces.Add(stRole);
								reader.Skip();
								break;
							default:
								reader.Skip();
								break;
						}
					}
					else
					{
						reader.Skip();
					}
				}
			}
			// Consumes the connector's end tag so the reader ends past the element.
			reader.Read();
		}

		#region IConnector2 Member

		/// <summary>
		/// The stored value is a ushort, so the result always lies between 0 and 65535.
		/// </summary>
		public int ModuleType
		{
			get { return _usModuleType; }
		}

		public string Interface
		{
			get { return _stInterface; }
		}

		/// <summary>
		/// Returns an empty string, not null, when the XML had no InterfaceName child.
		/// </summary>
		public string VisibleInterfaceName
		{
			get
			{
				if (_visibleInterfaceName != null)
				{
					return _strings.GetString(_visibleInterfaceName);
				}
				return string.Empty;
			}
		}

		internal StringRef InterfaceName
		{
			get
			{
				return _visibleInterfaceName;
			}
		}

		public ConnectorRole ConnectorRole
		{
			get { return _role; }
		}

		/// <summary>
		/// Finds the connector with the same id on the owner's current device object. Returns null
		/// when there is no device object or no connector matches.
		/// </summary>
		public IAdapterList Adapters
		{
			get
			{
				IDeviceObject device = _owner.DeviceObject;
				if (device != null)
					foreach (IConnector connector in device.Connectors)
						if (connector.ConnectorId == _nConnectorId)
							return connector.Adapters;

				return null;
			}
		}

		/// <summary>
		/// The first non-null result is cached, so later calls skip the search. A null result is
		/// not cached and is searched for again on the next call.
		/// </summary>
		public IParameterSet HostParameterSet
		{
			get
			{
				if (_hostParameterSet != null)
					return _hostParameterSet;

				IDeviceObject device = _owner.DeviceObject;
				if (device != null)
					foreach (IConnector connector in device.Connectors)
						if (connector.ConnectorId == _nConnectorId)
						{
							_hostParameterSet = connector.HostParameterSet;
							break;
						}
				return _hostParameterSet;
			}
		}

		public bool IsExplicit
		{
			get
			{
				return _bExplicit;
			}
		}

		public int HostPath
		{
			get
			{
				return _nHostPath;
			}
		}

		public int ConnectorId
		{
			get
			{
				return _nConnectorId;
			}
		}

		public IDeviceObject GetDeviceObject()
		{
			return _owner.DeviceObject;
		}

		/// <summary>
		/// Set from the needsBusCycle attribute of a DriverInfo child, false when absent; the
		/// setter can change it later.
		/// </summary>
		public bool NeedsBusCycle
		{
			get
			{
				return _bNeedsBusCycle;
			}
			set
			{
				_bNeedsBusCycle = value;
			}
		}

		public Guid BusCycleTaskGuid
		{
			get
			{
				return _guidBusCycleTask;
			}
			set
			{
				_guidBusCycleTask = value;
			}
		}

		public ICustomItemList CustomItems
		{
			get
			{
				IDeviceObject device = _owner.DeviceObject;
				if (device != null)
					foreach (IConnector connector in device.Connectors)
						if (connector.ConnectorId == _nConnectorId)
							return connector.CustomItems;

				// Returns an empty list rather than null when no device object or matching
				// connector exists.
				return new EmptyCustomItemsList();
			}
		}
		#endregion

		private void ReadDriverInfo(XmlReader reader)
		{
			// A missing or unrecognised needsBusCycle value leaves the flag false.
			_bNeedsBusCycle = ParseBool(reader.GetAttribute("needsBusCycle"), false);
			reader.Skip();
		}

		/// <summary>
		/// Matching ignores case. For example "TRUE" and "1" give true, "0" gives false, and "yes"
		/// or null give bDefault.
		/// </summary>
		private bool ParseBool(string st, bool bDefault)
		{
			if (st == null)
				return bDefault;
			switch (st.ToLowerInvariant())
			{
				case "true":
				case "1":
					return true;
				case "false":
				case "0":
					return false;
				default:
					return bDefault;
			}
		}

		/// <summary>
		/// Null, empty, non-numeric or out-of-range text all give nDefault. For example "12" gives
		/// 12 and "abc" gives the default, -1 for the ids.
		/// </summary>
		private int ParseInt(string st, int nDefault)
		{
			try
			{
				if (st == null || st == "")
				{
					return nDefault;
				}
				else
				{
					return int.Parse(st);
				}
			}
			catch
			{
				return nDefault;
			}
		}

		#region IConnector2 Member

		/// <summary>
		/// Builds a new ArrayList on every call, so changing the returned list does not change the
		/// connector.
		/// </summary>
		public System.Collections.ArrayList AdditionalInterfaces
		{
			get
			{
				ArrayList list = new ArrayList();
				list.AddRange(_alAdditionalInterfaces);
				return list;
			}
		}

		#endregion

		#region IConnector3 Member

		public bool HideInStatusPage
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public string[] AllowedPages
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public bool AlwaysMapping
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		public string Client
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public uint MaxInputSize
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public uint MaxOutputSize
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public uint MaxInOutputSize
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public Guid ClientTypeGuid
		{
			get { throw new System.Exception("The method or operation is not implemented."); }
		}

		public string ClientConnectorInterface
		{
			get { throw new System.Exception("The method or operation is not implemented."); }
		}

		public int ClientConnectorId
		{
			get { throw new System.Exception("The method or operation is not implemented."); }
		}

		public IIoModuleIterator CreateModuleIterator()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public string IoUpdateTask
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		#endregion

		public IDeviceObject GetHost()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public IDriverInfo DriverInfo
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public IDeviceIdentification[] AllowOnlyDevices
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}
	}

	/// <summary>
	/// Stores connectors in the order Add is called, with no check for duplicates.
	/// </summary>
	public class ConnectorList : IConnectorCollection
	{
		private LList<IConnector> _alConnectors = new LList<IConnector>();

		public void Add(IConnector connector)
		{
			_alConnectors.Add(connector);
		}

		public IConnector this[int nIndex]
		{
			get { return _alConnectors[nIndex]; }
		}

		#region ICollection Member

		public bool IsSynchronized
		{
			get { return false; }
		}

		public int Count
		{
			get { return _alConnectors.Count; }
		}

		public void CopyTo(Array array, int index)
		{
			((ICollection)_alConnectors).CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return ((ICollection)_alConnectors).SyncRoot; }
		}

		#endregion

		#region IEnumerable Member

		public IEnumerator GetEnumerator()
		{
			return _alConnectors.GetEnumerator();
		}

		#endregion
	}
}
