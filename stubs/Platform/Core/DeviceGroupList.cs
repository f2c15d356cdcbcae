// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeviceGroupList
    {
        public DeviceGroupList(PELTELOR.ElreVia.Core.IDeviceUserManagement3 arg0)
        {
        }
        public PELTELOR.ElreVia.Core.Online.DeviceUserManagementFlags Flags { get; set; }

        public int Count { get; set; }

        public void Save(System.Xml.XmlWriter writer)
        {
            throw new System.NotImplementedException();
        }

        public void Load(System.Xml.XmlElement arg0)
        {
            throw new System.NotImplementedException();
        }

        public void AddNoCheck(PELTELOR.ElreVia.Core.DeviceGroup deviceGroup)
        {
            throw new System.NotImplementedException();
        }
    }
}
