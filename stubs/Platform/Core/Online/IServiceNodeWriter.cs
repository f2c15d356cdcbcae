// Stand-in for the platform's service node writer: one node (service, complex tag or data tag) of a
// service request that the online manager builds and writes to the channel.
using System.IO;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IServiceNodeWriter
    {
        /// <summary>The complex node that holds this node, or null for the service itself.</summary>
        IComplexNodeWriter Parent { get; }

        /// <summary>The number of bytes that WriteTo writes.</summary>
        int Size { get; }

        /// <summary>The bytes that may still be added before the request outgrows the communication buffer.</summary>
        int AvailableBytes { get; }

        void WriteTo(BinaryWriter writer);
    }
}
