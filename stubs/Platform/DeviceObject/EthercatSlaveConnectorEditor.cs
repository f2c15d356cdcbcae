// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class EthercatSlaveConnectorEditor
    {
        public EthercatSlaveConnectorEditor(object objectGuid)
        {
        }
        public IOnlineState OnlineState { get; set; }

        public IXmlHelper XmlHelper { get; set; }

        public IConnector GetConnectorMaster()
        {
            throw new NotImplementedException();
        }

        public IMetaObject GetHost()
        {
            throw new NotImplementedException();
        }
    }
}
