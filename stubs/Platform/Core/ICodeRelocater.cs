// Stand-in for the platform (declared from what its callers use).
using System.IO;

namespace PELTELOR.ElreVia.Core
{
    public interface ICodeRelocater
    {
        void DoRelocation(Stream bytestream, int uiCodeOffset, int uiDataBaseAddress);
    }
}
