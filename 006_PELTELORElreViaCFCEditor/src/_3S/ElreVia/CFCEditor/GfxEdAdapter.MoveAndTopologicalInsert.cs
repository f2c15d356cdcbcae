/*
 * Handles the adapter's teardown, the moving and dropping of items in the CFC editor, and a few
 * selection, canvas, execution-order and composite-box helpers. Dispose detaches the handlers on
 * the control and on environment services and releases the owned tooltip, context menu, monitoring
 * and presenter objects. OnMoved either moves items within one editor with a MoveAction, or clones
 * dropped items and their connections from the drag source editor and re-inserts them here. When
 * it clones, it remaps pin ids that changed during insertion. In both cases it then snaps elements
 * dropped outside the page into a margin and offers auto-connect. Each group of modifications runs
 * between BeginUpdate/BeginCompoundAction and EndCompoundAction/EndUpdate, which are closed in
 * finally blocks.
 */
using System;
using System.Windows.Forms;
using CFC = PELTELOR.ElreVia.Controls.Controls;
using Msc = PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using System.Drawing;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.ControlsContrib.CommandBar;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.POUObject;
using System.Linq;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal partial class GfxEdAdapter : ICFCViewModel, IDisposable
    {
        /// <summary>
        /// Values of OptionsHelper.AutoConnect as OnMoved reads them. With Prompt the user is asked
        /// and the answer is stored back as Yes or No, so the question is asked once. No only marks
        /// the candidate pins. Yes, and any value not listed, adds the connections.
        /// </summary>
        private const int AutoConnectPrompt = 0;
        private const int AutoConnectYes = 1;
        private const int AutoConnectNo = 2;

        #region Dtor

        /// <summary>
        /// Removes the adapter's handlers from the control and from the option, attribute, language
        /// model, breakpoint and object manager events, then disposes the UI objects it holds. The
        /// Control block is skipped when Control is null.
        /// </summary>
        public void Dispose()
        {
            // Control_*-Callbacks im Control löschen
            if (InlineMonitoring != null)
            {
                // The reference is cleared after disposal so a second Dispose call skips this
                // block; the tooltip and context menu below are treated the same way.
                InlineMonitoring.Dispose();
                InlineMonitoring = null;
            }

            if (Control != null)
            {
                Control.AdditionalPaint -= OnAdditionalPaint;
                Control.AdditionalPaintBelow -= OnAdditionalPaintBelow;
                Control.SelectionChanged -= OnSelectionChanged;
                Control.MouseDown -= OnMouseDown;
                Control.MouseUp -= OnMouseUp;
                Control.MouseMove -= OnMouseMove;
                Control.MouseLeave -= OnMouseLeave;
                Control.KeyDown -= OnKeyDown;
                Control.KeyPress -= OnKeyPress;
                Control.DragDrop -= OnDragDrop;
                // NeighborCellHandler is a delegate property rather than an event, so it is
                // released by assigning null instead of removing a handler.
                Control.NeighborCellHandler = null;
                Control.DragEnter -= OnDragEnter;
                Control.DragOver -= OnDragOver;
                Control.Scroll -= OnScroll;
                Control.SizeChanged -= OnSizeChanged;
                Control.PaintOverlay -= OnPaintOverlay;
                Control.DoubleClick -= OnDoubleClick;
                // Scroll carries two handlers, OnScroll and OnControlScroll, and each is removed
                // separately.
                Control.Scroll -= OnControlScroll;
                Control.MouseWheel -= OnControlMouseWheel;
                Control.ZoomFactorChanged -= OnControlZoomFactorChanged;
            }
            // Messagehandler
            APEnvironment.OptionStorage.OptionChanged -= OnOptionChanged;
            Attrs.AttributsChanged -= OnAttributsChanged;
            APEnvironment.LanguageModelMgr.SignatureChanged -= OnLMMSignatureChanged;
            // One handler, OnLMMSignatureChanged, serves signature changes, insertions and
            // deletions, so all three subscriptions are removed.
            APEnvironment.LanguageModelMgr.SignatureInserted -= OnLMMSignatureChanged;
            APEnvironment.LanguageModelMgr.SignatureDeleted -= OnLMMSignatureChanged;
            // The breakpoint manager may be absent, so it is checked before unsubscribing; both
            // breakpoint events route to OnBreakpointSet.
            if (APEnvironment.BPMgrOrNull != null)
            {
                APEnvironment.BPMgrOrNull.BreakpointSet -= OnBreakpointSet;
                APEnvironment.BPMgrOrNull.BreakpointCleared -= OnBreakpointSet;
            }
            APEnvironment.ObjectMgr.ProjectLoadFinished -= OnObjectMgrProjectLoadFinished;
            if (_cfcDefaultFont != null)
                _cfcDefaultFont.Dispose();

            if (_toolTip != null)
            {
                _toolTip.Dispose();
                _toolTip = null;
            }

            if (_routingContextMenu != null)
            {
                _routingContextMenu.Dispose();
                _routingContextMenu = null;
            }

            // Only the presenter is disposed here; the executor itself is left in place.
            if (EditParametersExecutor != null && EditParametersExecutor.Presenter != null)
            {
                EditParametersExecutor.Presenter.Dispose();
            }
        }
        #endregion
        #region Callbacks

        #region Move, Toplogical Insert

        /// <summary>
        /// Called after items were moved or dropped. e.ItemIds, e.Offset and the source and
        /// destination GUIDs decide between an in-place move and a cross-editor copy. The margin
        /// snapping and auto-connect steps after the branch run in both cases.
        /// </summary>
        void OnMoved(object sender, CFCItemsMovedEventArgs e)
        {
            // Different GUIDs mean the items come from the editor held in s_dndSourceHost, so they
            // are looked up there, cloned and inserted into this editor instead of being moved.
            if (e.GuidSourceObj != e.GuidDestObj)  //Handle Drag&Drop
            {
                ICFCImplementationObject sourceImpl = Host.GetImplementationObjectFromEditor(
                    s_dndSourceHost as IEditor);
                // One clone slot per dragged id. Slot i receives the clone of e.ItemIds[i], so ids
                // and clones stay aligned for the selection at the end.
                ICFCItem[] movedItems = new ICFCItem[e.ItemIds.Length];
                Control.Focus();
                try
                {
                    // affectedOrigConns holds the original connections already taken and
                    // affectedConns holds their clones in the same order. Checking the originals
                    // stops a connection between two moved elements from being cloned twice, once
                    // from each end.
                    LList<ICFCConnection> affectedConns = new LList<ICFCConnection>();
                    LList<ICFCConnection> affectedOrigConns = new LList<ICFCConnection>();
                    for (int i = 0; i < e.ItemIds.Length; ++i)
                    {
                        ICFCItem item = sourceImpl.Find(e.ItemIds[i]);
                        Debug.Assert(item != null);
                        if (item is ICFCElement)
                        {
                            ICFCElement srcElem = item as ICFCElement;
                            foreach (object obj in sourceImpl.Items)
                            {
                                ICFCConnection conn = obj as ICFCConnection;
                                if (conn != null)
                                {
                                    Debug.Assert(conn.SourcePin != null);
                                    Debug.Assert(conn.DestinationPin != null);
                                    bool found = false;
                                    // For an element, a connection is copied only when both of its
                                    // ends lie on moved elements. Example: with A and B dragged,
                                    // A.out->B.in is copied while scanning A, but C.out->A.in is
                                    // not, because C is not in ItemIds.
                                    if (conn.SourcePin.OwningList == srcElem.Outputs ||
                                        conn.SourcePin.OwningList == srcElem.Inputs)
                                    {
                                        foreach (long id in e.ItemIds)
                                        {
                                            ICFCItem cfcItem = sourceImpl.Find(id);
                                            if (cfcItem is ICFCElement)
                                            {
                                                ICFCElement myCfcElem = cfcItem as ICFCElement;
                                                if (conn.DestinationPin.OwningList == myCfcElem.Outputs ||
                                                    conn.DestinationPin.OwningList == myCfcElem.Inputs)
                                                {
                                                    found = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else if (conn.DestinationPin.OwningList == srcElem.Outputs ||
                                        conn.DestinationPin.OwningList == srcElem.Inputs)
                                    {
                                        foreach (long id in e.ItemIds)
                                        {
                                            ICFCItem cfcItem = sourceImpl.Find(id);
                                            if (cfcItem is ICFCElement)
                                            {
                                                ICFCElement myCfcElem = cfcItem as ICFCElement;
                                                if (conn.SourcePin.OwningList == myCfcElem.Outputs ||
                                                    conn.SourcePin.OwningList == myCfcElem.Inputs)
                                                {
                                                    found = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (found)
                                    {
                                        ICloneable cloneable1 = conn;
                                        if (!affectedOrigConns.Contains(conn))
                                        {
                                            affectedOrigConns.Add(conn);
                                            affectedConns.Add(cloneable1.Clone() as ICFCConnection);
                                        }
                                    }
                                }
                            }
                        }
                        else if (item is ICFCPin)
                        {
                            ICFCPin pin = item as ICFCPin;
                            foreach (object objConn in sourceImpl.Items)
                            {
                                ICFCConnection conn = objConn as ICFCConnection;
                                if (conn != null)
                                {
                                    if ((conn.SourcePin == pin || conn.DestinationPin == pin) && !affectedOrigConns.Contains(conn))
                                    {
                                        affectedOrigConns.Add(conn);
                                        ICloneable cloneable2 = conn;
                                        affectedConns.Add(cloneable2.Clone() as ICFCConnection);
                                    }
                                }
                            }
                        }
                        // The item is cloned, not taken over, so the source editor's own objects
                        // stay unchanged.
                        ICloneable cloneable = item;
                        movedItems[i] = cloneable.Clone() as ICFCItem;
                    }
                    #region Apply copied items and connections as target
                    {
                        // Opened here and closed in the finally block below, so the compound
                        // action and update bracket are ended even if an insert throws.
                        BeginUpdate(true);
                        Host.BeginCompoundAction();
                        // If modification is refused, nothing is inserted, but the selection code
                        // after the finally block still runs with the clones' ids.
                        if (Host.AttemptToModify())
                        {
                            #region Apply items
                            // Maps a pin id that a clone carried before insertion to the id the
                            // pin has after its element was inserted. Only pins whose id changed
                            // get an entry.
                            LDictionary<long, long> remapIdsTable = new LDictionary<long, long>();
                            //set the new boundings prior to the insert action so autoconnect works reliably
                            foreach (ICFCItem item in movedItems)
                            {
                                // Example: a clone at X=10 dropped with Offset.X=3 is inserted at
                                // X=13; width and height are kept.
                                item.Bounds = new Rectangle(item.Bounds.X + e.Offset.X, item.Bounds.Y + e.Offset.Y, item.Bounds.Width, item.Bounds.Height);
                            }
                            foreach (ICFCItem item in movedItems)
                            {
                                if (item is ICFCElement)
                                {
                                    ICFCElement element = ((ICFCElement)item);
                                    // Pin ids are recorded inputs first, then outputs. With 2
                                    // inputs and 1 output the array has length 3, and the output's
                                    // id sits at index 2.
                                    long[] inAndOutPinIds = new long[element.Inputs.Count + element.Outputs.Count];
                                    for (int i = 0; i < element.Inputs.Count; ++i)
                                    {
                                        inAndOutPinIds[i] = element.Inputs[i].Id;
                                    }
                                    for (int i = 0; i < element.Outputs.Count; ++i)
                                    {
                                        inAndOutPinIds[i + element.Inputs.Count] = element.Outputs[i].Id;
                                    }

                                    // Only ICFCElement clones are inserted by this loop; other
                                    // cloned items, such as pins, are offset above but not added
                                    // here. The comparisons below rely on the insert keeping each
                                    // element's pin counts and order.
                                    Host.PerformAction(new TopologicalInsertAction(Host, element, true, false), true, false, true);

                                    for (int i = 0; i < element.Inputs.Count; ++i)
                                    {
                                        if (element.Inputs[i].Id != inAndOutPinIds[i])
                                        {
                                            remapIdsTable[inAndOutPinIds[i]] = element.Inputs[i].Id;
                                        }
                                    }
                                    for (int i = 0; i < element.Outputs.Count; ++i)
                                    {
                                        if (element.Outputs[i].Id != inAndOutPinIds[i + element.Inputs.Count])
                                        {
                                            remapIdsTable[inAndOutPinIds[i + element.Inputs.Count]] = element.Outputs[i].Id;
                                        }
                                    }
                                }
                            }
                            #endregion
                            #region Apply connections, remapped if necessary
                            // Each cloned connection is bound to pins of this editor's
                            // implementation object, using the remapped id where one exists.
                            // Example: if pin 17 came back as 42, the table holds 17->42 and the
                            // connection attaches to pin 42; an unmapped id is used unchanged.
                            foreach (ICFCConnection cloneConn in affectedConns)
                            {
                                long oldSourcePinId = cloneConn.SourcePinId;
                                long oldDestinationPinId = cloneConn.DestinationPinId;

                                long sourcePinId = remapIdsTable.ContainsKey(oldSourcePinId) ? remapIdsTable[oldSourcePinId] : oldSourcePinId;
                                long destPinId = remapIdsTable.ContainsKey(oldDestinationPinId) ? remapIdsTable[oldDestinationPinId] : oldDestinationPinId;
                                ICFCPin srcPin = Host.ImplementationObject.Find(sourcePinId) as ICFCPin;
                                ICFCPin dstPin = Host.ImplementationObject.Find(destPinId) as ICFCPin;
                                Debug.Assert(srcPin != null);
                                Debug.Assert(dstPin != null);
                                cloneConn.SourcePin = srcPin;
                                cloneConn.DestinationPin = dstPin;
                                // Routing paths are passed when a routing implementation object
                                // exists and null otherwise.
                                Host.PerformAction(new AddAction(Host, cloneConn, -1, true, true, Host.RoutingImplementationObject != null ? Host.RoutingImplementationObject.RoutingPaths : null), true, false, true);
                            }
                            #endregion
                         }
                    }
                    #endregion
                }
                finally
                {
                    Host.EndCompoundAction();
                    EndUpdate(true);
                }
                // Resets the control's dangling cells before the selection changes.
                Control.SetDanglingCells(null, Point.Empty);
                DeselectAll();
                // Replaces the selection with the inserted copies, using the ids their clones
                // carry after insertion.
                if (movedItems != null)
                {
                    long[] localItemsIdsAsArray = new long[movedItems.Length];
                    for (int i = 0; i < movedItems.Length; ++i)
                    {
                        localItemsIdsAsArray[i] = movedItems[i].Id;
                    }

                    Select(localItemsIdsAsArray, true);
                }
            }
            else
            {
                // Same editor: one MoveAction shifts all listed ids by the drop offset.
                Host.PerformAction(new MoveAction(Host, e.ItemIds, e.Offset),
                    true, false, true);
            }
            #region Move Elements from Sheet to Margin or vice versa

            // Runs after either branch. Each element found under a moved id that lies outside the
            // page and whose margin rectangle touches its neighbour cell is snapped into that
            // margin.
            if (Host.AttemptToModify())
            {
                foreach (long id in e.ItemIds)
                {
                    ICFCElement2 elem = Host.ImplementationObject.Find(id) as ICFCElement2;
                    if (elem != null)
                    {
                        CFC.GfxCell neighbourCell = GetCellForItem(elem.Id);
                        if (elem.PageArea == PageArea.LeftOutside)
                        {
                            // A match snaps the element to grid column 1, inside the left margin.
                            // s_dndSnapToX is set, the element's connections are removed from the
                            // routing table, and the view is validated. continue skips the
                            // right-side test for this element.
                            if (GetMarginRect(elem, PageArea.LeftMargin).IntersectsWith(neighbourCell.AbsoluteBounds))
                            {
                                elem.Bounds = new Rectangle(1, elem.Bounds.Y, elem.Bounds.Width, elem.Bounds.Height);
                                s_dndSnapToX = true;
                                Common.RemoveAllAssociatedConnectionsOutOfRoutingTable(Host.ImplementationObject as ICFCRoutingImplementationObject, elem);
                                Validate();
                                continue;
                            }
                        }
                        if (elem.PageArea == PageArea.RightOutside)
                        {
                            if (GetMarginRect(elem, PageArea.RightMargin).IntersectsWith(neighbourCell.AbsoluteBounds))
                            {
                                // The X position is the first grid column past the printable
                                // width. Example: page width 800, margin 40 and GridSize 10 give
                                // (800 - 40) / 10 + 1 = 77, using integer division.
                                elem.Bounds = new Rectangle((_pageSize.Width - _pageMarginWidth) / GridSize + 1, elem.Bounds.Y, elem.Bounds.Width, elem.Bounds.Height);
                                s_dndSnapToX = true;
                                Common.RemoveAllAssociatedConnectionsOutOfRoutingTable(Host.ImplementationObject as ICFCRoutingImplementationObject, elem);
                                Validate();
                            }
                        }
                    }
                }
            }
            #endregion
            #region Auto-Connect
            bool bDoAutoConnect = false;
            if (Host.AttemptToModify())
            {
                // The visitor walks the reduced implementation object and collects candidate
                // connections in visitor.AutoConnections. Nothing is changed unless that array is
                // non-empty.
                AutoConnectVisitor visitor = new AutoConnectVisitor(this);
                Host.GetReducedImplementationObject(false).Accept(visitor);
                ICFCConnection[] autoConnections = visitor.AutoConnections;
                if (autoConnections != null && autoConnections.Length > 0)
                {
                    switch (OptionsHelper.AutoConnect)
                    {
                        case AutoConnectPrompt:
                            if (APEnvironment.MessageService.Prompt(Strings.PromptAutoConnect, Msc.PromptChoice.YesNo, Msc.PromptResult.Yes, "CFCEditorAutoConnectPrompt", null) == Msc.PromptResult.Yes)
                            {
                                bDoAutoConnect = true;
                                OptionsHelper.AutoConnect = AutoConnectYes;
                            }
                            else
                            {
                                bDoAutoConnect = false;
                                OptionsHelper.AutoConnect = AutoConnectNo;
                            }
                            break;

                        case AutoConnectYes:
                        default:
                            bDoAutoConnect = true;
                            break;

                        // Declined auto-connect adds no connections. Instead both end pins of each
                        // candidate are flagged PretendsToBeConnected, when their cells are pin
                        // cells.
                        case AutoConnectNo:
                            Host.GetReducedImplementationObject(false);
                            foreach (ICFCConnection conn in autoConnections)
                            {
                                CFCPinCell cell;
                                cell = GetCellForItem(conn.SourcePinId) as CFCPinCell;
                                if (cell != null)
                                    cell.PretendsToBeConnected = true;
                                cell = GetCellForItem(conn.DestinationPinId) as CFCPinCell;
                                if (cell != null)
                                    cell.PretendsToBeConnected = true;
                            }
                            bDoAutoConnect = false;
                            break;
                    }

                    // All candidate connections are added as one compound action, which is closed
                    // in finally even if an add fails.
                    if (bDoAutoConnect)
                    {
                        try
                        {
                            Host.BeginCompoundAction();
                            foreach (ICFCConnection conn in autoConnections)
                            {
                                Host.PerformAction(new AddAction(Host, conn, -1, false, true, Host.RoutingImplementationObject != null ? Host.RoutingImplementationObject.RoutingPaths : null), true, false, true);
                            }
                        }
                        finally
                        {
                            Host.EndCompoundAction();
                        }
                    }
                }
                else
                {
                    foreach (long id in e.ItemIds)
                    {
                        ICFCItem item = Host.GetReducedImplementationObject(false).Find(id);
                    }
                }
            }
            #endregion
        }

        #endregion

        /// <summary>
        /// Gets invoked by CFC Control via property NeighborCellHandler
        /// </summary>
        CFC.GfxCell MyNeighborCellHandler(CFC.GfxCell cell, CFC.GfxDirection direction, bool bAlternative)
        {
            // Only CFCCell instances can name a neighbour in the given direction; null and other
            // cell types yield null.
            if (cell != null && cell is CFCCell)
            {
                return ((CFCCell)cell).GetNeighborCell(direction, bAlternative);
            }
            return null;
        }
        #endregion

        /// <summary>
        /// The selection is cleared before the single id is selected. The control then takes focus
        /// so that following key input reaches the editor.
        /// </summary>
        void SelectAndFocusNewlyInsertedId(long id)
        {
            DeselectAll();
            Select(id, false);
            Control.Focus();
        }

        /// <summary>
        /// Retrieves some current working sheet properties for the "Set Canvas Size" dialog window. 
        /// </summary>
        /// <param name="bAutoUpdate">The current AutoUpdateCanvasSize setting</param>
        /// <param name="size">The current size of the canvas</param>
        /// <param name="boundingRectangle">The bounding rectangle of all items on the sheet</param>
        internal void GetCurrentWorkingSheetSettings(out bool bAutoUpdate, out Size size, out Rectangle boundingRectangle)
        {
            // The canvas size is converted from pixels to grid units, and the bounding rectangle
            // comes from the routing table through GetBoundingRectangle.
            bAutoUpdate = Control.AutoUpdateCanvasSize;
            size = PixelToGrid(Control.CanvasSize);
            boundingRectangle = GetBoundingRectangle();
        }
        /// <summary>
        /// Trivially delegates to the routing table
        /// </summary>
        public Rectangle GetBoundingRectangle()
        {
            return _routingTable.GetBoundingRectangle();
        }
        /// <summary>
        /// Retrieves the size and margin width of the first page; missing values are taken from the options.
        /// </summary>
        /// <param name="pageSize">The size of the page</param>
        /// <param name="marginWidth">The width of the page margins</param>
        internal void GetCurrentPageSize(out Size pageSize, out int marginWidth)
        {
            pageSize = Size.Empty;
            marginWidth = 0;
            // Only the first page is read; the loop exits after one pass. With no page the values
            // stay empty and zero, and the defaults below are used.
            foreach (ICFCPage page in Common.GetPages(Host.ImplementationObject))
            {
                pageSize = page.Bounds.Size;
                marginWidth = page.MarginWidth;
                break;
            }
            // Zero or negative values count as missing and are replaced independently. Example: a
            // page with MarginWidth 0 keeps its size but gets DefaultMarginWidth.
            if (pageSize.Width <= 0)
                pageSize.Width = OptionsHelper.DefaultPageWidth;
            if (pageSize.Height <= 0)
                pageSize.Height = OptionsHelper.DefaultPageHeight;
            if (marginWidth <= 0)
                marginWidth = OptionsHelper.DefaultMarginWidth;
        }
        /// <summary>
        /// Lets the user choose a new execution order for the single selected item.
        /// Returns the chosen order, or -1 if nothing suitable is selected or the dialog was cancelled.
        /// </summary>
        internal int SelectExecutionOrder()
        {
            // The dialog needs exactly one selected item; no selection or several selected items
            // return -1.
            if (SelectedItems.Length != 1)
                return -1;

            ICFCItem item = Host.ImplementationObject.Find(SelectedItems[0]);
            Debug.Assert(item != null);
            int nOldOrder = Host.ImplementationObject.GetExecutionOrder(item);
            // A negative order means the item takes no part in execution order, so there is
            // nothing to change.
            if (nOldOrder < 0)
                return -1;

            int selectedIdx = Host.ImplementationObject.Items.IndexOf(item);

            ICFCItem predItem = item;
            // Scans backward up to the nearest page item. The loop does not stop at the first hit,
            // so predItem ends as the earliest ordered item in this page section. If there is
            // none, it stays the item itself.
            for (int i = selectedIdx - 1; i >= 0; i--)
            {
                ICFCItem itemTmp = Host.ImplementationObject.Items[i];
                if (itemTmp is ICFCPage)  // pages don't count for line numbers
                    break;
                if (Host.ImplementationObject.GetExecutionOrder(itemTmp) >= 0)
                {
                    predItem = itemTmp;
                }
            }

            ICFCItem succItem = item;
            // Forward scan with the same rule: succItem ends as the last ordered item before the
            // next page item.
            for (int i = selectedIdx + 1; i < Host.ImplementationObject.Items.Count; i++)
            {
                ICFCItem itemTmp = Host.ImplementationObject.Items[i];
                if (itemTmp is ICFCPage)  // pages don't count for line numbers
                    break;
                if (Host.ImplementationObject.GetExecutionOrder(itemTmp) >= 0)
                {
                    succItem = itemTmp;
                }
            }

            // Example: for Items [Page, X(3), Y(none), selected(5), Z(6), Page], the bounds are
            // nMin=3 and nMax=6. With no ordered neighbours, both equal the old order.
            int nMin = Host.ImplementationObject.GetExecutionOrder(predItem);
            int nMax = Host.ImplementationObject.GetExecutionOrder(succItem);

            SetExecutionOrderDialog dlg = new SetExecutionOrderDialog();
            dlg.Initialize(nOldOrder, nMin, nMax);
            // Returns the dialog's new order only on OK; cancelling returns -1.
            if (dlg.ShowDialog(Control) == DialogResult.OK)
                return dlg.NewOrder;
            return -1;
        }

        #region Keys

        /// <summary>
        /// Reacts to a changed input text of a composite box. The text is resolved to a signature,
        /// and each named input pin that matches an input or in-out variable has its type adjusted.
        /// </summary>
        private void HandleInputTextChanged(long boxId)
        {
            try
            {
                // Update bracket and compound action are closed in finally, including on the early
                // return below.
                BeginUpdate(true);
                Host.BeginCompoundAction();
                // Find the corresponding element
                ICFCElement elem = Host.ImplementationObject.Find(boxId) as ICFCElement;
                Debug.Assert(elem != null);
                // The box's own texts follow one text per pin. Example: 2 inputs and 1 output put
                // the input text at Texts[3] and the output text at Texts[4].
                String tbInput = ((ICFCText)elem.Texts[elem.Inputs.Count + elem.Outputs.Count]).Text;
                String tbOutput = ((ICFCText)elem.Texts[elem.Inputs.Count + elem.Outputs.Count + 1]).Text;
                // not all composite element expansions are supported
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(tbInput, false, false, false, false);
                Debug.Assert(scanner != null);
                IToken token;
                // A variable identifier in the text makes the method leave without changes.
                if (scanner.Match(TokenType.VariableIdentifier, true, out token) >= 0)  // access to array or struct
                    return;

                // Only the first signature found is used when several match the name.
                var signatures = Common.FindSignaturesByName(Host.ProjectHandle, Host.ObjectGuid, tbInput, true);
                Debug.Assert(signatures != null);
                if (signatures.Any())
                {
                    var signature = signatures.First();  // remark: ambigous signature may cause unexpected behaviour
                    ISignature2 implSignature = signature;
                    // For a CallByType signature, the variables come from the signature of the
                    // parent object, looked up by ParentObjectGuid.
                    if (signature.POUType == Operator.CallByType) // the instance of a class
                    {
                        IPreCompileContext pcc;
                        implSignature = Common.FindSignature(signature.ParentObjectGuid, out pcc, true);
                        Debug.Assert(implSignature != null);
                    }
                    // Case-insensitive map of input and in-out variables by OrgName. A later
                    // variable with the same name overwrites an earlier one.
                    LDictionary<String, IVariable> dictVars = new LDictionary<string, IVariable>(CaseInsensitiveEqualityComparer.Singleton);
                    IVariable2[] rgVars = Common.LMM4_GetAllVariables(implSignature, true);
                    Debug.Assert(rgVars != null);
                    foreach (IVariable2 v2 in rgVars)
                        if (v2.GetFlag(VarFlag.Input) || v2.GetFlag(VarFlag.InOut))
                            dictVars[v2.OrgName] = v2;

                    // Walks input pins from last to first and stops before index 0 when EnEno is
                    // set. Example: 3 inputs with EnEno visit i=2 and i=1 only. Texts[i] holds the
                    // name of input pin i.
                    for (int i = elem.Inputs.Count - 1; i >= (elem.EnEno ? 1 : 0); i--)
                    {
                        String name = ((ICFCText)elem.Texts[i]).Text;
                        if (dictVars.ContainsKey(name))
                        {
                            IVariable v = dictVars[name];
                            // Matched pins are passed their index together with the variable's
                            // in-out and retain flags.
                            MaybeChangeInputTypeOfComplexElement(boxId, i, v.GetFlag(VarFlag.InOut), true, v.HasFlag(VarFlag.Retain));
                        }
                    }
                }
            }
            finally
            {
                Host.EndCompoundAction();
                EndUpdate(true);
            }
        }
        #endregion
    }
}
