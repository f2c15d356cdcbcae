// Stand-in for the platform (declared from what its callers use).
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffEngine2 : IDiffEngine
    {
        IList<ICompactDiffItem> CompactDiff(IList<IDiffItem> diffList, int iContextLines, bool bCollapseEmptyPatch);

        IList<IDiffItem> ExpandDiff(IList<ICompactDiffItem> diffList, IList leftList = null, bool bOpposeChanges = true);

        IList<IDiffItem> ReverseDiff(IList<IDiffItem> diffList);

        IList<ICompactDiffItem> ReverseDiff(IList<ICompactDiffItem> diffList);

        IDiffItem2 CreateDiffSkippedItem(int skipCount);

        ICompactDiffItem CreateCompactDiffItem(IEnumerable<object> leftItems, IEnumerable<object> rightItems, DiffState diffState);

        ICompactDiffItem CreateCompactDiffSkippedItem(int skipCount);

        IList<IDiff3Item> Compare3Way(IList leftList, IList baseList, IList rightList, IDiffComparer diffComparer, DiffFlags flags);

        IDiff3Item CreateDiff3Item(object leftItem, object rightItem, object baseItem, DiffState leftBaseState, DiffState rightBaseState, DiffState leftRightState, Diff3ItemState diff3ItemState, Diff3SequenceState diff3SequenceState);

        IList Merge(IList<IDiff3Item> diffList, ConflictFormatter conflictFormatter, bool bMergeMergeableRanges = true);

        ConflictFormatter CreateSimpleConflictFormatter(object leftHeader, object baseHeader, object rightHeader, object footer, bool bOmitEmptySections = true);

        RejectedHunkFormatter CreateSimpleRejectedHunkFormatter(object rejectionHeader, object equalHeader, object deletionHeader, object insertionHeader, object mergedContentHeader);
    }
}
