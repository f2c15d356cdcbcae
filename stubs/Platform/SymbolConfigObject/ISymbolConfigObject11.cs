// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    public interface ISymbolConfigObject11 : ISymbolConfigObject10
    {
        byte[] GetSymbolconfigurationXsd();
    }
}
