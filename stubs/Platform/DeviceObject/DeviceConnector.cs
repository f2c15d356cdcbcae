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
    public class DeviceConnector : GenericObject2, IConnector10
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

        public string VisibleInterfaceName
        {
            get { return _stInterface; }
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
            get { return null; }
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
            return parent == null ? null : parent.Object as IDeviceObject;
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
