// Stand-in for the platform (declared from what its callers use).
using System.Xml;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IBuilderDevice2 : IBuilderDevice
    {
        void AddExtendedSetting(XmlElement xFamily);

        IBuilderModule CreateModuleDevice(string stModuleId);

        void AddFunctionalAttribute(string arg0, string info);

        IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderAdapter adapter);

        IBuilderVarAdapter CreateVarAdapter();

        IBuilderSlotAdapter CreateSlotAdapter(int numInstances, bool arg1);

        IBuilderModuleList CreateModuleList(IBuilderModule modul);

        IBuilderFixedAdapter CreateFixedAdapter(IBuilderModuleList fixedModList);

        IBuilderModule CreateModule(int nDeviceType, string stDeviceId, string stVersion);
    }
}
