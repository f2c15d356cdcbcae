// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectArchive
{
    public interface IProjectArchiveItem
    {
        string Id { get; }

        IProjectArchiveCategory Category { get; }
    }
}
