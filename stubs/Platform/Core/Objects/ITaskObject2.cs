// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITaskObject2 : ITaskObject
    {
        bool Implicit { get; }

        bool WithinSPSTimeSlicing { get; }
    }
}
