// Stand-in for the platform (declared from what its callers use).
using System.Xml;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IBuilderDevice2 : IBuilderDevice
    {
        void AddExtendedSetting(XmlElement xFamily);

        void AddFunctionalAttribute(string arg0, string info);

        IBuilderModule CreateModule(int nDeviceType, string stDeviceId, string stVersion);
    }
}
