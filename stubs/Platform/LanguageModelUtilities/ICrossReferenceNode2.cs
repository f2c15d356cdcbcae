// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICrossReferenceNode2 : ICrossReferenceNode
    {
        string ShadowedNewText { get; }

        string ShadowedOldText { get; }

        bool Shadowed { get; }
    }
}
