/*
 * Edits how visual elements are nested in groups: building a group from selected elements,
 * dissolving a group, moving elements into or out of a group, and reordering a group's children.
 * Positions are recorded as location objects. Each one holds an index, either in the top-level
 * list or among the children of one group named by Guid. These locations are returned to callers
 * so they can be passed back later to put elements at those positions. Each editing operation
 * shows a wait cursor and sets PreventUpdateDuringMouseEvents while it works, and resets both in a
 * finally block. Grouped children hold coordinates relative to their group. Grouping subtracts the
 * group's top-left corner (AddElementsToGroup does so only when bMove is set), and leaving a group
 * adds it back after any stretching by the group's scaling factors.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Debug = System.Diagnostics.Debug;
using Rectangle = System.Drawing.Rectangle;
using Cursors = System.Windows.Forms.Cursors;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Holds no state of its own; every operation works directly on the element list and editor
    /// passed in.
    /// </summary>
    static class GroupingHelper
    {
        /// <summary>
        /// Pairs an element with the location it was found at, so it can later be removed, kept
        /// aside or reinserted; both parts are asserted non-null only in debug builds.
        /// </summary>
        internal class ElementWithLocation
        {
            private IVisualElem _elem;

            private BaseElementLocation _location;

            internal ElementWithLocation(IVisualElem elem, BaseElementLocation location)
            {
                Debug.Assert(elem != null, "elem != null");
                Debug.Assert(location != null, "location != null");
                _elem = elem;
                _location = location;
            }

            internal IVisualElem Element
            {
                get { return _elem; }
            }

            internal BaseElementLocation Location

            {
                get { return _location; }
            }
        }

        /// <summary>
        /// Records where an element sits, as an index that a subclass resolves either in the
        /// top-level list or among one group's children. The internal Remove and Insert wrap the
        /// subclass's index-based versions and also detach or attach the editor. CompareTo is meant
        /// only for two locations of the same kind, which lets locations serve as sort keys.
        /// </summary>
        internal abstract class BaseElementLocation : IComparable<BaseElementLocation>
        {
            /// <summary>
            /// Position within the container; the constructor asserts it is non-negative, but
            /// AdjustIndex can change it afterwards without a check.
            /// </summary>
            protected int _index;

            /// <summary>
            /// Returns a location for the last current slot of the same container; on an empty
            /// container the computed index is -1, which the constructor's assertion rejects in
            /// debug builds.
            /// </summary>
            internal abstract BaseElementLocation GetLastLocation(IVisualElemList list);

            internal abstract BaseElementLocation Duplicate();

            protected abstract void AssignParent(IVisualElemList modifiableList, IVisualElem13 elem);

            protected abstract void Remove(IVisualElemList list, int index);

            protected abstract void Insert(IVisualElemList list, int index, IVisualElem elem);

            protected BaseElementLocation(int index)
            {
                Debug.Assert(index >= 0, "index >= 0");
                _index = index;
            }

            public abstract int CompareTo(BaseElementLocation other);

            /// <summary>
            /// Switches the editor to non-compact element ids before touching the list, removes
            /// whatever sits at the stored index, then detaches the editor from elem. Elem is
            /// passed separately because the subclass removal works by index only, so the stored
            /// index must still point at elem.
            /// </summary>
            internal void Remove(IVisualElemList modifiableList, VisualEditor editor, IVisualElem elem)
            {
                Debug.Assert(modifiableList != null, "modifiableList != null");
                Debug.Assert(editor != null, "editor != null");
                Debug.Assert(elem != null, "elem != null");
                editor.SetUseNonCompactElementId();
                Remove(modifiableList, _index);
                editor.DetachFromElement(elem);
            }

            /// <summary>
            /// Inserts elem at the stored index, which may range from 0 up to the container's
            /// count, and only then attaches the editor to it.
            /// </summary>
            internal void Insert(IVisualElemList modifiableList, VisualEditor editor, IVisualElem elem)
            {
                Debug.Assert(modifiableList != null, "modifiableList != null");
                Debug.Assert(editor != null, "editor != null");
                Debug.Assert(elem != null, "elem != null");
                Insert(modifiableList, _index, elem);
                editor.AttachToElement(elem);
            }

            /// <summary>
            /// Only elements that implement IVisualElem13 carry a parent reference; any other
            /// element is left untouched.
            /// </summary>
            internal void AssignParent(IVisualElemList modifiableList, IVisualElem elem)
            {
                Debug.Assert(modifiableList != null, "modifiableList != null");
                Debug.Assert(elem != null, "elem != null");
                IVisualElem13 e13 = elem as IVisualElem13;
                if (e13 != null)
                    AssignParent(modifiableList, e13);
            }

            /// <summary>
            /// Shifts the stored index by offset, which may be negative; GroupElements uses this to
            /// account for elements removed ahead of the slot.
            /// </summary>
            internal void AdjustIndex(int offset)
            {
                _index = _index + offset;
            }
        }

        /// <summary>
        /// Location directly in the top-level list; the index is applied to the list itself.
        /// </summary>
        internal class ToplevelElementLocation : BaseElementLocation
        {
            internal ToplevelElementLocation(int index)
                : base(index)
            {
            }

            /// <summary>
            /// Looks up the element at index and removes it by value through the list.
            /// </summary>
            protected override void Remove(IVisualElemList list, int index)
            {
                list.Remove(list[index]);
            }

            protected override void Insert(IVisualElemList list, int index, IVisualElem elem)
            {
                list.Insert(index, elem);
            }

            internal override BaseElementLocation Duplicate()
            {
                return new ToplevelElementLocation(_index);
            }

            /// <summary>
            /// Orders by index, so 3 compared with 5 gives -2; the other location must also be
            /// top-level, as asserted.
            /// </summary>
            public override int CompareTo(BaseElementLocation other)
            {
                ToplevelElementLocation loc = other as ToplevelElementLocation;
                Debug.Assert(loc != null, "loc != null");
                return _index - loc._index;
            }

            /// <summary>
            /// Top-level elements have no enclosing group, so any previous parent reference is
            /// cleared.
            /// </summary>
            protected override void AssignParent(IVisualElemList modifiableList, IVisualElem13 elem)
            {
                Debug.Assert(elem != null, "elem != null");
                elem.NestedElementParent = null;
            }

            internal override BaseElementLocation GetLastLocation(IVisualElemList list)
            {
                Debug.Assert(list != null, "list != null");
                return new ToplevelElementLocation(list.Count - 1);
            }
        }

        /// <summary>
        /// Location among one group's children. The group is stored by Guid, not by reference, so
        /// each call looks it up again in the list it is given. A missing group leaves a null that
        /// fails on the next member access, and a match that is not IVisualElem5 fails the cast.
        /// </summary>
        internal class GroupElementLocation : BaseElementLocation
        {
            private Guid _groupIdent;

            internal GroupElementLocation(Guid groupIdent, int index)
                : base(index)
            {
                _groupIdent = groupIdent;
            }


            /// <summary>
            /// Children live in an array, so removal copies it into a list, drops the entry and
            /// assigns a new array rather than editing in place.
            /// </summary>
            protected override void Remove(IVisualElemList list, int index)
            {
                IVisualElem5 group = (IVisualElem5)GroupingHelper.FindElementByGuid(list, _groupIdent);
                Debug.Assert(group != null, "group != null");
                Debug.Assert(index <= group.NestedElements.Length, "index <= group.NestedElements.Length");
                List<IVisualElem> lst = new List<IVisualElem>(group.NestedElements);
                lst.RemoveAt(index);
                group.NestedElements = lst.ToArray();
            }

            /// <summary>
            /// Same copy-and-replace pattern as Remove; an index equal to the child count makes the
            /// element the last child.
            /// </summary>
            protected override void Insert(IVisualElemList list, int index, IVisualElem elem)
            {
                IVisualElem5 group = (IVisualElem5)GroupingHelper.FindElementByGuid(list, _groupIdent);
                Debug.Assert(group != null, "group != null");
                Debug.Assert(index <= group.NestedElements.Length, "index <= group.NestedElements.Length");
                List<IVisualElem> lst = new List<IVisualElem>(group.NestedElements);
                lst.Insert(index, elem);
                group.NestedElements = lst.ToArray();
            }

            internal override BaseElementLocation Duplicate()
            {
                return new GroupElementLocation(_groupIdent, _index);
            }

            /// <summary>
            /// Sets the element's parent to the group looked up by Guid in modifiableList, so the
            /// group must already be reachable there.
            /// </summary>
            protected override void AssignParent(IVisualElemList modifiableList, IVisualElem13 elem)
            {
                Debug.Assert(modifiableList != null, "modifiableList != null");
                Debug.Assert(elem != null, "elem != null");
                IVisualElem parent = GroupingHelper.FindElementByGuid(modifiableList, _groupIdent);
                Debug.Assert(parent != null, "parent != null");
                elem.NestedElementParent = parent;
            }

            /// <summary>
            /// Compares by child index only, so 4 against 1 gives 3; both locations must belong to
            /// the same group, which is asserted.
            /// </summary>
            public override int CompareTo(BaseElementLocation other)
            {
                GroupElementLocation loc = other as GroupElementLocation;
                Debug.Assert(loc != null, "loc != null");
                Debug.Assert(loc._groupIdent == _groupIdent, "loc._groupIdent == _groupIdent");
                return _index - loc._index;
            }

            /// <summary>
            /// Builds a location for the group's current last child, from its child count minus
            /// one.
            /// </summary>
            internal override BaseElementLocation GetLastLocation(IVisualElemList list)
            {
                Debug.Assert(list != null, "list != null");
                IVisualElem5 group = (IVisualElem5)GroupingHelper.FindElementByGuid(list, _groupIdent);
                Debug.Assert(group != null, "group != null");
                return new GroupElementLocation(_groupIdent, group.NestedElements.Length - 1);
            }
        }

        /// <summary>
        /// Reorders the selected children of the group gdGroup. They move toward the end of the
        /// child array when bInFront is set and toward the start otherwise, by one slot when bByOne
        /// is set and all the way otherwise. Without optElemPositions, the original index of each
        /// moved child is returned in scan order. With them, children are placed at those indexes
        /// instead and oldElemPostions comes back empty.
        /// </summary>
        public static void MoveElementsInGroup(IVisualElemList velToModify,
                                                VisualEditor editor,
                                                Guid gdGroup,
                                                Guid[] selectedIds,
                                                bool bInFront, bool bByOne,
                                                int[] optElemPositions,
                                                out int[] oldElemPostions)
        {
            // A null list or editor throws; a missing group or a non-group element is not an error
            // and just returns with oldElemPostions still null.
            if (velToModify == null)
                throw new ArgumentNullException("velToModify");
            if (editor == null)
                throw new ArgumentNullException("editor");
            IVisualElem5 nestedElems = null;
            oldElemPostions = null;
            IVisualElem group = FindElementByGuid(velToModify, gdGroup);
            if (group == null)
                return;
            IVisualElem[] nested;
            // nestedElems receives the group as IVisualElem5; its child array is read here and
            // replaced at the end.
            if (!Utilities.IsGroupElement(group, out nestedElems, out nested, false))
                return;
            // The finally block resets the cursor and re-enables updates during mouse events even
            // when an exception escapes.
            try
            {
                editor.Cursor = Cursors.WaitCursor;
                editor.PreventUpdateDuringMouseEvents = true;
                List<int> lstIndexes = new List<int>();
                List<IVisualElem> lstElements = new List<IVisualElem>();
                // Working copy of the children; the group keeps its old array until the final
                // assignment.
                lstElements.AddRange(nestedElems.NestedElements);

                int i = 0;
                int nOptLocUsed = 0;
                // Stays false while the scan is still inside the run of selected children already
                // at the end it starts from. Those are left where they are, and every selected
                // child after the first unselected one is moved.
                bool bFirstTime = false;
                IVisualElem elemToMove = null;
                // Given indexes take over: each selected child past that leading run is taken out
                // and reinserted at the next entry of optElemPositions. Entries are used from the
                // array's last one backwards until the array runs out, and no indexes are recorded
                // in this path.
                if (optElemPositions != null && optElemPositions.Length > 0)
                {
                    if (!bInFront)
                    {
                        for (i = lstElements.Count - 1; i >= 0; i--)
                        {
                            if (IsElementInSelectedList(lstElements[i], selectedIds))
                            {
                                if (bFirstTime)
                                {
                                    if (nOptLocUsed < optElemPositions.Length)
                                    {
                                        elemToMove = lstElements[i];
                                        lstElements.RemoveAt(i);
                                        lstElements.Insert(optElemPositions[optElemPositions.Length - 1 - nOptLocUsed++], elemToMove);
                                    }
                                }
                            }
                            else
                                bFirstTime = true;
                        }
                    }
                    else
                    {
                        for (i = 0; i < lstElements.Count; i++)
                        {
                            if (IsElementInSelectedList(lstElements[i], selectedIds))
                            {
                                if (bFirstTime)
                                {
                                    if (nOptLocUsed < optElemPositions.Length)
                                    {
                                        elemToMove = lstElements[i];
                                        lstElements.RemoveAt(i);
                                        lstElements.Insert(optElemPositions[optElemPositions.Length - 1 - nOptLocUsed++], elemToMove);
                                    }
                                }
                            }
                            else
                                bFirstTime = true;
                        }
                    }
                }
                else if (bInFront)
                {
                    // Scans from the end. Example by one slot: children [A,B,C,D] with B and C
                    // selected. D sets the flag, then C at 2 goes to 3, giving [A,B,D,C]. Then B
                    // at 1 goes to 2, giving [A,D,B,C], and the recorded indexes are 2 and 1.
                    for (i = lstElements.Count - 1; i >= 0; i--)
                    {
                        if (IsElementInSelectedList(lstElements[i], selectedIds))
                        {
                            if (bFirstTime)
                            {
                                // Each move only shifts slots at or after i, which the backward
                                // scan has already passed, so i is still the child's original
                                // index.
                                lstIndexes.Add(i);
                                elemToMove = lstElements[i];
                                lstElements.RemoveAt(i);
                                if (bByOne)
                                    lstElements.Insert(i + 1, elemToMove);
                                else
                                    lstElements.Add(elemToMove);
                            }
                        }
                        else
                            bFirstTime = true;
                    }
                }
                else
                {
                    // Scans from the start; the flag being set means an unselected child precedes,
                    // so i is at least 1 and i - 1 is a valid slot. Example by one slot: [A,B,C,D]
                    // with C selected gives [A,C,B,D] and records 2.
                    for (i = 0; i < lstElements.Count; i++)
                    {
                        if (IsElementInSelectedList(lstElements[i], selectedIds))
                        {
                            if (bFirstTime)
                            {
                                // Moves shift only slots up to i, and the scan continues after
                                // them, so i is still the child's original index.
                                lstIndexes.Add(i);
                                elemToMove = lstElements[i];
                                lstElements.RemoveAt(i);
                                if (bByOne)
                                    lstElements.Insert(i - 1, elemToMove);
                                else
                                    lstElements.Insert(0, elemToMove);
                            }
                        }
                        else
                            bFirstTime = true;
                    }
                }
                // Results are published only after the loop: first the index list, then the whole
                // new child array in one assignment.
                oldElemPostions = lstIndexes.ToArray();
                nestedElems.NestedElements = lstElements.ToArray();
            }
            finally
            {
                editor.PreventUpdateDuringMouseEvents = false;
                editor.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Moves the selected elements, wherever they are found, into the group gdGroup as its last
        /// children, and returns their former locations in traversal order. If none of selectedIds
        /// is found and lstFormerGroupElems has entries, those kept elements are added instead and
        /// oldElemPostions stays null. When bMove is set, the added elements are shifted into the
        /// group's coordinates.
        /// </summary>
        public static void AddElementsToGroup(IVisualElemList velToModify,
                                                VisualEditor editor,
                                                Guid gdGroup,
                                                Guid[] selectedIds,
                                                BaseElementLocation[] optElemPositions,
                                                bool bMove,
                                                out BaseElementLocation[] oldElemPostions,
                                          List<ElementWithLocation> lstFormerGroupElems)
        {
            if (velToModify == null)
                throw new ArgumentNullException("velToModify");
            if (editor == null)
                throw new ArgumentNullException("editor");
            IVisualElem5 nestedElems = null;
            oldElemPostions = null;
            IVisualElem group = FindElementByGuid(velToModify, gdGroup);
            if (group == null)
                return;
            IVisualElem[] nested;
            if (!Utilities.IsGroupElement(group, out nestedElems, out nested, false))
                return;
            try
            {
                editor.Cursor = Cursors.WaitCursor;
                editor.PreventUpdateDuringMouseEvents = true;
                List<ElementWithLocation> elemsToGroup;
                // Matches come back in traversal order, each with the location it had before
                // removal.
                GetElementsByIdentification(velToModify, selectedIds, out elemsToGroup);
                Debug.Assert(elemsToGroup != null, "elemsToGroup != null");
                List<BaseElementLocation> res = new List<BaseElementLocation>(elemsToGroup.Count);

                // Removing in reverse order takes later entries first, so the stored indexes of
                // earlier entries in the same container are not shifted. The editor is attached
                // again right after Remove detached it, because the element is added back under
                // the group below.
                foreach (ElementWithLocation elem in Fun.Reversed(elemsToGroup))
                {
                    res.Add(elem.Location);
                    elem.Location.Remove(velToModify, editor, elem.Element);
                    editor.AttachToElement(elem.Element);
                }

                // lstFormerGroupElems is read only when nothing was found, and must then be
                // non-null.
                if (elemsToGroup.Count == 0 && lstFormerGroupElems.Count > 0)
                    elemsToGroup.AddRange(lstFormerGroupElems);
                else
                {
                    // res was filled in reverse, so reversing it restores traversal order.
                    res.Reverse();
                    oldElemPostions = res.ToArray();
                }

                List<IVisualElem> lstElems = new List<IVisualElem>();
                IVisualElem[] oldElems = nestedElems.NestedElements;
                lstElems.AddRange(oldElems);

                // When one position is given per element, the elements are ordered by those
                // locations through a SortedList keyed by CompareTo; the sorted elements are still
                // appended after the existing children. Equal locations make SortedList.Add throw
                // ArgumentException, and mixing location kinds trips the CompareTo assertion.
                if (optElemPositions != null && optElemPositions.Length == elemsToGroup.Count)
                {
                    int i = 0;
                    SortedList<GroupingHelper.BaseElementLocation, IVisualElem> lstLocations = new SortedList<GroupingHelper.BaseElementLocation, IVisualElem>();
                    foreach (ElementWithLocation elem in elemsToGroup)
                        lstLocations.Add(optElemPositions[i++], elem.Element);
                    lstElems.AddRange(lstLocations.Values);
                }
                else
                    lstElems.AddRange(Fun.Map(delegate(ElementWithLocation elem) { return elem.Element; }, elemsToGroup));
                nestedElems.NestedElements = lstElems.ToArray();

                // The group's rectangle supplies the origin for converting added elements to
                // group-relative coordinates.
                Rectangle rect = new Rectangle();
                IVisualElem13 ve2 = nestedElems as IVisualElem13;
                if (ve2 != null)
                    ve2.GetRect(ref rect, true, true, true);
                else
                    nestedElems.GetRect(ref rect, true, true);
                foreach (ElementWithLocation elem in elemsToGroup)
                {
                    IVisualElem13 ve13 = elem.Element as IVisualElem13;
                    if (ve13 != null)
                        ve13.NestedElementParent = nestedElems;
                    // Example: with the group at left 100 and top 50, an element at (130, 70) ends
                    // at (30, 20).
                    if (bMove)
                        elem.Element.Offset(-rect.Left, -rect.Top);
                    editor.InvalidateCachedPaintCommands(elem.Element);
                }
            }
            finally
            {
                editor.PreventUpdateDuringMouseEvents = false;
                editor.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Takes the selected children out of the group gdGroup and records each one's index in the
        /// group in oldElemPostions. With moveInsteadOfDelete, the children are reinserted outside
        /// the group, stretched by the group's scaling and converted back to outer coordinates.
        /// Otherwise they are kept in lstFormerGroupElems with their group location, and the list
        /// must then be non-null.
        /// </summary>
        public static void RemoveElementsFromGroup(IVisualElemList velToModify,
                                                    VisualEditor editor,
                                                    Guid gdGroup,
                                                    Guid[] selectedIds,
                                                    BaseElementLocation[] optElemPositions,
                                                    bool moveInsteadOfDelete,
                                                    out BaseElementLocation[] oldElemPostions,
                                              List<ElementWithLocation> lstFormerGroupElems)
        {
            if (velToModify == null)
                throw new ArgumentNullException("velToModify");
            if (editor == null)
                throw new ArgumentNullException("editor");
            Debug.Assert(optElemPositions == null || optElemPositions.Length == selectedIds.Length, "optElemPositions == null || optElemPositions.Length == selectedIds.Length");
            IVisualElem5 nestedElems = null;
            oldElemPostions = null;
            IVisualElem group = FindElementByGuid(velToModify, gdGroup);
            if (group == null)
                return;
            IVisualElem[] nested;
            if (!Utilities.IsGroupElement(group, out nestedElems, out nested, false))
                return;
            double dXStretch;
            double dYStretch;
            // Factors are computed from the group before any child is removed, so they reflect the
            // full set of children.
            GetStretchingFactors(editor.ScaledElementProperties, nestedElems, nested,
                                 out dXStretch, out dYStretch);

            try
            {
                editor.PreventUpdateDuringMouseEvents = true;
                editor.Cursor = Cursors.WaitCursor;
                List<BaseElementLocation> lstIndexes = new List<BaseElementLocation>();
                List<IVisualElem> lstElems = new List<IVisualElem>();
                IVisualElem[] oldElems = nestedElems.NestedElements;
                lstElems.AddRange(oldElems);
                // Forward scan: the n-th matching child, in child order, is sent to
                // optElemPositions[n].
                if (optElemPositions != null)
                {
                    int nPosIdx = 0;
                    for (int i = 0; i < oldElems.Length; i++)
                    {
                        IVisualElem elem = oldElems[i];
                        foreach (Guid gd in selectedIds)
                        {
                            if (gd == elem.Identification)
                            {
                                GroupElementLocation loc = new GroupElementLocation(gdGroup, i);
                                lstIndexes.Add(loc);
                                // Removed by reference from the working copy; the group's array is
                                // replaced only after the loop, so the indexes i refer to the
                                // original child order.
                                lstElems.Remove(elem);
                                if (moveInsteadOfDelete)
                                    AddFormerlyGroupedElement(velToModify, editor, elem, nestedElems,
                                                              optElemPositions[nPosIdx], dXStretch,
                                                              dYStretch);
                                else
                                    lstFormerGroupElems.Add(new ElementWithLocation(elem, loc));
                                nPosIdx++;
                            }
                        }
                    }
                }
                else
                {
                    // Backward scan without positions: each moved child is appended to the
                    // top-level list, since the destination index is the list's count at that
                    // moment. The recorded locations are in descending child index.
                    for (int i = oldElems.Length - 1; i >= 0; i--)
                    {
                        IVisualElem elem = oldElems[i];
                        foreach (Guid gd in selectedIds)
                        {
                            if (gd == elem.Identification)
                            {
                                GroupElementLocation loc = new GroupElementLocation(gdGroup, i);
                                lstIndexes.Add(loc);
                                lstElems.Remove(elem);
                                if (moveInsteadOfDelete)
                                    AddFormerlyGroupedElement(velToModify, editor, elem, nestedElems,
                                                              new ToplevelElementLocation(velToModify.Count), dXStretch,
                                                              dYStretch);
                                else
                                    lstFormerGroupElems.Add(new ElementWithLocation(elem, loc));
                            }
                        }
                    }
                }
                oldElemPostions = lstIndexes.ToArray();
                nestedElems.NestedElements = lstElems.ToArray();
            }
            finally
            {
                editor.Cursor = Cursors.Default;
                editor.PreventUpdateDuringMouseEvents = false;
            }
        }


        /// <summary>
        /// Convenience overload that discards the former locations.
        /// </summary>
        public static IVisualElem5 GroupElements(IVisualObject voToModify,
                                                VisualEditor editor,
                                                Guid[] gdElements,
                                                IVisualElem5 groupTemplate,
                                                int nId)
        {
            BaseElementLocation[] oldElemPostions;
            return GroupElements(voToModify, editor, gdElements, groupTemplate, nId, out oldElemPostions);
        }

        /// <summary>
        /// Builds a new group, either as a copy of groupTemplate with a fresh Guid or as a new
        /// empty group. It moves the elements named by gdElements into the group and inserts the
        /// group where the last of them was. Former locations are returned in traversal order. The
        /// group is returned selected, with its bounds fitted to its children and their coordinates
        /// made relative to it.
        /// </summary>
        public static IVisualElem5 GroupElements(IVisualObject voToModify,
                                                   VisualEditor editor,
                                                   Guid[] gdElements,
                                                   IVisualElem5 groupTemplate,
                                                   int nId,
                                                   out BaseElementLocation[] oldElemPostions)
        {
            if (voToModify == null)
                throw new ArgumentNullException("voToModify");
            if (editor == null)
                throw new ArgumentNullException("editor");
            if (gdElements == null)
                throw new ArgumentNullException("gdElements");
            IVisualElem5 group;
            try
            {
                editor.Cursor = Cursors.WaitCursor;
                editor.PreventUpdateDuringMouseEvents = true;
                if (groupTemplate != null)
                {
                    // The template's children are cleared before copying so the copy starts empty;
                    // this changes the template object passed in.
                    groupTemplate.NestedElements = null;
                    group = (IVisualElem5)groupTemplate.Duplicate();
                    group.Identification = Guid.NewGuid();
                }
                else
                    group = CreateEmptyGroupElement(voToModify, editor, nId);
                List<ElementWithLocation> elemsToGroup;
                GetElementsByIdentification(voToModify.VisualElemList, gdElements, out elemsToGroup);
                // With no match, reading the last entry of oldElemPostions below throws
                // IndexOutOfRangeException.
                Debug.Assert(elemsToGroup != null && elemsToGroup.Count > 0, "elemsToGroup != null && elemsToGroup.Count > 0");
                // Reverse order keeps the stored indexes of earlier entries in the same container
                // valid; the editor is attached again because the elements live on under the new
                // group.
                foreach (ElementWithLocation elem in Fun.Reversed(elemsToGroup))
                {
                    elem.Location.Remove(voToModify.VisualElemList, editor, elem.Element);
                    editor.AttachToElement(elem.Element);
                }

                group.NestedElements = Fun.ToArr(
                                         Fun.Map(new Fun1<ElementWithLocation, IVisualElem>
                                                    (delegate(ElementWithLocation s) { return s.Element; }), elemsToGroup));
                oldElemPostions = Fun.ToArr(Fun.Map(
                                                 new Fun1<ElementWithLocation, BaseElementLocation>(
                                                     delegate(ElementWithLocation s) { return s.Location; }),
                                                 elemsToGroup));
   
                // The group takes the slot of the last element found, moved back by the count of
                // the other removed elements. Example: top-level [A,B,C,D,E] with B and D
                // selected. D was at 3, minus 1 gives 2, and inserting into [A,C,E] yields
                // [A,C,G,E]. The arithmetic relies on the other selected elements sitting ahead of
                // it in the same container.
                BaseElementLocation loc = oldElemPostions[oldElemPostions.Length - 1].Duplicate();
                loc.AdjustIndex(-(oldElemPostions.Length - 1));
                loc.Insert(voToModify.VisualElemList, editor, group);
                // Gives the group the parent of that slot: none at top level, or the enclosing
                // group.
                loc.AssignParent(voToModify.VisualElemList, group);

                // Needs the children already assigned, since the bounds are computed from them.
                AssignGroupAndElementPositions(group, editor);

                group.Selected = true;
                // Children point at the new group as their parent.
                foreach (IVisualElem elem in group.NestedElements)
                {
                    IVisualElem13 elem13 = elem as IVisualElem13;
                    if (elem13 != null)
                        elem13.NestedElementParent = group;
                }
            }
            finally
            {
                editor.PreventUpdateDuringMouseEvents = false;
                editor.Cursor = Cursors.Default;
            }
            return group;
        }

        /// <summary>
        /// Computes how far a group's children must be scaled to match the group's current size, by
        /// comparing the group's rectangle with the children's bounding rectangle. Both factors
        /// stay 1 when the group has no scaling entry or its scale type is e_RelativeToStart.
        /// </summary>
        private static void GetStretchingFactors(ScaledElementPropertiesCache scalingInfo,
                                                 IVisualElem group, IVisualElem[] children,
                                                 out double dXStretch, out double dYStretch)
        {
            Debug.Assert(scalingInfo != null);
            Debug.Assert(group != null);
            Debug.Assert(children != null);
            dXStretch = 1;
            dYStretch = 1;
            ScaledElementProperties properties = scalingInfo[group];
            if (properties != null && properties.ScaleType != ScaleType.e_RelativeToStart)
            {
                Rectangle surroundingRect = Utilities.GetSurroundingRect(children);
                Rectangle rect = Rectangle.Empty;
                group.GetRect(ref rect, true, true);

                // keep ratio
                if (properties.ScaleType == ScaleType.e_Proportional)
                {
                    // Proportional scaling uses the smaller ratio on both axes. Example: children
                    // 200x100 inside a 100x100 group; 200/100 exceeds 100/100, so both factors
                    // become 100/200 = 0.5.
                    if ((double)surroundingRect.Width / rect.Width >
                        (double)surroundingRect.Height / rect.Height)
                    {
                        dXStretch = dYStretch = (double)rect.Width / surroundingRect.Width;
                    }
                    else
                        dXStretch = dYStretch = (double)rect.Height / surroundingRect.Height;
                }
                else
                {
                    // Otherwise each axis scales on its own, so the same example gives 0.5
                    // horizontally and 1.0 vertically. A zero-width or zero-height bounding
                    // rectangle gives an infinite or NaN factor, since this is double division.
                    dXStretch = (double)rect.Width / surroundingRect.Width;
                    dYStretch = (double)rect.Height / surroundingRect.Height;
                }
            }
        }

        /// <summary>
        /// Convenience overload that discards the created Guids and the group.
        /// </summary>
        public static void UngroupElements(IVisualElemList velToModify, VisualEditor editor, Guid gdGroup, BaseElementLocation[] optElemPositions)
        {
            Guid[] gdCreatedElements;
            IVisualElem5 groupElem;
            UngroupElements(velToModify, editor, gdGroup, optElemPositions, out gdCreatedElements, out groupElem);
        }

        /// <summary>
        /// Dissolves the group gdGroup: the group is removed, and each child is reinserted outside
        /// it, stretched by the group's scaling and shifted back to outer coordinates. With
        /// optElemPositions, child i goes to optElemPositions[i] and gdCreatedElements stays null.
        /// Otherwise the children take the group's former slot in their original order and their
        /// Guids are returned.
        /// </summary>
        public static void UngroupElements(IVisualElemList velToModify, VisualEditor editor, Guid gdGroup, 
        BaseElementLocation [] optElemPositions, out Guid[] gdCreatedElements, out IVisualElem5 groupElem)
        {
            if (velToModify == null)
                throw new ArgumentNullException("velToModify");
            if (editor == null)
                throw new ArgumentNullException("editor");
            gdCreatedElements = null;
            groupElem = null;
            IVisualElem group = FindElementByGuid(velToModify, gdGroup);
            if (group == null)
                return;
            IVisualElem[] nested;
            if (!Utilities.IsGroupElement(group, out groupElem, out nested, true))
                return;
            // The location is found by reference, at top level or inside any group, and must be
            // taken before the removal that uses it.
            BaseElementLocation groupLocation = FindElement(velToModify, groupElem);
            Debug.Assert(groupLocation != null, "groupLocation != null");
            groupLocation.Remove(velToModify, editor, groupElem);
            double dXStretch;
            double dYStretch;
            // Factors come from the group's rectangle and its children; the group is already out
            // of the list at this point.
            GetStretchingFactors(editor.ScaledElementProperties, groupElem,
                                 nested, out dXStretch, out dYStretch);
            try
            {
                editor.PreventUpdateDuringMouseEvents = true;
                editor.Cursor = Cursors.WaitCursor;
                if (optElemPositions != null)
                {
                    Debug.Assert(nested.Length == optElemPositions.Length);
                    for (int i = 0; i < nested.Length; i++)
                        AddFormerlyGroupedElement(velToModify, editor, nested[i],
                                                  groupElem, optElemPositions[i],
                                                  dXStretch, dYStretch);
                }
                else
                {
                    List<Guid> guids = new List<Guid>();
                    IVisualElem[] oldChildren = groupElem.NestedElements;
                    // Each child is inserted at the group's former slot, last child first, so they
                    // end up in their original order. Example: a group at 2 with [X,Y,Z]; Z goes
                    // to 2, then Y before it, then X, giving X,Y,Z from index 2. gdCreatedElements
                    // therefore lists the Guids last child first.
                    for (int i = oldChildren.Length - 1; i >= 0; i--)
                    {
                        IVisualElem child = oldChildren[i];
                        guids.Add(child.Identification);
                        AddFormerlyGroupedElement(velToModify, editor, child, groupElem,
                                                  groupLocation, dXStretch, dYStretch);
                    }
                    gdCreatedElements = guids.ToArray();
                }
            }   
            finally
            {
                editor.Cursor = Cursors.Default;
                editor.PreventUpdateDuringMouseEvents = false;
            }
        }

        /// <summary>
        /// Returns a top-level location if the element is directly in the list. Otherwise it
        /// returns the first group location found by a depth-first search through the top-level
        /// groups, or null when the element is absent. Matching is by reference.
        /// </summary>
        private static BaseElementLocation FindElement(IVisualElemList list, IVisualElem elem)
        {
            Debug.Assert(list != null, "list != null");
            Debug.Assert(elem != null, "elem != null");

            int index = list.FindElement(elem);

            if (index >= 0)
                return new ToplevelElementLocation(index);
            for (int i = 0; i < list.Count; i++)
            {
                IVisualElem5 groupElem = list[i] as IVisualElem5;
                if (groupElem != null)
                {
                    BaseElementLocation loc = FindElementRecursive(groupElem, elem);

                    if (loc != null)
                        return loc;
                }
            }
            return null;
        }

        /// <summary>
        /// Pre-order search: each child is compared before its own children are searched, and the
        /// first hit wins.
        /// </summary>
        private static BaseElementLocation FindElementRecursive(IVisualElem5 elemToSearchIn, IVisualElem elemToSearchFor)
        {
            Debug.Assert(elemToSearchIn != null, "elemToSearchIn != null");
            Debug.Assert(elemToSearchFor != null, "elemToSearchFor != null");
            if (elemToSearchIn.NestedElements == null)
                return null;
            for (int i = 0; i < elemToSearchIn.NestedElements.Length; i++)
            {
                IVisualElem elem = elemToSearchIn.NestedElements[i];
                if (elem == elemToSearchFor)
                    return new GroupElementLocation(elemToSearchIn.Identification, i);
                IVisualElem5 childElem = elem as IVisualElem5;
                if (childElem != null)
                {
                    BaseElementLocation loc = FindElementRecursive(childElem, elemToSearchFor);
                    if (loc != null)
                        return loc;
                }
            }
            return null;
        }

        /// <summary>
        /// Walks a list component created through ComponentManager and initialized from list,
        /// returning the first element with the Guid, or null.
        /// </summary>
        public static IVisualElem FindElementByGuid(IVisualElemList list, Guid gd)
        {
            if (list == null)
                throw new ArgumentNullException("list");
            
            IFlatVisualElementList flatEelemList = (IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
            flatEelemList.Initialize(list);

            foreach (IVisualElem elem in flatEelemList)
            {
                if (elem.Identification == gd)
                    return elem;
            }
            return null;
        }

        /// <summary>
        /// Linear search over a copy of selectedIds.
        /// </summary>
        private static bool IsElementInSelectedList(IVisualElem elem, Guid[] selectedIds)
        {
            Debug.Assert(selectedIds != null);
            Debug.Assert(elem != null);
            List<Guid> lst = new List<Guid>();
            lst.AddRange(selectedIds);
            foreach (Guid gd in lst)
            {
                if (elem.Identification == gd)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the elements whose Guids appear in gdElems, in pre-order over the top-level
        /// list and the children of every IVisualElem5, each with its location. Every Guid is
        /// removed once matched, so it matches at most one element. The top-level loop stops once
        /// all Guids are found, and unmatched Guids are simply not reported.
        /// </summary>
        private static void GetElementsByIdentification(IVisualElemList list, Guid[] gdElems, out List<ElementWithLocation> elems)
        {
            Debug.Assert(list != null);
            Debug.Assert(gdElems != null);
            List<Guid> guids = new List<Guid>();
            guids.AddRange(gdElems);
            elems = new List<ElementWithLocation>();

            for (int i = 0; i < list.Count; i++)
            {
                IVisualElem elem = list[i];
                foreach (Guid gd in guids)
                {
                    if (elem.Identification == gd)
                    {
                        elems.Add(new ElementWithLocation(elem, new ToplevelElementLocation(i)));
                        // Removing from guids invalidates the running foreach, so the loop exits
                        // at once.
                        guids.Remove(gd);
                        break;
                    }
                }
                // Children are searched even when the element itself matched, so a selected group
                // and selected children inside it are both reported.
                GetElementsByIdentificationRecursive(elem, guids, elems);

                if (guids.Count == 0)
                    return;
            }
        }

        /// <summary>
        /// Same matching applied to one element's children, recording a group location with the
        /// parent's Guid and the child index; it recurses into every child.
        /// </summary>
        private static void GetElementsByIdentificationRecursive(IVisualElem elem, List<Guid> guids, List<ElementWithLocation> elems)
        {
            IVisualElem5 ve5 = elem as IVisualElem5;
            if (ve5 != null && ve5.NestedElements != null)
            {
                for (int i = 0; i < ve5.NestedElements.Length; i++)
                {
                    IVisualElem childElem = ve5.NestedElements[i];
                    foreach (Guid gd in guids)
                    {
                        if (childElem.Identification == gd)
                        {
                            elems.Add(new ElementWithLocation(childElem, new GroupElementLocation(ve5.Identification, i)));
                            guids.Remove(gd);
                            break;
                        }
                    }
                    GetElementsByIdentificationRecursive(childElem, guids, elems);
                }
            }
        }

        /// <summary>
        /// Creates the group through VisualObjectManager from the visual object's project handle,
        /// object Guid and unique identifier, the id nId, and the editor's hotkey settings.
        /// </summary>
        private static IVisualElem5 CreateEmptyGroupElement(IVisualObject voToModify, VisualEditor editor, int nId)
        {
            return VisualObjectManager.Singleton.CreateGroupElement(voToModify.MetaObject.ProjectHandle,
                                                                    voToModify.MetaObject.ObjectGuid,
                                                                    voToModify.UniqueIdentifier, nId, editor.HotkeysProvider, editor.CurrentHotkeysConfiguration);
        }

        /// <summary>
        /// Fits the group's rectangle to the bounding rectangle of its children, then shifts each
        /// child by that rectangle's top-left so positions become group-relative. Example: bounds
        /// starting at (10, 20) move a child at (40, 60) to (30, 40). Children are deselected and
        /// their cached paint commands invalidated.
        /// </summary>
        private static void AssignGroupAndElementPositions(IVisualElem5 group, VisualEditor editor)
        {
            Debug.Assert(group != null);
            Rectangle surroundingRect = Utilities.GetSurroundingRect(group.NestedElements);
            group.SetRect(surroundingRect.Left, surroundingRect.Top, surroundingRect.Width, surroundingRect.Height);
            group.UpdateCenter();
            foreach (IVisualElem elem in group.NestedElements)
            {
                elem.Offset(-surroundingRect.Left, -surroundingRect.Top);
                elem.Selected = false;
                editor.InvalidateCachedPaintCommands(elem);
            }
        }

        /// <summary>
        /// Reverses grouping for one element: scales a nested-capable element by the stretch
        /// factors, shifts it by the group's top-left back to outer coordinates, marks it selected
        /// and inserts it at destination.
        /// </summary>
        private static void AddFormerlyGroupedElement(IVisualElemList velToModify, VisualEditor editor, IVisualElem elemToAdd, IVisualElem5 group, BaseElementLocation destination, double dXStretch, double dYStretch)
        {
            Debug.Assert(velToModify != null, "velToModify != null");
            Debug.Assert(editor != null, "editor != null");
            Debug.Assert(elemToAdd != null, "elemToAdd != null");
            Debug.Assert(group != null, "group != null");

            Rectangle rect = Rectangle.Empty;
            IVisualElem13 ve2 = group as IVisualElem13;
            // The IVisualElem13 overload of GetRect is used only when the element goes to the top
            // level; a destination inside a group uses the three-argument form.
            if (ve2 != null && destination is ToplevelElementLocation)
                ve2.GetRect(ref rect, true, true, true);
            else
                group.GetRect(ref rect, true, true);
            
            IVisualElem5 elemToAdd5 = elemToAdd as IVisualElem5;
            // Only IVisualElem5 elements are stretched, around (0,0) of their still group-relative
            // coordinates, before the offset; other elements are only moved.
            if (elemToAdd5 != null)
                elemToAdd5.StretchElement(new System.Drawing.Point(0, 0), dXStretch, dYStretch);
            elemToAdd.Offset(rect.Left, rect.Top);
            editor.InvalidateCachedPaintCommands(elemToAdd);
            elemToAdd.Selected = true;
            // The parent is set before insertion; for a group destination, this looks the group up
            // in velToModify.
            destination.AssignParent(velToModify, elemToAdd);
            destination.Insert(velToModify, editor, elemToAdd);
        }

        
    }

}
