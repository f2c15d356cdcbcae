// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Redundancy
{
    public interface IRedundantAreas
    {
        string Start { get; }

        long Size { get; }
    }
}
