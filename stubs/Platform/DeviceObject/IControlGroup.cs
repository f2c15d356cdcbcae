// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IControlGroup
    {
        void SaveParameter(PELTELOR.ElreVia.DeviceObject.IConnector conn);

        void LoadParameter(PELTELOR.ElreVia.DeviceObject.IConnector conn);
    }
}
