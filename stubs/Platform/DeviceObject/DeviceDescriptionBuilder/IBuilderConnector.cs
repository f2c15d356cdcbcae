// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderConnector
    {
        IBuilderParameter AddParameter(int id, string typePath, IBuilderStringRef parameterStringRef, IBuilderValueType moduleValue);

        void AddAdapter(IBuilderAdapter adapter);

        void SetInterfaceName(IBuilderStringRef intName);

        void SetHostPath(int hostPath);

        void SetConnectorId(int connectorId);

        void SetConnectorRole(ConnectorRole parent);

        IBuilderParameterSection AddParameterSection(IBuilderStringRef name);
        void SetExplicit(bool arg0);
    }
}
