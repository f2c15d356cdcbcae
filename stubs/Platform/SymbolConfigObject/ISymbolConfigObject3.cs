// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SymbolConfigObject
{
    public interface ISymbolConfigObject3 : PELTELOR.ElreVia.Core.Objects.ISymbolConfigObject2
    {
        bool SymbolConfigWithinApplication { get; }
    }
}
