// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProjectDiffService
    {
        PELTELOR.ElreVia.ProjectCompare.IProjectDiffOptions CreateDiffOptions();

        PELTELOR.ElreVia.ProjectCompare.IProjectDiffTreeElement CreateDiffTree(int nLeftProjectHandle, int nRightProjectHandle, PELTELOR.ElreVia.ProjectCompare.IProjectDiffOptions options);
    }
}
