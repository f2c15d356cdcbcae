// Stand-in for the platform's IDeviceUserManagement interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDeviceUserManagement
    {
        PELTELOR.ElreVia.Core.IDeviceUserList UserList { get; }

        PELTELOR.ElreVia.Core.IDeviceGroupList GroupList { get; }

        void Upload();

        void Download();

        void Load(System.Xml.XmlElement element);

        void Save(System.Xml.XmlWriter writer);

        PELTELOR.ElreVia.Core.Online.IOnlineDevice OnlineDevice { get; }

        void AddOnlineUser(string userName, string userPassword);

        void AddOnlineUser(string userName, string userPassword, PELTELOR.ElreVia.Core.Online.DeviceUserManagementFlags flags);

        void RemoveOnlineUser(string userName, string userPassword);

        void ChangePasswordOnlineUser(string userName, string userPassword);
    }
}
