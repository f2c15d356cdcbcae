// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectArchive
{
    public interface IScriptProjectArchiveCategories : System.Collections.Generic.IList<IScriptProjectArchiveCategory>
    {
    }
}
