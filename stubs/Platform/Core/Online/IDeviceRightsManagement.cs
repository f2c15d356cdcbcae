// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDeviceRightsManagement
    {
        PELTELOR.ElreVia.Core.Online.IDeviceRightsObject[] TopLevelObjects { get; }

        void Save(System.Xml.XmlWriter writer);

        void Load(System.Xml.XmlElement documentElement);

        void Download();

        void Upload();
    }
}
