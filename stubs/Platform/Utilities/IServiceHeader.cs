// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IServiceHeader
    {
        int ContentLength { get; }

        int Command { get; }

        long CommandGroup { get; }
    }
}
