// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IProjectModelNodeComparer
    {
        bool SortAscending { get; set; }

        bool SortByType { get; set; }

        int Compare(IProjectModelNode projectModelNode1, IProjectModelNode projectModelNode2);
    }
}
