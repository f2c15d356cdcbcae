// Stand-in for the platform (declared from what its callers use): the device trace manager's checks
// that need no device (082's DeviceTraceManager).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOfflineDeviceTraceManager
    {
        bool IsTriggerLevelValid(string stTriggerLevel, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tcTrigger, System.Guid gdApp);
    }
}
