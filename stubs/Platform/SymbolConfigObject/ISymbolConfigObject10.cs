// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SymbolConfigObject
{
    public interface ISymbolConfigObject10 : PELTELOR.ElreVia.SymbolConfigObject.ISymbolConfigObject9
    {
        PELTELOR.ElreVia.SymbolConfigObject.IEffectiveContentFeatureFlags EffectiveContentFeatureFlags { get; }
    }
}
