// Stand-in for the platform's device object: a connector of a device, parent side (it offers
// slots to other devices) or child side (it plugs into a parent), with its module type, interface
// host parameter set and custom items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject
{
    [TypeGuid("{d2b6f7a0-14c3-4e9d-8a5f-6b3e2c1d0f98}")]
    [StorageVersion("3.3.0.0")]
    public class DeviceConnector : GenericObject2, IConnector10, IIoProvider
    {
        [DefaultSerialization("ConnectorId")]
        public int _nConnectorId;
        [DefaultSerialization("ModuleType")]
        public int _nModuleType;
        [DefaultSerialization("Role")]
        public int _nRole;
        [DefaultSerialization("Interface")]
        public string _stInterface = string.Empty;
        [DefaultSerialization("HostPath")]
        public int _nHostPath = -1;
        [DefaultSerialization("Explicit")]
        public bool _bExplicit;
        [DefaultSerialization("NeedsBusCycle")]
        public bool _bNeedsBusCycle;
        [DefaultSerialization("AlwaysMapping")]
        public bool _bAlwaysMapping;
        [DefaultSerialization("HostParameterSet")]
        public DeviceParameterSet _hostParameterSet = new DeviceParameterSet();
        [DefaultSerialization("CustomItems")]
        public List<string> _liCustomItems = new List<string>();

        /// <summary>
        /// The device the connector belongs to; set by the device.
        /// </summary>
        public GenericDeviceObject Device { get; set; }

        public IParameterSet HostParameterSet
        {
            get { return _hostParameterSet; }
        }

        public ConnectorRole ConnectorRole
        {
            get { return (ConnectorRole)_nRole; }
        }

        public int ModuleType
        {
            get { return _nModuleType; }
        }

        /// <summary>
        /// The custom items of the connector's description, each an XML fragment named by its root.
        /// </summary>
        public ICustomItemList CustomItems
        {
            get { return new DeviceCustomItemList(_liCustomItems); }
        }

        public int ConnectorId
        {
            get { return _nConnectorId; }
        }

        /// <summary>
        /// One slot: on the child side it holds the device above (when there is one), on the
        /// parent side the devices below.
        /// </summary>
        public IAdapterList Adapters
        {
            get
            {
                var modules = ConnectorRole == ConnectorRole.Parent
                    ? IoModuleIterator.ChildrenOf(this).Select(c => c.Device.MetaObject.ObjectGuid)
                    : (GetHost() == null ? new Guid[0] : new[] { Device.MetaObject.ParentObjectGuid });
                return new AdapterList { new SlotAdapter(modules.ToArray(), this) };
            }
        }

        /// <summary>The InterfaceName of the connector's description, else its interface.</summary>
        public string VisibleInterfaceName
        {
            get { return (Device == null ? null : Device.InterfaceName(_nConnectorId)) ?? _stInterface; }
        }

        public string Interface
        {
            get { return _stInterface; }
        }

        public bool IsExplicit
        {
            get { return _bExplicit; }
        }

        public IDeviceObject GetDeviceObject()
        {
            return Device;
        }

        public bool NeedsBusCycle
        {
            get { return _bNeedsBusCycle; }
            set { _bNeedsBusCycle = value; }
        }

        public int HostPath
        {
            get { return _nHostPath; }
        }

        public IDriverInfo DriverInfo
        {
            get { return new DriverInfo(_bNeedsBusCycle, Device == null ? null : Device.DriverInfoElement(_nConnectorId)); }
        }

        /// <summary>
        /// The device of the parent connector this one plugs into: the parent object in the
        /// project.
        /// </summary>
        public IDeviceObject GetHost()
        {
            if (Device == null || Device.MetaObject == null || Device.MetaObject.ParentObjectGuid == Guid.Empty)
                return null;
            IMetaObject parent = SystemInstances.ObjectMgr.GetObjectToRead(Device.MetaObject.ProjectHandle, Device.MetaObject.ParentObjectGuid);
            return parent == null ? null : parent.Object as IDeviceObject ?? (parent.Object is IExplicitConnector ? ((IExplicitConnector)parent.Object).GetDeviceObject() : null);
        }

        /// <summary>
        /// The IO provider above: for a child connector the host's parent connector it plugs into,
        /// for a parent connector the child connector of its own device.
        /// </summary>
        IIoProvider IIoProvider.Parent
        {
            get
            {
                if (ConnectorRole == ConnectorRole.Child)
                    return IoModuleIterator.ParentOf(this);
                return Device == null ? null : Device.Connectors.Cast<DeviceConnector>().FirstOrDefault(c => c.ConnectorRole == ConnectorRole.Child);
            }
        }

        /// <summary>
        /// The IO providers below: for a parent connector the child connectors plugged into it,
        /// for a child connector the parent connectors of its own device.
        /// </summary>
        IIoProvider[] IIoProvider.Children
        {
            get
            {
                if (ConnectorRole == ConnectorRole.Parent)
                    return IoModuleIterator.ChildrenOf(this).ToArray();
                return Device == null ? new IIoProvider[0] : Device.Connectors.Cast<DeviceConnector>().Where(c => c.ConnectorRole == ConnectorRole.Parent).ToArray();
            }
        }

        IParameterSet IIoProvider.ParameterSet
        {
            get { return _hostParameterSet; }
        }

        int IIoProvider.TypeId
        {
            get { return _nModuleType; }
        }

        bool IIoProvider.Disabled
        {
            get { return Device != null && Device.Disable; }
        }

        bool IIoProvider.Excluded
        {
            get { return false; }
        }

        IMetaObject IIoProvider.GetMetaObject()
        {
            return Device == null ? null : Device.MetaObject;
        }

        /// <summary>The stand-in assigns no IO addresses.</summary>
        void IIoProvider.GetModuleAddress(out uint devAddr, out uint bitNr)
        {
            devAddr = 0;
            bitNr = 0;
        }

        public IIoModuleIterator CreateModuleIterator()
        {
            return new IoModuleIterator(this);
        }

        public bool AlwaysMapping
        {
            get { return _bAlwaysMapping; }
            set { _bAlwaysMapping = value; }
        }

        public string[] AllowedPages
        {
            get { return new string[0]; }
        }

        public ArrayList AdditionalInterfaces
        {
            get { return new ArrayList(); }
        }

        public IDeviceIdentification[] AllowOnlyDevices
        {
            get { return new IDeviceIdentification[0]; }
        }
    }
}
