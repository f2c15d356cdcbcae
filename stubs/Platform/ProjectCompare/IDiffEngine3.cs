// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffEngine3 : IDiffEngine2
    {
        IDiffItem2 CreateDiffItem(object leftItem, object rightItem, DiffState diffState);

        IDiffItem CompareObject(object left, object right, IDiffComparer comparer, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges);
    }
}
