// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceUserManagement
    {
        PELTELOR.ElreVia.Core.IDeviceGroupList GroupList { get; }

        PELTELOR.ElreVia.Core.IDeviceUserList UserList { get; }

        void Load(System.Xml.XmlElement documentElement);

        void Upload();

        void Save(System.Xml.XmlWriter writer);

        void Download();
    }
}
