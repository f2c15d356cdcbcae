// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IProjectModel3 : IProjectModel2
    {
        IProjectModelNodeComparer NodeComparer { get; }
    }
}
