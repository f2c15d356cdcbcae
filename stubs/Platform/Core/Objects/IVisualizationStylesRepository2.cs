// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualizationStylesRepository2 : IVisualizationStylesRepository
    {
        IVisualizationStyle FindStyleUnchecked(string displayName, object mainRepos);
    }
}
