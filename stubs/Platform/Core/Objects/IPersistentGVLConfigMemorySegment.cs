// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPersistentGVLConfigMemorySegment
    {
        string Size { get; }

        string Offset { get; }

        bool TryGetSize(int pointerSize, out int size, out string dummy);

        bool TryGetOffset(int pointerSize, out int offset, out string dummy);
    }
}
