// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    public interface ICrossReferenceViewFilterProvider
    {
        bool IsNodeToRemove(ICrossReferenceNode node);
    }
}
