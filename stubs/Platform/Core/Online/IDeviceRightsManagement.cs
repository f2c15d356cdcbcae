// Stand-in for the platform (declared from what its callers use).
using System.Xml;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDeviceRightsManagement
    {
        IDeviceRightsObject[] TopLevelObjects { get; }

        void Save(XmlWriter writer);

        void Load(XmlElement documentElement);

        void Download();

        void Upload();
    }
}
