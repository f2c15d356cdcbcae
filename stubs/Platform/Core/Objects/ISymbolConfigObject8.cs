// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ISymbolConfigObject8 : PELTELOR.ElreVia.SymbolConfigObject.ISymbolConfigObject7
    {
        System.Guid ClientSideLayoutCalculator { get; }

        System.Collections.IEnumerable KnownClientSideLayoutCalculators { get; }
    }
}
