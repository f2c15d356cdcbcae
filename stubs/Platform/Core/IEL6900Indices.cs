// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IEL6900Indices
    {
        object PASSWORD { get; }

        object STATUS { get; }

        object MANAGEMENT { get; }
    }
}
