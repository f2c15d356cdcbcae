// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Compression
{
    public interface IProjectArchiveCategory3 : PELTELOR.ElreVia.ProjectArchive.IProjectArchiveCategory2
    {
    }
}
