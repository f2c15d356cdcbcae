// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderConnector2 : IBuilderConnector
    {
        IBuilderExtendedDriverInfo SetExtendedDriverInfo(bool bNeedsBusCycle);

        IBuilderParameterSection AddParameterSection(IBuilderStringRef paramFgGroupSR);

        IBuilderParameter AddParameter(int sERCOS_DIALOGSWITCH, string pREFIX_STD_DWORD, IBuilderStringRef dialogSwitchSR, IBuilderValueType parDummyVal);

        void SetInterfaceName(IBuilderStringRef strInterface);

        void SetConnectorId(int connIDNr);

        void SetHostPath(int arg0);

        void SetExplicit(bool arg0);

        void SetConnectorRole(ConnectorRole master);
    }
}
