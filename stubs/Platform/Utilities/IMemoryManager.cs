// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IMemoryManager
    {
        int SizeAllocated { get; }

        int Size { get; }
    }
}
