// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProjectModelNodeComparer
    {
        bool SortAscending { get; set; }

        bool SortByType { get; set; }

        int Compare(PELTELOR.ElreVia.Core.Objects.IProjectModelNode projectModelNode1, PELTELOR.ElreVia.Core.Objects.IProjectModelNode projectModelNode2);
    }
}
