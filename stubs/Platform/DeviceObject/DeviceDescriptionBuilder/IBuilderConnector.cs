// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderConnector
    {
        IBuilderParameter AddParameter(int id, string typePath, IBuilderStringRef parameterStringRef, IBuilderValueType moduleValue);

        void AddAdapter(IBuilderAdapter arg0);

        void SetInterfaceName(IBuilderStringRef intName);

        void SetHostPath(int arg0);

        void SetConnectorId(int arg0);

        void SetConnectorRole(ConnectorRole parent);

        IBuilderParameterSection AddParameterSection(IBuilderStringRef name);
        void SetExplicit(bool arg0);
    }
}
