// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderConnector2 : PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderConnector
    {
        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderExtendedDriverInfo SetExtendedDriverInfo(bool bNeedsBusCycle);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderParameterSection AddParameterSection(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef paramFgGroupSR);

        PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderParameter AddParameter(int sERCOS_DIALOGSWITCH, string pREFIX_STD_DWORD, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef dialogSwitchSR, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType parDummyVal);

        void SetInterfaceName(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef strInterface);

        void SetConnectorId(int connIDNr);

        void SetHostPath(int arg0);

        void SetExplicit(bool arg0);

        void SetConnectorRole(PELTELOR.ElreVia.DeviceObject.ConnectorRole master);
    }
}
