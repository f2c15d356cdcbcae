// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderModuleDevice2 : PELTELOR.ElreVia.Core.Components.IBuilderModuleDevice
    {
        void AddExtendedSetting(System.Xml.XmlElement categoryElement);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderConnector AddConnector(int nModuleType, string stInterface, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderAdapter adapter);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderSlotAdapter CreateSlotAdapter(int arg0, bool arg1);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFixedAdapter CreateFixedAdapter(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderModuleList moduleList);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderVarAdapter CreateVarAdapter();
    }
}
