// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderConnector
    {
        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderParameter AddParameter(int id, string typePath, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef parameterStringRef, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType moduleValue);

        void AddAdapter(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderAdapter arg0);

        void SetInterfaceName(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef intName);

        void SetHostPath(int arg0);

        void SetConnectorId(int arg0);

        void SetConnectorRole(PELTELOR.ElreVia.DeviceObject.ConnectorRole parent);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderParameterSection AddParameterSection(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef name);
        void SetExplicit(bool arg0);
    }
}
