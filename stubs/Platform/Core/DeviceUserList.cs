// Stand-in for the platform (declared from what its callers use).
using System;
using System.Xml;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class DeviceUserList
    {
        public DeviceUserList(IDeviceUserManagement3 arg0)
        {
        }
        public DeviceUserManagementFlags Flags { get; set; }

        public int Count { get; set; }

        public void Save(XmlWriter writer)
        {
            throw new NotImplementedException();
        }

        public void Load(XmlElement arg0)
        {
            throw new NotImplementedException();
        }

        public object this[int arg0]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public void AddNoCheck(DeviceUser deviceUser)
        {
            throw new NotImplementedException();
        }
    }
}
