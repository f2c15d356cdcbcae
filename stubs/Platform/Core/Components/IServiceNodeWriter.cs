// Stand-in for the platform (declared from what its callers use).
using System.IO;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IServiceNodeWriter
    {
        int AvailableBytes { get; }

        int Size { get; }

        void WriteTo(BinaryWriter writer);
    }
}
