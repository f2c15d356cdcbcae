// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffEngine
    {
        PELTELOR.ElreVia.ProjectCompare.IDiffItem[] Compare(System.Collections.IList leftList, System.Collections.IList rightList, PELTELOR.ElreVia.ProjectCompare.IDiffComparer diffComparer, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges);
    }
}
