// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICodeRelocater2 : PELTELOR.ElreVia.Core.ICodeRelocater
    {
        void DoRelocation(System.IO.Stream bytestream, PELTELOR.ElreVia.Core.IRelocation reloc, int uiDataBaseAddress);
    }
}
