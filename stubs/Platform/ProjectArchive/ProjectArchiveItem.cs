// Stand-in for the platform's project archive: one item of a category (its id within the category).
namespace PELTELOR.ElreVia.ProjectArchive
{
    public class ProjectArchiveItem : IProjectArchiveItem
    {
        public ProjectArchiveItem(IProjectArchiveCategory rawCategory, string id)
        {
            Category = rawCategory;
            Id = id;
        }

        public string Id { get; private set; }

        public IProjectArchiveCategory Category { get; private set; }
    }
}
