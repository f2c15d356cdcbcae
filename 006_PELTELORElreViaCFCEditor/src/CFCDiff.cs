/*
 * Builds one flat list of differences between two CFC implementation objects and serves it as
 * numbered virtual lines. Calculate fills the list once: it compares execution-order items section
 * by section (per page in page-oriented mode), then page names, descriptions and elements without
 * execution order; it turns equal items whose bounds moved into Location entries, raises
 * shadow-item events for additions and deletions, and counts the results. The virtual-item getters
 * and the accept-state array work by the same list index. That index is also the key of
 * _dictIndexToPage, which SetAcceptState uses to accept a whole page. The id-to-index maps are
 * filled by the GetVirtual...CFCImplementationObject methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.CFCObject;

using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Represents Diff-Data for CFC-implementations.
    /// </summary>
    public class CFCDiff
    {
      #region Members

        /// <summary>
        /// The two sides being compared. ReplaceImplementationObject can swap them, but Calculate
        /// reads them only on its first successful run.
        /// </summary>
        ICFCImplementationObject _implObjLeft;
        ICFCImplementationObject _implObjRight;

        /// <summary>
        /// These three flags are passed unchanged to every diff-engine comparison; _bOpposeChanges
        /// also decides whether CreateShadowItem raises ShadowItemCreated.
        /// </summary>
        bool _bIgnoreWhitespace;
        bool _bIgnoreComments;
        bool _bOpposeChanges;

        /// <summary>
        /// Flat list of diff entries; the position in this list is the virtual line index used by
        /// every index-based method. It stays null until Calculate runs.
        /// </summary>
        LList<IDiffItem> _diffItems;
        /// <summary>
        /// Parallel to _diffItems with the same length, allocated only at the end of Calculate, so
        /// each entry starts at the enum's default value.
        /// </summary>
        AcceptState[] _acceptStates;

        /// <summary>
        /// Recomputed at the end of Calculate: Location entries count as changes, and Equal entries
        /// are not counted at all.
        /// </summary>
        int _nAdditionsCount;
        int _nDeletionsCount;
        int _nChangesCount;

        /// <summary>
        /// Maps an item Id to the first virtual index whose item has that Id; filled by
        /// GetVirtualLeftCFCImplementationObject and later kept up by the Add/Remove/Replace
        /// methods.
        /// </summary>
        LDictionary<long, int> _dictIdToIndexLeft;
        /// <summary>
        /// Same mapping for the right side, filled by GetVirtualRightCFCImplementationObject.
        /// </summary>
        LDictionary<long, int> _dictIdToIndexRight;

        /// <summary>
        /// Maps a virtual index to the Id of the left page its entry belongs to. Entries of pages
        /// that exist only on the right get no mapping.
        /// </summary>
        LDictionary<int, long> _dictIndexToPage;

        /// <summary>
        /// Created and initialized in Calculate, so ExecutionOrderChanged can only be used after
        /// Calculate has run.
        /// </summary>
        ICFCItemComparer _cfcDiffComparer;
      #endregion

      #region Events

        /// <summary>
        /// Raised with a clone of an added or deleted item, and only when _bOpposeChanges is set.
        /// </summary>
        public event ShadowItemCreatedEventHandler ShadowItemCreated;

      #endregion

      #region Initialization
        /// <summary>
        /// Initializes a new instance of the CFCDiff class based on two
        /// CFC-implementation-objects.
        /// </summary>
        /// <param name="implObjLeft">Left cfc-implementation.</param>
        /// <param name="implObjRight">Right cfc-implementation.</param>
        /// <param name="bIgnoreWhitespace">TRUE to ignore whitespace differences between changes.</param>
        /// <param name="bIgnoreComments">TRUE to ignore comment-differences between changes.</param>
        /// <param name="bOpposeChanges">Indicates whether the differences between the implementations should
        /// be considered as changes caused because of a cross-project diff comparison</param>
        internal CFCDiff(ICFCImplementationObject implObjLeft, ICFCImplementationObject implObjRight,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bOpposeChanges)
        {
            // Both sides are required, because Calculate and the getters dereference them without
            // further checks.
            if (implObjLeft == null) { throw new ArgumentNullException("implObjLeft"); }
            if (implObjRight == null) { throw new ArgumentNullException("implObjRight"); }

            _implObjLeft = implObjLeft;
            _implObjRight = implObjRight;
            _bIgnoreWhitespace = bIgnoreWhitespace;
            _bIgnoreComments = bIgnoreComments;
            _bOpposeChanges = bOpposeChanges;

            // Created empty here so the lookup methods work before Calculate; Calculate recreates
            // the page map on each run.
            _dictIdToIndexLeft = new LDictionary<long, int>();
            _dictIdToIndexRight = new LDictionary<long, int>();
            _dictIndexToPage = new LDictionary<int, long>();
        }

        /// <summary>
        /// The null check lets the event be raised when no handler is attached.
        /// </summary>
        protected virtual void OnShadowItemCreated(ShadowItemEventArgs e)
        {
            if (ShadowItemCreated != null)
            {
                ShadowItemCreated(this, e);
            }
        }

        /// <summary>
        /// The index must lie inside the list built by Calculate; this method does not trigger
        /// Calculate itself.
        /// </summary>
        internal DiffState GetDiffState(int nVirtualLine)
        {
            return _diffItems[nVirtualLine].DiffState;
        }

        /// <summary>
        /// Reads the state stored by SetAcceptState. The array is null until Calculate has
        /// finished.
        /// </summary>
        internal AcceptState GetAcceptState(int nVirtualLine)
        {
            return _acceptStates[nVirtualLine];
        }

        /// <summary>
        /// Stores the new state for one line. If that line belongs to a page and every non-equal
        /// entry of the page now has the same state, the page's own entry takes that state too. Its
        /// counterpart in newImpl, found by Id, then has its modification flags cleared and is
        /// marked Accepted.
        /// </summary>
        internal void SetAcceptState(int nVirtualLine, AcceptState acceptState, ICFCImplementationObject newImpl)
        {
            long nPageId;

            IDiffItem diffItem = _diffItems[nVirtualLine];
            _acceptStates[nVirtualLine] = acceptState;

            // Only lines mapped to a page can complete a page; IsPageFullyAccepted would fail on
            // an unmapped index, so this check must come first.
            if (_dictIndexToPage.ContainsKey(nVirtualLine))
            {
                if (IsPageFullyAccepted(nVirtualLine, acceptState, out nPageId))
                {
                    // Only an entry whose left item is the page is found, so a page that is
                    // missing on the left is never accepted this way.
                    IDiffItem pageDiffItem = _diffItems.FirstOrDefault(p => p.LeftItem is ICFCPage && (p.LeftItem as ICFCPage).Id == nPageId);

                    if (pageDiffItem != null)
                    {
                        // The page entry's index is needed for both the accept array and
                        // GetVirtualLeftItem.
                        int nIndex = _diffItems.IndexOf(pageDiffItem);
                        _acceptStates[nIndex] = acceptState;

                        // The Id of the left-side view item is what links this diff to the item in
                        // newImpl.
                        ICFCItem itemLeft = GetVirtualLeftItem(nIndex);
                        if (itemLeft != null)
                        {
                            // The result is cast and used directly, so newImpl must contain an
                            // item with this Id that supports ICFCModification.
                            ICFCItem itemRight = newImpl.Find(itemLeft.Id);
                            ModificationsClearerVisitor.ClearModification(itemRight as ICFCModification);

                            (itemRight as ICFCModification).Accepted = true;
                        }
                    }
                }
            }
        }

        internal int AdditionsCount
        {
            get { return _nAdditionsCount; }
        }

        internal int DeletionsCount
        {
            get { return _nDeletionsCount; }
        }

        internal int ChangesCount
        {
            get { return _nChangesCount; }
        }

        /// <summary>
        /// Decides by the type GUID attribute of the implementation object, not by its contents.
        /// </summary>
        private bool IsPageOriented(ICFCImplementationObject impl)
        {
            if(TypeGuidAttribute.FromObject(impl).Guid == Common.GUID_PAGEORIENTED_CFCIMPLEMENTATIONOBJECT)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks the comparer whether the two elements differ only in execution order, using the
        /// current whitespace and comment settings.
        /// </summary>
        internal bool ExecutionOrderChanged(ICFCElement leftElement, ICFCElement rightElement)
        {
            return _cfcDiffComparer.OnlyExecutionOrderChanged(leftElement, rightElement,
                _bIgnoreWhitespace, _bIgnoreComments, false);
        }

        /// <summary>
        /// Does work only while the list or the accept array is null, so after one full run later
        /// calls return at once and the result stays fixed.
        /// </summary>
        public void Calculate()
        {
            if ((_diffItems == null) || (_acceptStates == null))
            {
                // Page-oriented comparison is used only when both sides are page-oriented; a mixed
                // pair takes the section-by-section path.
                bool bPageOriented = IsPageOriented(_implObjLeft) && IsPageOriented(_implObjRight);
                _dictIndexToPage = new LDictionary<int, long>();

                ReadOnlyCollection<ICFCItem> seperatedItemsLeft = null;
                ReadOnlyCollection<ICFCItem> seperatedItemsRight = null;

                // A new engine and comparer are created on each run, and the comparer is
                // initialized with both sides before any Compare call.
                IDiffEngine3 diffEngine = APEnvironment.CreateDiffEngine();
                _cfcDiffComparer = APEnvironment.CreateCFCItemComparer();
                _cfcDiffComparer.Initialize(_implObjLeft, _implObjRight);

                // Create new difflist
                _diffItems = new LList<IDiffItem>();

                // If either factory returns null, the list stays empty, the accept array stays
                // null and the counters keep their old values, so the next Calculate call tries
                // again.
                if ((diffEngine != null) && (_cfcDiffComparer != null))
                {
                    // CFC-Diff uses seperated execution-order-items for the diff-engine calculation.
                    // The DiffItem-list for seperated execution-order-items has to be
                    // merged into one big itemlist that contains alle difference-information.
                    // It is also important to keep the current order of items.

                    if (!bPageOriented)
                    {
                        // One comparison per execution-order GUID, appended in GUID order, so all
                        // entries of one section come before the next section.
                        foreach (Guid executionOrderGuid in Common.EXECUTIONORDER_ELEMENT_GUIDS)
                        {
                            // SeparateItems also clears modification flags on every item of the
                            // implementation before the engine sees them.
                            seperatedItemsLeft = SeparateItems(_implObjLeft, executionOrderGuid);
                            seperatedItemsRight = SeparateItems(_implObjRight, executionOrderGuid);

                            // the difflist for this item-type can be added to the main
                            // difflist.
                            _diffItems.AddRange(diffEngine.Compare(seperatedItemsLeft,
                                 seperatedItemsRight, _cfcDiffComparer,
                                _bIgnoreWhitespace, _bIgnoreComments,
                                true, _bOpposeChanges));
                        }
                    }
                    // Page-Oriented comparison also compares the page-oriented mode execution-order lists.
                    // In the page-oriented version the pages are moved all forward to the first execution-order
                    // type to compare the elements as if they belong to the page. This is done by increasing a 
                    // page index.
                    // All other execution-order elements of the page are compared seperatly imidiately
                    // after the container itself has been added. This is because the comparison want to
                    // pipe for example one actions into all actions to find out the exact difference for
                    // all actions - otherwise only one action has changed.
                    // The changed elements are also moved into the according section. All elements outside of the 
                    // main section can also be removed,
                    // because only the EO elements of the orientation section are relevant for the diff list.
                    else
                    {
                        // Pages are taken in item order, and that order is what pairs them below.
                        ICFCPage[] pagesLeft = _implObjLeft.Items.OfType<ICFCPage>().ToArray();
                        ICFCPage[] pagesRight = _implObjRight.Items.OfType<ICFCPage>().ToArray();

                        // Max, so a page that exists on only one side still has its sections
                        // compared, against an empty list.
                        int nMaxPageCount = Math.Max(pagesLeft.Count(), pagesRight.Count());
                        // The page-level entries come first in the list, before any per-page
                        // section entries.
                        _diffItems.AddRange(diffEngine.Compare(pagesLeft, pagesRight, _cfcDiffComparer,
                                _bIgnoreWhitespace, _bIgnoreComments, true, _bOpposeChanges));

                        // Pages are paired by position, not by Id. With 3 left pages and 2 right
                        // pages, index 2 compares the sections of left page 2 against empty lists.
                        for (int nPageIndex = 0; nPageIndex < nMaxPageCount; nPageIndex++)
                        {
                            // Inside each page the sections follow the GUID order, as in the
                            // non-page path.
                            foreach (Guid executionOrderGuid in Common.EXECUTIONORDER_ELEMENT_GUIDS)
                            {
                                // get left page items
                                if (nPageIndex < pagesLeft.Count())
                                {
                                    // The returned list starts with the page itself, so every
                                    // section comparison also yields an entry for the page.
                                    seperatedItemsLeft = SeparateItems(_implObjLeft, pagesLeft[nPageIndex], executionOrderGuid);
                                }
                                // get right page items
                                if (nPageIndex < pagesRight.Count())
                                {
                                    seperatedItemsRight = SeparateItems(_implObjRight, pagesRight[nPageIndex], executionOrderGuid);
                                }
                                // if one is missing, take an empty list
                                if (seperatedItemsLeft == null)
                                {
                                    // A side with no page at this index gets an empty list, which
                                    // makes the engine report that section as wholly added or
                                    // deleted.
                                    seperatedItemsLeft = (new List<ICFCItem>()).AsReadOnly();
                                }
                                if (seperatedItemsRight == null)
                                {
                                    seperatedItemsRight = (new List<ICFCItem>()).AsReadOnly();
                                }

                                // calculate the difflist for this special section
                                IDiffItem[] diffItems = diffEngine.Compare(seperatedItemsLeft,
                                     seperatedItemsRight, _cfcDiffComparer,
                                    _bIgnoreWhitespace, _bIgnoreComments,
                                    true, _bOpposeChanges);

                                // the difflist for this item-type can be added to the main
                                // difflist.
                                _diffItems.AddRange(diffItems);

                                // set for every element that was added into the difflist
                                // except for the container itself the page that contains this
                                // items. If left and right are different for this element
                                // the right page is used.
                                foreach (IDiffItem diffItem in diffItems)
                                {
                                    // Entries are only mapped when a left page exists at this
                                    // index; for right-only pages nothing is recorded.
                                    if (nPageIndex < pagesLeft.Length)
                                    {
                                        // The key is the entry's position after AddRange; later
                                        // inserts keep the positions, because entries are only
                                        // appended or replaced in place.
                                        _dictIndexToPage[_diffItems.IndexOf(diffItem)] = pagesLeft[nPageIndex].Id;
                                    }
                                }

                                // Reset so that the null checks above give an empty list, not a
                                // stale one, when one side has no page at the next index.
                                seperatedItemsRight = null;
                                seperatedItemsLeft = null;
                            }
                        }
                    }

                    // Create a dictionary that stores the added page-diffItems with
                    // the navigation-modifications ( IsModified == true)

                    var pageModifications = from diff in _diffItems
                                            where diff.LeftItem != null
                                            && diff.LeftItem is ICFCPage
                                            && diff.RightItem != null
                                            && diff.RightItem is ICFCPage
                                            select diff;

                    // Gathers the extra name and description diff entries, keyed by the entry and
                    // mapped to the left page Id; they are appended only after this loop, so the
                    // page query never sees a list that changed during enumeration.
                    LDictionary<IDiffItem, long> pageIdDictionary =
                        new LDictionary<IDiffItem, long>();

                    // Only pairs with a page on both sides reach this loop, so both casts give a
                    // page.
                    foreach (IDiffItem diff in pageModifications)
                    {
                        // Set to true by a changed description, a changed name or any changed
                        // element of the page; it marks the left page as Changed.
                        bool bPageModified = false;

                        ICFCPage leftPageItem = (diff.LeftItem as ICFCPage);
                        ICFCPage rightPageItem = (diff.RightItem as ICFCPage);

                        // Only pages the engine judged Equal get this finer check; changed pages
                        // already have their own entries.
                        if (diff.DiffState == DiffState.Equal)
                        {
                            // compare text attributes & =>in Page diff

                            // compare text attributes
                            IDiffItem descDiff = diffEngine.CompareObject(
                                leftPageItem.Description, rightPageItem.Description,
                                _cfcDiffComparer, _bIgnoreWhitespace, _bIgnoreComments, true, _bOpposeChanges);
                            bPageModified = descDiff.DiffState != DiffState.Equal;

                            // Stored whether or not the description differs, so each equal page
                            // adds a description entry and a name entry to the list.
                            pageIdDictionary[descDiff] = leftPageItem.Id;

                            IDiffItem nameDiff = diffEngine.CompareObject(
                                leftPageItem.Name, rightPageItem.Name,
                                _cfcDiffComparer, _bIgnoreWhitespace, _bIgnoreComments, true, _bOpposeChanges);
                            // A name difference alone also marks the page as modified.
                            if (!bPageModified && (nameDiff.DiffState != DiffState.Equal))
                            {
                                // TFS 22559: Bei ShowNameAsPageTitle wurde die Liste nicht neu angezeigt.
                                bPageModified = true;
                            }

                            pageIdDictionary[nameDiff] = leftPageItem.Id;
                        }
                        
                        // compare all page-elements with unused execution-order
                        if (diff.DiffState == DiffState.Equal)
                        {
                            // Here all elements of the page are compared, without splitting them
                            // by execution-order section.
                            IEnumerable<ICFCElement> leftElements = Common.GetPageElements(_implObjLeft, leftPageItem);
                            IEnumerable<ICFCElement> rightElements = Common.GetPageElements(_implObjRight, rightPageItem);

                            // The result only decides bPageModified; these entries are not added
                            // to the list, so they get no accept states of their own.
                            IDiffItem[] diffPageItems = diffEngine.Compare(leftElements.ToList(), rightElements.ToList(),
                                _cfcDiffComparer, _bIgnoreWhitespace, _bIgnoreComments, true, _bOpposeChanges);

                            if ((diffPageItems.Any(p => p.DiffState != DiffState.Equal)) && !bPageModified)
                            {
                                // TFS 22559: Änderung nicht dargestellt.
                                // Diese Änderung wird bewusst nicht zu den anderen Änderungen (siehe unten)
                                // hinzugefügt, damit die Seite nicht partiell akzeptiert wird.
                                bPageModified = true;
                            }
                        }

                        // Only the left page gets the Changed flag.
                        if (bPageModified)
                        {
                            (leftPageItem as ICFCModification).Changed = true;
                        }
                    }
                    // The text entries go at the end of the list and are mapped to their page, so
                    // they take part in IsPageFullyAccepted.
                    if(pageIdDictionary.Count>0)
                    {
                        _diffItems.AddRange(pageIdDictionary.Select(p => p.Key));
                        foreach (var pageItem in pageIdDictionary)
                        {
                            _dictIndexToPage[_diffItems.IndexOf(pageItem.Key)] = pageItem.Value;
                        }
                    }

                    // Candidate elements without execution order; in page mode they are replaced
                    // with fresh lists for each page.
                    var leftItems = new LList<ICFCElement>();
                    var rightItems = new LList<ICFCElement>();

                    /// bValidForDiff specifies if an element is valid for the diff process.
                    /// In Projectcompare it's allowed to compare websafe-switch-changes
                    System.Func<ICFCElement, bool> bValidForDiff = (p => !_diffItems.Any(
                    t => (t.LeftItem is ICFCElement) && ((t.LeftItem as ICFCElement) == p)) &&
                    (p is ICFCItem4) && !(p as ICFCItem4).HasExecutionOrder && p != null);

                    // Same filter for the right side: the element is not yet the right item of any
                    // entry, is an ICFCItem4 and has no execution order. Both filters scan the
                    // whole diff list for each element.
                    System.Func<ICFCElement, bool> bValidForDiffRight = (p => !_diffItems.Any(
                    t => (t.RightItem is ICFCElement) && ((t.RightItem as ICFCElement) == p)) &&
                    (p is ICFCItem4) && !(p as ICFCItem4).HasExecutionOrder && p != null);

                    // compare elements without execution-order from here on

                    if (!bPageOriented)
                    {
                        // In the flat mode, every qualifying element of the whole implementation
                        // goes into one comparison.
                        foreach (ICFCElement leftOrderElement in _implObjLeft.Items.OfType<ICFCElement>().Where(bValidForDiff))
                        {
                            leftItems.Add(leftOrderElement);
                        }

                        foreach (ICFCElement rightOrderElement in _implObjRight.Items.OfType<ICFCElement>().Where(bValidForDiffRight))
                        {
                            rightItems.Add(rightOrderElement);
                        }

                        // Appended after the page text entries, so the list order is: sections,
                        // page texts, elements without execution order.
                        _diffItems.AddRange(diffEngine.Compare((IList)leftItems, (IList)rightItems,
                            _cfcDiffComparer, _bIgnoreWhitespace, _bIgnoreComments, true, _bOpposeChanges));
                    }
                    else
                    {
                        // Pages are read again in item order, so the pairing by position matches
                        // the one used above.
                        var pagesLeft = _implObjLeft.Items.OfType<ICFCPage>().ToArray();
                        var pagesRight = _implObjRight.Items.OfType<ICFCPage>().ToArray();

                        // Min here, unlike the Max above: with 3 left and 2 right pages, only
                        // indices 0 and 1 are compared, and elements without execution order on
                        // unpaired pages get no entries.
                        int nMaxPageCount = Math.Min(pagesLeft.Count(), pagesRight.Count());

                        for (int nPageIndex = 0; nPageIndex < nMaxPageCount; nPageIndex++)
                        {
                            leftItems = new LList<ICFCElement>();
                            rightItems = new LList<ICFCElement>();

                            // The filter removes elements already covered by a section comparison
                            // and elements with an execution order.
                            foreach (ICFCElement leftOrderElement in
                                     Common.GetPageElements(_implObjLeft, pagesLeft[nPageIndex]).Where(bValidForDiff))
                            {
                                leftItems.Add(leftOrderElement);
                            }

                            foreach (ICFCElement rightOrderElement in
                                     Common.GetPageElements(_implObjRight, pagesRight[nPageIndex]).Where(bValidForDiffRight))
                            {
                                rightItems.Add(rightOrderElement);
                            }

                            // One comparison per page pair, appended right after the entries of
                            // the previous pair.
                            var pageDiffItems = diffEngine.Compare((IList)leftItems, (IList)rightItems,
                                _cfcDiffComparer, _bIgnoreWhitespace, _bIgnoreComments, true, _bOpposeChanges);
                            _diffItems.AddRange(pageDiffItems);

                            // remember binding of the specific difference items and the containing page
                            foreach (var difference in pageDiffItems)
                            {
                                // Since the loop bound is at most the left page count, each entry
                                // of this comparison is mapped to the left page.
                                if (nPageIndex < pagesLeft.Length)
                                {
                                    _dictIndexToPage[_diffItems.IndexOf(difference)] = pagesLeft[nPageIndex].Id;
                                }
                            }
                        }
                    }

                    // find positional changes

                    // Erzeugen von Locations change-Einträgen
                    // Im folgenden wird für alle Elemente, deren Position sich geändert hat
                    // ein Diffitem auf Location-Basis erzeugt
                    if (!_bIgnoreWhitespace)
                    {
                        // Runs only when whitespace is not ignored. Equal entries are collected
                        // first and swapped after the loop, so the list being enumerated is not
                        // changed while the query runs.
                        var equalItems = from p in _diffItems
                                         where p.DiffState == DiffState.Equal
                                         select p;

                        // add a concrete diff-item and
                        // exchange the rangeposition after the iteration.
                        LDictionary<IDiffItem, IDiffItem> dictDiffExchange = new LDictionary<IDiffItem, IDiffItem>();

                        // Each equal entry whose two items have different bounds is queued to be
                        // replaced by a Location entry made from the same pair.
                        foreach (IDiffItem diffItem in equalItems)
                        {
                            ICFCItem leftItem = diffItem.LeftItem as ICFCItem;
                            ICFCItem rightItem = diffItem.RightItem as ICFCItem;

                            // An Equal entry is expected to have an item on both sides; the bounds
                            // comparison below depends on this.
                            System.Diagnostics.Debug.Assert(leftItem != null);
                            System.Diagnostics.Debug.Assert(rightItem != null);

                            // locations defer?
                            if (leftItem.Bounds != rightItem.Bounds)
                            {
                                // create new locations-difftem oject based on the
                                // object of the equal-diffitem (left and right items identical)
                                dictDiffExchange[diffItem] = 
                                    diffEngine.CreateDiffItem(diffItem.LeftItem, diffItem.RightItem, DiffState.Location);
                            }
                        }

                        // Each queued entry is replaced at its own index, so positions, and with
                        // them the keys in _dictIndexToPage, stay valid.
                        foreach (KeyValuePair<IDiffItem, IDiffItem> dictElement in dictDiffExchange)
                        {
                            // -1 stays when the entry is no longer found in the list, and then
                            // nothing is replaced.
                            int nIndex = -1;

                            nIndex = _diffItems.IndexOf(dictElement.Key);
                            if (nIndex > -1)
                            {
                                // Removing and then inserting at the same index keeps the order of
                                // the list.
                                _diffItems.RemoveAt(nIndex);

                                // necessary because items are removed from the
                                // execution-order lists. This might change the execution order.
                                // The item could be added at the end of the list
                                if (nIndex > _diffItems.Count)
                                {
                                    nIndex = _diffItems.Count;
                                }

                                _diffItems.Insert(nIndex, dictElement.Value);
                            }
                        }
                    }

                    //Iterate all appropriate additions and deletions
                    foreach (IDiffItem diffItem in _diffItems.Where(p => p.DiffState == DiffState.Added || p.DiffState == DiffState.Deleted))
                    {
                        // A deleted entry clones its right item and tags the shadow as left
                        // (true); an added entry clones its left item with false. Nothing is
                        // raised unless _bOpposeChanges is set.
                        if (diffItem.DiffState == DiffState.Deleted)
                        {
                            CreateShadowItem(diffItem.RightItem as ICFCItem, true);
                        }
                        else if (diffItem.DiffState == DiffState.Added)
                        {
                            CreateShadowItem(diffItem.LeftItem as ICFCItem, false);
                        }
                    }

                    // cleanup
                    _acceptStates = new AcceptState[_diffItems.Count];
                    // The counts are rebuilt from scratch after the list is final; the accept
                    // array is allocated here too, so it matches the final length.
                    _nAdditionsCount = 0;
                    _nDeletionsCount = 0;
                    _nChangesCount = 0;

                    foreach (IDiffItem diffItem in _diffItems)
                    {
                        DiffState diffState = diffItem.DiffState;

                        // Example: entries Added, Equal, Location, Deleted, Location give
                        // additions 1, deletions 1, changes 2. Equal and any other state are not
                        // counted.
                        switch (diffState)
                        {
                            case DiffState.Added:
                                ++_nAdditionsCount;
                                break;
                            case DiffState.Location:
                                ++_nChangesCount;
                                break;
                            case DiffState.Deleted:
                                ++_nDeletionsCount;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the page of the given line and checks every line mapped to the same page. It
        /// returns false at the first line that is not Equal and holds a different state. Equal
        /// lines never block, so a page whose other lines are all Equal counts as fully accepted.
        /// </summary>
        public bool IsPageFullyAccepted(int nVirtualElement, AcceptState acceptState, out long nPageId)
        {
            bool bAllAccepted = true;
            // The index must be a key of the page map; SetAcceptState checks this before calling.
            nPageId = _dictIndexToPage[nVirtualElement];

            foreach (int nItemIndex in _dictIndexToPage
                .Where(p => p.Value == _dictIndexToPage[nVirtualElement]).Select(p => p.Key))
            {
                if ((_acceptStates[nItemIndex] != acceptState) &&
                    (_diffItems[nItemIndex].DiffState != DiffState.Equal))
                {
                    bAllAccepted = false;
                    break;
                }
            }

            return bAllAccepted;
        }

        /// <summary>
        /// Walks the input connections of one entry's elements, input index by input index, and
        /// adds entries for connected items without execution order. It compares pairs found on
        /// both sides, adds Added or Deleted entries for one-sided items and recurses into new
        /// pairs. In page mode the new entries take the page of the given entry, which therefore
        /// must already be mapped.
        /// </summary>
        private void CompareInputs(IDiffEngine3 diffEngine, IDiffComparer comparer, IDiffItem diffItem, bool bPageOriented)
        {
            // serialize iterate to get items connected to the current item
            // that are not part of the current execution order sub list
            ICFCElement leftElement = diffItem.LeftItem as ICFCElement;
            // Either side may be missing, for example on an entry that is added or deleted.
            ICFCElement rightElement = diffItem.RightItem as ICFCElement;
            // Stays -1 outside page mode, where no page mapping is written.
            long nPageId = -1;

            if (bPageOriented)
            {
                nPageId = _dictIndexToPage[_diffItems.IndexOf(diffItem)];
            }

            // The left element's inputs drive the walk when it has any; the right-only branch
            // below runs only otherwise.
            if ((leftElement != null) && leftElement.Inputs.Count > 0)
            {
                for (int nInputIndex = 0; nInputIndex < leftElement.Inputs.Count; nInputIndex++)
                {
                    // Both sides are looked up by the same input index, so inputs are paired by
                    // position.
                    ICFCItem4 leftSubItem = leftElement == null ?
                        null : Common.GetConnectedInputItem(_implObjLeft, leftElement, nInputIndex);
                    ICFCItem4 rightSubItem = rightElement == null ?
                        null : Common.GetConnectedInputItem(_implObjRight, rightElement, nInputIndex);

                    if (leftSubItem != null)
                    {
                        // Connected items that have an execution order already have entries from
                        // the section comparisons and are skipped.
                        if (!leftSubItem.HasExecutionOrder)
                        {
                            // A pair on both sides is compared as one object.
                            if ((rightElement != null) && (rightSubItem != null))
                            {
                                // element exists on both sides - compare
                                IDiffItem inputDifferences =
                                    diffEngine.CompareObject(leftSubItem, rightSubItem, comparer,
                                    _bIgnoreWhitespace, _bIgnoreComments, true, _bOpposeChanges);

                                // check if input has aleady been added into the diff-list
                                if (!_diffItems.Any(p => p.LeftItem == inputDifferences.LeftItem))
                                {
                                    // Added and recursed into only when no entry has this left
                                    // item yet. This stops shared or looping input chains from
                                    // being walked again.
                                    _diffItems.Add(inputDifferences);

                                    if ((leftSubItem is ICFCElement2) && bPageOriented)
                                    {
                                        _dictIndexToPage[_diffItems.IndexOf(inputDifferences)] = nPageId;
                                    }

                                    // Recursion follows the input chain on both sides from the
                                    // newly added pair.
                                    CompareInputs(diffEngine, comparer, inputDifferences, bPageOriented);
                                }
                            }
                            else
                            {
                                // No right counterpart at this input index, so the left item is
                                // reported as added and its shadow clone is raised.
                                IDiffItem newItem = diffEngine.CreateDiffItem(
                                    leftSubItem, null, DiffState.Added);

                                _diffItems.Add(newItem);

                                if ((leftSubItem is ICFCElement2) && bPageOriented)
                                {
                                    _dictIndexToPage[_diffItems.IndexOf(newItem)] = nPageId;
                                }

                                CreateShadowItem(leftSubItem, false);
                            }
                        }
                    }
                    else if ((rightSubItem != null) && !rightSubItem.HasExecutionOrder)
                    {
                        // respect execution-order (maybe all orders-elements have already been organized)
                        IDiffItem newItem = diffEngine.CreateDiffItem(
                            null, rightSubItem, DiffState.Deleted);
                        // Only a right item without execution order is reported as deleted.
                        _diffItems.Add(newItem);

                        // Here the page mapping depends on the type of the left element, not of
                        // the connected item.
                        if ((leftElement is ICFCElement2) && bPageOriented)
                        {
                            _dictIndexToPage[_diffItems.IndexOf(newItem)] = nPageId;
                        }

                        CreateShadowItem(rightSubItem, true);
                    }
                }
            }
            else if ((rightElement != null) && rightElement.Inputs.Count > 0)
            {
                // Reached only when the left element is missing or has no inputs; this branch can
                // only add Deleted entries.
                for (int nInputIndex = 0; nInputIndex < rightElement.Inputs.Count; nInputIndex++)
                {
                    ICFCItem4 leftSubItem = leftElement == null ?
                    null : Common.GetConnectedInputItem(_implObjLeft, leftElement, nInputIndex);
                    ICFCItem4 rightSubItem = rightElement == null ?
                        null : Common.GetConnectedInputItem(_implObjRight, rightElement, nInputIndex);

                    // When a left item exists at this index, nothing is added in this branch.
                    if (leftSubItem == null)
                    {
                        if ((rightSubItem != null) && !rightSubItem.HasExecutionOrder)
                        {
                            // access from a modified item
                            IDiffItem newItem = diffEngine.CreateDiffItem(
                                null, rightSubItem, DiffState.Deleted);

                            _diffItems.Add(newItem);

                            if ((rightSubItem is ICFCElement2) && bPageOriented)
                            {
                                _dictIndexToPage[_diffItems.IndexOf(newItem)] = nPageId;
                            }

                            CreateShadowItem(rightSubItem, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The item must implement ICloneable, because the cast result is used directly. The clone,
        /// not the item in the list, is passed to the handlers.
        /// </summary>
        private void CreateShadowItem(ICFCItem itemToClone, bool bLeft)
        {
            // Shadow items are raised only for a cross-project comparison.
            if (_bOpposeChanges)
            {
                ICFCItem shadowItem = (itemToClone as ICloneable).Clone() as ICFCItem;
                OnShadowItemCreated(new ShadowItemEventArgs(shadowItem, bLeft));
            }
        }

        /// <summary>
        /// Returns -1 for an Id that is not in the map, including before
        /// GetVirtualLeftCFCImplementationObject has filled it.
        /// </summary>
        internal int GetLeftDiffIndex(long id)
        {
            int nIndex;
            if (_dictIdToIndexLeft.TryGetValue(id, out nIndex))
            {
                return nIndex;
            }

            return -1;
        }

        /// <summary>
        /// Moves the entry to the new Id and keeps its index; a negative index leaves the map as it
        /// is.
        /// </summary>
        internal void ReplaceLeftDiffId(long oldId, long newId, int index)
        {
            if (index > -1)
            {
            _dictIdToIndexLeft.ChangeKey(oldId, newId);
            }
        }

        /// <summary>
        /// Drops the Id so GetLeftDiffIndex returns -1 for it afterwards.
        /// </summary>
        internal void RemoveLeftDiffId(long id)
        {
            _dictIdToIndexLeft.Remove(id);
        }

        internal void AddLeftDiffId(long id)
        {
            // The new Id gets the index one above the current highest; Max on an empty map throws,
            // so at least one entry must exist.
            int nMaxIndex =  _dictIdToIndexLeft.Values.Max();
            _dictIdToIndexLeft.Add(id, nMaxIndex + 1);
        }

        /// <summary>
        /// Returns -1 for an Id that is not in the map, including before
        /// GetVirtualRightCFCImplementationObject has filled it.
        /// </summary>
        internal int GetRightDiffIndex(long id)
        {
            int nIndex;
            if (_dictIdToIndexRight.TryGetValue(id, out nIndex))
            {
                return nIndex;
            }

            return -1;
        }

        /// <summary>
        /// Returns the items of one execution-order type, sorted by execution order. The query
        /// casts every item to ICFCItem4, and modification flags are cleared on all items before
        /// filtering, not just on the ones kept.
        /// </summary>
        private ReadOnlyCollection<ICFCItem> SeparateItems(ICFCImplementationObject implObj, Guid searchGuid)
        {
            LList<ICFCItem> list = new LList<ICFCItem>();
            var orderedItems = from ICFCItem4 p in implObj.Items
                               orderby implObj.GetExecutionOrder(p)
                               select p;

            // Enumerating the query runs the cast and the sort; an item that is not an ICFCItem4
            // fails here.
            foreach (ICFCItem4 item in orderedItems)
            {
                // deep-clear diff-data for diff-engine to work well
                ModificationsClearerVisitor.ClearModification(item as ICFCModification);

                // Matching is by the type GUID attribute of the item.
                if (TypeGuidAttribute.FromObject(item).Guid == searchGuid)
                {
                    list.Add(item);
                }
            }

            return list.AsReadOnly();
        }

        /// <summary>
        /// Separate the passed cfc-page-elements according to searchGuid.
        /// </summary>
        /// <param name="implObj">ImplementationObject for static page retrieval.</param>
        /// <param name="page">Page to find contained elements.</param>
        /// <param name="searchGuid">SearchGuid that specifies th der of elements to retrieve.</param>
        /// <returns>The list of page-elements that fit the searchGuid.</returns>
        private ReadOnlyCollection<ICFCItem> SeparateItems(ICFCImplementationObject implObj,
            ICFCPage page, Guid searchGuid)
        {           
            // The page itself is put first, so the engine pairs the two pages before their
            // elements.
            LList<ICFCItem> list = new LList<ICFCItem>();
            list.Add(page);

            // The order of the elements is whatever Common.GetPageElements returns for this type.
            var pageElementCollection = Common.GetPageElements(implObj, page, searchGuid);

            foreach (ICFCItem4 pageElement in pageElementCollection)
            {
                // deep-clear diff-data for diff-engine to work well
                ModificationsClearerVisitor.ClearModification(pageElement as ICFCModification);
                list.Add(pageElement);
            }

            return list.AsReadOnly();
        }

        /// <summary>
        /// Calls Calculate first, so the count is valid even before any other call.
        /// </summary>
        internal int GetVirtualItemCount()
        {
            Calculate();
            return _diffItems.Count;
        }

        /// <summary>
        /// Only the reference is swapped; the already calculated list and states are kept, because
        /// Calculate does not run again.
        /// </summary>
        internal void ReplaceImplementationObject(ICFCImplementationObject impl, bool bLeft)
        {
            if (bLeft)
            {
                _implObjLeft = impl;
            }
            else
            {
                _implObjRight = impl;
            }
        }

        /// <summary>
        /// Returns a clone of the left side and copies the modification flags of modified items
        /// onto the clone's items by position, so both item lists must have the same order. It then
        /// fills the left id-to-index map through GetVirtualLeftItem.
        /// </summary>
        internal ICFCImplementationObject GetVirtualLeftCFCImplementationObject()
        {
            this.Calculate();
            ICFCImplementationObject impl = (_implObjLeft as ICloneable).Clone() as ICFCImplementationObject;
            // The owner object is set from the source side on the clone.
            impl.OwnerObject = _implObjLeft.OwnerObject;
            for (int i = 0; i < impl.Items.Count; i++)
            {
                if (_implObjLeft.Items[i] is ICFCModification && (_implObjLeft.Items[i] as ICFCModification).IsModified)
                {
                    (impl.Items[i] as ICFCModification).Added = (_implObjLeft.Items[i] as ICFCModification).Added;
                    (impl.Items[i] as ICFCModification).Accepted = (_implObjLeft.Items[i] as ICFCModification).Accepted;
                    (impl.Items[i] as ICFCModification).Changed = (_implObjLeft.Items[i] as ICFCModification).Changed;
                    (impl.Items[i] as ICFCModification).Deleted = (_implObjLeft.Items[i] as ICFCModification).Deleted;
                    (impl.Items[i] as ICFCModification).DeletedAfter = (_implObjLeft.Items[i] as ICFCModification).DeletedAfter;
                    (impl.Items[i] as ICFCModification).DeletedBefore = (_implObjLeft.Items[i] as ICFCModification).DeletedBefore;
                }
            }
            
            // Calling GetVirtualLeftItem for every line also sets flags on the diff items; this
            // happens after the flags were copied into the clone.
            for (int i = 0; i < _diffItems.Count; i++)
            {
                ICFCItem item = GetVirtualLeftItem(i);
                // When several lines show items with the same Id, the first index is kept.
                if (item != null && !_dictIdToIndexLeft.ContainsKey(item.Id))
                {
                    _dictIdToIndexLeft.Add(item.Id, i);
                }
            }
            return impl;
        }

        /// <summary>
        /// Unlike the left side, this returns the right implementation object itself, not a clone,
        /// after filling the right id-to-index map.
        /// </summary>
        internal ICFCImplementationObject GetVirtualRightCFCImplementationObject()
        {
            this.Calculate();
            ICFCImplementationObject impl = _implObjRight;
            for (int i = 0; i < _diffItems.Count; i++)
            {
                ICFCItem item = GetVirtualRightItem(i);
                if (item != null)
                {
                    if (item != null && !_dictIdToIndexRight.ContainsKey(item.Id))
                    {
                        _dictIdToIndexRight.Add(item.Id, i);
                    }
                }
            }

            return impl;
        }

        /// <summary>
        /// Direct access by virtual index; Calculate is not triggered here.
        /// </summary>
        internal IDiffItem GetDiffItem(int nIndex)
        {
            return _diffItems[nIndex];
        }

        /// <summary>
        /// A match on the left side wins over one on the right. Items are compared with ==, and
        /// null is returned when neither side matches.
        /// </summary>
        internal IDiffItem GetDiffItem(ICFCItem item)
        {
            if (_diffItems.Any(p=>p.LeftItem == item))
            {
                return _diffItems.FirstOrDefault(p => p.LeftItem == item);
            }

            if (_diffItems.Any(p => p.RightItem == item))
            {
                return _diffItems.FirstOrDefault(p => p.RightItem == item);
            }
            return null;
        }

        /// <summary>
        /// Gives the item to show on the right for one line after clearing the right item's
        /// modification flags. An Added line shows nothing. A Deleted line shows the right item
        /// flagged Deleted, an Equal line shows the right item, and a Location line depends on its
        /// accept state.
        /// </summary>
        internal ICFCItem GetVirtualRightItem(int nIndex)
        {
            this.Calculate();
            IDiffItem diffItem = _diffItems[nIndex];
            ModificationsClearerVisitor.ClearModification(diffItem.RightItem as ICFCModification);

            DiffState state = diffItem.DiffState;
            switch (state)
            {
                case DiffState.Added:
                    return null;
                case DiffState.Deleted:
                    if (diffItem.RightItem != null)
                    {
                        (diffItem.RightItem as ICFCModification).Deleted = true;
                        return ((ICFCItem)diffItem.RightItem);
                    }
                    else
                    {
                        return null;
                    }
                case DiffState.Equal:
                    if (diffItem.RightItem == null)
                    {
                        return null;
                    }
                    else
                    {
                        return ((ICFCItem)diffItem.RightItem);
                    }
                case DiffState.Location:
                    // An accepted Location line flags both items Accepted and shows the right
                    // item; an undecided one shows the left item flagged Changed. Any other accept
                    // state ends in Debug.Fail and null.
                    AcceptState aState = _acceptStates[nIndex];
                    switch (aState)
                    {
                        case AcceptState.Accepted:
                            if (diffItem.LeftItem != null)
                            {
                                (diffItem.LeftItem as ICFCModification).Accepted = true;
                            }
                            if (diffItem.RightItem != null)
                            {
                                (diffItem.RightItem as ICFCModification).Accepted = true;
                                return ((ICFCItem)diffItem.RightItem);
                            }
                            else
                            {
                                return null;
                            }
                        case AcceptState.Undecided:
                            if (diffItem.LeftItem != null)
                            {
                                // This object is created for its effect on the left item before
                                // the Changed flag is set.
                                ModificationsClearerVisitor modClearer = new ModificationsClearerVisitor(diffItem.LeftItem as ICFCItem);
                                (diffItem.LeftItem as ICFCModification).Changed = true;
                                return ((ICFCItem)diffItem.LeftItem);
                            }
                            else
                            {
                                return null;
                            }
                    }
                    System.Diagnostics.Debug.Fail("Unexpected accept-state");
                    return null;
                default:
                    System.Diagnostics.Debug.Fail("Unexpected diff-state");
                    return null;
            }
        }

        /// <summary>
        /// Gives the item to show on the left for one line. An undecided Added line shows the left
        /// item flagged Added, and an accepted one shows nothing. An accepted Deleted line shows
        /// the right item, and an undecided one shows nothing. An Equal line shows the left item,
        /// flagged Changed when only its execution order differs.
        /// </summary>
        internal ICFCItem GetVirtualLeftItem(int nIndex)
        {
            this.Calculate();
            IDiffItem diffItem = _diffItems[nIndex];

            DiffState state = diffItem.DiffState;
            switch (state)
            {
                case DiffState.Added:
                    // Other accept states fall through to Debug.Fail and return null.
                    AcceptState aState = _acceptStates[nIndex];
                    switch (aState)
                    {
                        case AcceptState.Accepted: 
                            return null;
                        case AcceptState.Undecided:
                            (diffItem.LeftItem as ICFCModification).Added = true;
                            return ((ICFCItem)diffItem.LeftItem);
                    }
                    System.Diagnostics.Debug.Fail("Unexpected accept-state");
                    return null;
                case DiffState.Location: 
                    // An accepted Location line flags both items Accepted and shows the right
                    // item; an undecided one shows the right item flagged Changed.
                    aState = _acceptStates[nIndex];
                    switch (aState)
                    {
                        case AcceptState.Accepted:
                            if (diffItem.LeftItem != null)
                            {
                                (diffItem.LeftItem as ICFCModification).Accepted = true;
                            }
                            if (diffItem.RightItem != null)
                            {
                                if (diffItem.RightItem is ICFCItem)
                                {
                                    ModificationsClearerVisitor modCleaner = new ModificationsClearerVisitor(diffItem.RightItem as ICFCItem);
                                    modCleaner = new ModificationsClearerVisitor(diffItem.LeftItem as ICFCItem);
                                }
                                (diffItem.RightItem as ICFCModification).Accepted = true;
                                return ((ICFCItem)diffItem.RightItem);
                            }
                            else
                            {
                                return null;
                            }
                        case AcceptState.Undecided:
                            if (diffItem.RightItem != null)
                            {
                                ModificationsClearerVisitor modClearer = new ModificationsClearerVisitor(diffItem.RightItem as ICFCItem);
                                (diffItem.RightItem as ICFCModification).Changed = true;
                                return ((ICFCItem)diffItem.RightItem);
                            } else
                            {
                                return null;
                            }
                    }
                    System.Diagnostics.Debug.Fail("Unexpected accept-state");
                    return null;
                case DiffState.Deleted:
                    aState = _acceptStates[nIndex];
                    switch (aState)
                    {
                        case AcceptState.Accepted:
                            // The right item is returned without a null check.
                            return ((ICFCItem)diffItem.RightItem);
                        case AcceptState.Undecided:
                            return null;
                    }
                    System.Diagnostics.Debug.Fail("Unexpected accept-state");
                    return null;
                case DiffState.Equal:
                    // execution-order based change (position reassigned)
                    if (ExecutionOrderChanged(diffItem.LeftItem as ICFCElement, diffItem.RightItem as ICFCElement))
                    {
                        ModificationsClearerVisitor modCleaner = new ModificationsClearerVisitor(diffItem.LeftItem as ICFCItem);
                        (diffItem.LeftItem as ICFCModification).Changed = true;
                    }
                    // The left item is returned whether or not the execution order changed; only
                    // the Changed flag differs.
                    return ((ICFCItem)diffItem.LeftItem);
                default:
                    System.Diagnostics.Debug.Fail("Unexpected diff-state");
                    return null;
            }
        }
      #endregion
    }
}
