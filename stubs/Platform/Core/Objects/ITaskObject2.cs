// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITaskObject2 : PELTELOR.ElreVia.TaskConfig.ITaskObject
    {
        bool Implicit { get; }

        bool WithinSPSTimeSlicing { get; }
    }
}
