// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICodeRelocater
    {
        void DoRelocation(System.IO.Stream bytestream, int uiCodeOffset, int uiDataBaseAddress);
    }
}
