// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProjectArchive;

namespace PELTELOR.ElreVia.Compression
{
    public interface IProjectArchiveCategory3 : IProjectArchiveCategory2
    {
    }
}
