// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffEngine3 : PELTELOR.ElreVia.ProjectCompare.IDiffEngine2
    {
        PELTELOR.ElreVia.Core.Components.IDiffItem2 CreateDiffItem(object leftItem, object rightItem, PELTELOR.ElreVia.ProjectCompare.DiffState diffState);

        PELTELOR.ElreVia.ProjectCompare.IDiffItem CompareObject(object left, object right, PELTELOR.ElreVia.ProjectCompare.IDiffComparer comparer, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges);

        PELTELOR.ElreVia.ProjectCompare.IDiffItem[] Compare(System.Collections.IList leftList, System.Collections.IList rightList, PELTELOR.ElreVia.ProjectCompare.IDiffComparer diffComparer, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges);
    }
}
