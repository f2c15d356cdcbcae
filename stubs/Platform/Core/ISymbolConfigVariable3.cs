// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ISymbolConfigVariable3 : ISymbolConfigVariable2
    {
        string AliasType { get; }
    }
}
