// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectArchive
{
    public interface IProjectArchiveCategory
    {
        bool SelectByDefault { get; }

        string Description { get; }

        string Name { get; }

        System.Collections.Generic.IEnumerable<string> GetArchiveItemIds(int nProjectHandle);
    }
}
