// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    public interface ISymbolConfigObject10 : ISymbolConfigObject9
    {
        PELTELOR.ElreVia.Utilities.SymbolConfigContentFeatureFlags EffectiveContentFeatureFlags { get; }

        /// <summary>The stored content feature flags (SymbolConfigContentFeatureFlags).</summary>
        int ContentFeatureFlags { get; set; }

        /// <summary>The comments the symbol information carries (a SymbolCommentFilterType).</summary>
        int SymbolCommentFilterType { get; set; }

        /// <summary>0: every attribute; 1: the attributes named in the filter data; 2: none.</summary>
        int SymbolAttributeFilterType { get; set; }

        string SymbolAttributeFilterData { get; set; }
    }
}
