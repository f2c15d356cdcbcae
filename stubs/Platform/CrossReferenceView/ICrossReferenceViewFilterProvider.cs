// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CrossReferenceView
{
    public interface ICrossReferenceViewFilterProvider
    {
        bool IsNodeToRemove(PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node);
    }
}
