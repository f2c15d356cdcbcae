// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IBuilderConnector3 : IBuilderConnector2
    {
        void SetHostPath(int hostPath);

        void SetConnectorId(int connectorID);

        void SetExplicit(bool arg0);

        void SetConnectorRole(ConnectorRole parent);

        void AddShowEditor(string editorType);

        IBuilderParameterSection AddParameterSection(IBuilderStringRef name);

        IBuilderParameter AddParameter(int nParameterId, string stType, IBuilderStringRef name, IBuilderValueType defaultValueType);

        IBuilderExtendedDriverInfo SetExtendedDriverInfo(bool bNeedsBusCycle);

        void SetInterfaceName(IBuilderStringRef intrConName);

        void AddAdditionalInterface(string interfaceName);

        void AddAdapter(IBuilderAdapter adapter);
    }
}
