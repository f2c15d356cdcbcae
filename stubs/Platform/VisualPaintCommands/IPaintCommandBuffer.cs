// Stand-in for the platform (declared from what its callers use): the paint commands of a client,
// as 113's InputCommandBuffer holds them.
namespace PELTELOR.ElreVia.VisualPaintCommands
{
    public interface IPaintCommandBuffer
    {
        int CommandCount { get; }

        byte[] Data { get; }

        bool IntelByteOrder { get; }
    }
}
