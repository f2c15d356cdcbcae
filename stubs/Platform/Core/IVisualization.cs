// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualization
    {
        System.Guid ObjectGuid { get; }
    }
}
