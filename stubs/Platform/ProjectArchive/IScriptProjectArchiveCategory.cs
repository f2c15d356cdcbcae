// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectArchive
{
    public interface IScriptProjectArchiveCategory
    {
        string name { get; }

        System.Guid guid { get; }

        bool selected_by_default { get; }
    }
}
