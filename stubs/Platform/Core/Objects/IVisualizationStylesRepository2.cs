// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualizationStylesRepository2 : PELTELOR.ElreVia.VisualStyles.IVisualizationStylesRepository
    {
        PELTELOR.ElreVia.VisualStyles.IVisualizationStyle FindStyleUnchecked(string displayName, object mainRepos);
    }
}
