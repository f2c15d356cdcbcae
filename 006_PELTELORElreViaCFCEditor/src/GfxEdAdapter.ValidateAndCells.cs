/*
 * Keeps the GfxEd control's cells in step with the CFC object model held by Host, and offers
 * selection, coordinate-conversion and update-bracketing helpers. The item added, changed and
 * removed handlers climb from the affected item to its top-level owner, mark that owner, its
 * connected buddies and pins invalid, and then call Validate. Validate either rebuilds every cell
 * or replaces only the cells of invalidated top-level items, then lays them out, routes
 * connections, flags colliding pins and restores the earlier selection. Cells are registered in
 * the _cells dictionary keyed by item id, which selection and lookup read. All pixel and grid math
 * rests on GridSize, a measured font height.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor {
    /// <summary>
    /// Internal data model between CFC editor object model and GfxEd.
    /// Implements <see cref="ICFCViewModel"/>.
    /// </summary>
    internal partial class GfxEdAdapter : ICFCViewModel, IDisposable {

        #region methods

        /// <summary>
        /// Completely rebuilds the control using the object model stored in <see cref="Host"/>.
        /// </summary>
        public void Validate() {

            // A nested call made while a rebuild is already running returns at once, so cells are
            // not torn down in the middle of being rebuilt.
            if (_duringValidate) {
                return;
            }
            // While a structural BeginUpdate is open the rebuild is deferred, and EndUpdate calls
            // Validate once the counter returns to 0. Because this return comes before the try
            // block, the finally block does not run, so ids gathered in _invalidItems and
            // _invalidConnections are kept for that later run.
            if (_updateCount > 0) {
                return;
            }

            try {
                // The flag is set inside the try block so the finally block always clears it, even
                // when painting, layout or routing throws.
                _duringValidate = true;
                Control.BeginUpdate();
                Control.BeginMultiSelection();
                // The reduced model is what gets painted, laid out and routed below. routingImpl
                // is read once, so the routing call and the advice check at the end see the same
                // value.
                ICFCImplementationObject impl = Host.GetReducedImplementationObject(true);
                ICFCRoutingImplementationObject routingImpl = Host.RoutingImplementationObject;

                // update page size and margins
                if(Host.SelectedPageIds != null && Host.SelectedPageIds.Length == 1) {
                    // The page is looked up in the full ImplementationObject, not in the reduced
                    // model. Page geometry is only taken when exactly one page is selected.
                    ICFCPage page = Host.ImplementationObject.Find(Host.SelectedPageIds[0]) as ICFCPage;
                    Debug.Assert(page != null);
                    _pageSize = page.Bounds.Size;
                    _pageMarginWidth = page.MarginWidth;
                    // A zero or negative width, height or margin falls back to the option
                    // defaults, so the canvas and dangling area below never get a non-positive
                    // size from an unset page.
                    if(_pageSize.Width <= 0) {
                        _pageSize.Width = OptionsHelper.DefaultPageWidth;
                    }
                    if(_pageSize.Height <= 0) {
                        _pageSize.Height = OptionsHelper.DefaultPageHeight;
                    }
                    if(_pageMarginWidth <= 0) {
                        _pageMarginWidth = OptionsHelper.DefaultMarginWidth;
                    }
                    // The page values are multiplied by GridSize here to turn them into pixels.
                    // For example, a width of 40 with GridSize 16 becomes 640 pixels.
                    _pageSize.Width *= GridSize;
                    _pageSize.Height *= GridSize;
                    _pageMarginWidth *= GridSize;

                    // The canvas adds one grid cell on every side of the page. A 640 x 960 page
                    // with GridSize 16 gives a 672 x 992 canvas, which is also set as the minimum
                    // size.
                    Control.CanvasSize = new System.Drawing.Size(_pageSize.Width + 2 * GridSize, _pageSize.Height + 2 * GridSize);
                    Control.MinimumCanvasSize = new System.Drawing.Size(_pageSize.Width + 2 * GridSize, _pageSize.Height + 2 * GridSize);
                    Control.AutoUpdateCanvasSize = true;
                    // The dangling area starts at the margin horizontally and three grid cells
                    // down, and is narrowed by both margins and shortened by four grid cells. With
                    // a 640 x 960 page, margin 32 and GridSize 16, the rectangle is (32, 48, 576,
                    // 896).
                    Control.DanglingCellsArea = new DanglingCellsArea(
                        new Rectangle(_pageMarginWidth, 3 * GridSize, 
                                      _pageSize.Width - 2 * _pageMarginWidth, 
                                      _pageSize.Height - 4 * GridSize),
                        true
                        );
                }
                else {
                    // With no selected page or several selected pages, no dangling area is set.
                    Control.DanglingCellsArea = null;
                }
                // The selection is read before any cell is removed, so its item ids survive the
                // rebuild and are reselected near the end of the try block.
                long[] cachedSelection = SelectedItems;

                // destroy and rebuild everything
                if(_allItemsAreInvalid) {
                    // Every text cell first ends its edit and drops the four handlers that AddCell
                    // attached, so discarded cells no longer call back into this adapter.
                    foreach(GfxCell c in _cells.Values) {
                        if(c is CFCTextCell) {
                            (c as CFCTextCell).EndEdit(true, false);
                            (c as CFCTextCell).AfterEdit -= OnTextCellAfterEdit;
                            (c as CFCTextCell).TextChanged -= OnTextCellTextChanged;
                            (c as CFCTextCell).BeforeEdit -= OnTextCellBeforeEdit;
                            (c as CFCTextCell).EditDone -= OnTextCellEditDone;
                        }
                    }
                    // Clearing both the control's cells and the _cells dictionary lets the paint
                    // visitor recreate everything from the model. It is constructed without an id
                    // set here, unlike the partial branch, which limits it to elementSet.
                    Control.Cells.Clear();
                    _cells.Clear();

                    impl.Accept(new ElementPaintVisitor(this));
                    using(Graphics g = Control.CreateGraphics()) {
                        // In print mode the graphics context measures in tenths of a millimetre,
                        // because the unit is Millimeter and the page scale is 0.1. Layout
                        // therefore matches the print output instead of screen pixels.
                        if(PrintMode) {
                            g.PageUnit = GraphicsUnit.Millimeter;
                            g.PageScale = (float)0.1;
                        }
                        impl.Accept(new LayoutVisitor(this, g));
                    }
                }

                // only invalid items
                else {

                    // handle pages
                    IEnumerable<ICFCPage> pages = null;
                    // Both hashtables serve as id sets. eventsToInvalidatedPages holds top-level
                    // cells that must be removed, and currentEvents holds top-level ids that must
                    // be painted again.
                    Hashtable eventsToInvalidatedPages = new Hashtable();
                    Hashtable currentEvents = new Hashtable();

                    // Any pages in the reduced model are collected so they are added to the
                    // repaint set further down.
                    if(impl.Items.OfType<ICFCPage>().Count() > 0) {
                        pages = impl.Items.OfType<ICFCPage>();
                    }

                    // invalidate item and last fb from item
                    foreach(long id in _invalidItems) {
                        // The loop climbs owning lists to the top-level model item. If the id no
                        // longer exists in the model, for instance after a removal, parentItem
                        // stays null.
                        ICFCItem parentItem = impl.Find(id);
                        while((parentItem != null) && (parentItem.OwningList != null) && (parentItem.OwningList.Owner is ICFCItem)) {
                            parentItem = parentItem.OwningList.Owner as ICFCItem;
                        }

                        // The existing cell, if any, is climbed to its root cell. This finds the
                        // top-level cell even for items that are gone from the model but still
                        // have a cell on screen.
                        CFCCell fbCell = null;
                        if(_cells.ContainsKey(id)) {
                            fbCell = _cells[id] as CFCCell;
                        }
                        while((fbCell != null) && (fbCell.Parent != null)) {
                            fbCell = fbCell.Parent as CFCCell;
                        }

                        // For example, an invalid pin 57 on block 12 resolves to 12 both in the
                        // model and in the cell tree. That gives currentEvents {12}, and 12 is
                        // also queued for removal below. When the two roots differ, both ids are
                        // repainted.
                        if((parentItem != null) ||
                            (fbCell != null)) {
                            if(parentItem != null) {
                                currentEvents[parentItem.Id] = parentItem.Id;
                            }
                            if((fbCell != null) && (!currentEvents.ContainsKey(fbCell.ItemId))) {
                                currentEvents[fbCell.ItemId] = fbCell.ItemId;
                            }
                        }

                        // Only items that already have a cell contribute a root cell to remove.
                        // Model-only items, such as new ones, are simply painted.
                        if(fbCell != null && fbCell != null) {
                            eventsToInvalidatedPages[fbCell.ItemId] = fbCell.ItemId;
                        }
                    }
                    // The root cell leaves both the dictionary and the control, and RemoveCells
                    // then drops its whole subtree from both.
                    foreach(long id in eventsToInvalidatedPages.Keys) {
                        GfxCell fbCell = _cells[(long)id] as GfxCell;
                        _cells.Remove((long)id);
                        Control.Cells.Remove(fbCell);
                        RemoveCells(fbCell.Cells);
                    }

                    // create elements with same fb id
                    LHashSet<long> elementSet = new LHashSet<long>();
                    // The ids in elementSet are the only elements the paint visitor is given in
                    // this branch.
                    foreach(long id in currentEvents.Keys) {
                        elementSet.Add(id);
                    }

                    // add page je to list
                    if((pages != null) && pages.Count() > 0) {
                        // Each page is added to elementSet, so every page is repainted on a
                        // partial update.
                        foreach(ICFCPage page in pages) {
                            elementSet.Add(page.Id);
                        }
                    }

                    // paint
                    impl.Accept(new ElementPaintVisitor(this, elementSet));
                    // layout
                    using(Graphics g = Control.CreateGraphics()) {
                        if(PrintMode) {
                            g.PageUnit = GraphicsUnit.Millimeter;
                            g.PageScale = (float)0.1;
                        }
                        // Layout is run over the whole reduced model, not only over elementSet.
                        impl.Accept(new LayoutVisitor(this, g));
                    }
                }

                // routing
                if(PrintMode) {
                    // Print routing builds a fresh routing table and passes null for every time
                    // limit, but routes only when impl is a routing implementation object.
                    Debug.Assert(_printImpl != null);
                    ConnectionRoutingVisitor v = new ConnectionRoutingVisitor(this, null);
                    impl.Accept(v);
                    _routingTable = v.RoutingTable;
                    if(impl is ICFCRoutingImplementationObject) {
                        // Routing is restricted to the selected page and is given the connections
                        // marked invalid since the last run.
                        _routingTable.RouteAllConnections(null, null, _printImpl, null, Common.GetSelectedPageId(this.Host), _invalidConnections);
                        OnRoutingDone(new CFCRoutingEventArgs(this.Host.ProjectHandle, this.Host.ObjectGuid));
                        CheckCollisionPins();
                    }
                }
                else {
                    ConnectionRoutingVisitor v = new ConnectionRoutingVisitor(this, null);
                    impl.Accept(v);
                    _routingTable = v.RoutingTable;
                    // On screen, routing gets an overall deadline of now plus the complex timespan
                    // and a per-connection limit. The advanced limit applies only while
                    // RoutingWithTimeout is set, and the finally block sets it back to true, so
                    // turning it off lasts for one Validate.
                    _routingTable.RouteAllConnections(DateTime.Now + MAXIMUM_COMPLEX_ROUTING_TIMESPAN, MAXIMUM_SINGLE_CONNECTION_ROUTING_TIMESPAN, routingImpl, (((CFCEditor)Host).RoutingWithTimeout) ? MAXIMUM_ADVANCED_ROUTING_TIMESPAN : (TimeSpan?)null, Common.GetSelectedPageId(this.Host), _invalidConnections);
                    OnRoutingDone(new CFCRoutingEventArgs(this.Host.ProjectHandle, this.Host.ObjectGuid));
                    // Both end pins of each colliding connection are flagged. This only sets
                    // flags, and CheckCollisionPins below clears any that no longer apply.
                    IEnumerable<long> colIds = _routingTable.GetCollisionConnectionIds();
                    if((colIds != null) && (colIds.Count() > 0)) {
                        foreach(long id in colIds) {
                            ICFCConnection col = impl.Find(id) as ICFCConnection;
                            if(col != null) {
                                CFCPinCell sourcePinCell = GetCellForItem(col.SourcePinId) as CFCPinCell;
                                if(sourcePinCell != null) {
                                    sourcePinCell.IsCollisionDetected = true;
                                }
                                CFCPinCell destPinCell = GetCellForItem(col.DestinationPinId) as CFCPinCell;
                                if(destPinCell != null) {
                                    destPinCell.IsCollisionDetected = true;
                                }
                            }
                        }
                    }
                }
                // Pin cells kept from an earlier partial run can still carry an old collision
                // flag, so this pass clears flags whose connections are no longer in the collision
                // list.
                CheckCollisionPins();

                // restore the selection if possible
                Select(cachedSelection, false);

                // advise the user about advanced routing once during validate
                if(Host.AdviseRoutingMode == AdviseToRoutingMode.AdviseUser && routingImpl != null && !_bAdviseUserDialogShownDuringValidate) {
                    // The advice is shown at most once per adapter, because nothing in this file
                    // resets _bAdviseUserDialogShownDuringValidate.
                    Common.CheckUserForAdvancedRoutingExplicit();
                    _bAdviseUserDialogShownDuringValidate = true;
                }
            }
            finally {
                // The cleanup runs even when a step above throws. It ends the update and
                // multi-selection brackets opened at the start and resets the validation state.
                if(Host is CFCEditor) {
                    (Host as CFCEditor).RoutingWithTimeout = true;
                }
                Control.EndUpdate();
                Control.EndMultiSelection();
                _duringValidate = false;
                // The invalid sets are cleared only after a run that got past the entry guards.
                // Changes marked during a deferred update are therefore still processed later.
                _invalidItems.Clear();
                _invalidConnections.Clear();
                _allItemsAreInvalid = false;
                // Overlapping pins are checked last, once the control has left update mode and the
                // cells are complete.
                CheckOverlappingPins();
            }
        }

        /// <summary>
        /// Resets the collision flag of all pin cells whose connections are not colliding.
        /// </summary>
        private void CheckCollisionPins() {
            // This method only clears collision flags and never sets them. It relies on
            // _routingTable already having been built by Validate.
            IEnumerable<CFCPinCell> pinCells = _cells.Values.OfType<CFCPinCell>();
            IEnumerable<long> collisionsIds = _routingTable.GetCollisionConnectionIds();
            ICFCImplementationObject impl = Host.GetReducedImplementationObject(false);

            if(pinCells != null && pinCells.Count() > 0) {
                foreach(CFCPinCell pinCell in pinCells.Where(p => p.IsCollisionDetected)) {
                    // The pin is first looked up by the cell's item id in the reduced model.
                    ICFCPin pin = impl.Find(pinCell.ItemId) as ICFCPin;
                    //If not set the pin CFCPinCell is the one from the boolean implicit converter calll
                    if(pin == null) {
                        // If the model has no pin with that id, the search moves to the element
                        // owning the parent cell and looks for the id in its Inputs, then its
                        // Outputs.
                        ICFCElement parentElement = impl.Find((pinCell.Parent as CFCCell).ItemId) as ICFCElement;
                        if(parentElement != null) {
                            if(parentElement.Inputs.IndexOf(pinCell.ItemId) >= 0) {
                                pin = parentElement.Inputs[parentElement.Inputs.IndexOf(pinCell.ItemId)] as ICFCPin;
                            } else if(parentElement.Outputs.IndexOf(pinCell.ItemId) >= 0) {
                                pin = parentElement.Outputs[parentElement.Outputs.IndexOf(pinCell.ItemId)] as ICFCPin;
                            }
                        }
                    }

                    if(pin != null) {
                        // A flag is cleared when none of the pin's connections is in the collision
                        // list. For a pin with connections 7 and 9, collisions {9} keep the flag,
                        // while collisions {3} clear it.
                        if(!Common.GetAssociatedConnections(Host.GetReducedImplementationObject(false), pin).Any(p => collisionsIds.Any(t => t == p.Id)))
                            pinCell.IsCollisionDetected = false;
                    }
                }
            }
        }

        /// <summary>
        /// This removes cells depth-first from both the dictionary and the control. A child that is
        /// not a CFCCell is skipped together with its own children.
        /// </summary>
        private void RemoveCells(GfxCellCollection cells) {
            foreach(GfxCell c in cells) {
                CFCCell cfcCell = c as CFCCell;
                if(cfcCell != null) {
                    // Cells are keyed by ItemId, so each removal frees that item's slot for the
                    // next paint.
                    _cells.Remove(cfcCell.ItemId);
                    Control.Cells.Remove(cfcCell);
                    if((cfcCell.Cells != null) &&
                        (cfcCell.Cells.Count > 0)) {
                        RemoveCells(cfcCell.Cells);
                    }
                }
            }
        }

        /// <summary>
        /// Adds given cell to the internal dictionary of cells. Called during the validate. 
        /// Attach to TextCell events or add the correct color to the PinCell there.
        /// </summary>
        /// <param name="cell">
        /// The cell.
        /// </param>
        public void AddCell(CFCCell cell) {
            // The cell is registered under its ItemId, and the indexer replaces any earlier cell
            // with the same id rather than failing.
            if(cell == null) {
                throw new ArgumentNullException("cell");
            }
            _cells[cell.ItemId] = cell;
            // These are the four handlers that the full rebuild in Validate detaches again before
            // clearing the cells.
            if(cell is CFCTextCell) {
                (cell as CFCTextCell).BeforeEdit += OnTextCellBeforeEdit;
                (cell as CFCTextCell).EditDone += OnTextCellEditDone;
                (cell as CFCTextCell).AfterEdit += OnTextCellAfterEdit;
                (cell as CFCTextCell).TextChanged += OnTextCellTextChanged;
            }
            else if(cell is CFCPinCell) {
                // A pin cell's pen is chosen from the ids of its connections and the monitored
                // connections when inline monitoring is active. If that yields no pen, the default
                // pen is used. Pins missing from the model keep whatever pen they had.
                ICFCPin pin = Host.ImplementationObject.Find(cell.ItemId) as ICFCPin;

                if(pin != null) {
                    IList<ICFCConnection> connections = Common.GetAssociatedConnections(Host.ImplementationObject, pin);
                    (cell as CFCPinCell).Pen = GetPenForConnection(connections.Select(p => p.Id), InlineMonitoring != null ? this.InlineMonitoring.MonitoredConnections : null);
                    //If there is no special pen, take default
                    if((cell as CFCPinCell).Pen == null) {
                        (cell as CFCPinCell).Pen = Common.PEN_DEFAULT;
                    }
                }
            }
        }

        /// <summary>
        /// Retrives the corresponding cell of the list with the cells with the ItemId as key.
        /// </summary>
        /// <param name="nItemId">
        /// The n Item Id.
        /// </param>
        /// <returns>
        /// The PELTELOR.ElreVia.Controls.GfxCell.
        /// </returns>
        public GfxCell GetCellForItem(long nItemId) {
            // This returns null both for an unknown id and for a stored cell that is not a
            // GfxCell.
            IGfxCell cell = null;
            _cells.TryGetValue(nItemId, out cell);
            return cell as GfxCell;
        }

        /// <summary>
        /// The interface version returns the stored cell as it is, without narrowing it to GfxCell.
        /// </summary>
        IGfxCell ICFCViewModel.GetCellForItem(long itemId) {
            IGfxCell cell = null;
            _cells.TryGetValue(itemId, out cell);
            return cell;
        }

        /// <summary>
        /// The routing table.
        /// </summary>
        public RoutingTable RoutingTable {
            get { return _routingTable; }
        }

        /// <summary>
        /// returns the position of the last MouseUpEvents or NullPoint
        /// </summary>
        public Point MousePositionOnUp {
            get {
                return _mousePosition;
            }
        }

        /// <summary>
        /// For printing purposes only.
        /// </summary>
        internal int PageMarginWidth {
            get { return _pageMarginWidth; }
        }

        /// <summary>
        /// For printing purposes only.
        /// </summary>
        internal Size PageSize {
            get { return _pageSize; }
        }

        /// <summary>
        /// Internal grid size used by this control, ie: GfxEdControl.CellSize * GridSize == the grid size shown to the user. Autocalculated.
        /// In pixels. Always greater 0.
        /// </summary>
        public int GridSize {
            get {
                // A negative cached value means the size has not been measured yet. After the
                // first measurement the value is reused until something else resets it.
                if(_cachedGridSize < 0) {
                    using(Graphics g = Control.CreateGraphics()) {
                        if(PrintMode) {
                            g.PageUnit = GraphicsUnit.Millimeter;
                            g.PageScale = (float)0.1;
                        }
                        Font f;
                        // The control's own font is used when the attributes still hold the CFC
                        // default font, with the same name and size. Otherwise the configured font
                        // is measured.
                        if(Attrs.Font.Name == _cfcDefaultFont.Name &&
                            Attrs.Font.Size == _cfcDefaultFont.Size) {
                            f = Control.Font;
                        }
                        else {
                            f = Attrs.Font;
                        }
                        // The grid size is the height of a sample string containing letters,
                        // digits and underscore, plus 2. In print mode this is in tenths of a
                        // millimetre rather than pixels.
                        this._cachedGridSize = g.MeasureString("abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_", f).ToSize().Height + 2;
                    }

                }
                return this._cachedGridSize;
            }
        }

        internal long? AddPinToComplexElementId {
            get { return _nAddPinToComplexElementId; }
            set { _nAddPinToComplexElementId = value; }
        }

        /// <summary>
        /// Converts a rectangle in pixels to a rectangle in grid cells.
        /// </summary>
        /// <param name="rect">rectangle in pixels</param>
        /// <returns>rectangle in grid cells</returns>
        public Rectangle PixelToGrid(Rectangle rect) {
            // Each component is divided with integer division, which truncates toward zero. With
            // GridSize 16, an x of 47 becomes 2, and converting back with GridToPixel gives 32,
            // not 47.
            return new Rectangle(rect.X / this.GridSize, rect.Y / this.GridSize,
                rect.Width / this.GridSize, rect.Height / this.GridSize);                
        }

        /// <summary>
        /// Converts a point in pixels to a point in grid cells.
        /// </summary>
        /// <param name="point">point in pixels</param>
        /// <returns>point in grid cells</returns>
        public Point PixelToGrid(Point point) {
            // Negative coordinates also truncate toward zero, so -5 becomes 0 rather than -1.
            return new Point(point.X / this.GridSize, point.Y / this.GridSize);
        }

        /// <summary>
        /// Converts a size in pixels to a size in grid cells.
        /// </summary>
        /// <param name="size">size in pixels</param>
        /// <returns>size in grid cells</returns>
        public Size PixelToGrid(Size size) {
            return new Size(size.Width / this.GridSize, size.Height / this.GridSize);
        }

        /// <summary>
        /// Converts a grid cell rect to its size in pixels.
        /// </summary>
        /// <param name="rect">size in grid cells</param>
        /// <returns>size in pixels</returns>
        public Rectangle GridToPixel(Rectangle rect) {
            // Each component is multiplied by GridSize, so a grid rectangle (2, 3, 4, 1) with
            // GridSize 16 becomes (32, 48, 64, 16).
            return new Rectangle(rect.X * this.GridSize, rect.Y * this.GridSize,
                rect.Width * this.GridSize, rect.Height * this.GridSize);                                
        }

        /// <summary>
        /// Converts a grid cell point to its size in pixels.
        /// </summary>
        /// <param name="point">point in grid cells</param>
        /// <returns>point in pixels</returns>
        public Point GridToPixel(Point point) {
            return new Point(point.X * this.GridSize, point.Y * this.GridSize);
        }

        /// <summary>
        /// Converts a grid cell size to its size in pixels.
        /// </summary>
        /// <param name="size">size in grid cells</param>
        /// <returns>size in pixels</returns>
        public Size GridToPixel(Size size) {
            return new Size(size.Width * this.GridSize, size.Height * this.GridSize);
        }

        /// <summary>
        /// Selects a single item. Any previous selection is lost.
        /// </summary>
        /// <param name="nItemId">
        /// The n Item Id.
        /// </param>
        /// <param name="bEnsureVisible">
        /// The b Ensure Visible.
        /// </param>
        public void Select(long nItemId, bool bEnsureVisible) {
            this.Select(new long[] { nItemId }, bEnsureVisible);
        }

        /// <summary>
        /// Selects all items given in the list (even FBD-out). Any previous selection is lost.
        /// </summary>
        /// <param name="itemIds">
        /// The item IDs.
        /// </param>
        public void Select(long[] itemIds, bool bEnsureVisible) {

            try {
                if(itemIds == null) {
                    throw new ArgumentNullException("itemIds");
                }
                Control.BeginUpdate();
                Control.BeginMultiSelection();
                // The caller's array is sorted in place, which Array.BinarySearch below requires.
                Array.Sort(itemIds);
                LList<GfxCell> cellsToVisible = new LList<GfxCell>();
                // Every registered cell is tested against the sorted ids. Ids that have no cell
                // are ignored without error.
                foreach(long id in _cells.Keys) {
                    if(Array.BinarySearch(itemIds, id) >= 0) {
                        GfxCell cell = this.GetCellForItem(id);
                        Debug.Assert(cell != null);
                        cell.Selected = true;
                        cellsToVisible.Add(cell);
                    }
                }
                // Scrolling happens only when asked for and when at least one id matched a cell.
                if(bEnsureVisible && cellsToVisible != null && cellsToVisible.Count > 0) {
                    Control.EnsureVisible(cellsToVisible.ToArray());
                }
            }
            finally {
                Control.EndUpdate();
                Control.EndMultiSelection();
            }
        }

        /// <summary>
        /// Selects all items. Any previous selection is lost.
        /// </summary>
        public void SelectAll() {
            try {
                // _bDuringSelectAll stays set while the cells are being selected, and the
                // selection change is raised once at the end.
                _bDuringSelectAll = true;
                Control.BeginUpdate();
                Control.BeginMultiSelection();
                // Only basic element cells are selected. Their nested cells such as pins and texts
                // are left as they are.
                foreach(CFCCell cell in this._cells.Values) {
                    if(cell is CFCBasicElementCell) {
                        cell.Selected = true;
                    }
                }
            }
            finally {
                Control.EndUpdate();
                Control.EndMultiSelection();
                _bDuringSelectAll = false;
                // This is raised in the finally block, so listeners are notified even if selecting
                // a cell throws.
                this.Host.RaiseSelectionChanged(new CFCSelectionChangedEventArgs(this.SelectedItems));
            }
        }

        /// <summary>
        /// Deselects all items. Any previous selection is lost.
        /// </summary>
        public void DeselectAll() {
            // Text cells that are being edited end their edit before the control clears the
            // selection.
            foreach(GfxCell c in Control.SelectedCells) {
                if(c is CFCTextCell) {
                    (c as CFCTextCell).EndEdit(false, false);
                }
            }
            Control.DeselectAll();
        }

        /// <summary>
        /// The selected items.
        /// </summary>
        public long[] SelectedItems {
            get {
                // The list is built only when no cached array exists, and it is sorted in
                // ascending order. This getter never clears the cache itself.
                if(_cachedSelection == null) {
                    LList<long> selected = new LList<long>();
                    foreach(long id in this._cells.Keys) 
                        if(this.GetCellForItem(id).Selected) 
                            selected.Add(id);
                    _cachedSelection = selected.ToArray();
                    if(_cachedSelection != null) 
                        Array.Sort(_cachedSelection);
                }
                return _cachedSelection;
            }
        }

        /// <summary>
        /// Marks the beginning of a structural update. Prevents validate while in bulk update operations. Reference counted.
        /// </summary>
        internal void BeginUpdate(bool structuralChanges) {
            // The control's update bracket is opened on every call, but only structural calls
            // raise the counter that holds back Validate. Each call must be matched by EndUpdate
            // with the same argument.
            Control.BeginUpdate();
            if(structuralChanges)
                ++_updateCount;
        }

        /// <summary>
        /// Marks the end of a structural update. Prevents validate while in bulk update operations. Reference counted. 
        /// Performs a validate after the last call.
        /// </summary>
        internal void EndUpdate(bool structuralChanges) {
            if(structuralChanges) {
                // Math.Max keeps the counter from going below 0, so an unmatched structural
                // EndUpdate still leads to a Validate.
                _updateCount = Math.Max(0, _updateCount - 1);
                if(_updateCount == 0) {
                    // Validate runs before Control.EndUpdate, so the rebuild happens while the
                    // control's own update bracket is still open.
                    Validate();
                }
            }
            Control.EndUpdate();
            // The unroutable-connection selection list is emptied on every EndUpdate, whether
            // structural or not.
            _selectedUnroutableConnnections.Clear();
        }

        /// <summary>
        /// Performs a SnapToGrid operation on the given point: P ==> P - (P % GridSize).
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        /// <returns>
        /// The PELTELOR.ElreVia.CFCEditor.Point.
        /// </returns>
        public Point SnapToGrid(Point point) {
            // For example, with GridSize 16 the point (47, 33) snaps to (32, 32). Because of
            // truncation toward zero, -5 snaps to 0, not to -16.
            return new Point(point.X / this.GridSize * this.GridSize, point.Y / this.GridSize * this.GridSize);
        }

        /// <summary>
        /// Invalidates items at the parent (junction, FB or FBInitCall) as well as on the buddies (ie other FBs) connected. 
        /// </summary>
        /// <param name="element">
        /// The element.
        /// </param>
        private void InvalidateBuddies(ICFCElement element) {
            // For every connection of the element, each owner up the chain from the source pin is
            // invalidated with true, and each owner up from the destination pin with false.
            foreach(ICFCConnection conn in Common.GetAssociatedConnections(Host.ImplementationObject, element)) {
                ICFCItem sourceTemp = Host.ImplementationObject.Find(conn.SourcePinId);
                if(sourceTemp != null) {
                    // When the loop runs, the top-level owner is invalidated inside it and again
                    // after it. When the pin has no owner item, the pin itself is invalidated.
                    while((sourceTemp != null) && 
                        (sourceTemp.OwningList != null) &&
                        (sourceTemp.OwningList.Owner is ICFCItem)) {
                        sourceTemp = sourceTemp.OwningList.Owner as ICFCItem;
                        Invalidate(sourceTemp.Id, true);
                    }
                    // sourceTemp is known to be non-null here, because the loop only moves to a
                    // non-null owner.
                    Invalidate(sourceTemp.Id, true);
                }
                ICFCItem destTemp = Host.ImplementationObject.Find(conn.DestinationPinId);
                if(destTemp != null) {
                    while((destTemp != null) &&
                        (destTemp.OwningList != null) &&
                        (destTemp.OwningList.Owner is ICFCItem)) {
                        destTemp = destTemp.OwningList.Owner as ICFCItem;
                        Invalidate(destTemp.Id, false);
                    }
                    Invalidate(destTemp.Id, false);
                }
            }
            // This Validate consumes the ids marked so far. In the item handlers, only the ids
            // marked after this call reach the handler's own closing Validate.
            Validate();
        }

        internal void HandleItemAdded(CFCItemEventArgs e) {

            // While change events are ignored, nothing is marked invalid and no rebuild is
            // triggered for this item.
            if(IgnoreItemChangedEvents) {
                return;
            }
            // invalidate parents
            ICFCItem tempElem = e.Item;
            // After the loop, tempElem is the top-level owner, or the item itself when it has no
            // owning item. Every owner passed on the way up is invalidated.
            while((tempElem != null) &&
                (tempElem.OwningList != null) &&
                (tempElem.OwningList.Owner is ICFCItem)) {
                tempElem = tempElem.OwningList.Owner as ICFCItem;
                Invalidate(tempElem.Id, false);
            }

            // new element? --> invalidate buddies as well
            if(tempElem is ICFCElement) {
                InvalidateBuddies(tempElem as ICFCElement);
            }

            // new connection? --> invalidate source and destination pin
            else if(tempElem is ICFCConnection) {
                Invalidate((tempElem as ICFCConnection).SourcePinId, false);
                Invalidate((tempElem as ICFCConnection).DestinationPinId, false);
            }

            Invalidate(e.Item.Id, false);
            Validate();
        }

        internal void HandleItemChanged(CFCItemChangedEventArgs e) {

            if(IgnoreItemChangedEvents) {
                return;
            }
            // invalidate parents
            ICFCItem tempElem = e.Item;

            while((tempElem != null) &&
                (tempElem.OwningList != null) &&
                (tempElem.OwningList.Owner is ICFCItem)) {
                tempElem = tempElem.OwningList.Owner as ICFCItem;
                Invalidate(tempElem.Id, false);
            }

            // element? --> invalidate buddies as well
            if(tempElem is ICFCElement) {            
                InvalidateBuddies(tempElem as ICFCElement);
            }

            // connection? --> invalidate source and destination pin
            else if(tempElem is ICFCConnection) {
                // Unlike the add and remove handlers, a changed connection invalidates its source
                // and destination pins with true.
                Invalidate((tempElem as ICFCConnection).SourcePinId, true);
                Invalidate((tempElem as ICFCConnection).DestinationPinId, true);
            }

            // The item itself is marked last, after any Validate that InvalidateBuddies performed,
            // so it is handled by the Validate below.
            Invalidate(e.Item.Id, false);
            Validate();
        }

        internal void HandleItemRemoved(CFCItemEventArgs e) {
            if(IgnoreItemChangedEvents) {
                return;
            }
            // invalidate parents
            ICFCItem tempElem = e.Item;
            while((tempElem != null) &&
                (tempElem.OwningList != null) &&
                (tempElem.OwningList.Owner is ICFCItem)) {
                tempElem = tempElem.OwningList.Owner as ICFCItem;
                Invalidate(tempElem.Id, false);
            }

            // element? --> invalidate buddies as well
            if(tempElem is ICFCElement) {            
                InvalidateBuddies(tempElem as ICFCElement);
            }

            // connection? --> invalidate source and destination pin
            else if(tempElem is ICFCConnection) {
                // A removed connection's pins are invalidated so their cells are repainted without
                // the connection.
                Invalidate((tempElem as ICFCConnection).SourcePinId, false);
                Invalidate((tempElem as ICFCConnection).DestinationPinId, false);
            }

            Invalidate(e.Item.Id, false);
            Validate();
        }

        private void OnTextCellBeforeEdit(object sender, System.ComponentModel.CancelEventArgs e) {
            if(sender is CFCTextCell) {
               EnableGroupByCFCTextCell(sender as CFCTextCell, true);
            }
        }

        private void EnableGroupByCFCTextCell(CFCTextCell textCell, bool bEnable) {
            // The loop climbs to the root cell of the text cell, which is normally the element
            // cell that owns the text.
            GfxCell parent = textCell.Parent;
            while(parent != null && parent.Parent != null) {
                parent = parent.Parent;
            }

            // Grouping only matters when the root is an element cell whose model item is an
            // ICFCItem5 that belongs to a group.
            if(parent != null && parent is CFCBasicElementCell) {
                ICFCItem5 parentItem = Host.ImplementationObject.Find((parent as CFCBasicElementCell).ItemId) as ICFCItem5;
                if(parentItem != null && parentItem.IsPartOfAGroup) {
                    // Every element cell sharing the group id, including the root itself, is
                    // switched on before an edit and off after it, through the BeforeEdit and
                    // EditDone handlers.
                    foreach(long elemId in Host.ImplementationObject.Items.OfType<ICFCItem5>().Where(item => item.ElementGroupId == parentItem.ElementGroupId).Select(p => p.Id)) {
                        CFCBasicElementCell cell = GetCellForItem(elemId) as CFCBasicElementCell;
                        if(cell != null) {
                            cell.GroupEnabled = bEnable;
                        }
                    }
                }
            }
        }

        private void OnTextCellEditDone(object sender, EventArgs e) {
            if(sender is CFCTextCell) {
                EnableGroupByCFCTextCell(sender as CFCTextCell, false);
            }
        }

        private void OnTextCellAfterEdit(object sender, AfterEditCancelEventArgs e) {
            // If Host refuses the modification, the edit is cancelled, so the text change never
            // reaches the model.
            if(!Host.AttemptToModify()) {
                e.Cancel = true;
                return;
            }
        }
        #endregion
    }
}
