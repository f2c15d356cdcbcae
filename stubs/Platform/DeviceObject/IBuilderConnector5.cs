// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IBuilderConnector5 : IBuilderConnector4
    {
        void SetInitialStatusFlag(uint uiInitialStatusFlag);
    }
}
