// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IServiceReader : IEnumerable<IServiceTagReader>
    {
        IServiceHeader Header { get; }

        TargetByteOrder ByteOrder { get; }

        void Close();
        byte[] GetContent();
    }
}
