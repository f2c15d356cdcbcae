// Stand-in for the platform's IDeviceRightsManagement interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDeviceRightsManagement
    {
        PELTELOR.ElreVia.Core.Online.IDeviceRightsObject[] TopLevelObjects { get; }

        void Upload();

        void Download();

        void Load(System.Xml.XmlElement element);

        void Save(System.Xml.XmlWriter writer);

        PELTELOR.ElreVia.Core.Online.IOnlineDevice OnlineDevice { get; }
    }
}
