using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal partial class GfxEdAdapter : ICFCViewModel, IDisposable
    {
        #region Fields

        private long[] _cachedSelection;
        private RoutingTable _routingTable;
        private Rectangle _dragLimitRect;
        private bool _duringValidate;
        private int _updateCount;
        private Rectangle _lastVisibleCanvas;
        private System.Windows.Forms.ToolTip _toolTip;
        private bool _windowInFront;
        private bool _hovered;
        private long _hoverStartTicks;
        private bool _visible;
        private bool _visibilityChangeNotificationEnabled;
        private Size _pageSize;
        private int _pageMarginWidth;
        private PELTELOR.ElreVia.ControlsContrib.CommandBar.CommandBarContextMenu _routingContextMenu;
        private ICFCLineSegment _lineSegment;
        private Point _mousePosition;
        private long[] _collisionIds;
        private bool _bPaintRubberline;
        private Guid? _nSelectedGroup;
        private LDictionary<TypeClass, Color> _lineColors;
        private Hashtable _connectionColorTable;
        private DateTime? _scrollTime;
        private bool _bRefreshColors;
        private ICFCRoutingImplementationObject _printImpl;
        private bool _bShowGridPoints;
        private bool _bAdviseUserDialogShownDuringValidate;
        private long? _nAddPinToComplexElementId;
        private bool _bFontChangedHandled;
        private bool _bDuringSelectionChanged;
        private bool _bDuringSelectAll;
        private static IHost s_dndSourceHost;
        private static Guid s_dndBeginDragObjectGuid;
        private static Guid s_dndEndDragObjectGuid;
        private static bool s_dndSnapToX;
        private static bool s_inOrOutputInMargin;
        private LDictionary<long, IGfxCell> _cells = new LDictionary<long, IGfxCell>();
        private int _cachedGridSize = -1;
        private LHashSet<long> _invalidItems = new LHashSet<long>();
        private LHashSet<long> _invalidConnections = new LHashSet<long>();
        private Rectangle _toolTipRectangle = Rectangle.Empty;
        private Point _currentMousePosition = Point.Empty;
        private Point _currentHoverPosition = Point.Empty;
        private readonly Font _cfcDefaultFont = new Font(FontFamily.GenericSansSerif, 8.25f);
        private LHashSet<long> _selectedUnroutableConnnections = new LHashSet<long>();
        private LDictionary<long, long> _forceValueCache = new LDictionary<long, long>();

        #endregion

        #region Implementation

        public GfxEdAdapter(IHost host, GfxEdControl control, bool bPrintMode, bool bPaintRoutingButton, bool readOnly) {
            if (host == null) {
                throw new ArgumentNullException("host");
            }

            if (control == null) {
                throw new ArgumentNullException("control");
            }

            this.Host = host;
            this.Control = (CFCGfxEdControl)control;

            this.Control.AdditionalPaint += new PaintEventHandler(OnAdditionalPaint);
            this.Control.AdditionalPaintBelow += new PaintEventHandler(OnAdditionalPaintBelow);
            this.Control.SelectionChanged += new EventHandler(OnSelectionChanged);
            this.Control.MouseDown += new MouseEventHandler(OnMouseDown);
            this.Control.MouseUp += new MouseEventHandler(OnMouseUp);
            this.Control.MouseMove += new MouseEventHandler(OnMouseMove);
            this.Control.MouseLeave += new EventHandler(OnMouseLeave);
            this.Control.KeyDown += new KeyEventHandler(OnKeyDown);
            this.Control.KeyPress += new KeyPressEventHandler(OnKeyPress);
            this.Control.DragDrop += new DragEventHandler(OnDragDrop);
            this.Control.NeighborCellHandler = MyNeighborCellHandler;
            this.Control.DragEnter += new DragEventHandler(OnDragEnter);
            this.Control.DragOver += new DragEventHandler(OnDragOver);
            this.Control.Scroll += new ScrollEventHandler(OnScroll);
            this.Control.SizeChanged += new EventHandler(OnSizeChanged);
            this.Control.PaintOverlay += new PaintEventHandler(OnPaintOverlay);
            this.Control.DoubleClick += new EventHandler(OnDoubleClick);
            this.Control.Scroll += new ScrollEventHandler(OnControlScroll);
            this.Control.ZoomFactorChanged += new EventHandler(OnControlZoomFactorChanged);
            this.Control.MouseWheel += new MouseEventHandler(OnControlMouseWheel);


            APEnvironment.OptionStorage.OptionChanged += new OptionEventHandler(OnOptionChanged);
            Attrs.AttributsChanged += new AttributsChangedEventHanlder(OnAttributsChanged);
            this.PrintMode = bPrintMode;
            this.PaintRoutingButton = bPaintRoutingButton;
            this.ReadOnly = readOnly;

            this.CutExecutor = new CutExecutorImpl(this);
            this.CopyExecutor = new CopyExecutorImpl(this);
            this.PasteExecutor = new PasteExecutorImpl(this);
            this.DeleteExecutor = new DeleteExecutorImpl(this);
            this.NegateExecutor = new NegateExecutorImpl(this);
            this.ConnectSelectedPinsExecutor = new ConnectSelectedPinsExecutorImpl(this);
            this.EnEnoExecutor = new EnEnoExecutorImpl(this);
            this.SetResetRefExecutor = new SetResetRefExecutorImpl(this);
            this.MoveUpExecutor = new MoveUpExecutorImpl(this);
            this.MoveDownExecutor = new MoveDownExecutorImpl(this);
            this.SendToFrontExecutor = new SendToFrontExecutorImpl(this);
            this.SendToBackExecutor = new SendToBackExecutorImpl(this);
            this.OrderByDataFlowExecutor = new OrderByDataFlowExecutorImpl(this);
            this.OrderByTopologyExecutor = new OrderByTopologyExecutorImpl(this);
            this.EditWorkingSheetExecutor = new EditWorkingSheetExecutorImpl(this);
            this.EditPageSizeExecutor = new EditPageSizeExecutorImpl(this);
            this.SetExecutionOrderExecutor = new SetExecutionOrderExecutorImpl(this);
            this.EditParametersExecutor = new EditParametersExecutorImpl(this);
            this.ResetPinsExecutor = new ResetPinsExecutorImpl(this);
            this.RemoveUnusedPinsExecutor = new RemoveUnusedPinsExecutorImpl(this);
            this.ConnectionMarkExecutor = new ConnectionMarkExecutorImpl(this);
            this.SelectConnectedPinsExecutor = new SelectConnectedPinsExecutorImpl(this);
            this.AddInputPinToComplexElementExecutor = new AddInputPinToComplexElementExecutorImpl(this);
            this.AddOutputPinToComplexElementExecutor = new AddOutputPinToComplexElementExecutorImpl(this);
            this.IncurPreparedParametersExecutor = new IncurPreparedParametersExecutorImpl(this);
            this.ClearPreparedParametersExecutor = new ClearPreparedParametersExecutorImpl(this);
            this.PrepareBoxForForceExecutor = new PrepareBoxForForceExecutorImpl(this, this.PromptReflectionAttributeDetected);

            _toolTip = new System.Windows.Forms.ToolTip();
            // -1 means no current position.
            this.CurrentPositionId = -1;

            APEnvironment.LanguageModelMgr.SignatureChanged += OnLMMSignatureChanged;
            APEnvironment.LanguageModelMgr.SignatureInserted += OnLMMSignatureChanged;
            APEnvironment.LanguageModelMgr.SignatureDeleted += OnLMMSignatureChanged;
            APEnvironment.ObjectMgr.ProjectLoadFinished += OnObjectMgrProjectLoadFinished;
            // The breakpoint manager can be absent, in which case breakpoint events are not
            // subscribed.
            if (APEnvironment.BPMgrOrNull != null) {
                APEnvironment.BPMgrOrNull.BreakpointSet += OnBreakpointSet;
                APEnvironment.BPMgrOrNull.BreakpointCleared += OnBreakpointSet;
            }
            _lineColors = OptionsHelper.LineColors;
            this.ShowBoxIcon = OptionsHelper.ShowBoxIcon;

            this.UpdateOptions();
        }



        #region Prompt

        private bool PromptReflectionAttributeDetected(string stType)
        {
            string message = string.Format(Strings.Error_SignatureContainsReflectionAttribute, stType);
            return APEnvironment.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.Yes, "PrompRefectionBroken") == PromptResult.Yes;
        }

        #endregion Prompt

        private void OnBreakpointSet(object sender, BPEventArgs e)
        {
            this.UpdateBreakpoints(e.Breakpoint);
        }

        internal void UpdateBreakpoints(IBP breakpoint)
        {
            // Breakpoints from other projects or objects are ignored; only watchpoints trigger the
            // online mode update.
            if (breakpoint.ProjectHandle == this.Host.ProjectHandle && breakpoint.ObjectGuid == this.Host.ObjectGuid)
            {
                IBP4 breakpoint4 = breakpoint as IBP4;
                // A breakpoint that is not an IBP4 counts as no watchpoint.
                if (breakpoint4?.Watchpoint ?? false)
                {
                    AdaptOnlineMode();
                }
            }
        }

        internal IDictionary<long, long> ForcedValueCache
        {
            get { return _forceValueCache; }
        }

        private void RebuildForcedValueCache()
        {
            // The cache is cleared first so that it holds nothing stale even when the project or
            // object no longer exists or an exception ends the rebuild.
            _forceValueCache.Clear();
            try
            {
                if (APEnvironment.ObjectMgr.ExistsProject(Host.ProjectHandle) && APEnvironment.ObjectMgr.ExistsObject(Host.ProjectHandle, Host.ObjectGuid))
                {
                    Guid guid = Common.GetApplicationGuid(Host.ProjectHandle, Host.ObjectGuid);

                    IBP[] breakpoints = APEnvironment.BPMgrOrNull?.GetBreakpoints(guid, Host.ProjectHandle, Host.ObjectGuid);
                    if (breakpoints != null)
                    {
                        foreach (IBP bp in breakpoints)
                        {
                            IBP4 bp4 = bp as IBP4;
                            if (!String.IsNullOrEmpty(bp4?.CodeToExecute))
                            {
                                //Get box to check:
                                ICFCElement element = this.Host.ImplementationObject.Find(bp.Position) as ICFCElement;
                                // Only function block calls are checked; other element kinds never
                                // enter the forced value cache.
                                if (element != null && element.KindOfCall == KindOfCall.FunctionBlockCall)
                                {
                                    //Compare pre-assignments with breakpoint code:
                                    foreach (ICFCPin pin in element.Inputs)
                                    {
                                        ICFCText objText = Common.GetTextForPin(pin);

                                        // Contains is case-sensitive while the IndexOf below
                                        // ignores case, so a pin text is matched only when its
                                        // exact casing appears; IndexOf then still finds its first
                                        // occurrence in any casing.
                                        if (bp4.CodeToExecute.Contains(objText.Text))
                                        {
                                            int nStart = bp4.CodeToExecute.IndexOf(objText.Text, StringComparison.InvariantCultureIgnoreCase);
                                            // The search for the terminating semicolon starts at
                                            // the pin text, so the assignment is read up to the
                                            // first ';' after it.
                                            int nEnd = bp4.CodeToExecute.IndexOf(';', nStart);
                                            // Both indices must be found; a pin text without a
                                            // following ';' is ignored.
                                            if (nStart >= 0 && nEnd >= 0)
                                            {
                                                // The slice includes the semicolon; with code "a :=
                                                // 5;" and pin text "a" it yields "a := 5;".
                                                string stValue = bp4.CodeToExecute.Substring(nStart, nEnd - nStart + 1).TrimEnd();
                                                if (stValue.Contains(":="))
                                                {
                                                    // Only statements containing ":=" count as forced
                                                    // values; the cache maps the pin id to the id of its
                                                    // text object.
                                                    _forceValueCache[pin.Id] = objText.Id;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception)
            {

            }
        }


        private void OnControlZoomFactorChanged(object sender, EventArgs e)
        {
            this.AdjustMonitoringArea();
        }


        private void OnAttributsChanged(object sender, EventArgs e)
        {
            // Layout is rebuilt only if the object may be modified; routing paths are cleared so
            // Validate recomputes them under the new attributes.
            if (!this.Control.IsDisposed && this.Host.AttemptToModify())
            {

                // Resetting to -1 forces the grid size to be read again.
                _cachedGridSize = -1;
                this.Host.RoutingImplementationObject.RoutingPaths.Clear();
                this.InvalidateAll();
                this.Validate();
            }
        }



        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            if (e.OptionKey.Name == OptionsHelper.OptionKey.Name && !this.Control.IsDisposed)
            {
                this.UpdateOptions();
            }
        }


        /// <summary>
        /// Set Language Editor Options for Grid Canvas
        /// </summary>
        private void UpdateOptions()
        {
            _bShowGridPoints = OptionsHelper.DisplayGrid;
            _lineColors = OptionsHelper.LineColors;
            _bRefreshColors = true;

            if (this.InlineMonitoring != null)
            {
                this.InlineMonitoring.Refill(this.Host, true);
                AdjustMonitoringArea();
            }

            // A change of the box icon setting alters element sizes, so all routing paths are
            // discarded and the diagram is revalidated, but only if the object can be modified;
            // otherwise the old setting is kept and the check repeats on the next option change.
            if (this.ShowBoxIcon != OptionsHelper.ShowBoxIcon)
            {
                if (Host.AttemptToModify())
                {
                    this.ShowBoxIcon = OptionsHelper.ShowBoxIcon;

                    Host.RoutingImplementationObject.RoutingPaths.Clear();
                    this.InvalidateAll();
                    this.Validate();
                }
            }

            Attrs.Update();

            _scrollTime = DateTime.Now;
        }

        private void OnObjectMgrProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            RebuildForcedValueCache();

            _scrollTime = DateTime.Now;
        }

        private void OnLMMSignatureChanged(object sender, SignatureChangedEventArgs e)
        {
            _scrollTime = DateTime.Now;
        }

        private void OnControlMouseWheel(object sender, MouseEventArgs e)
        {
            _scrollTime = DateTime.Now;
            AdjustMonitoringArea();
        }

        private void OnControlScroll(object sender, ScrollEventArgs e)
        {
            _scrollTime = DateTime.Now;
            AdjustMonitoringArea();
        }


        private void OnDoubleClick(object sender, EventArgs e)
        {
            // Values are prepared on double-click only in online monitoring with the prepare
            // option enabled, and only for watch boxes of elements.
            if (this.InlineMonitoring != null && OptionsHelper.PrepareValuesOnline)
            {
                Point position = this.Control.PointToClient(System.Windows.Forms.Control.MousePosition);
                Point ptCanvas = this.Control.PointToCanvas(position);
                WatchBox hoveredItem = this.InlineMonitoring.GetWatchBoxAt(ptCanvas);

                if (hoveredItem != null && hoveredItem.Item is ICFCElement)
                {
                    hoveredItem.PrepareValue();
                }
            }
        }

        private void OnPaintOverlay(object sender, PaintEventArgs e)
        {
            if (this.PaintRoutingButton)
            {
                // The filter rectangle is set to the button bounds while the button is painted and
                // cleared otherwise.
                this.Control.FilterRect = ExplicitRoutingButtonBounds;

                System.Drawing.Icon icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(ExplictRoutingCommand), "PELTELOR.ElreVia.CFCEditor.Resources.ExplicitRoutingSmallBackground.ico");

                System.Drawing.Brush backBrush = null;
                // The collision ids are stored on each overlay paint so other code can use the
                // last computed set; green means no collisions, red means at least one.
                _collisionIds = _routingTable.GetCollisionConnectionIds().ToArray();
                if ((_collisionIds?.Count() ?? 0) == 0)
                {
                    backBrush = System.Drawing.Brushes.LightGreen;
                }
                else
                {
                    backBrush = System.Drawing.Brushes.Red;
                }
                e.Graphics.FillRectangle(backBrush, ExplicitRoutingButtonBounds.X - 2, ExplicitRoutingButtonBounds.Y - 2, ExplicitRoutingButtonBounds.Width + 4, ExplicitRoutingButtonBounds.Height + 4);
                ControlPaint.DrawButton(e.Graphics, ExplicitRoutingButtonBounds, ButtonState.Flat);
                // The icon is centered assuming a 16 by 16 pixel size.
                e.Graphics.DrawIcon(icon, ExplicitRoutingButtonBounds.Left + ((ExplicitRoutingButtonBounds.Width - 16) / 2), ExplicitRoutingButtonBounds.Top + ((ExplicitRoutingButtonBounds.Height - 16) / 2));
            }
            else
            {
                this.Control.FilterRect = null;
            }

        }

        private Point GetGridPointMousePosition()
        {
            //Calc mouse position within grid coords:
            Point mousePosition= System.Windows.Forms.Control.MousePosition;
            Point clientPosition = this.Control.PointToClient(mousePosition);
            Point canvasPosition = this.Control.PointToCanvas(clientPosition);
            Point gridPosition = this.PixelToGrid(canvasPosition);
            return gridPosition;
        }

        #endregion


        #region Properties

        internal IHost Host { get; private set; }

        internal CFCGfxEdControl Control { get; private set; }

        internal bool PaintRoutingButton { get; set; }

        internal bool ReadOnly { get; set; }

        internal bool PrintMode { get; private set; }


        internal PELTELOR.ElreVia.Refactoring.IRefactoringUpdatePinsContext RefactoringUpdatePinsContext { get; set; }

        internal bool IgnoreItemChangedEvents { get; set; }

        internal ICommandExecutor CutExecutor { get; private set; }

        internal ICommandExecutor CopyExecutor { get; private set; }

        internal ICommandExecutor PasteExecutor { get; private set; }

        internal ICommandExecutor DeleteExecutor { get; private set; }

        internal ICommandExecutor NegateExecutor { get; private set; }

        internal ICommandExecutor ConnectSelectedPinsExecutor { get; private set; }

        internal ICommandExecutor EnEnoExecutor { get; private set; }

        internal ICommandExecutor<SetResetRef> SetResetRefExecutor { get; private set; }

        internal ICommandExecutor MoveUpExecutor { get; private set; }

        internal ICommandExecutor MoveDownExecutor { get; private set; }

        internal ICommandExecutor SendToFrontExecutor { get; private set; }

        internal ICommandExecutor SendToBackExecutor { get; private set; }

        internal ICommandExecutor OrderByDataFlowExecutor { get; private set; }

        internal ICommandExecutor OrderByTopologyExecutor { get; private set; }

        internal ICommandExecutor<object[]> EditWorkingSheetExecutor { get; private set; }

        internal ICommandExecutor<int[]> EditPageSizeExecutor { get; private set; }

        internal ICommandExecutor<int> SetExecutionOrderExecutor { get; private set; }

        internal IParameterCommandExecutor EditParametersExecutor { get; private set; }

        internal ICommandExecutor ResetPinsExecutor { get; private set; }

        internal ICommandExecutor RemoveUnusedPinsExecutor { get; private set; }

        internal ICommandExecutor ConnectionMarkExecutor { get; private set; }

        internal ICommandExecutor SelectConnectedPinsExecutor { get; private set; }

        internal ICommandExecutor AddInputPinToComplexElementExecutor { get; private set; }

        internal ICommandExecutor AddOutputPinToComplexElementExecutor { get; private set; }

        internal ICommandExecutor IncurPreparedParametersExecutor { get; private set; }

        internal ICommandExecutor ClearPreparedParametersExecutor { get; private set; }

        internal ICommandExecutor PrepareBoxForForceExecutor { get; private set; }

        public bool ShowBoxIcon { get; private set; }

        internal InlineMonitoring InlineMonitoring { get; private set; }

        internal long CurrentPositionId { get; private set; }

        #endregion

        internal void HandleCurrentImplementationObjectReplaced(ICFCImplementationObject implObj, bool changed)
        {
            ICFCImplementationObject2 implementation2 = implObj as ICFCImplementationObject2;
            if (changed && implementation2 != null)
            {
                Control.AutoUpdateCanvasSize = implementation2.AutoSizeCanvas;
                // With auto sizing on, the stored canvas size is not applied.
                if (!Control.AutoUpdateCanvasSize)
                {
                    Control.CanvasSize = GridToPixel(implementation2.CanvasSize);
                }
            }
        }

        #region ICFCViewModel Members
        public void Reload()
        {
            this.InvalidateAll();
            this.Validate();
            if (this.InlineMonitoring != null)
            {
                this.InlineMonitoring.Refill(this.Host, true);
                AdjustMonitoringArea();
            }

            // The font change is handled once: colliding connections are removed from the routing
            // table so Validate routes them again.
            if (OptionsHelper.FontChanged && !_bFontChangedHandled)
            {
                if (_routingTable != null)
                {
                    var collisions = _routingTable.GetCollisionConnectionIds();
                    // If there are no collisions, or the object cannot be modified, the flag is
                    // still set and nothing is rerouted.
                    if (collisions != null && collisions.Count() > 0 && Host.AttemptToModify())
                    {
                        foreach (long id in collisions)
                        {
                            ICFCConnection connection = Host.RoutingImplementationObject.Find(id) as ICFCConnection;
                            if (connection != null)
                            {
                                Common.RemoveConnectionOutOfRoutingTable(Host.RoutingImplementationObject.RoutingPaths, connection, false);
                            }
                        }
                        Validate();
                        _bFontChangedHandled = true;
                    }
                    else
                    {
                        _bFontChangedHandled = true;
                    }
                }
            }
        }

        public void Save(bool bCommit)
        {
            foreach (GfxCell cell in this.Control.SelectedCells)
            {
                if (cell is CFCTextCell)
                {
                    var synEdTextCell = cell as CFCSynEdTextCell;
                    // For syntax-editor text cells, editing is not ended while the language model
                    // is being updated by the editor's message indication controller.
                    if (synEdTextCell != null && this.Host is CFCEditor)
                    {
                        if (!((CFCEditor)this.Host).MessageIndicationController.DuringUpdateLanguageModel)
                        {
                            ((CFCTextCell)cell).EndEdit(!bCommit, false);
                        }
                    }
                    else
                    {
                        ((CFCTextCell)cell).EndEdit(!bCommit, false);
                    }
                }

            }

            ICFCImplementationObject2 implementation2 = Host.ImplementationObject as ICFCImplementationObject2;
            if (implementation2 != null)
            {
                // Canvas size is stored in grid units, the inverse of the GridToPixel conversion
                // used when the object is replaced.
                implementation2.AutoSizeCanvas = Control.AutoUpdateCanvasSize;
                implementation2.CanvasSize = PixelToGrid(Control.CanvasSize);
            }
        }

        private bool _allItemsAreInvalid = false;

        public void InvalidateAll()
        {
            // Only a flag is set; the actual redraw happens in later validation.
            _allItemsAreInvalid = true;
        }

        public void Invalidate(long nItemId, bool bInclConnections = false)
        {
            _invalidItems.Add(nItemId);
            if (bInclConnections)
            {
                ICFCElement element = this.Host.ImplementationObject.Find(nItemId) as ICFCElement;
                if (element != null)
                {
                    foreach (ICFCConnection connection in Common.GetAssociatedConnections(this.Host.ImplementationObject, element))
                    {
                        _invalidConnections.Add(connection.Id);
                        IGfxCell cell;
                        // Connections sharing the grid point of the source pin are also
                        // invalidated, since their routed lines may overlap there.
                        if (_cells.TryGetValue(connection.SourcePinId, out cell) && cell as GfxCell != null)
                        {
                            Point pt = this.PixelToGrid((cell as GfxCell).AbsoluteLocation);
                            var ids = _routingTable.GetConnectionIds(pt.X, pt.Y);
                            foreach (long id in ids)
                            {
                                _invalidConnections.Add(id);
                            }
                        }
                    }
                }
            }
        }

#if CFC_CELLS_BY_GRID_POSITION // another version of Cells, its keys grid positions; the build uses the one of GfxEdAdapter.enumerators.cs (cells by item id)
        public IEnumerable<IGfxCell> Cells
        {
            get
            {
                // With the working sheet hidden, the bound of int.MaxValue skips every key below
                // it, so only keys from that value upward are yielded; otherwise any key of -2 or
                // above passes.
                int colBound = this.Host.ImplementationObject is ICFCImplementationObject3 && ((ICFCImplementationObject3)this.Host.ImplementationObject).HideWorkingSheet ? int.MaxValue : -2;
                foreach (long nKeyPos in _cells.Keys)
                {
                    // Keys are compared as whole 64-bit values, so this filter acts mainly on the
                    // high half, i.e. the X coordinate; negative X always gives a negative key.
                    if (nKeyPos < colBound) continue;
                    // The key packs a signed X coordinate in the high 32 bits and Y in the low 32
                    // bits; a negative X marks a routing line cell rather than an element cell.
                    int x = (int)(nKeyPos >> 32);
                    int y = (int)(nKeyPos & unchecked((int)0xffffffff));
                    // Negative X identifies a line cell; its grid column is taken from x % 2,
                    // which in C# keeps the sign, so the result is 0 or -1 here.
                    if (x < 0)
                    {
                        // When Y is also negative the cell can hold several routing paths, each
                        // taken from the routing table and yielded only if it is still valid for
                        // its connection.
                        if (y < 0)
                        {
                            // Y is shifted right before the modulo, so for a key with y = -6 the
                            // row is (-6 >> 1) % 2 = -3 % 2 = -1.
                            Point pt = this.GridToPixel(new Point(x % 2, (y >> 1) % 2));
                            foreach (long nEntry in _routingTable.GetConnectionIds(x, y))
                            {
                                PELTELOR.ElreVia.CFCObject.ICFCRoutingPath routingPath = Host.RoutingImplementationObject.RoutingPaths[nEntry];
                                // A path whose connection no longer exists or no longer matches is
                                // dropped instead of drawn, so stale routing entries never produce
                                // line cells.
                                if (routingPath != null && _routingTable.IsValidPath(routingPath, Host.RoutingImplementationObject.Find(routingPath.ConnectionId) as PELTELOR.ElreVia.CFCObject.ICFCConnection))
                                {
                                    yield return new GfxEdLineCell(this.Host.ImplementationObject as ICFCRoutingImplementationObject, routingPath, x % 2, (y >> 1) % 2, pt.X, pt.Y);
                                }
                            }
                        }
                        else
                        {
                            // For a non-negative Y the row is used unchanged and a single routing
                            // path is looked up by the full key.
                            Point pt = this.GridToPixel(new Point(x % 2, y));
                            yield return new GfxEdLineCell(this.Host.ImplementationObject as ICFCRoutingImplementationObject, _routingTable.GetRoutingPath(nKeyPos), x % 2, y, pt.X, pt.Y);
                        }
                    }
                    else
                    {
                        IGfxCell cell;
                        // Element cells are yielded only if present and non-null, so null
                        // placeholders in the dictionary are skipped.
                        if (_cells.TryGetValue(nKeyPos, out cell) && cell != null)
                        {
                            yield return cell;
                        }
                    }
                }
            }
        }
#endif
        #endregion
    }
}
