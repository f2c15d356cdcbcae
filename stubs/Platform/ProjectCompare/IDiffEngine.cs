// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffEngine
    {
        /// <summary>One row per item of either list: equal pairs, items of one side only, or (opposed) changed pairs.</summary>
        IDiffItem[] Compare(IList leftList, IList rightList, IDiffComparer diffComparer, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges);
    }
}
