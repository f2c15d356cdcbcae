// Stand-in for the platform's service reader factory: reads the reply of a service from a stream.
using System.IO;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IServiceReaderFactory
    {
        IServiceReader Create(Stream data, TargetByteOrder byteOrder);
    }
}
