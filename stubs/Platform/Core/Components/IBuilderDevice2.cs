// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IBuilderDevice2 : PELTELOR.ElreVia.Core.Components.IBuilderDevice
    {
        void AddExtendedSetting(System.Xml.XmlElement xFamily);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderModule CreateModuleDevice(string stModuleId);

        void AddFunctionalAttribute(string arg0, string info);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderConnector AddConnector(int nModuleType, string stInterface, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderAdapter adapter);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderVarAdapter CreateVarAdapter();

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderSlotAdapter CreateSlotAdapter(int numInstances, bool arg1);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderModuleList CreateModuleList(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderModule modul);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFixedAdapter CreateFixedAdapter(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderModuleList fixedModList);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderModule CreateModule(int nDeviceType, string stDeviceId, string stVersion);
    }
}
