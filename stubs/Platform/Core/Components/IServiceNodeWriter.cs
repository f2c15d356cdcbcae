// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IServiceNodeWriter
    {
        int AvailableBytes { get; }

        int Size { get; }

        void WriteTo(System.IO.BinaryWriter writer);
    }
}
