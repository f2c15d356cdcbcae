/*
 * Shows a left and a right CFC implementation object side by side in a split container, compares
 * them, and lets the user accept right-side differences into a working copy of the left side.
 * Initialize stores the handles, guids, flags and provider, and gives each CFCViewer a wrapper
 * holding a clone of its stored object. UpdateContents must follow, because it builds the CFCDiff
 * over those clones that every navigation and accept member then reads by virtual element index.
 * Accepting a position goes through SetAcceptState, which deletes, copies or updates items in the
 * diff's virtual left object and records old-to-new ids in _convertedIds so later accepts can find
 * earlier copies. Finish with commit replaces the stored left object's items with the left
 * viewer's items. While the control has a handle, scroll, wheel and page selection are mirrored
 * between the two panes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.CFCObject;
using System.Diagnostics;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCEditor
{
	using System.Linq;
	using Utilities;

	/// <summary>
	/// Both panes share one virtual element index space: the SelectedVirtualElement setter writes
	/// the same index into each viewer.
	/// </summary>
	[TypeGuid("{39F913BE-55A2-4F63-A678-37EBFE9439D7}")]
	public class CFCEmbeddedDiffViewer : UserControl, ICFCEmbeddedDiffViewer, IEmbeddedDiffViewer2
    {
        /// <summary>
        /// Project handle and object guid of each side. Initialize sets them, and UpdateContents
        /// writes them back into the viewers.
        /// </summary>
        int _nLeftProjectHandle;
		Guid _leftObjectGuid;
		int _nRightProjectHandle;
		Guid _rightObjectGuid;

		/// <summary>
		/// The whitespace and comment flags are passed to every CFCDiff built in UpdateContents.
		/// </summary>
		bool _bIgnoreWhitespace;
		bool _bIgnoreComments;
		bool _bIgnoreProperties;
		/// <summary>
		/// Holds the value most recently passed to UpdateContents.
		/// </summary>
		bool _bOpposeChanges;
		string _stLeftLabel;
		string _stRightLabel;

		/// <summary>
		/// Set by Initialize, which rejects null. It maps a stored object to its CFC implementation
		/// object, both when cloning and in Finish.
		/// </summary>
		ICFCImplementationObjectProvider _implObjProvider;

		/// <summary>
		/// Null until UpdateContents runs. The count properties check for null, but the navigation
		/// members read it directly, so UpdateContents must have run first.
		/// </summary>
		CFCDiff _cfcDiff;
        /// <summary>
        /// Clones made by CreateWrapper that feed each new CFCDiff. PerformDelete also looks up the
        /// connections of a deleted element in _leftImplObj.
        /// </summary>
        ICFCImplementationObject _leftImplObj;
        ICFCImplementationObject _rightImplObj;

		System.ComponentModel.IContainer components;
		SplitContainer splitContainer1;
		CFCViewer _leftCFCViewer;
		CFCViewer _rightCFCViewer;

		/// <summary>
		/// The viewers must exist before InitializeComponent, because InitializeComponent places
		/// them in the split panels and sets their properties.
		/// </summary>
		public CFCEmbeddedDiffViewer()
		{
			if (_leftCFCViewer == null)
			{
				_leftCFCViewer = new CFCViewer(true);
			}

			if (_rightCFCViewer == null)
			{
				_rightCFCViewer = new CFCViewer(false);
			}

            InitializeComponent();
            // Each viewer is given the other one as its buddy once both exist.
            _leftCFCViewer.SetBuddyViewer(_rightCFCViewer);
            _rightCFCViewer.SetBuddyViewer(_leftCFCViewer);
        }

        /// <summary>
        /// Focus entering either pane is raised again as this control's Enter event.
        /// </summary>
        void OnCFCViewerEnter(object sender, EventArgs e)
        {
            this.OnEnter(e);
        }

        /// <summary>
        /// A null provider throws before any field is changed. A successful call reads both stored
        /// objects through CreateWrapper, which also fills _leftImplObj and _rightImplObj for
        /// UpdateContents.
        /// </summary>
        public void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel, ICFCImplementationObjectProvider implObjProvider)
        {
            if (implObjProvider == null)
                throw new ArgumentNullException("CFCImplementationObjectProvider");

            this._nLeftProjectHandle = nLeftProjectHandle;
			this._leftObjectGuid = leftObjectGuid;
			this._nRightProjectHandle = nRightProjectHandle;
			this._rightObjectGuid = rightObjectGuid;

			this._bIgnoreWhitespace = bIgnoreWhitespace;
			this._bIgnoreComments = bIgnoreComments;
			this._bIgnoreProperties = bIgnoreProperties;
			this._stLeftLabel = stLeftLabel;
			this._stRightLabel = stRightLabel;
			this._implObjProvider = implObjProvider;

			// Each viewer gets its project handle and guid before it is initialized with its
			// wrapper.
			this._leftCFCViewer.ProjectHandle = this._nLeftProjectHandle;
            this._leftCFCViewer.ObjectGuid = this._leftObjectGuid;
            this._rightCFCViewer.ProjectHandle = this._nRightProjectHandle;
            this._rightCFCViewer.ObjectGuid = this._rightObjectGuid;
			this._leftCFCViewer.Initialize(CreateWrapper(true, null));
			this._rightCFCViewer.Initialize(CreateWrapper(false, null));

            _rightCFCViewer.Enter += OnCFCViewerEnter;
            _leftCFCViewer.Enter += OnCFCViewerEnter;

        }

		/// <summary>
		/// When impl is null, reads the side's stored object, asks the provider for its
		/// implementation object, and clones it. The clone is stored in _leftImplObj or
		/// _rightImplObj, and the owner reference is copied onto it by hand. A non-null impl is
		/// passed into the wrapper as is and leaves the fields alone.
		/// </summary>
		CFCCompareWrapper CreateWrapper(bool bLeft, ICFCImplementationObject impl)
		{
			CFCCompareWrapper wrapper = new CFCCompareWrapper();
			wrapper.OriginalImplementationObjectProvider = this._implObjProvider;
			if (bLeft)
			{
				ICFCImplementationObject clone = null;
				if (impl == null)
				{
					// The object is opened for reading only. Accepting edits the clone, and the
					// stored object changes only in Finish.
					IObject o = ((IObjectManager)APEnvironment.ObjectMgr).GetObjectToRead(this._nLeftProjectHandle, this._leftObjectGuid).Object;
					ICFCImplementationObject cloneOrig = this._implObjProvider.GetCFCImplementationObject(o);

					clone = cloneOrig.Clone() as ICFCImplementationObject;
					((IEmbeddedObject)clone).OwnerObject = ((IEmbeddedObject)cloneOrig).OwnerObject;
					_leftImplObj = clone;
				}
				wrapper.ImplementationObject = impl == null ? clone : impl;
			}
			else
			{
				ICFCImplementationObject clone = null;
				if (impl == null)
				{
					IObject o = ((IObjectManager)APEnvironment.ObjectMgr).GetObjectToRead(this._nRightProjectHandle, this._rightObjectGuid).Object;
					ICFCImplementationObject cloneOrig = this._implObjProvider.GetCFCImplementationObject(o);

					clone = cloneOrig.Clone() as ICFCImplementationObject;
					((IEmbeddedObject)clone).OwnerObject = ((IEmbeddedObject)cloneOrig).OwnerObject;
					_rightImplObj = clone;
				}
				wrapper.ImplementationObject = impl == null ? clone : impl;
			}

			return wrapper;
		}

		/// <summary>
		/// Each call builds a new CFCDiff from the clones already held, not from a fresh read of
		/// the stored objects. Both viewers get the diff before Calculate runs, and the redraw
		/// comes last.
		/// </summary>
		public void UpdateContents(bool bOpposeChanges)
        {
			this._leftCFCViewer.ProjectHandle = this._nLeftProjectHandle;
            this._leftCFCViewer.ObjectGuid = this._leftObjectGuid;
            this._rightCFCViewer.ProjectHandle = this._nRightProjectHandle;
            this._rightCFCViewer.ObjectGuid = this._rightObjectGuid;

			this._bOpposeChanges = bOpposeChanges;
			_cfcDiff = new CFCDiff(_leftImplObj, _rightImplObj, this._bIgnoreWhitespace, this._bIgnoreComments, bOpposeChanges);


			_leftCFCViewer.SetDiff(_cfcDiff);
			_rightCFCViewer.SetDiff(_cfcDiff);

			_cfcDiff.Calculate();
			// The virtual objects are requested right after Calculate. SetAcceptState later
			// fetches the left one again from the same diff.
			_cfcDiff.GetVirtualLeftCFCImplementationObject();
			_cfcDiff.GetVirtualRightCFCImplementationObject();

			Redraw();
        }

	    /// <summary>
	    /// Maps the id of a right-side item, page child or connection to the id of its copy in the
	    /// left working object. PerformDelete and PerformAdd fall back to it when an original id is
	    /// no longer present. UpdateContents does not clear it.
	    /// </summary>
	    LDictionary<long, long> _convertedIds = new LDictionary<long, long>();

		/// <summary>
		/// Does nothing unless bCommit is true and at least one position is Accepted. Otherwise it
		/// opens the left stored object for modification, empties its items and, for a routing
		/// object, its control points and paths. It then moves in each item of the left viewer's
		/// working object after clearing its modification marks.
		/// </summary>
		public void Finish(bool bCommit)
		{
			if (!bCommit)
			{
				return;
			}

			if (!IsDirty())
			{
				return;
			}

			IMetaObject metaImpl = null;
			try
			{
				metaImpl = ((IObjectManager)APEnvironment.ObjectMgr).GetObjectToModify(this._nLeftProjectHandle,this._leftObjectGuid);
				Debug.Assert(metaImpl != null);
				ICFCImplementationObject implObj = this._implObjProvider.GetCFCImplementationObject(metaImpl.Object);
				Debug.Assert(implObj != null);

				implObj.Items.Clear();

				// Control points are cleared before the routing paths themselves.
				if (implObj is ICFCRoutingImplementationObject)
				{
				    ((ICFCRoutingImplementationObject) implObj).RoutingPaths.ClearControlpoints();
				    ((ICFCRoutingImplementationObject) implObj).RoutingPaths.Clear();
                }

				foreach (ICFCItem item in this._leftCFCViewer.Adapter.Host.ImplementationObject.Items)
				{
					// Pages carry separate marks on their name and description texts, which are
					// cleared as well.
					ModificationsClearerVisitor.ClearModification(item as ICFCModification);
					if (item is ICFCPage)
					{
						ModificationsClearerVisitor.ClearModification(((ICFCPage)item).Name as ICFCModification);
						ModificationsClearerVisitor.ClearModification(((ICFCPage)item).Description as ICFCModification);
					}

					// The item is detached from the viewer's list before it joins the stored
					// object's list.
					item.OwningList = null;
					implObj.Items.Add(item);
				}
			}
			finally
			{
				// SetObject runs whenever GetObjectToModify returned an object, including when a
				// later step threw.
				if (metaImpl != null)
				{
					((IObjectManager)APEnvironment.ObjectMgr).SetObject(metaImpl, true, this);
				}
			}


		}

		#region IEmbeddedDiffViewer Members

		public Control EmbeddedControl
		{
			get { return this; }
		}

		/// <summary>
		/// Always returned in left-then-right order.
		/// </summary>
		public Control[] Panes
		{
			get { return new Control[] { this._leftCFCViewer, this._rightCFCViewer };}
        }

		/// <summary>
		/// Mirrors NextDiff without moving the selection. With no focused pane the selection is -1,
		/// so the scan starts at 0. Example with states Identical, Identical, Changed, Changed,
		/// Identical and position 2 selected: the range is not extended, so end is 2, the scan
		/// starts at 3, and 3 is changed, so the result is true.
		/// </summary>
		public bool CanNextDiff
		{
			get
			{
				int start,anchor, end;
				int nCurrent = GetSelectedDiffRange(false, out start, out anchor, out end) ? end + 1 : SelectedVirtualElement + 1;
    			while (nCurrent < this._cfcDiff.GetVirtualItemCount())
				{
				    if (this._cfcDiff.GetDiffState(nCurrent) != DiffState.Identical)
				    {
				        return true;
				    }
                    nCurrent++;
                }
            
				return false;
			}
		}

	    /// <summary>
	    /// All three outputs start at the focused selection. Returns false when nothing is selected
	    /// or the selected position is identical. With bBlock, start and end spread outward over
	    /// the contiguous non-identical run. Example with states Identical, Changed, Changed,
	    /// Changed, Identical and position 2 selected: start is 1, anchor is 2, end is 3. Without
	    /// bBlock all three stay 2.
	    /// </summary>
	    bool GetSelectedDiffRange(bool bBlock, out int nStartVirtualElement, out int nAnchorVirtualElement, out int nEndVirtualElement)
        {
		    nStartVirtualElement = nAnchorVirtualElement = nEndVirtualElement = SelectedVirtualElement;
            if (nAnchorVirtualElement < 0)
            {
                return false;
            }
            // A missing diff or an out-of-range index counts as Identical, so the method then
            // returns false.
            DiffState diffState = _cfcDiff != null && nAnchorVirtualElement >= 0 && nAnchorVirtualElement < _cfcDiff.GetVirtualItemCount() ? _cfcDiff.GetDiffState(nAnchorVirtualElement) : DiffState.Identical;
            if (bBlock && diffState != DiffState.Identical)
            {
                // sourroundings are also changed
                for (int nPos = nStartVirtualElement; nPos >= 0; --nPos)
                {
                    if (_cfcDiff.GetDiffState(nPos) == DiffState.Identical)
                    {
                        break;
                    }
                    nStartVirtualElement = nPos;
                }
                for (int nPos = nEndVirtualElement; nPos < _cfcDiff.GetVirtualItemCount(); ++nPos)
                {
                    if (_cfcDiff.GetDiffState(nPos) == DiffState.Identical)
                    {
                        break;
                    }
                    nEndVirtualElement = nPos;
                }
            }
	        return diffState != DiffState.Identical;
        }

        /// <summary>
        /// Reads the selection of the pane that contains focus, checking the left pane first.
        /// Returns -1 when neither pane has focus, so navigation then starts from the ends.
        /// </summary>
        int SelectedVirtualElement
        {
            get
            {

                if (this._leftCFCViewer.ContainsFocus)
                {
                    return this._leftCFCViewer.SelectedElement;
                }
                if (this._rightCFCViewer.ContainsFocus)
                {
                    return this._rightCFCViewer.SelectedElement;
                }
                return -1;
            }
            set
            {
                _leftCFCViewer.SelectedElement = value;
                _rightCFCViewer.SelectedElement = value;
            }
        }
        /// <summary>
        /// Selects the first non-identical position after the current one, and does nothing if
        /// there is none. The range is not extended to the block, so inside a block this steps to
        /// the next changed position of the same block.
        /// </summary>
        public void NextDiff()
		{
			int start,anchor,end;
			int nCurrent = GetSelectedDiffRange(false, out start, out anchor, out end) ? end + 1 : SelectedVirtualElement + 1;
        
            while (nCurrent < this._cfcDiff.GetVirtualItemCount())
			{
				if (this._cfcDiff.GetDiffState(nCurrent) != DiffState.Identical)
				{
                    SelectedVirtualElement = nCurrent;
					return;
				}
                nCurrent++;
			}
		}

		/// <summary>
		/// Scans downward from one before the selection. With no selection it starts at -2, so it
		/// returns false.
		/// </summary>
		public bool CanPreviousDiff
		{
			get
			{
				int start, anchor, end;
				int nCurrent = GetSelectedDiffRange(false, out start, out anchor, out end) ? start - 1 : SelectedVirtualElement - 1;
                while (nCurrent >= 0)
				{
                    if (_cfcDiff.GetDiffState(nCurrent) != DiffState.Identical)
				    {
				        return true;
				    }
                    nCurrent--;
                }
				return false;
			}
		}

		/// <summary>
		/// After finding a changed position, walks back to the start of its contiguous block and
		/// selects that position. Example with states Identical, Changed, Changed, Identical,
		/// Changed and position 4 selected: 3 is identical, 2 is changed, the walk stops at
		/// identical 0, and position 1 is selected.
		/// </summary>
		public void PreviousDiff()
		{
			int start, anchor, end;
			int nCurrent = GetSelectedDiffRange(false, out start, out anchor, out end) ? start - 1 : SelectedVirtualElement - 1;

			while (nCurrent >= 0)
			{
				if (this._cfcDiff.GetDiffState(nCurrent) != DiffState.Identical)
				{
                    // sourroundings are also changed
                    for (; nCurrent >= 0; --nCurrent)
                    {
                        if (this._cfcDiff.GetDiffState(nCurrent) == DiffState.Identical)
                        {
                            break;
                        }
                    }
                    SelectedVirtualElement = (nCurrent + 1);
					return;
				}
				nCurrent--;
			}
		}

		/// <summary>
		/// Block acceptance is not offered. AcceptBlock and SetBlockAcceptState are empty.
		/// </summary>
		public bool CanAcceptBlock
		{
		    get { return false; }
		}

		public void AcceptBlock()
		{
		}

		/// <summary>
		/// True only when a focused pane has a selected, in-range, non-identical position.
		/// </summary>
		public bool CanAcceptSingle
		{
		    get
		    {
		        return this.SelectedDiffState != DiffState.Identical;
		    }
		}

		/// <summary>
		/// Toggles the selected position: the new state comes from the anchor and is applied to the
		/// range, which is a single position here. Each SetAcceptState call redraws.
		/// </summary>
		public void AcceptSingle()
		{
            int nStart, nAnchor, nEnd;
		    if (!GetSelectedDiffRange(false, out nStart, out nAnchor, out nEnd))
            {
                return;
            }

            // Unaccepted becomes Accepted, and any other state becomes Unaccepted.
            var newAcceptState = _cfcDiff.GetAcceptState(nAnchor) == AcceptState.Unaccepted ? AcceptState.Accepted : AcceptState.Unaccepted;
		    for (int pos = nStart; pos <= nEnd; ++pos)
		    {
		        SetAcceptState(pos, newAcceptState);
		    }
		}

        /// <summary>
        /// Records the state in the diff against its virtual left object, then lets the overload
        /// change items in that object. If the object is not null, it is handed back to the left
        /// viewer and the diff, and the list view is reloaded. SetAllAcceptStates passes false for
        /// bIncludeRedraw so that it redraws once at the end.
        /// </summary>
        void SetAcceptState(int nVirtualElement, AcceptState acceptState, bool bIncludeRedraw = true)
        {
			ICFCImplementationObject implObj = _cfcDiff.GetVirtualLeftCFCImplementationObject();
			_cfcDiff.SetAcceptState(nVirtualElement, acceptState, implObj);

			SetAcceptState(implObj, nVirtualElement);

			if (implObj != null)
			{
				// The virtual left item is fetched after the overload has changed the object, and
				// its shadow is removed from the left pane.
				ICFCItem item = _cfcDiff.GetVirtualLeftItem(nVirtualElement);

				this._leftCFCViewer.SetImplementationObject(implObj);
                _leftCFCViewer.RemoveShadowItem(item);
			    _cfcDiff.ReplaceImplementationObject(implObj,true);
			    ((CFCEditor) this._leftCFCViewer.Editor).ReloadListView();
                if (bIncludeRedraw)
                {
                    Redraw();
					// The selection in both panes is cleared after the redraw.
					_leftCFCViewer.SelectedElement = -1;
					_rightCFCViewer.SelectedElement = -1;
                }
            }
		}

	    /// <summary>
	    /// Takes no accept state, so the item work depends only on the diff item. Right only adds a
	    /// copy, left only deletes, and both sides of one runtime type are replaced or updated.
	    /// Returns null for identical items without an execution-order change, and for type
	    /// mismatches. The diff's left-side id list is kept in step with each change.
	    /// </summary>
	    ICFCItem SetAcceptState(ICFCImplementationObject impl, int nVirtualElement)
	    {
            IDiffItem sd = _cfcDiff.GetDiffItem(nVirtualElement);

            ICFCItem newItem = null;

            // An identical pair is still processed when only its execution order differs.
            bool bOnlyExecutionOrderChanged = _cfcDiff.ExecutionOrderChanged(sd.LeftItem as ICFCElement, sd.RightItem as ICFCElement);
            if (sd.DiffState == DiffState.Identical && !bOnlyExecutionOrderChanged)
            {
                return null;
            }

            // Swap ids ...
            if (sd.RightItem != null && sd.LeftItem == null)
            {
                // Empty bounds and index -1 make PerformAdd append the copy with its own bounds.
                newItem = PerformAdd(sd, impl, Rectangle.Empty, -1, false);
                _cfcDiff.AddLeftDiffId(newItem.Id);
            }
            else if (sd.RightItem == null && sd.LeftItem != null)
            {
                Rectangle oldBounds;
                int oldIdx, elemDiffIdx;
                PerformDelete(sd.LeftItem as ICFCItem, impl, false, out oldBounds, out oldIdx, out elemDiffIdx);
                _cfcDiff.RemoveLeftDiffId((sd.LeftItem as ICFCItem).Id);
            }
            else if (sd.RightItem != null && sd.LeftItem != null)
            {
                // The caller has already recorded the accept state, but no item is changed.
                if (sd.LeftItem.GetType() != sd.RightItem.GetType())
                {
                    // different types selected
                    return null;
                }

                Rectangle oldBounds = Rectangle.Empty;
                int oldIndex = -1, elemDiffIdx = -1;
                if (sd.LeftItem is ICFCElement)
                {
                    // Uses the virtual left item at this position rather than sd.LeftItem. On an
                    // execution-order-only change, PerformDelete returns at once with empty bounds
                    // and index -1.
                    PerformDelete(this._cfcDiff.GetVirtualLeftItem(nVirtualElement),
                        impl, bOnlyExecutionOrderChanged, out oldBounds, out oldIndex, out elemDiffIdx);
                }
                else if (sd.LeftItem is ICFCText)
                {
                    PerformTextUpdate(sd.LeftItem as ICFCText, sd.RightItem as ICFCText, impl);
                }

                // PerformAdd also runs after a text update. It receives the bounds and index from
                // PerformDelete, or their empty defaults when the left item is not an element.
                newItem = PerformAdd(sd, impl, oldBounds, oldIndex, bOnlyExecutionOrderChanged);
                _cfcDiff.ReplaceLeftDiffId((sd.LeftItem as ICFCItem).Id, newItem.Id, elemDiffIdx);
            }

            return newItem;
        }

		/// <summary>
		/// For an element, removes its connections, looked up in _leftImplObj, from impl and from
		/// its routing paths; an absent connection is found through its converted id. For a page,
		/// removes the connections of the elements on that page, leaves those elements in place,
		/// and clears the page selection. Finally removes the item and reports its former list
		/// index, its left diff index and, for elements only, its bounds.
		/// </summary>
		void PerformDelete(ICFCItem leftItem, ICFCImplementationObject impl, bool bOnlyExecutionOrderChanged, out Rectangle bounds, out int indexImplementationObject, out int indexDiff)
		{
			bounds = Rectangle.Empty;
			indexDiff = -1;
			indexImplementationObject = -1;
			Rectangle oriBounds = Rectangle.Empty;

            if (bOnlyExecutionOrderChanged)
            {
                return;
            }

			long corrId;
			if (leftItem is ICFCElement) 
			{
				foreach (ICFCConnection con in Common.GetAssociatedConnections(this._leftImplObj, leftItem as ICFCElement))
				{
					ICFCItem item = impl.Items.Cast<ICFCItem>().FirstOrDefault(p => p.Id == con.Id);
					long convertedConnectionId;
					if (item == null && this._convertedIds.TryGetValue(con.Id, out convertedConnectionId))
					{
						item = impl.Items.Cast<ICFCItem>().FirstOrDefault(p => p.Id == convertedConnectionId);
					}

					if (item != null)
					{
						Common.RemoveConnectionOutOfRoutingTable((impl as ICFCRoutingImplementationObject).RoutingPaths, item as ICFCConnection, true);
						impl.Items.Remove(item);
					}
				}
				oriBounds = leftItem.Bounds;
		    }

			if (leftItem is ICFCPage)
			{
			    var delCons = new LList<ICFCConnection>();
			    // A connection between two elements of the page is found from both ends, so
			    // delCons keeps only the first.
			    foreach (var el in impl.Items.Cast<ICFCItem>().Where(p => p is ICFCElement2 && ((ICFCElement2) p).OwningPageId == (( ICFCPage)leftItem).Id).Select(p => p as ICFCElement))
			    {
                    foreach (var con in Common.GetAssociatedConnections(impl, el))
			        {
			            if (!delCons.Contains(con))
			            {
			                delCons.Add(con);
			            }
			        }
			    }

                delCons.ForEach(p => impl.Items.Remove(p));
                (_leftCFCViewer.Editor as CFCEditor).SelectedPageIds = new long[0];
			}
		    
		    // An index of -1 means the item itself was already replaced by a copy. The copy's
		    // converted id is then used for both the removal and the diff index. If there is no
		    // mapping, removal by item still runs and the index stays -1.
		    indexImplementationObject = impl.Items.IndexOf(leftItem);
            if (indexImplementationObject == -1 && _convertedIds.TryGetValue(leftItem.Id, out corrId))
			{
			    indexImplementationObject = impl.Items.IndexOf(corrId);
                impl.Items.Remove(corrId);
                indexDiff = _cfcDiff.GetLeftDiffIndex(corrId);
			}
			else
			{
                impl.Items.Remove(leftItem);
			    indexDiff = _cfcDiff.GetLeftDiffIndex(leftItem.Id);
			}

		    bounds = oriBounds;
		}

		/// <summary>
		/// Climbs the owning lists to the topmost item. When that item is a page and the text is
		/// the same object as its name or description, the right text is copied into the page with
		/// the same id in impl. The modification mark is cleared and the text marked accepted. Only
		/// a name change refreshes the list view; texts not owned by a page are ignored.
		/// </summary>
		void PerformTextUpdate(ICFCText leftText, ICFCText rightText, ICFCImplementationObject impl)
		{
            ICFCItem owner = leftText;
            while (owner != null && owner.OwningList != null && owner.OwningList.Owner is ICFCItem)
            {
                owner = owner.OwningList.Owner as ICFCItem;
            }

            if (owner != null && owner is ICFCPage)
            {
                ICFCPage leftPage = impl.Find(owner.Id) as ICFCPage;
                if (impl != null && ((ICFCPage)owner).Name == leftText)
                {
                    leftPage.Name.Text = rightText.Text;
                    ModificationsClearerVisitor.ClearModification(leftPage.Name as ICFCModification);
                    (leftPage.Name as ICFCModification).Accepted = true;

                    (_leftCFCViewer.Editor as CFCEditor).RefreshListView();
                }
                else if (impl != null && ((ICFCPage)owner).Description == leftText)
                {
                    leftPage.Description.Text = rightText.Text;
                    ModificationsClearerVisitor.ClearModification(leftPage.Description as ICFCModification);
                    (leftPage.Description as ICFCModification).Accepted = true;
                }
            }
		}

        /// <summary>
        /// Compares the TypeGuid attribute of the item's runtime type with guid. Null gives false.
        /// </summary>
        bool IsElementType(ICFCItem item, Guid guid)
        {
            if (item == null)
            {
                return false;
            }
            return TypeGuidAttribute.FromObject(item).Guid == guid;
        }

		/// <summary>
		/// Copies the right item into impl with new ids and rebuilds its connections against left
		/// counterparts. bSelected reads the accept state at the right item's diff index, which the
		/// caller has already set. On an execution-order-only change, nothing is copied: the item
		/// in impl with itemOther's id is marked accepted, and itemOther itself is returned.
		/// </summary>
		ICFCItem PerformAdd(IDiffItem diff, ICFCImplementationObject impl, Rectangle oldBounds, int oldIndex, bool bOnlyExecutionOrderChanged)
        {
			int idx = this._cfcDiff.GetRightDiffIndex((diff.RightItem as ICFCItem).Id);
			ICFCItem itemOther = this._cfcDiff.GetVirtualRightItem(idx);

			bool bSelected = this._cfcDiff.GetAcceptState(idx) == AcceptState.Unaccepted;
			ICFCImplementationObject rightImpl = this._rightCFCViewer.Adapter.Host.ImplementationObject;

			//Virtual item in the one CFCViewer has to be accepted while the right one (with RightItem) has to be unaccepted
			ICFCElement otherAccepted = null;
			if (bSelected)
			{
				otherAccepted = diff.RightItem as ICFCElement;
			}
			else
			{
				otherAccepted = itemOther as ICFCElement;
			}

			ICFCItem clone;

		    if (bOnlyExecutionOrderChanged)
		    {
				ICFCModification modif = impl.Find(itemOther.Id) as ICFCModification;
				if (modif != null)
				{
					modif.Accepted = true;
				}

				return itemOther;
		    }

			clone = ((ICloneable)itemOther).Clone() as ICFCItem;

			if ((itemOther is ICFCModification) && (clone is ICFCModification))
			{
				(clone as ICFCModification).CopyFrom(itemOther as ICFCModification);
			}

			// The same visitor later assigns ids to every new connection, and the old-to-new id
			// pair is recorded at once.
			AssignIdsVisitor assignVisitor = new AssignIdsVisitor(impl, true);
			clone.Accept(assignVisitor);
		    _convertedIds[itemOther.Id] = clone.Id;

			// An element copy is placed on the same page as the left element it replaces.
			if (clone is ICFCElement && diff.LeftItem != null && diff.LeftItem is ICFCElement2)
			{
				(clone as ICFCElement2).OwningPage = (diff.LeftItem as ICFCElement2).OwningPage;
			}

			// For each output pin index, every right-side connection from that pin is followed to
			// its destination element, climbing owning lists to the top-level item. The
			// destination is then mapped to its left counterpart: the diff's left item or its
			// copy, or the copy of a right-only item. A new connection then joins the copy's pin
			// to the counterpart's pin at the same index.
			if (itemOther is ICFCElement)
			{
				// Connections go in at the front, so they move the old index on.
				int nInsertedAtFront = 0;
				// get new id to check page of the input
				for (int ii = 0; ii < (itemOther as ICFCElement).Outputs.Count; ii++)
				{
					ICFCPin input = (clone as ICFCElement).Outputs[ii] as ICFCPin;
                    
					foreach (var conOtherSide in Common.GetAssociatedConnections(rightImpl, otherAccepted.Outputs[ii] as ICFCPin))
					{
						ICFCItem input1 = rightImpl.Find(conOtherSide.DestinationPinId);

                        while (input1 != null && input1.OwningList != null && input1.OwningList.Owner is ICFCItem)
                        {
                            input1 = input1.OwningList.Owner as ICFCItem;
                        }

						// A null destination pin gives index -1. For a selector element whose
						// inputs don't hold the pin, its outputs are searched instead.
						int destPinIdx = conOtherSide.DestinationPin != null ? (input1 as ICFCElement).Inputs.IndexOf(conOtherSide.DestinationPin) : -1;
						if (destPinIdx == -1 && IsElementType(input1, APEnvironment.CFCSelectorElementTypeGuid))
						{
							// in case of selector switch must be checked output pins
							destPinIdx = (input1 as ICFCElement).Outputs.IndexOf(conOtherSide.DestinationPin);
						}

						if (input1 != null)
						{
							if (_cfcDiff.GetDiffItem(input1) != null)
							{
								ICFCItem t = _cfcDiff.GetDiffItem(input1).LeftItem as ICFCItem;
							    long t2;
								if (t != null && this._convertedIds.TryGetValue(t.Id, out t2))
								{
									t = impl.Find(t2);
								}

								// A right-only destination has no left item, but it may already
								// have been copied in an earlier accept.
								if (_cfcDiff.GetDiffItem(input1).DiffState == DiffState.Right && t == null && this._convertedIds.TryGetValue(input1.Id, out t2))
								{
									t = impl.Find(t2);
								}

								if (t != null)
								{
									ICFCConnection con = APEnvironment.CreateCFCConnection();
									con.SourcePin = input;

								    if (IsElementType(t, APEnvironment.CFCSelectorElementTypeGuid))
								    {
                                        // in case of selector switch must be checked output pins
								        con.DestinationPin = (t as ICFCElement).Outputs[destPinIdx] as ICFCPin;
								    }
								    else
								    {
								        con.DestinationPin = (t as ICFCElement).Inputs[destPinIdx] as ICFCPin;
								    }

									con.Accept(assignVisitor);

									// Connections go in at the front of the list. The count lets
									// the copy later return to its old place: old index 5 with two
									// connections inserted gives 7.
									impl.Items.Insert(0, con);
									nInsertedAtFront++;
									this._convertedIds[conOtherSide.Id] = con.Id;
								}
							}
						}
					}
				}

				// get new id to check page of the input
				for (int ii = 0; ii < (itemOther as ICFCElement).Inputs.Count; ii++)
				{
					ICFCPin input = (clone as ICFCElement).Inputs[ii] as ICFCPin;
					foreach (var conOtherSide in Common.GetAssociatedConnections(rightImpl, otherAccepted.Inputs[ii] as ICFCPin))
					{
						ICFCItem output = rightImpl.Find(conOtherSide.SourcePinId);

						while (output != null && output.OwningList != null && output.OwningList.Owner is ICFCItem)
						{
							output = output.OwningList.Owner as ICFCItem;
						}

						int outindex = conOtherSide.SourcePin != null ? (output as ICFCElement).Outputs.IndexOf(conOtherSide.SourcePin) : -1;

						if (output != null)
						{
							if (_cfcDiff.GetDiffItem(output) != null)
							{
								ICFCItem t = _cfcDiff.GetDiffItem(output).LeftItem as ICFCItem;
							    long t2;
								if (t != null && this._convertedIds.TryGetValue(t.Id, out t2))
								{
									t = impl.Find(t2);
								}
								if (_cfcDiff.GetDiffItem(output).DiffState == DiffState.Right && t == null && this._convertedIds.TryGetValue(output.Id, out t2))
								{
									t = impl.Find(t2);
								}

								if (t != null)
								{
									ICFCConnection con = APEnvironment.CreateCFCConnection();
									con.Accept(assignVisitor);

									impl.Items.Insert(0, con);
									nInsertedAtFront++;

									if (IsElementType(t, APEnvironment.CFCOutputElementTypeGuid))
									{
										con.SourcePin = input;
										con.DestinationPin = ((t as ICFCElement).Inputs[outindex] as ICFCPin);
									}
									else
									{
										con.DestinationPin = input;
										con.SourcePin = ((t as ICFCElement).Outputs[outindex] as ICFCPin);
									}
									this._convertedIds[conOtherSide.Id] = con.Id;
								}
							}
						}
					}
				}

				// The deleted left element's bounds are used only when the copy has none of its
				// own.
				if (oldBounds != Rectangle.Empty && clone.Bounds == Rectangle.Empty)
				{
				    clone.Bounds = oldBounds;
				}
				// A non-negative oldIndex comes from PerformDelete. Otherwise the copy is
				// appended.
				if (oldIndex >= 0)
				{
				    impl.Items.Insert(oldIndex + nInsertedAtFront, clone);
				}
				else
				{
				    impl.Items.Add(clone);
				}
			}
			else if (clone is ICFCPage)
			{
				// Each element of the right page is cloned, marked accepted, placed on the page
				// copy, appended, and its id mapping recorded. Only connections whose source
				// element is on the same page are recreated.
				IEnumerable<ICFCElement> childrenEnum = Common.GetPageElements(this._rightCFCViewer.Adapter.Host.ImplementationObject, itemOther as ICFCPage);

				var added = new LList<ICFCElement>();
			    foreach (var child in childrenEnum)
			    {
                    ICFCItem childClone = ((ICloneable)child).Clone() as ICFCItem;
                    AssignIdsVisitor assignVis = new AssignIdsVisitor(impl, true);
                    childClone.Accept(assignVis);

			        (childClone as ICFCModification).Accepted = true;

                    if (childClone is ICFCElement2)
                    {
                        (childClone as ICFCElement2).OwningPage = clone as ICFCPage;
                    }

                    impl.Items.Add(childClone);
					added.Add(childClone as ICFCElement);
			        this._convertedIds[child.Id] = childClone.Id;
                }

				// * Adds input connections
				for (int ii = 0; ii < added.Count; ii++)
				{
					// Pairs each original with its copy by position, which relies on
					// GetPageElements yielding the same order each time it is enumerated.
					ICFCElement copyElement = childrenEnum.ToArray()[ii];
					ICFCElement clonedElem = added[ii];
					
					for (int jj = 0; jj < copyElement.Inputs.Count; jj++)
					{
						ICFCPin inputPin = clonedElem.Inputs[jj] as ICFCPin;

						foreach (var cons in Common.GetAssociatedConnections(this._rightCFCViewer.Adapter.Host.ImplementationObject, copyElement.Inputs[jj] as ICFCPin))
						{
							ICFCItem item = this._rightCFCViewer.Adapter.Host.ImplementationObject.Find(cons.SourcePinId);
							while (item != null && item.OwningList != null && item.OwningList.Owner is ICFCItem)
							{
								item = item.OwningList.Owner as ICFCItem;
							}

							int indexOfSourcePin = (item as ICFCElement).Outputs.IndexOf(cons.SourcePin);

							// A source outside the page gives -1, and that connection is skipped.
							int indexOfSourceElement = childrenEnum.ToList().IndexOf(item as ICFCElement);
							if (item != null && indexOfSourceElement >= 0)
							{
								ICFCConnection con = APEnvironment.CreateCFCConnection();
							    con.Accept(assignVisitor);

								con.DestinationPin = inputPin;
							    con.SourcePin = added[indexOfSourceElement].Outputs[indexOfSourcePin] as ICFCPin;

								impl.Items.Add(con);
							    this._convertedIds[cons.Id] = con.Id;
							}
						}
					}
				}
			}

		    return clone;
        }

		/// <summary>
		/// Property acceptance is not offered.
		/// </summary>
		public bool CanAcceptProperties
		{ get { return false; } }

		public void AcceptProperties() { }

		public bool CanOpposeChanges
		{ get { return true; } }

		public string LeftLabel
		{ get { return this._stLeftLabel; } }

		public string RightLabel
		{ get { return this._stRightLabel; } }

		public bool CanHandleIgnoreWhitespace { get { return true; } }
		public bool CanHandleIgnoreComments { get { return true; } }
		public bool CanHandleIgnoreProperties { get { return false; } }

		/// <summary>
		/// The three counts are 0 until UpdateContents has built a diff.
		/// </summary>
		public int AdditionsCount
		{
			get { return this._cfcDiff == null ? 0 : this._cfcDiff.AdditionsCount;}
		}

		public int DeletionsCount
		{
			get { return this._cfcDiff == null ? 0 : this._cfcDiff.DeletionsCount; }
		}

		public int ChangesCount
		{
			get { return this._cfcDiff == null ? 0 : this._cfcDiff.ChangesCount; }
		}

		/// <summary>
		/// True when any position is Accepted. Finish and Redraw use this to decide whether there
		/// is anything to write back or mark.
		/// </summary>
		public bool IsDirty()
		{
			if (this._cfcDiff != null)
			{
				for (int ii = 0; ii < this._cfcDiff.GetVirtualItemCount(); ii++)
				{
					if (this._cfcDiff.GetAcceptState(ii) == AcceptState.Accepted)
					{
						return true;
					}
				}
			}

			return false;
		}

		#endregion

        void OnLoad(object sender, EventArgs e)
        {

        }

		/// <summary>
		/// The pane event handlers live as long as the window handle and are removed in
		/// OnHandleDestroyed, so a recreated handle does not add them twice.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			this._leftCFCViewer.VertScroll += OnScroll;
			this._rightCFCViewer.VertScroll += OnScroll;
			this._leftCFCViewer.Wheeled += OnWheeled;
			this._rightCFCViewer.Wheeled += OnWheeled;
            this._leftCFCViewer.SelectedPageIdChanged += OnSelectedPageIdChanged;
            this._rightCFCViewer.SelectedPageIdChanged += OnSelectedPageIdChanged;
        }

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			this._leftCFCViewer.VertScroll -= OnScroll;
			this._rightCFCViewer.VertScroll -= OnScroll;
			this._leftCFCViewer.Wheeled -= OnWheeled;
			this._rightCFCViewer.Wheeled -= OnWheeled;
            this._leftCFCViewer.SelectedPageIdChanged -= OnSelectedPageIdChanged;
            this._rightCFCViewer.SelectedPageIdChanged -= OnSelectedPageIdChanged;
        }

        /// <summary>
        /// Copies the page selection of one pane into the other pane's editor. The equality check
        /// skips panes that already show the same pages, so a mirrored change that raises the event
        /// again stops there.
        /// </summary>
        void OnSelectedPageIdChanged(object sender, SelectedPageChangedEventArgs e)
        {
            if (sender == this._leftCFCViewer)
            {
                if (_rightCFCViewer.Editor is CFCEditor && !((CFCEditor) _rightCFCViewer.Editor).SelectedPageIndices.SequenceEqual(e.SelectedPageIndices))
                {
                    ((CFCEditor) _rightCFCViewer.Editor).SelectedPageIndices = e.SelectedPageIndices;
                }
            }
            else if (sender == this._rightCFCViewer)
            {
                if (_leftCFCViewer.Editor is CFCEditor && !((CFCEditor)_leftCFCViewer.Editor).SelectedPageIndices.SequenceEqual(e.SelectedPageIndices))
                {
                    ((CFCEditor)_leftCFCViewer.Editor).SelectedPageIndices = e.SelectedPageIndices;
                }
            }
        }

        /// <summary>
        /// Writes the new value of the scrolled axis into the other pane and keeps the other pane's
        /// second coordinate as an absolute value. Example: right at (-30, -80), left scrolled
        /// vertically to 120, right set to (30, 120).
        /// </summary>
        void OnScroll(object sender, ScrollEventArgs e)
		{
			Point pLeft = this._leftCFCViewer.ScrollPosition;
			Point pRight = this._rightCFCViewer.ScrollPosition;

			if (e.ScrollOrientation == ScrollOrientation.VerticalScroll)
			{
				if (sender == this._leftCFCViewer)
				{
					this._rightCFCViewer.ScrollPosition = new Point(Math.Abs(pRight.X), e.NewValue);
				}
				else if (sender == this._rightCFCViewer)
				{
					this._leftCFCViewer.ScrollPosition = new Point(Math.Abs(pLeft.X), e.NewValue);
				}
			}
			else if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
			{
				if (sender == this._leftCFCViewer)
				{
					this._rightCFCViewer.ScrollPosition = new Point(e.NewValue, Math.Abs(pRight.Y));
				}
				else if (sender == this._rightCFCViewer)
				{
					this._leftCFCViewer.ScrollPosition = new Point(e.NewValue, Math.Abs(pLeft.Y));
				}
			}
		}

		/// <summary>
		/// Copies the sender's Y, negated, into the other pane and keeps that pane's X as is. Any
		/// sender other than the left pane is treated as the right one. Example: left at (0, -200)
		/// sets right to (right X, 200).
		/// </summary>
		void OnWheeled(object sender, MouseEventArgs e)
		{
            Point pLeft = _leftCFCViewer.ScrollPosition;
            Point pRight = _rightCFCViewer.ScrollPosition;

            if (sender == _leftCFCViewer)
            {
                _rightCFCViewer.ScrollPosition = new Point(pRight.X, -pLeft.Y);
            }
            else
            {
                _leftCFCViewer.ScrollPosition = new Point(pLeft.X, -pRight.Y);
            }
		}

		/// <summary>
		/// Identical when no pane has focus, no diff exists, or the index is out of range.
		/// </summary>
		DiffState SelectedDiffState
		{
			get
			{
				int nVirtIdx = SelectedVirtualElement;
				if (this._cfcDiff != null && nVirtIdx >= 0 && nVirtIdx < this._cfcDiff.GetVirtualItemCount())
				{
					return this._cfcDiff.GetDiffState(nVirtIdx);
				}
				return DiffState.Identical;
			}
		}

		/// <summary>
		/// IsDirty is evaluated once for each pane before the shadow elements are drawn.
		/// </summary>
		void Redraw()
		{
			this._leftCFCViewer.UpdateContent(IsDirty());
			this._rightCFCViewer.UpdateContent(IsDirty());
			this._leftCFCViewer.DrawShadowElements();
			this._rightCFCViewer.DrawShadowElements();
		}

		/// <summary>
		/// True when any of the low seven bits of the state value is set.
		/// </summary>
		bool IsAnythingChanged(DiffState diffState)
		{
			return ((int)diffState & 127) != 0;
		}

		/// <summary>
		/// Applies the state to every position whose state passes IsAnythingChanged, with per-item
		/// redraw suppressed, then redraws once and clears both selections.
		/// </summary>
		public void SetAllAcceptStates(AcceptState acceptState)
		{
			bool bIncludeRedraw = true;

			for (int idx = 0, cnt = this._cfcDiff.GetVirtualItemCount(); idx < cnt; idx++)
			{
				if (IsAnythingChanged(this._cfcDiff.GetDiffItem(idx).DiffState))
				{
					SetAcceptState(idx, acceptState, !bIncludeRedraw);
				}
			}
			if (bIncludeRedraw)
			{
				Redraw();
				this._leftCFCViewer.SelectedElement = -1;
				this._rightCFCViewer.SelectedElement = -1;
			}
		}

        #region ICFCEmbeddedDiffViewer Members

        public DiffDisplayMode CurrentDisplayMode
	    {
            // Single mode means the right panel is collapsed.
            get { return splitContainer1.Panel2Collapsed ? DiffDisplayMode.Single : DiffDisplayMode.Double; }
	    }

	    /// <summary>
	    /// Only Accepted and Unaccepted are allowed. Unlike AcceptSingle, the state is set rather
	    /// than toggled, over the single selected position.
	    /// </summary>
	    public void SetSingleAcceptState(AcceptState state)
	    {
	        if (state != AcceptState.Accepted && state != AcceptState.Unaccepted)
	        {
	            throw new ArgumentException("value");
	        }

            int start, anchor, end;
            if (!GetSelectedDiffRange(false, out start, out anchor, out end))
            {
                return;
            }

	        for (int pos = start; pos <= end; ++pos)
	        {
	            SetAcceptState(pos, state);
	        }
        }

	    public void SetBlockAcceptState(AcceptState state)
	    {
	    }

	    public DiffDisplayMode SupportedDisplayModes
	    {
	        get { return DiffDisplayMode.DoubleAndSingle; }
	    }

	    public void SetDisplayMode(DiffDisplayMode mode)
	    {
	        // Any mode that includes the Single flag collapses the right panel; any other mode
	        // shows both panes.
	        splitContainer1.Panel2Collapsed = mode.HasFlag(DiffDisplayMode.Single);
	    }

	    /// <summary>
	    /// Works on the whole contiguous changed block around the selection. The getter returns
	    /// null when the selection is not a change. The setter throws ArgumentException for null or
	    /// any other state than Accepted and Unaccepted.
	    /// </summary>
	    public AcceptState? CurrentAcceptState
	    {
	        get
	        {
                int start, anchor, end;
                if (!GetSelectedDiffRange(true, out start, out anchor, out end))
	            {
	                return null;
	            }
                return _cfcDiff.GetAcceptState(anchor);
	        }
	        set
	        {
                if (value != AcceptState.Accepted && value != AcceptState.Unaccepted)
                {
                    throw new ArgumentException("value");
                }

                int start, anchor, end;
                if (!GetSelectedDiffRange(true, out start, out anchor, out end))
                {
                    return;
                }
	            for (int pos = start; pos <= end; ++pos)
	            {
	                SetAcceptState(pos, value.Value);
	            }
	        }
	    }

	    public DiffState? CurrentDiffState
	    {
	        get { return SelectedDiffState; }
	    }

	    /// <summary>
	    /// True when no non-identical position is Unaccepted, and also when no diff exists.
	    /// </summary>
	    public bool IsEverythingAccepted()
	    {
            if (_cfcDiff != null)
            {
                for (int pos = 0; pos < _cfcDiff.GetVirtualItemCount(); ++pos)
                {
                    if (_cfcDiff.GetDiffState(pos) != DiffState.Identical && _cfcDiff.GetAcceptState(pos) == AcceptState.Unaccepted)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

	    /// <summary>
	    /// Counts positions whose state, masked with the given state, differs from Identical, and
	    /// whose accept state is not Unaccepted. Returns 0 rather than null when no diff exists.
	    /// </summary>
	    public int? GetAcceptionCount(DiffState state)
	    {
	        int count = 0;

            if (_cfcDiff != null)
            {
                for (int pos = 0; pos < _cfcDiff.GetVirtualItemCount(); ++pos)
                {
                    if ((_cfcDiff.GetDiffState(pos) & state) != DiffState.Identical && _cfcDiff.GetAcceptState(pos) != AcceptState.Unaccepted)
                    {
                        ++count;
                    }
                }
            }

            return count;
	    }

	    #endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Places the viewers in the two split panels and applies layout from the resources. The
		/// project handle and guid set here are overwritten by Initialize and UpdateContents.
		/// </summary>
		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CFCEmbeddedDiffViewer));
			this.splitContainer1 = new SplitContainer();
			((System.ComponentModel.ISupportInitialize)this.splitContainer1).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.Controls.Add(this._leftCFCViewer);
			this.splitContainer1.Panel2.Controls.Add(this._rightCFCViewer);
			// 
			// _leftCFCViewer
			// 
			resources.ApplyResources(this._leftCFCViewer, "_leftCFCViewer");
			this._leftCFCViewer.Name = "_leftCFCViewer";
			this._leftCFCViewer.ObjectGuid = new Guid("00000000-0000-0000-0000-000000000000");
			this._leftCFCViewer.ProjectHandle = 0;
			this._leftCFCViewer.ScrollPosition = new Point(0, 0);
			// 
			// _rightCFCViewer
			// 
			resources.ApplyResources(this._rightCFCViewer, "_rightCFCViewer");
			this._rightCFCViewer.Name = "_rightCFCViewer";
			this._rightCFCViewer.ObjectGuid = new Guid("00000000-0000-0000-0000-000000000000");
			this._rightCFCViewer.ProjectHandle = 0;
			this._rightCFCViewer.ScrollPosition = new Point(0, 0);
			// 
			// CFCEmbeddedDiffViewer
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Name = "CFCEmbeddedDiffViewer";
			this.Load += new EventHandler(this.OnLoad);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.splitContainer1).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
    }
}
