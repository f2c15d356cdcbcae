// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProfiler2 : PELTELOR.ElreVia.Core.IProfiler
    {
        System.Guid CurrentTaskGuid { get; }
    }
}
