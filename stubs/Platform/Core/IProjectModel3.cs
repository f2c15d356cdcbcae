// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProjectModel3 : PELTELOR.ElreVia.Core.IProjectModel2
    {
        PELTELOR.ElreVia.Core.IProjectModelNodeComparer NodeComparer { get; }
    }
}
