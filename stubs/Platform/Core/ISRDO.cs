// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ISRDO
    {
        void SaveCommSettingsToConfig(PELTELOR.ElreVia.DeviceObject.IConnector cSafeRemoteConnector);

        void FixTimingErrors(long lCycleTime);
    }
}
