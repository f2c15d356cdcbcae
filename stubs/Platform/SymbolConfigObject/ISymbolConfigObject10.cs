// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    public interface ISymbolConfigObject10 : ISymbolConfigObject9
    {
        PELTELOR.ElreVia.Utilities.SymbolConfigContentFeatureFlags EffectiveContentFeatureFlags { get; }
    }
}
