// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IBuilderConnector3 : PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderConnector2
    {
        void SetHostPath(int hostPath);

        void SetConnectorId(int connectorID);

        void SetExplicit(bool arg0);

        void SetConnectorRole(PELTELOR.ElreVia.DeviceObject.ConnectorRole parent);

        void AddShowEditor(string editorType);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderParameterSection AddParameterSection(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef name);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderParameter AddParameter(int nParameterId, string stType, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef name, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType defaultValueType);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderExtendedDriverInfo SetExtendedDriverInfo(bool bNeedsBusCycle);

        void SetInterfaceName(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef intrConName);

        void AddAdditionalInterface(string interfaceName);

        void AddAdapter(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderAdapter adapter);
    }
}
