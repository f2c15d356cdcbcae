// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Trace
{
    public interface IDeviceTraceManager2 : PELTELOR.ElreVia.Core.Device.IDeviceTraceManager
    {
        bool IsTriggerLevelValid(string stLevel, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tcTrigger, System.Guid guidApplication);
    }
}
