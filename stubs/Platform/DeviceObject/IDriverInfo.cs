// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDriverInfo
    {
        IRequiredLibsList RequiredLibs { get; }

        bool NeedsBusCycle { get; }
    }
}
