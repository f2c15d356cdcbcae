// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface ISRDO
    {
        void SaveCommSettingsToConfig(IConnector cSafeRemoteConnector);

        void FixTimingErrors(long lCycleTime);
    }
}
