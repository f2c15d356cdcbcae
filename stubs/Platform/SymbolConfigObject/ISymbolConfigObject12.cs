// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    public interface ISymbolConfigObject12 : ISymbolConfigObject11
    {
        bool IsBelowDeviceApplication { get; }

        void TryToRefreshIecVaraccessLibrary(bool showResult);
    }
}
