// Stand-in for the platform (declared from what its callers use).
using System.IO;

namespace PELTELOR.ElreVia.Core
{
    public interface ICodeRelocater2 : ICodeRelocater
    {
        void DoRelocation(Stream bytestream, IRelocation reloc, int uiDataBaseAddress);
    }
}
