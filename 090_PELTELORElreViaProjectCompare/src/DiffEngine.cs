/*
 * Computes and reshapes diffs between lists of items. A two-way Compare turns the change chain
 * from DiffEngineInstance into one row per aligned position. CompactDiff folds those rows into
 * runs and trims long equal runs to context. ExpandDiff and ReverseDiff convert or mirror those
 * forms. Compare3Way diffs left and right each against a shared base, walks both results in step
 * to build three-way rows, and classifies each run between fully equal rows as mergeable or
 * conflicting; Merge then turns those rows into merged output, handing unresolved runs to a
 * caller-supplied formatter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Has no instance fields, so every call works only from its arguments; the only shared state
    /// is the read-only static gap filler.
    /// </summary>
    [TypeGuid("{7C7CB79F-1A93-490b-A445-0323F024BFD1}")]
    public class DiffEngine : IDiffEngine3
    {
        /// <summary>
        /// Stands in for a row list that Compare3Way has already used up, so the loop can keep
        /// reading the other list without indexing past its end.
        /// </summary>
        static readonly DiffSkippedItem GAP_FILLER = new DiffSkippedItem(1);

        /// <summary>
        /// Public two-way entry: folds the caller's comparer and the three ignore flags into one
        /// EqualityComparer, which then decides item equality for the whole diff.
        /// </summary>
        public IDiffItem[] Compare(System.Collections.IList leftList, System.Collections.IList rightList, IDiffComparer diffComparer, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges)
        {
            EqualityComparer comparer = new EqualityComparer(diffComparer, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
            return Compare(leftList, rightList, comparer, bOpposeChanges);
        }

        /// <summary>
        /// Diffs two single objects as one-item lists and returns only the first row. Equal objects
        /// give one Equal row, and unequal ones with bOpposeChanges give one Different row holding
        /// both. Without bOpposeChanges the first row is LeftOnly with the left object, and the
        /// RightOnly row for the right object is not returned.
        /// </summary>
        public IDiffItem CompareObject(object left, object right, IDiffComparer comparer, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges)
        {
            object[] leftList = new object[] { left };
            object[] rightList = new object[] { right };
            return Compare(leftList, rightList, comparer, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, bOpposeChanges)[0];
        }

        /// <summary>
        /// Flattens DiffEngineInstance's linked chain of Change records into rows. In this mapping
        /// Line0 and Deleted index rightList, while Line1 and Inserted index leftList. Outside
        /// changes the two lists advance together as Equal pairs; at a change, its items are
        /// emitted as one-sided or Different rows.
        /// </summary>
        static IDiffItem[] Compare(System.Collections.IList leftList, System.Collections.IList rightList, EqualityComparer comparer, bool bOpposeChanges)
        {
            DiffEngineInstance diffEngineInstance = new DiffEngineInstance(leftList, rightList, comparer);
            Change change = diffEngineInstance.Diff();

            Utilities.LList<IDiffItem> list = new Utilities.LList<IDiffItem>();
            int li = 0;
            int ri = 0;
            while (true)
            {
                // A pending change is checked before the end-of-list test, so a change lying after
                // the last equal pair is still emitted. Example: left [a,b,c] and right [a,b] give
                // two Equal rows, then ri is 2 and a change there holding one left item emits c as
                // LeftOnly; li becomes 3 and the loop ends.
                if (change != null && ri == change.Line0)
                {
                    // Both indices move in step outside changes, so the left index must also sit
                    // at the change's left start.
                    Debug.Assert(li == change.Line1);

                    // No left items here means the change only holds items present on the right.
                    if (change.Inserted == 0)
                    {
                        for (int i = 0; i < change.Deleted; i++)
                            list.Add(new DiffItem(null, rightList[ri + i], DiffState.RightOnly));
                    }
                    else if (change.Deleted == 0)
                    {
                        for (int i = 0; i < change.Inserted; i++)
                            list.Add(new DiffItem(leftList[li + i], null, DiffState.LeftOnly));
                    }
                    else if (bOpposeChanges)
                    {
                        // With bOpposeChanges the overlap is paired row by row as Different, and
                        // the two loops after it emit the longer side's surplus against null; only
                        // one of them can run. Example: Deleted 3 and Inserted 1 give one paired
                        // row, then two rows with a null left, all Different.
                        for (int i = 0; i < Math.Min(change.Deleted, change.Inserted); i++)
                            list.Add(new DiffItem(leftList[li + i], rightList[ri + i], DiffState.Different));
                        for (int i = Math.Min(change.Deleted, change.Inserted); i < change.Deleted; i++)
                            list.Add(new DiffItem(null, rightList[ri + i], DiffState.Different));
                        for (int i = Math.Min(change.Deleted, change.Inserted); i < change.Inserted; i++)
                            list.Add(new DiffItem(leftList[li + i], null, DiffState.Different));
                    }
                    else
                    {
                        // Without bOpposeChanges every left item of the change comes first as
                        // LeftOnly, then every right item as RightOnly.
                        for (int i = 0; i < change.Inserted; i++)
                            list.Add(new DiffItem(leftList[li + i], null, DiffState.LeftOnly));
                        for (int i = 0; i < change.Deleted; i++)
                            list.Add(new DiffItem(null, rightList[ri + i], DiffState.RightOnly));
                    }
                    // Both indices jump past the changed ranges, so Equal pairing resumes right
                    // after them.
                    ri = change.Line0 + change.Deleted;
                    li = change.Line1 + change.Inserted;
                    change = change.Link;
                }
                else
                {
                    // With no change due at this position, running out of either list ends the
                    // walk.
                    if (li >= leftList.Count || ri >= rightList.Count)
                        break;
                    else
                        list.Add(new DiffItem(leftList[li], rightList[ri], DiffState.Equal));
                    li++;
                    ri++;
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Splits the rows into alternating runs of Equal and non-Equal rows and turns each
        /// finished run into compact items through CreateCompactItems. For an equal run leftList
        /// and rightList are the same list object, so each item is stored once; a non-equal run
        /// keeps separate lists holding only the non-null sides. result.Count == 0 marks the first
        /// run, since every run yields at least one item.
        /// </summary>
        public System.Collections.Generic.IList<ICompactDiffItem> CompactDiff(System.Collections.Generic.IList<IDiffItem> diffList, int iContextLines, bool bCollapseEmptyPatch)
        {
            Utilities.LList<ICompactDiffItem> result = new Utilities.LList<ICompactDiffItem>();
            // An empty row list gives an empty result, not null.
            if (diffList.Count == 0)
                return result;

            bool bDuringEqual = diffList[0].DiffState == DiffState.Equal;
            Utilities.LList<object> leftList = new Utilities.LList<object>();
            Utilities.LList<object> rightList = bDuringEqual ? leftList : new Utilities.LList<object>();

            foreach (IDiffItem item in diffList)
            {
                // A flip between Equal and non-Equal ends the current run, which is flushed before
                // a fresh list pair is started for the next one.
                if (bDuringEqual != (item.DiffState == DiffState.Equal))
                {
                    result.AddRange(CreateCompactItems(leftList, rightList, bDuringEqual, result.Count == 0, false, iContextLines));
                    bDuringEqual = !bDuringEqual;
                    leftList = new Utilities.LList<object>();
                    rightList = bDuringEqual ? leftList : new Utilities.LList<object>();
                }

                if (item.LeftItem != null)
                    leftList.Add(item.LeftItem);
                // In an equal run only the left item is kept; the right item is expected to equal
                // it.
                if (bDuringEqual)
                    Debug.Assert(item.LeftItem != null && item.LeftItem.Equals(item.RightItem));
                else if (item.RightItem != null)
                    rightList.Add(item.RightItem);
            }
            if (bCollapseEmptyPatch && bDuringEqual && result.Count == 0) // The compact diff is just a single equal range and bCollapseEmptyPatch is true, so return nothing.
                return result;
            // The last run is flushed with bAtEndOfSequence set, so a trailing equal run keeps
            // only its leading context.
            result.AddRange(CreateCompactItems(leftList, rightList, bDuringEqual, result.Count == 0, true, iContextLines));

            return result;
        }

        /// <summary>
        /// Builds the compact items for one run. An iContextLines of -1 keeps equal runs whole.
        /// Otherwise an equal run keeps at most iContextLines items next to each neighbouring
        /// change and stands one skipped item in for the rest. A non-equal run becomes a single
        /// item whose state follows which sides hold items.
        /// </summary>
        IEnumerable<ICompactDiffItem> CreateCompactItems(Utilities.LList<object> leftList, Utilities.LList<object> rightList, bool bDuringEqual, bool bAtStartOfSequence, bool bAtEndOfSequence, int iContextLines)
        {
            Debug.Assert(iContextLines >= -1);
            Debug.Assert(leftList.Count > 0 || rightList.Count > 0);
            if (bDuringEqual)
            {
                Debug.Assert(leftList == rightList);
                if (iContextLines >= 0)
                {
                    // A first run that is not also the last borders a change only at its end, so
                    // just its tail is kept. Example: 10 equal items with 3 context lines give a
                    // skip of 7, then the last 3 items.
                    if (bAtStartOfSequence && !bAtEndOfSequence && leftList.Count > iContextLines)
                    {
                        yield return new CompactDiffSkippedItem(leftList.Count - iContextLines); // skip over all but the last iContextLines
                        Utilities.LList<object> contextLines = leftList.GetRange(leftList.Count - iContextLines, iContextLines);
                        yield return new CompactDiffItem(contextLines, contextLines, DiffState.Equal); // last iContextLines
                    }
                    else if (!bAtStartOfSequence & bAtEndOfSequence && leftList.Count > iContextLines)
                    {
                        // A last run that is not also the first borders a change only at its
                        // start: 10 items with 3 context lines give the first 3, then a skip of 7.
                        // The single & in the test yields the same result as && for these
                        // booleans.
                        Utilities.LList<object> contextLines = leftList.GetRange(0, iContextLines);
                        yield return new CompactDiffItem(contextLines, contextLines, DiffState.Equal); // first iContextLines
                        yield return new CompactDiffSkippedItem(leftList.Count - iContextLines); // skip over all but the first iContextLines
                    }
                    else if (leftList.Count > 2 * iContextLines)
                    {
                        // Middle runs, and a lone run covering the whole diff, keep context at
                        // both ends: 10 items with 3 context lines give 3, a skip of 4, then 3. A
                        // run of 6 with 3 context lines is not longer than 6, so it stays whole.
                        Utilities.LList<object> contextLines = leftList.GetRange(0, iContextLines);
                        yield return new CompactDiffItem(contextLines, contextLines, DiffState.Equal); // first iContextLines
                        yield return new CompactDiffSkippedItem(leftList.Count - 2 * iContextLines); // skip over middle
                        contextLines = leftList.GetRange(leftList.Count - iContextLines, iContextLines);
                        yield return new CompactDiffItem(contextLines, contextLines, DiffState.Equal); // last iContextLines
                    }
                    else
                        yield return new CompactDiffItem(leftList, rightList, DiffState.Equal);
                }
                else
                    yield return new CompactDiffItem(leftList, rightList, DiffState.Equal);
            }
            else if (leftList.Count == 0)
                yield return new CompactDiffItem(leftList, rightList, DiffState.RightOnly);
            else if (rightList.Count == 0)
                yield return new CompactDiffItem(leftList, rightList, DiffState.LeftOnly);
            else
                yield return new CompactDiffItem(leftList, rightList, DiffState.Different);
        }

        /// <summary>
        /// Lets callers build rows of the engine's own DiffItem type.
        /// </summary>
        public IDiffItem2 CreateDiffItem(object leftItem, object rightItem, DiffState diffState)
        {
            return new DiffItem(leftItem, rightItem, diffState);
        }

        /// <summary>
        /// Builds a placeholder row standing for skipCount unshown items.
        /// </summary>
        public IDiffItem2 CreateDiffSkippedItem(int skipCount)
        {
            return new DiffSkippedItem(skipCount);
        }

        /// <summary>
        /// Diffs left and right each against base, then walks the two row lists with separate
        /// cursors. Both row lists consume the base items in the same order, so a row holding a
        /// base item on one side meets the row holding the same base item on the other, and both
        /// cursors advance; a row absent from base advances only its own cursor. Each fully equal
        /// row, and the end, closes the pending run for AnalyzeDiff3Run.
        /// </summary>
        public System.Collections.Generic.IList<IDiff3Item> Compare3Way(System.Collections.IList leftList, System.Collections.IList baseList, System.Collections.IList rightList, IDiffComparer diffComparer, DiffFlags flags)
        {
            Utilities.LList<IDiff3Item> diff3List = new Utilities.LList<IDiff3Item>();
            // Three empty inputs give an empty result without building a comparer.
            if (leftList.Count == 0 && baseList.Count == 0 && rightList.Count == 0)
                return diff3List;

            EqualityComparer comparer = new EqualityComparer(diffComparer, flags);
            IDiffItem[] diffLeft = Compare(leftList, baseList, comparer, false); // Compare against base w/o option to oppose changes - we will analyze this later.
            // Right is compared the same way, so in both row lists base is the right side:
            // LeftOnly marks a line absent from base, and RightOnly a base line that side lacks.
            IDiffItem[] diffRight = Compare(rightList, baseList, comparer, false);

            int l = 0;
            int r = 0;
            int diff3RunStart = 0; // Specifies the start offset in diff3List of the current run of non-equal items.
            while (l < diffLeft.Length || r < diffRight.Length)
            {
                // Once one cursor has passed its list's end, the other list's remaining rows can
                // only be lines absent from base, since both lists hold every base item; the
                // filler lets those be read alone.
                IDiffItem ldi = l >= diffLeft.Length ? GAP_FILLER : diffLeft[l];
                IDiffItem rdi = r >= diffRight.Length ? GAP_FILLER : diffRight[r];

                // Right's item comes from rdi.LeftItem because right was the left argument of its
                // comparison; the base item is read from the left rows.
                object left = ldi.LeftItem;
                object right = rdi.LeftItem;
                object basei = ldi.RightItem;

                // When both rows carry a base item, it must be the same base line.
                Debug.Assert(basei == null || rdi.RightItem == null || comparer.Equals(basei, rdi.RightItem));
                DiffState leftBaseState = ldi.DiffState;
                DiffState rightBaseState = rdi.DiffState;
                if (rightBaseState == DiffState.LeftOnly && leftBaseState == DiffState.LeftOnly) // left and right both have a line that's missing in base.
                {
                    // The row is tagged LeftEqualsRightButDifferFromBase either way;
                    // leftRightState records whether the two added lines actually match, and
                    // AnalyzeDiff3Run then compares the whole run.
                    DiffState leftRightState = comparer.Equals(left, right) ? DiffState.Equal : DiffState.Different;
                    diff3List.Add(new Diff3Item(left, null, right, DiffState.LeftOnly, DiffState.LeftOnly, leftRightState, Diff3ItemState.LeftEqualsRightButDifferFromBase, 0));
                    l++;
                    r++;
                }
                else if (leftBaseState == DiffState.LeftOnly) // left has a line that's missing in base
                {
                    // A sequence state of 0 leaves the row undetermined until AnalyzeDiff3Run sets
                    // the state for its whole run.
                    diff3List.Add(new Diff3Item(left, null, null, DiffState.LeftOnly, DiffState.Equal, DiffState.LeftOnly, Diff3ItemState.LinesOnlyInLeft, 0));
                    l++;
                }
                else if (rightBaseState == DiffState.LeftOnly) // right has a line that's missing in base
                {
                    diff3List.Add(new Diff3Item(null, null, right, DiffState.Equal, DiffState.LeftOnly, DiffState.RightOnly, Diff3ItemState.LinesOnlyInRight, 0));
                    r++;
                }
                else if (leftBaseState == DiffState.Equal && rightBaseState == DiffState.Equal) // No differences in left, right and base.
                {
                    // A fully equal row first closes the pending run, then is added with its own
                    // EqualRange state, and the next run starts right after it.
                    AnalyzeDiff3Run(diff3List, diff3RunStart, comparer);
                    diff3List.Add(new Diff3Item(left, basei, right, DiffState.Equal, DiffState.Equal, DiffState.Equal, Diff3ItemState.NoDifferences, Diff3SequenceState.EqualRange));
                    diff3RunStart = diff3List.Count;
                    l++;
                    r++;
                }
                else if (leftBaseState == DiffState.RightOnly && rightBaseState == DiffState.Equal) // base line is missing in left.
                {
                    // Left lacks this base line while right keeps it; both cursors advance because
                    // each row carries the same base item.
                    diff3List.Add(new Diff3Item(null, basei, right, DiffState.RightOnly, DiffState.Equal, DiffState.RightOnly, Diff3ItemState.LinesMissingInLeft, 0));
                    l++;
                    r++;
                }
                else if (leftBaseState == DiffState.Equal && rightBaseState == DiffState.RightOnly) // base line is missing in right.
                {
                    diff3List.Add(new Diff3Item(left, basei, null, DiffState.Equal, DiffState.RightOnly, DiffState.LeftOnly, Diff3ItemState.LinesMissingInRight, 0));
                    l++;
                    r++;
                }
                else if (leftBaseState == DiffState.RightOnly && rightBaseState == DiffState.RightOnly) // base line is missing in left and right.
                {
                    // Both sides lack the base line; left versus right is Equal because neither
                    // holds an item.
                    diff3List.Add(new Diff3Item(null, basei, null, DiffState.RightOnly, DiffState.RightOnly, DiffState.Equal, Diff3ItemState.LinesModifiedInBoth, 0));
                    l++;
                    r++;
                }
                else
                    System.Diagnostics.Trace.Fail(string.Format("Invalid diffstate combination: {0} vs {1}", leftBaseState, rightBaseState));
            }
            // Classifies the run still open after the last equal row, if any.
            AnalyzeDiff3Run(diff3List, diff3RunStart, comparer);

            // Every row must now have a sequence state, either EqualRange or one set by
            // AnalyzeDiff3Run.
            Debug.Assert(diff3List.TrueForAll(x => x.SequenceState != Diff3SequenceState.NoneDetermined));
            return diff3List;
        }

        /// <summary>
        /// Gives one sequence state to every row from iStartOfRun to the list's end. The run is
        /// mergeable when all its rows are lines missing from left, right or both, or when, after
        /// dropping nulls, any two of left, base and right are equal under the comparer; otherwise
        /// it is a conflict. Example: left adds X where base and right hold nothing, giving left
        /// [X], base [] and right []; right equals base, so mergeable. If right adds Y instead, no
        /// two match and it is a conflict.
        /// </summary>
        void AnalyzeDiff3Run(Utilities.LList<IDiff3Item> list, int iStartOfRun, EqualityComparer comparer)
        {
            IEnumerable<IDiff3Item> diff3Items = list.Skip(iStartOfRun);
            // These queries are lazy and are enumerated again by each SequenceEqual below.
            IEnumerable<object> leftItems = diff3Items.Select(i => i.LeftItem).Where(i => i != null);
            IEnumerable<object> baseItems = diff3Items.Select(i => i.BaseItem).Where(i => i != null);
            IEnumerable<object> rightItems = diff3Items.Select(i => i.RightItem).Where(i => i != null);

            bool bLeftEqualsBase = leftItems.SequenceEqual(baseItems, comparer);
            bool bRightEqualsBase = rightItems.SequenceEqual(baseItems, comparer);
            bool bLeftEqualsRight = leftItems.SequenceEqual(rightItems, comparer);
            bool bSingleState = diff3Items.All(i => i.ItemState == Diff3ItemState.LinesMissingInLeft || i.ItemState == Diff3ItemState.LinesMissingInRight || i.ItemState == Diff3ItemState.LinesModifiedInBoth);

            Diff3SequenceState sequenceState = bSingleState || bLeftEqualsBase || bRightEqualsBase || bLeftEqualsRight ? Diff3SequenceState.MergeableRange : Diff3SequenceState.ConflictRange;

            // An empty run changes nothing. Setting the state needs the concrete Diff3Item type,
            // which every row added by Compare3Way has.
            for (int i = iStartOfRun; i < list.Count; i++)
            {
                Debug.Assert(list[i].SequenceState == Diff3SequenceState.NoneDetermined);
                (list[i] as Diff3Item).SequenceState = sequenceState;
            }
        }

        /// <summary>
        /// Mirrors a row list so left becomes right: one-sided states swap, Different rows swap
        /// their items but keep their state, and Equal and Skipped rows are reused unchanged. Any
        /// other state throws ArgumentException. The output keeps the input's length and order.
        /// </summary>
        public System.Collections.Generic.IList<IDiffItem> ReverseDiff(System.Collections.Generic.IList<IDiffItem> diffList)
        {
            // The list starts with Count empty slots, because slots are assigned by index below.
            Utilities.LList<IDiffItem> destList = new Utilities.LList<IDiffItem>(new IDiffItem[diffList.Count]);
            for (int i = 0; i < diffList.Count; i++)
            {
                IDiffItem diffItem = diffList[i];
                switch (diffItem.DiffState)
                {
                    case DiffState.Equal:
                    case DiffState.Skipped:
                        destList[i] = diffItem;
                        break;
                    case DiffState.Different:
                        destList[i] = new DiffItem(diffItem.RightItem, diffItem.LeftItem, diffItem.DiffState);
                        break;
                    case DiffState.LeftOnly:
                        destList[i] = new DiffItem(diffItem.RightItem, diffItem.LeftItem, DiffState.RightOnly);
                        break;
                    case DiffState.RightOnly:
                        destList[i] = new DiffItem(diffItem.RightItem, diffItem.LeftItem, DiffState.LeftOnly);
                        break;
                    default:
                        throw new ArgumentException("Invalid DiffState for reversion: " + diffItem.DiffState, "diffList");
                }
            }
            return destList;
        }

        /// <summary>
        /// Swaps the roles of left and right in a compact diff, as for the rows of a list diff.
        /// </summary>
        public System.Collections.Generic.IList<ICompactDiffItem> ReverseDiff(System.Collections.Generic.IList<ICompactDiffItem> diffList)
        {
            Utilities.LList<ICompactDiffItem> destList = new Utilities.LList<ICompactDiffItem>(new ICompactDiffItem[diffList.Count]);
            for (int i = 0; i < diffList.Count; i++)
            {
                ICompactDiffItem diffItem = diffList[i];
                // Same state mapping as the row version; Equal and Skipped compact items are
                // shared with the input rather than copied.
                switch (diffItem.DiffState)
                {
                    case DiffState.Equal:
                    case DiffState.Skipped:
                        destList[i] = diffItem;
                        break;
                    case DiffState.Different:
                        destList[i] = new CompactDiffItem(diffItem.RightItems, diffItem.LeftItems, diffItem.DiffState);
                        break;
                    case DiffState.LeftOnly:
                        destList[i] = new CompactDiffItem(diffItem.RightItems, diffItem.LeftItems, DiffState.RightOnly);
                        break;
                    case DiffState.RightOnly:
                        destList[i] = new CompactDiffItem(diffItem.RightItems, diffItem.LeftItems, DiffState.LeftOnly);
                        break;
                    default:
                        throw new ArgumentException("Invalid DiffState for reversion: " + diffItem.DiffState, "diffList");
                }
            }
            return destList;
        }

        /// <summary>
        /// Rebuilds one row per item from a compact diff. leftPos counts the left-side items
        /// consumed so far, which is where a skipped range begins in leftList; this holds only if
        /// leftList is the full left sequence the compact diff was built from. An empty compact
        /// diff with leftList becomes all-Equal rows, and without it gives null.
        /// </summary>
        public System.Collections.Generic.IList<IDiffItem> ExpandDiff(System.Collections.Generic.IList<ICompactDiffItem> diffList, System.Collections.IList leftList = null, bool bOpposeChanges = true)
        {
            if (diffList.Count == 0)
            {
                if (leftList == null)
                    return null;
                Utilities.LList<IDiffItem> result = new Utilities.LList<IDiffItem>();
                // Each left item becomes an Equal row with itself on both sides.
                result.AddRange(leftList.Cast<object>().Select(o => new DiffItem(o, o, DiffState.Equal)));
                return result;
            }
            Utilities.LList<IDiffItem> destList = new Utilities.LList<IDiffItem>();
            int leftPos = 0;
            foreach (ICompactDiffItem diffItem in diffList)
            {
                switch (diffItem.DiffState)
                {
                    case DiffState.Equal:
                        // Equal items hold matching items on both sides, so only the left ones are
                        // read.
                        Debug.Assert(diffItem.LeftItems.Count == diffItem.RightItems.Count);
                        foreach (object item in diffItem.LeftItems)
                            destList.Add(new DiffItem(item, item, DiffState.Equal));
                        leftPos += diffItem.LeftItems.Count;
                        break;
                    case DiffState.LeftOnly:
                        Debug.Assert(diffItem.LeftItems.Count > 0);
                        Debug.Assert(diffItem.RightItems.Count == 0);
                        foreach (object item in diffItem.LeftItems)
                            destList.Add(new DiffItem(item, null, DiffState.LeftOnly));
                        leftPos += diffItem.LeftItems.Count;
                        break;
                    case DiffState.RightOnly:
                        Debug.Assert(diffItem.RightItems.Count > 0);
                        Debug.Assert(diffItem.LeftItems.Count == 0);
                        foreach (object item in diffItem.RightItems)
                            destList.Add(new DiffItem(null, item, DiffState.RightOnly));
                        break;
                    case DiffState.Different:
                        Debug.Assert(diffItem.LeftItems.Count > 0 && diffItem.RightItems.Count > 0);
                        // Without bOpposeChanges all left items and then all right items are
                        // listed one-sided. With it left and right items are paired row by row, as
                        // Different, with null padding on the shorter side, as Compare pairs them.
                        if (!bOpposeChanges)
                        {
                            foreach (object item in diffItem.LeftItems)
                                destList.Add(new DiffItem(item, null, DiffState.LeftOnly));
                            foreach (object item in diffItem.RightItems)
                                destList.Add(new DiffItem(null, item, DiffState.RightOnly));
                        }
                        else
                        {
                            for (int iLine = 0; iLine < Math.Max(diffItem.LeftItems.Count, diffItem.RightItems.Count); iLine++)
                            {
                                object leftItem = iLine < diffItem.LeftItems.Count ? diffItem.LeftItems[iLine] : null;
                                object rightItem = iLine < diffItem.RightItems.Count ? diffItem.RightItems[iLine] : null;
                                destList.Add(new DiffItem(leftItem, rightItem, DiffState.Different));
                            }
                        }
                        leftPos += diffItem.LeftItems.Count;
                        break;
                    case DiffState.Skipped:
                        // Without leftList, the skipped range becomes SkipCount single-item
                        // placeholder rows, keeping one row per item. With it, the skipped items
                        // are read back from leftList as Equal rows. Example: after an Equal item
                        // of 3 and a LeftOnly item of 1, leftPos is 4, so a skip of 5 reads
                        // leftList[4] through leftList[8].
                        if (leftList == null)
                        {
                            for (int i = 0; i < diffItem.SkipCount; i++)
                                destList.Add(new DiffSkippedItem(1));
                            leftPos += diffItem.SkipCount;
                        }
                        else
                        {
                            for (int i = 0; i < diffItem.SkipCount; i++)
                            {
                                object item = leftList[leftPos];
                                destList.Add(new DiffItem(item, item, DiffState.Equal));
                                leftPos++;
                            }
                        }
                        break;
                    default:
                        // Any state outside the five handled ones cannot be expanded.
                        throw new ArgumentException("Invalid DiffState for this operation: " + diffItem.DiffState, "diffList");
                }
            }
            return destList;
        }

        /// <summary>
        /// Builds a compact item of the engine's own type from the given item sequences.
        /// </summary>
        public ICompactDiffItem CreateCompactDiffItem(IEnumerable<object> leftItems, IEnumerable<object> rightItems, DiffState diffState)
        {
            return new CompactDiffItem(leftItems, rightItems, diffState);
        }
        public ICompactDiffItem CreateCompactDiffSkippedItem(int skipCount)
        {
            return new CompactDiffSkippedItem(skipCount);
        }

        /// <summary>
        /// Takes right before base, but the constructor's order is left, base, right, so the
        /// arguments are passed reordered.
        /// </summary>
        public IDiff3Item CreateDiff3Item(object leftItem, object rightItem, object baseItem, DiffState leftBaseState, DiffState rightBaseState, DiffState leftRightState, Diff3ItemState diff3ItemState, Diff3SequenceState diff3SequenceState)
        {
            return new Diff3Item(leftItem, baseItem, rightItem, leftBaseState, rightBaseState, leftRightState, diff3ItemState, diff3SequenceState);
        }

        /// <summary>
        /// Builds merged output from three-way rows. Equal-range rows contribute their base item.
        /// In a mergeable range, with bMergeMergeableRanges, each row is resolved alone: lines
        /// added by left, or by both, take the left item, lines added only by right take the right
        /// item, and rows where a base line is missing on either or both sides add nothing, so that
        /// base line is dropped. Other ranges, conflicts or mergeable ones with merging off, go
        /// whole to conflictFormatter.
        /// </summary>
        public System.Collections.IList Merge(IList<IDiff3Item> diffList, ConflictFormatter conflictFormatter, bool bMergeMergeableRanges = true)
        {
            Utilities.LList<object> mergeList = new Utilities.LList<object>();
            // i advances inside each branch, by one row or by a whole range.
            for (int i = 0; i < diffList.Count; )
            {
                IDiff3Item diff3Item = diffList[i];
                if (diff3Item.SequenceState == Diff3SequenceState.EqualRange)
                {
                    mergeList.Add(diff3Item.BaseItem);
                    i++;
                }
                else if (diff3Item.SequenceState == Diff3SequenceState.MergeableRange && bMergeMergeableRanges)
                {
                    switch(diff3Item.ItemState)
                    {
                        case Diff3ItemState.LinesOnlyInLeft:
                        case Diff3ItemState.LeftEqualsRightButDifferFromBase:
                            mergeList.Add(diff3Item.LeftItem);
                            break;
                        case Diff3ItemState.LinesOnlyInRight:
                            mergeList.Add(diff3Item.RightItem);
                            break;
                        case Diff3ItemState.LinesMissingInLeft:
                        case Diff3ItemState.LinesMissingInRight:
                        case Diff3ItemState.LinesModifiedInBoth:
                            break;
                        default:
                            throw new ArgumentException("Invalid diffstate " + diff3Item.ItemState, "diffList");
                    }
                    i++;
                }
                else
                {
                    // The range runs from i while rows share this state; i is passed by value as
                    // the offset, so advancing it later does not shift these enumerations.
                    Diff3SequenceState rangeState = diff3Item.SequenceState;
                    IEnumerable<object> leftItems = EnumerateConflictRange(diffList, i, rangeState, x => x.LeftItem);
                    IEnumerable<object> baseItems = EnumerateConflictRange(diffList, i, rangeState, x => x.BaseItem);
                    IEnumerable<object> rightItems = EnumerateConflictRange(diffList, i, rangeState, x => x.RightItem);

                    mergeList.AddRange(conflictFormatter(leftItems, baseItems, rightItems));
                    // Steps past the whole range just handed to the formatter.
                    while (i < diffList.Count && diffList[i].SequenceState == rangeState)
                        i++;
                }
            }
            return mergeList;
        }

        /// <summary>
        /// Lazily yields the selected side's non-null items from offset up to the first row with a
        /// different sequence state; nothing is read until the formatter enumerates it.
        /// </summary>
        static IEnumerable<object> EnumerateConflictRange(IList<IDiff3Item> list, int offset, Diff3SequenceState rangeState, Func<IDiff3Item, object> selector)
        {
            return list.Skip(offset).TakeWhile(i => i.SequenceState == rangeState).Select(selector).Where(x => x != null);
        }

        /// <summary>
        /// Returns the Format method of a new SimpleConflictFormatter as the delegate, so each call
        /// gets its own formatter bound to these headers.
        /// </summary>
        public ConflictFormatter CreateSimpleConflictFormatter(object leftHeader, object baseHeader, object rightHeader, object footer, bool bOmitEmptySections = true)
        {
            return new SimpleConflictFormatter(leftHeader, baseHeader, rightHeader, footer, bOmitEmptySections).Format;
        }

        /// <summary>
        /// Returns the Format method of a new SimpleRejectedHunkFormatter bound to these headers as
        /// the delegate.
        /// </summary>
        public RejectedHunkFormatter CreateSimpleRejectedHunkFormatter(object rejectionHeader, object equalHeader, object deletionHeader, object insertionHeader, object mergedContentHeader)
        {
            return new SimpleRejectedHunkFormatter(rejectionHeader, equalHeader, deletionHeader, insertionHeader, mergedContentHeader).Format;
        }
    }
}
