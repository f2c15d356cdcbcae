// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ProjectArchive
{
    public class ProjectArchiveItem
    {
        public ProjectArchiveItem(IProjectArchiveCategory rawCategory, string id)
        {
        }
    }
}
