// Stand-in for the platform (declared from what its callers use).
using System.IO;

namespace PELTELOR.ElreVia.Core
{
    public interface IProjectConverter
    {
        ProjectConversionResult Import(int handle, Stream stream, string stStreamName);
    }
}
