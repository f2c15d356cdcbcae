// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IBuilderConnector4 : IBuilderConnector3
    {
        void SetHideInStatusPage(bool arg0);
    }
}
