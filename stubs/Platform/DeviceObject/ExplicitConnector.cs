// Stand-in for the platform's explicit connector object: a connector that the device's description
// marks explicit stands in the project as an object of its own below its device (named by the
// connector's visible interface name), and the devices that plug into it stand below it. It is
// the device's connector of that id: what it tells is read from that connector.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject
{
    [TypeGuid("{0f59a014-b947-4f00-8735-e44535e5ac57}")]
    [StorageVersion("3.3.0.0")]
    public class ExplicitConnector : GenericObject2, IExplicitConnector
    {
        [DefaultSerialization("ConnectorId")]
        public int _nConnectorId;

        public ExplicitConnector()
        {
        }

        public ExplicitConnector(int nConnectorId)
        {
            _nConnectorId = nConnectorId;
        }

        /// <summary>The connector of that id of the device above.</summary>
        IConnector Connector
        {
            get { return GetDeviceObject().Connectors.Cast<IConnector>().First(c => c.ConnectorId == _nConnectorId); }
        }

        public IDeviceObject GetDeviceObject()
        {
            return (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid).Object;
        }

        public IParameterSet HostParameterSet
        {
            get { return Connector.HostParameterSet; }
        }

        public ConnectorRole ConnectorRole
        {
            get { return Connector.ConnectorRole; }
        }

        public int ModuleType
        {
            get { return Connector.ModuleType; }
        }

        public ICustomItemList CustomItems
        {
            get { return Connector.CustomItems; }
        }

        public int ConnectorId
        {
            get { return _nConnectorId; }
        }

        public IAdapterList Adapters
        {
            get { return Connector.Adapters; }
        }

        public string VisibleInterfaceName
        {
            get { return Connector.VisibleInterfaceName; }
        }

        public string Interface
        {
            get { return Connector.Interface; }
        }

        public bool IsExplicit
        {
            get { return true; }
        }

        public bool NeedsBusCycle
        {
            get { return Connector.NeedsBusCycle; }
            set { Connector.NeedsBusCycle = value; }
        }

        public int HostPath
        {
            get { return Connector.HostPath; }
        }

        /// <summary>Devices plugged into the connector use its interface.</summary>
        public string[] GetPossibleInterfacesForInsert(object length)
        {
            return new[] { Interface };
        }

        public IMetaObject MetaObject { get; set; }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }

        public bool CanRename
        {
            get { return false; }
        }

        public bool CheckName(string stName)
        {
            return !string.IsNullOrEmpty(stName);
        }

        public void HandleRenamed()
        {
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject is IDeviceObject;
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return typeof(IDeviceObject).IsAssignableFrom(childObjectType);
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return AcceptsParentObject(parentObject) ? 0 : -1;
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return null;
        }

        public string GetPositionText(long nPosition)
        {
            return null;
        }
    }
}
