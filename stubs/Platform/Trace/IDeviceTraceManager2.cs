// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Trace
{
    public interface IDeviceTraceManager2 : IDeviceTraceManager
    {
        bool IsTriggerLevelValid(string stLevel, TypeClass tcTrigger, Guid guidApplication);
    }
}
