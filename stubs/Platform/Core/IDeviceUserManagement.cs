// Stand-in for the platform (declared from what its callers use).
using System.Xml;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceUserManagement
    {
        IDeviceGroupList GroupList { get; }

        IDeviceUserList UserList { get; }

        void Load(XmlElement documentElement);

        void Upload();

        void Save(XmlWriter writer);

        void Download();
    }
}
