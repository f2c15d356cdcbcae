// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    public interface ISymbolConfigObject6 : ISymbolConfigObject5
    {
        bool SupportOPCUA { get; set; }
    }
}
