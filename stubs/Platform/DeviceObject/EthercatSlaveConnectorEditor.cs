// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class EthercatSlaveConnectorEditor
    {
        public EthercatSlaveConnectorEditor(object objectGuid)
        {
        }
        public PELTELOR.ElreVia.DeviceObject.IOnlineState OnlineState { get; set; }

        public PELTELOR.ElreVia.DeviceObject.IXmlHelper XmlHelper { get; set; }

        public PELTELOR.ElreVia.DeviceObject.IConnector GetConnectorMaster()
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.Objects.IMetaObject GetHost()
        {
            throw new System.NotImplementedException();
        }
    }
}
