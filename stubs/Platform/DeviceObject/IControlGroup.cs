// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IControlGroup
    {
        void SaveParameter(IConnector conn);

        void LoadParameter(IConnector conn);
    }
}
