/*
 * Ties the CFC editor's view to its model. It turns view-model commands into undoable actions
 * passed to Host.PerformAction, runs explicit routing and control point edits on the routing
 * implementation object, colours connections by data type or modification state, cycles through
 * routing collisions from a context menu, and works out the type and instance path for online use.
 * Most commands follow one order: check Host.AttemptToModify where needed, build an action from
 * the current Host state, then perform it. Nested executors do cut, copy and paste through the
 * clipboard format "CFC_GfxEdAdapter".
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ControlsContrib.CommandBar;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.POUImage;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// CFC editor for real time functionality, similar to a gfx editor
	/// </summary>
	internal partial class GfxEdAdapter : ICFCViewModel, IDisposable
	{
	    #region Variables

        #region Auto Routing
	    /// <summary>
	    /// Static, so the position in the collision list is shared by every adapter instance; each
	    /// show-next-collision click advances it, and it wraps back to 0 once it reaches the end of
	    /// the list.
	    /// </summary>
	    private static int _nCollisionIndex = 0;
        #endregion
        
        #region Explict Routing
        /// <summary>
        /// Maximum time available for complex routing (connections between element groups)
        /// </summary>
        private static readonly TimeSpan MAXIMUM_COMPLEX_ROUTING_TIMESPAN = new TimeSpan(1 * 1000 * 1000 * 10);

        /// <summary>
        /// Maximum time available for a single connection
        /// </summary>
        private static readonly TimeSpan MAXIMUM_SINGLE_CONNECTION_ROUTING_TIMESPAN = new TimeSpan(1 * 1000 * 1000);

        /// <summary>
        /// Minimum duration for the second attempt of simplistic routing function
        /// </summary>
        /// <remarks>
        /// Five times the time for a single connection routing job
        /// </remarks>
        private static readonly TimeSpan MINIMUM_SUBSEQUENT_SIMPLISTIC_ROUTING_TIMESPAN = new TimeSpan(MAXIMUM_SINGLE_CONNECTION_ROUTING_TIMESPAN.Ticks * 5); 

        /// <summary>
        /// Maximum time available for advanced routing
        /// </summary>
        private static readonly TimeSpan MAXIMUM_ADVANCED_ROUTING_TIMESPAN = new TimeSpan(5 * 1000 * 1000 * 10);

        /// <summary>
        /// Infinite Time
        /// </summary>
        private static readonly TimeSpan INFINITE_TIMESPAN = new TimeSpan(long.MaxValue);

        /// <summary>
        /// Maximum time available for recreation of color table
        /// </summary>
        /// <remarks>
        /// Only one colorization job is started simultaneously.
        /// </remarks>
        private static readonly TimeSpan COLOR_TABLE_RECREATION_TIMESPAN = new TimeSpan(1 * 1000 * 1000 *10);

        #endregion
	    #endregion

        #region Auto Routing

        /// <summary>
        /// Builds the routing context menu with two entries, explicit routing and showing the next
        /// collision; the second is enabled only when invisibleCollisions is above zero. During
        /// inline monitoring no menu is built and null is returned, so callers must handle a null
        /// menu.
        /// </summary>
        private CommandBarContextMenu CreateAutoRoutingContextMenu(int invisibleCollisions)
        {
            if (InlineMonitoring != null)
                return null;
            CommandBarContextMenu contextMenu = new CommandBarContextMenu();
            // calculate routing for current CFC (same as "Explicit Routing")
            contextMenu.Items.AddButton(PELTELOR.ElreVia.CFCEditor.Strings.ExplictRoutingCommand_Name, OnAutoRoutingContextMenuClickRouting);
            // switch to next collision
            ((CommandBarItem)contextMenu.Items.AddButton(PELTELOR.ElreVia.CFCEditor.Strings.ShowNextCollisionText, OnAutoRoutingContextMenuClickShowNextCollision)).IsEnabled = (invisibleCollisions > 0);
            return contextMenu;
        }

        void OnAutoRoutingContextMenuClickRouting(object sender, EventArgs e)
        {
            DoExplictRouting();
        }

        /// <summary>
        /// Only a host that is a CFCEditor can route; with any other host this does nothing.
        /// </summary>
        private void DoExplictRouting()
        {
            if (Host is CFCEditor)
            {
                ((CFCEditor)Host).ExplicitRouting();
            }
        }
        /// <summary>
        /// Counts routing collisions on connections that belong to an element group. Ids that no
        /// longer resolve to an ICFCItem5 and items outside any group are not counted, and without
        /// a routing table the count is 0; for example, five collision ids of which two are grouped
        /// connections give 2.
        /// </summary>
        internal int GetCollisionsInElementGroups()
        {
            int retVal = 0;
            if (_routingTable != null)
            {
                // These ids come from the routing table's collision list and are looked up in
                // Host.ImplementationObject.
                var collisionIds = _routingTable.GetCollisionConnectionIds();

                foreach (long collisionId in collisionIds)
                {
                    ICFCItem5 item = Host.ImplementationObject.Find(collisionId) as ICFCItem5;
                    if ((item != null) && (item.IsPartOfAGroup))
                        retVal++;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Cycles through the collisions, one per call: the selection is cleared, then the source
        /// and destination pin cells of the current collision are selected, focused and scrolled
        /// into view, so the destination ends up with focus. With three collisions, successive
        /// clicks show 0, 1, 2, then wrap to 0.
        /// </summary>
        void OnAutoRoutingContextMenuClickShowNextCollision(object sender, EventArgs e)
        {
            // The connection is looked up in the reduced implementation object fetched with false,
            // not in Host.ImplementationObject.
            ICFCImplementationObject io = Host.GetReducedImplementationObject(false);
            // start from collision 0 if last collision was reached
            if (_nCollisionIndex >= _collisionIds.Count())
            {
                _nCollisionIndex = 0;
            }

            // deselect all items
            Control.DeselectAll();

            long collisionid = _collisionIds[_nCollisionIndex];
            // The id must resolve to an ICFCConnection, because its pin ids are read straight
            // away.
            ICFCConnection con = io.Find(collisionid) as ICFCConnection;
            // A pin without a cell is skipped, so a collision may highlight only one end.
            GfxCell cell = GetCellForItem(con.SourcePinId);
            if (cell != null)
            {
                cell.Selected = true;
                cell.Focus();
                Control.EnsureVisible(cell);
            }
            cell = GetCellForItem(con.DestinationPinId);
            if (cell != null)
            {
                cell.Selected = true;
                cell.Focus();
                Control.EnsureVisible(cell);
            }
            // The index is advanced after use, so the wrap check at the top sees it one past the
            // last collision shown.
            _nCollisionIndex++;
        }
        #endregion

        /// <summary>
        /// 10,000,000 ticks of 100 ns each, that is one second, for routing connections between
        /// element groups.
        /// </summary>
        internal TimeSpan MaximumComplexRoutingTimespan
        {
            get
            {
                return MAXIMUM_COMPLEX_ROUTING_TIMESPAN;
            }
        }

        /// <summary>
        /// 1,000,000 ticks, that is a tenth of a second for each connection.
        /// </summary>
        internal TimeSpan MaximumSingleConnectionRoutingTimespan
        {
            get
            {
                return MAXIMUM_SINGLE_CONNECTION_ROUTING_TIMESPAN;
            }
        }

        /// <summary>
        /// Stored without any checks; null stands for no selected group.
        /// </summary>
        public Nullable<Guid> SelectedGroup
        {
            get { return _nSelectedGroup; }
            set { _nSelectedGroup = value; }
        }

        #region Methods
        /// <summary>
        /// Fill the connection color table, accessed by connection id's
        /// </summary>
        /// <remarks>
        /// Entry for every connection is created as long as the connections are valid. Calling this function
        /// is only necessary if they change or are deleted.
        /// </remarks>
        internal void RefillConnectionColorTable(IList<ICFCConnection> connectionsList, bool bIncludeColorMapping)
        {
            // Stays true for a partial update of the given connections; a null list switches to a
            // full rebuild below, where the table is replaced and old entries need no removal.
            bool bOldListToUse = true;

            // Created on first use; both the clearing branch and the writes for each connection
            // rely on it being non-null.
            if (_connectionColorTable == null)
                _connectionColorTable = new System.Collections.Hashtable();


            // When colour mapping is requested but no line colours are set, and the table holds
            // entries, every pin cell whose pen is not black is reset to a black pen and the table
            // is emptied. The method then returns without recolouring, repainting or clearing
            // _bRefreshColors.
            if (bIncludeColorMapping)
            {
                if ((_lineColors == null) || (_lineColors.Count == 0))
                {
                    // clear all connection colors
                    if (_connectionColorTable.Count > 0)
                    {
                        // Pin cells are picked by their cell type; each one whose pen is not black
                        // gets a new black pen.
                        List<IGfxCell> connections = _cells.Values.Where(p => p is CFCPinCell).ToList();
                        foreach (var pt in connections)
                        {
                            CFCPinCell pinCell = pt as CFCPinCell;
                            if (pinCell.Pen.Color != Color.Black)
                            {
                                pinCell.Pen = new Pen(Color.Black);
                            }
                        }
                        _connectionColorTable.Clear();
                    }
                    return;
                }
            }


            // A null list means all connections of Host.ImplementationObject, with a fresh table;
            // calling with null after a connection was deleted therefore drops its old colour
            // entry.
            if (connectionsList == null)
            {
                bOldListToUse = false;
                _connectionColorTable = new System.Collections.Hashtable();
                connectionsList = Host.ImplementationObject.Items.OfType<ICFCConnection>().ToList();
            }

            ICFCPin pinToCheck = null;
            // Fetched once for the whole loop, because the type lookup for each pin below needs
            // the same precompile context and POU name.
            IPreCompileContext precompileCtx = Common.GetPrecompileContext(Host.ProjectHandle, Host.ObjectGuid);
            string strPOUName = Common.GetPOUName(Host.ProjectHandle, Host.ObjectGuid);

            // Each connection yields one pen, stored in the table under its id even when its pin
            // cells are missing.
            foreach (ICFCConnection connection in connectionsList)
            {
                Pen colorPen = null;
                TypeClass? dataType = null;

                // Without colour mapping, dataType stays null, so unmodified connections fall
                // through to the black pen.
                if (bIncludeColorMapping)
                {
                    // The source pin decides the connection's colour; when the connection holds no
                    // SourcePin reference, the pin is found by its id.
                    pinToCheck = (connection.SourcePin == null) ?
                                    Host.ImplementationObject.Find(connection.SourcePinId) as ICFCPin :
                                        connection.SourcePin;

                    //remove old color from table
                    if (bOldListToUse && _connectionColorTable.ContainsKey(connection.Id))
                    {
                        // Removed only in a partial update; after a full rebuild the table is new
                        // and has no entry to remove.
                        _connectionColorTable.Remove(connection.Id);
                    }

                    // Any failure while the type is worked out is swallowed; because each branch
                    // assigns dataType as its last step, it stays null and the connection still
                    // gets a pen.
                    try
                    {
                        if (pinToCheck != null)
                        {
                            // The pin's text is needed only for the EN/ENO check below.
                            ICFCText text = Common.GetTextForPin(pinToCheck);



                            ICFCItem5 owningElement = pinToCheck != null && pinToCheck.OwningList != null ?
                                pinToCheck.OwningList.Owner as ICFCItem5 : null;

                            // cache pin information
                            ItemInfo info = Common.GetItemInfoForPin(precompileCtx, pinToCheck, Host.ObjectGuid, Host.ProjectHandle);
                            // The type is chosen in three steps: the type from the pin's item info
                            // if it is known; otherwise BOOL for a pin whose text reads eno in any
                            // letter case on an element with EN/ENO; otherwise the type that
                            // Common.GetTypeClass works out for the connection.
                            if (info != null && info.Type != null)
                            {
                                dataType = info.Type.Class;
                            }
                            else if (owningElement != null && owningElement is ICFCElement && ((ICFCElement)owningElement).HasEnEno &&
                                text != null && (text.Text.ToLowerInvariant() == "eno"))
                            {
                                dataType = TypeClass.Bool;
                            }
                            else
                            {
                                dataType = Common.GetTypeClass(Host, precompileCtx, connection, strPOUName);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // catch all!
                    }
                }
                // Modification state wins over data type. Accepted gives gold, added green,
                // changed red and deleted blue, checked in that order, so a connection that is
                // both accepted and added is gold.
                if (connection is ICFCModification && ((ICFCModification)connection).IsModified)
                {
                    ICFCModification m = connection as ICFCModification;

                    if (m != null)
                    {
                        if (m.Accepted)
                            colorPen = new Pen(Color.Gold);
                        else if (m.Added)
                            colorPen = new Pen(Color.Green);
                        else if (m.Changed)
                            colorPen = new Pen(Color.Red);
                        else if (m.Deleted)
                            colorPen = new Pen(Color.Blue);
                    }
                }
                else if (dataType.HasValue)
                {
                    // _lineColors is read only when dataType has a value, which needs colour
                    // mapping, and that path has already returned when _lineColors is null or
                    // empty; a type class missing from the map gets black.
                    Color dataTypeColor = Color.Black;
                    if (_lineColors.TryGetValue(dataType.Value, out dataTypeColor))
                        colorPen = new Pen(dataTypeColor);
                    else
                        colorPen = new Pen(Color.Black);
                }
                else
                {
                    colorPen = new Pen(Color.Black);
                }

                // Pens are set on the pin cells only when both cells exist; the table entry is
                // written either way.
                CFCPinCell sourceCell = GetCellForItem(connection.SourcePinId) as CFCPinCell;
                CFCPinCell destinationCell = GetCellForItem(connection.DestinationPinId) as CFCPinCell;
                if ((sourceCell != null) && (destinationCell != null))
                {
                    // During inline monitoring the pens are left alone while either cell shows a
                    // monitoring boolean pen or has no pen, so monitoring colours are not
                    // overwritten.
                    if (InlineMonitoring != null)
                    {
                        // pens differ from the monitoring pens, i.e. monitoring pen isn't visible
                        if ((sourceCell.Pen != null) && (sourceCell.Pen != Common.PEN_MONITORING_BOOL_FALSE) && (sourceCell.Pen != Common.PEN_MONITORING_BOOL_TRUE) &&
                            (destinationCell.Pen != null) && (destinationCell.Pen != Common.PEN_MONITORING_BOOL_FALSE) && (destinationCell.Pen != Common.PEN_MONITORING_BOOL_TRUE))
                        {
                            // The pen is assigned only when the colour differs, so a pen of the
                            // same colour is not replaced.
                            if (sourceCell.Pen.Color != colorPen.Color)
                                sourceCell.Pen = colorPen;
                            if (destinationCell.Pen.Color != colorPen.Color)
                                destinationCell.Pen = colorPen;
                        }
                    }
                    else
                    {
                        // Outside monitoring, both cells always end up with the computed colour.
                        if (sourceCell.Pen.Color != colorPen.Color)
                            sourceCell.Pen = colorPen;
                        if (destinationCell.Pen.Color != colorPen.Color)
                            destinationCell.Pen = colorPen;
                    }
                }

                // add colorpen (Connection Id as key)
                _connectionColorTable[connection.Id] = colorPen;
            }
            // One repaint after all connections are done, then the pending refresh flag is
            // cleared.
            Control.Repaint();
            _bRefreshColors = false;
        }

        /// <summary>
        /// Set implementation object, only used for printing. Every value, which is not null, is interpreted as printer mode
        /// </summary>
        internal ICFCRoutingImplementationObject PrintImplementationObject
        {
            set { _printImpl = value; }
        }
        #endregion

        #region Routing
        /// <summary>
        /// Removes control points through an undoable action on the reduced implementation object,
        /// and only when the host allows modification.
        /// </summary>
        public void ClearControlPoints()
        {
            ICFCRoutingImplementationObject impl = Host.GetReducedImplementationObject(false) as ICFCRoutingImplementationObject; // editor always works on the editor copy
            if ((impl != null) && Host.AttemptToModify())
            {
                Host.PerformAction(new ClearControlpointsAction(Host, impl.RoutingPaths, impl), true, false, true);
            }
        }
        /// <summary>
        /// Reports collisions inside element groups as an error first, then still runs explicit
        /// routing as an undoable action under a wait cursor. The routing action receives
        /// Host.RoutingImplementationObject and its paths, while the check above only requires the
        /// reduced object to support routing.
        /// </summary>
        public void ExplicitRouting()
        {
            ICFCImplementationObject impl = Host.GetReducedImplementationObject(true);
            ICFCRoutingImplementationObject routingImpl = impl as ICFCRoutingImplementationObject;

            if (routingImpl != null)
            {
                if (Host.AttemptToModify())
                {
                    int Collisions = GetCollisionsInElementGroups();

                    if (Collisions > 0)
                    {
                        // The singular and plural messages differ; both take the collision count
                        // as their format argument.
                        if (Collisions == 1)
                        APEnvironment.MessageService.Error(String.Format(Strings.ErrorCollisionInGroupSingle, GetCollisionsInElementGroups()), "ErrorCollisionInGroupSingle");
                        else
                        APEnvironment.MessageService.Error(String.Format(Strings.ErrorCollisionInGroupMultiple, GetCollisionsInElementGroups()), "ErrorCollisionInGroupMultiple");
                    }

                    // The wait cursor covers only the PerformAction call.
                    Cursor.Current = Cursors.WaitCursor;
                    Host.PerformAction(new ExplicitRoutingAction(Host, Host.RoutingImplementationObject.RoutingPaths, Host.RoutingImplementationObject), true, false, true);
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Raised through OnRoutingDone, with this adapter as the sender.
        /// </summary>
        public event EventHandler<CFCRoutingEventArgs> RoutingDone;

        protected virtual void OnRoutingDone(CFCRoutingEventArgs e)
        {
            if (RoutingDone != null)
            {
                RoutingDone(this, e);
            }
        }
        #endregion

        #region ICFCViewModel
        /// <summary>
        /// Each view-model command wraps one undoable action and hands it to Host.PerformAction
        /// with the same flags: true, false, true.
        /// </summary>
        void ICFCViewModel.ChangeText(long itemId, string newText, bool newModifiable)
        {
            ChangeTextAction action = new ChangeTextAction(Host, itemId, newText, newModifiable);
            Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// Changing the type text (instance false) also calls HandleBoxTypeChanged after the action
        /// is performed; changing the instance text does not.
        /// </summary>
        void ICFCViewModel.ChangeText(long boxId, bool instance, string newText, bool newModifiable)
        {
            ChangeTextAction action = new ChangeTextAction(Host, boxId, instance, newText, newModifiable);
            Host.PerformAction(action, true, false, true);

            if (!instance)
            {
                HandleBoxTypeChanged(boxId, false);
            }
        }

        /// <summary>
        /// Changes the text at an index on the input or output side of a box.
        /// </summary>
        void ICFCViewModel.ChangeText(long boxId, int index, bool input, string newText, bool newModifiable)
        {
            ChangeTextAction action = new ChangeTextAction(Host, boxId, index, input, newText, newModifiable);
            Host.PerformAction(action, true, false, true);
        }

        void ICFCViewModel.Remove(long[] itemIds, bool autoRemoveConnectedItems)
        {
            RemoveAction action = new RemoveAction(Host, itemIds, autoRemoveConnectedItems, false);
            Host.PerformAction(action, true, false, true);
        }

        void ICFCViewModel.RemovePinFromComplexElement(long elementId, int index, bool input)
        {
            RemovePinFromComplexElementAction action = new RemovePinFromComplexElementAction(Host, elementId, index, input);
            Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// The canvas point is converted to control coordinates before insertion; the new item's
        /// nullable id is returned along with its primary text.
        /// </summary>
        long? ICFCViewModel.Create(ItemType type, Point pointCanvas, out ICFCText primaryText)
        {
            Point pointControl = Control.PointToControl(pointCanvas);
            return InsertNewObject(type, pointControl, out primaryText, "???");
        }

        void ICFCViewModel.Insert(ICFCItem item, int index, bool alwaysAssignNewIds)
        {
            // Without a routing implementation object, AddAction gets null paths.
            ICFCConnectionPathTable RoutingPaths = (Host.RoutingImplementationObject != null) ? Host.RoutingImplementationObject.RoutingPaths : null;
            AddAction action = new AddAction(Host, item, index, alwaysAssignNewIds, false, RoutingPaths);
            Host.PerformAction(action, true, false, true);
        }

        void ICFCViewModel.TopologicalInsert(ICFCItem item, bool alwaysAssignNewIds)
        {
            TopologicalInsertAction action = new TopologicalInsertAction(Host, item, alwaysAssignNewIds, false);
            Host.PerformAction(action, true, false, true);
        }

        void ICFCViewModel.AddPinToComplexElement(long elementId, int index, PinDirection direction)
        {
            AddPinToComplexElementAction action = new AddPinToComplexElementAction(Host, elementId, index, direction, false,
                "");
            Host.PerformAction(action, true, false, true);
        }

        void ICFCViewModel.Move(long[] itemIds, Point offset)
        {
            MoveAction action = new MoveAction(Host, itemIds, offset);
            Host.PerformAction(action, true, false, true);
        }

        void ICFCViewModel.Negate(long[] itemIds)
        {
            NegateAction action = new NegateAction(Host, itemIds);
            Host.PerformAction(action, true, false, true);
        }

        void ICFCViewModel.EnEno(long[] itemIds)
        {
            EnEnoAction action = new EnEnoAction(Host, itemIds);
            Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// Sets the assignment mode of one pin; SetResetRefAction ignores ids that are not
        /// ICFCPin2.
        /// </summary>
        void ICFCViewModel.SetResetRef(long itemId, SetResetRef setResetRef)
        {
            SetResetRefAction action = new SetResetRefAction(Host, itemId, setResetRef);
            Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// The lookup result is passed to ChangeParameterAction even when the id does not resolve,
        /// in which case it is null.
        /// </summary>
        void ICFCViewModel.ChangeParameter(long parameterId, string newValue)
        {
            ICFCParameter parameter = Host.ImplementationObject.Find(parameterId) as ICFCParameter;

            ChangeParameterAction action = new ChangeParameterAction(Host, parameter, newValue, false);
            Host.PerformAction(action, true, false, true);

        }
        #endregion
        #region On Command Methods

        // unlocks the locked connections among the given ones
        void ICFCViewModel.UnlockConnections(long[] connectionIds)
        {
            // Ids that do not resolve to a connection are dropped, and a null array gives an empty
            // list; the internal overload then still performs an action, with nothing to unlock.
            List<ICFCConnection> selectedConnections = new List<ICFCConnection>();
            if (connectionIds != null)
            {
                foreach (long connectionId in connectionIds)
                {
                    ICFCConnection connection = Host.ImplementationObject.Find(connectionId) as ICFCConnection;
                    if (connection != null)
                    {
                        selectedConnections.Add(connection);
                    }
                }
            }
            UnlockConnections(selectedConnections);
        }

        /// <summary>
        /// Looks the selected connections up in the routing table and unlocks the locked ones in
        /// one undoable action. With exactly one page selected, only that page's routing
        /// connections are searched; otherwise null is passed and GetConnections decides the scope.
        /// For example, if three connections are selected, one locked, one unlocked and one with no
        /// routing entry, only the first is passed on.
        /// </summary>
        internal void UnlockConnections(IEnumerable<ICFCConnection> selectedConnections)
        {
            ICFCConnectionPathTable routingNodes = Host.RoutingImplementationObject.RoutingPaths;

            Nullable<long> nSelectedPageId = null;
            if ((Host.SelectedPageIds != null) && (Host.SelectedPageIds.Length == 1))
            {
                nSelectedPageId = Host.SelectedPageIds[0];
            }
            ICFCRoutingConnection[] connections = routingNodes.GetConnections(nSelectedPageId);
            LList<ICFCRoutingConnection2> unlockedConnections = new LList<ICFCRoutingConnection2>();
            foreach (ICFCConnection selectedConnection in selectedConnections)
            {
                ICFCRoutingConnection2 routingConnection = connections.FirstOrDefault(p => p.ConnectionId == selectedConnection.Id) as ICFCRoutingConnection2;
                if (routingConnection != null)
                {
                    if (routingConnection.IsLocked)
                    {
                        unlockedConnections.Add(routingConnection);
                    }
                }
            }
            // Unlike the other commands, this one passes true as the second PerformAction flag.
            Host.PerformAction(new UnlockConnectionsAction(Host, unlockedConnections), true, true, true);
        }


        /// <summary>
        /// Lazy: Control.SelectedCells is read when the result is enumerated, not when this method
        /// is called, and only CFCCell cells that hold a connection are yielded.
        /// </summary>
        internal IEnumerable<ICFCConnection> GetSelectedConnections()
        {
            foreach (GfxCell cell in Control.SelectedCells)
            {
                if ((cell is CFCCell) && (((CFCCell)cell).Item is ICFCConnection))
                {
                    yield return (ICFCConnection)((CFCCell)cell).Item;
                }
            }
        }

        void ICFCViewModel.MoveUp(long[] itemIds)
        {
            MoveUpAction action = new MoveUpAction(Host, itemIds, -1);
            Host.PerformAction(action, true, false, true);
        }

        void ICFCViewModel.MoveDown(long[] itemIds)
        {
            MoveDownAction action = new MoveDownAction(Host, itemIds, -1);
            Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// SendToFront, SendToBack and SetExecutionOrder pass -1 as the page id; their actions
        /// forward it unchanged to GetExecutionOrderedItems and SetExecutionOrder.
        /// </summary>
        void ICFCViewModel.SendToFront(long[] itemIds)
        {
            SendToFrontAction action = new SendToFrontAction(Host, itemIds, -1);
            Host.PerformAction(action, true, false, true);
        }

        void ICFCViewModel.SendToBack(long[] itemIds)
        {
            SendToBackAction action = new SendToBackAction(Host, itemIds, -1);
            Host.PerformAction(action, true, false, true);
        }


        /// <summary>
        /// newOrder is zero-based and may be out of range; SetExecutionOrderAction clamps it to the
        /// list.
        /// </summary>
        void ICFCViewModel.SetExecutionOrder(long itemId, int newOrder)
        {
            SetExecutionOrderAction action = new SetExecutionOrderAction(Host, itemId, newOrder, -1);
            Host.PerformAction(action, true, false, true);
        }

        void ICFCViewModel.Group(long[] itemIds)
        {

            CreateElementGroupAction action = new CreateElementGroupAction(Host, itemIds);
            Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// The group id is stored on the host first because UngroupElementsAction reads
        /// host.SelectedGroup in its constructor, so these two lines must stay in this order.
        /// </summary>
        void ICFCViewModel.Ungroup(Guid groupId)
        {
            Host.SelectedGroup = groupId;
            UngroupElementsAction action = new UngroupElementsAction(Host);
            Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// The view-model entry points take canvas pixels and convert them to grid units before
        /// they call the internal overloads.
        /// </summary>
        void ICFCViewModel.CreateControlPoint(Point pointCanvas)
        {
            Point pointGrid = PixelToGrid(pointCanvas);
            CreateControlPoint(pointGrid);
        }

        void ICFCViewModel.RemoveControlPoint(Point pointCanvas)
        {
            Point pointGrid = PixelToGrid(pointCanvas);
            RemoveControlPoint(pointGrid);
        }

        /// <summary>
        /// Adds a control point at a grid position to every connection the routing table lists
        /// there, as an undoable action, then selects the connection at that point. Nothing happens
        /// unless the host allows modification and the reduced object supports routing.
        /// </summary>
        internal void CreateControlPoint(Point pointGrid)
        {
            if (Host.AttemptToModify())
            {
                // editor always works on editcopy!
                ICFCRoutingImplementationObject impl = Host.GetReducedImplementationObject(false) as ICFCRoutingImplementationObject;
                if (impl != null)
                {
                    // Several connections can pass through one grid point, so all their ids are
                    // handed to the action.
                    IEnumerable<long> connectionIds = RoutingTable.GetConnectionIds(pointGrid.X, pointGrid.Y);
                    Host.PerformAction(new CreateControlpointAction(Host, impl, connectionIds, pointGrid), true, false, true);
                    SelectConnection(pointGrid);
                }
            }
        }

        /// <summary>
        /// Works like CreateControlPoint; the routing table is also handed to the action, and the
        /// connection at the point is selected afterwards.
        /// </summary>
        internal void RemoveControlPoint(Point pointGrid)
        {
            if (Host.AttemptToModify())
            {
                // editor always works on editcopy!
                ICFCRoutingImplementationObject impl = Host.GetReducedImplementationObject(false) as ICFCRoutingImplementationObject;
                if (impl != null)
                {
                    IEnumerable<long> connectionIds = RoutingTable.GetConnectionIds(pointGrid.X, pointGrid.Y);
                    Host.PerformAction(new RemoveControlpointAction(Host, impl, RoutingTable, connectionIds, pointGrid), true, false, true);
                    SelectConnection(pointGrid);
                }
            }
        }

        /// <summary>
        /// Moves the line segment found at the start point to the end point, with both points
        /// converted to grid units; if there is no routing object, path table or segment at that
        /// point, nothing is done.
        /// </summary>
        void ICFCViewModel.MoveConnectionLine(Point pointCanvasFrom, Point pointCanvasTo)
        {
            Point pointGridFrom = PixelToGrid(pointCanvasFrom);
            Point pointGridTo = PixelToGrid(pointCanvasTo);
            ICFCRoutingImplementationObject io = Host.RoutingImplementationObject;
            var cpt = io != null ? io.RoutingPaths : null;
            // The segment is taken at the start point in grid units; the routing table and this
            // adapter are also given to the action.
            ICFCLineSegment lineSegment = cpt != null ? cpt.GetLineSegment(pointGridFrom) : null;
            if (lineSegment != null)
            {
                MoveConnectionLineAction action = new MoveConnectionLineAction(Host, lineSegment, io, pointGridTo, _routingTable, this);
                Host.PerformAction(action, true, false, true);
            }
        }

        /// <summary>
        /// Reads Host.RoutingImplementationObject directly, so that object must be present.
        /// </summary>
        public ICFCConnectionPathTable ConnectionPathTable
        {
            get
            {
                return Host.RoutingImplementationObject.RoutingPaths;
            }
        }

        /// <summary>
        /// Checks that the host may be modified and that both pin ids resolve to pins, then only
        /// raises OnConnected with the two pins; no action is performed here. A missing pin throws
        /// NullReferenceException instead of returning silently.
        /// </summary>
        void ICFCViewModel.Connect(long sourcePinId, long destinationPinId)
        {
            if (Host.AttemptToModify() == false)
            {
                return;
            }
            ICFCPin sourcePin = Host.ImplementationObject.Find(sourcePinId) as ICFCPin;
            ICFCPin destinationPin = Host.ImplementationObject.Find(destinationPinId) as ICFCPin;
            if (sourcePin == null)
            {
                throw new NullReferenceException("SourcePin cannot be found!");
            }
            if (destinationPin == null)
            {
                throw new NullReferenceException("DestinationPin cannot be found!");
            }

            CFCConnectedEventArgs args = new CFCConnectedEventArgs(sourcePin, destinationPin);
            OnConnected(this, args);
        }
        #endregion

        #region Online 

        /// <summary>
        /// Both getters run the full preselection lookup and keep only one of its two results.
        /// </summary>
        internal string GetPreselectedType(long nPosition)
        {
            string stPreselectedType;
            string stInstancePath;

            GetOnlinePreselection(nPosition, out stPreselectedType, out stInstancePath);
            return stPreselectedType;
        }

        internal string GetInstancePath(long nPosition)
        {
            string stPreselectedType;
            string stInstancePath;

            GetOnlinePreselection(nPosition, out stPreselectedType, out stInstancePath);
            return stInstancePath;
        }

        /// <summary>
        /// For an element or text at a position, works out the type text of a box and its instance
        /// path for online use. Any exception is swallowed and leaves the outputs as far as they
        /// were set, empty by default.
        /// </summary>
        private void GetOnlinePreselection(
                long nPosition,
                out string stPreselectedType,
                out string stInstancePath)
        {
            stPreselectedType = stInstancePath = String.Empty;

            long lPosition;
            short shrGenIndex;
            // The position is split into an item id and a generation index; only the item id is
            // used for the lookup.
            PositionHelper.SplitPosition(nPosition, out lPosition, out shrGenIndex);
            ICFCImplementationObject impl = Host.ImplementationObject;

            // Only insert the instance path into the text in the "inline monitoring" mode.
            bool isActionMonitoring = typeof(IActionObject).IsAssignableFrom(impl.OwnerObject.GetType());

            try
            {
                PositionHelper.SplitPosition(nPosition, out lPosition, out shrGenIndex);
                ICFCItem item = impl.Find(lPosition);
                ICFCElement owner = null;
                // A text resolves to the element that owns its list, so a position on one of a
                // box's texts gives the box.
                if (item is ICFCElement)
                {
                    owner = item as ICFCElement;
                }
                else if (item is ICFCText)
                {
                    owner = (item as ICFCText).OwningList.Owner as ICFCElement;
                }
                if (owner != null)
                {
                    Guid elementTypeGuid = TypeGuidAttribute.FromObject(owner).Guid;
                    ICFCText instanceText = null;
                    ICFCText typeText = null;
                    // The texts after the pins hold the type and then the instance: with 2 inputs
                    // and 1 output, the type text is Texts[3] and the instance text Texts[4], so
                    // at least five texts are needed. An empty online instance path skips all of
                    // this.
                    if (elementTypeGuid == APEnvironment.CFCBoxElementTypeGuid &&
                        owner.Inputs.Count + owner.Outputs.Count + 1 < owner.Texts.Count &&
                        !string.IsNullOrEmpty(Host.OnlineState.InstancePath))
                    {
                        // Texts are cast with as, so a text of another type leaves its output
                        // empty.
                        instanceText = owner.Texts[owner.Inputs.Count + owner.Outputs.Count + 1] as ICFCText;
                        typeText = owner.Texts[owner.Inputs.Count + owner.Outputs.Count] as ICFCText;
                        if (typeText != null)
                        {
                            stPreselectedType = typeText.Text;
                        }
                        if (instanceText != null)
                        {
                            // The identifier info for the instance text, read from the precompile
                            // context, decides between the pointer case and the plain case;
                            // without a context or any info, the instance path stays empty.
                            IPreCompileContext ctx = Common.GetPrecompileContext(Host.ProjectHandle, Host.ObjectGuid);
                            if (ctx != null)
                            {
                                IIdentifierInfo[] infos = ctx.GetIdentifierInfo(Host.ObjectGuid, instanceText.Text);
                                if (infos != null && infos.Length > 0)
                                {
                                    // In the pointer case outside action monitoring, an online
                                    // path "Main.fb" with instance text "p.x" gives "Main.fb.x"; a
                                    // text without a dot is appended whole.
                                    if ((infos[0].Flags.HasFlag(IdentifierInfoFlag.Pointer) &&
                                        !isActionMonitoring))
                                    {
                                        // Simple implementation of pointer dereferencing: Completely remove everything,
                                        // including the dereferencing operator.
                                        int nOperatorPos = instanceText.Text.IndexOf('.');
                                        if (nOperatorPos < 0)
                                            stInstancePath = string.Format("{0}.{1}", Host.OnlineState.InstancePath, instanceText.Text);
                                        else
                                            stInstancePath = string.Format("{0}.{1}", Host.OnlineState.InstancePath, instanceText.Text.Substring(nOperatorPos + 1));
                                    }
                                    else
                                    {
                                        // Cut off the last element of the online instance path
                                        int nOperatorPos = Host.OnlineState.InstancePath.LastIndexOf('.');
                                        // Otherwise the last segment of the online path is
                                        // replaced: "Main.fb" with instance text "inst" gives
                                        // "Main.inst". A path without a dot makes Substring throw,
                                        // and the catch below absorbs that.
                                        stInstancePath = String.Format(
                                                "{0}.{1}",
                                                Host.OnlineState.InstancePath.Substring(0, nOperatorPos),
                                                instanceText.Text);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

        }


        #endregion

        #region Nested Types: CutExecutorImpl

        /// <summary>
        /// Cut is copy followed by delete: it is allowed only when both are allowed, is
        /// offline-only if either is, and always reports false from Is.
        /// </summary>
        private class CutExecutorImpl : ICommandExecutor
        {
            private GfxEdAdapter _adapter;

            internal CutExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null) { throw new ArgumentNullException("adapter"); }
                _adapter = adapter;
            }

            public bool Can()
            {
                return _adapter.CopyExecutor.Can() && _adapter.DeleteExecutor.Can();
            }

            public bool Is()
            {
                return false;
            }

            public bool OfflineOnly
            {
                get { return _adapter.CopyExecutor.OfflineOnly || _adapter.DeleteExecutor.OfflineOnly; }
            }

            public void Do(Action<IUndoableAction> action)
            {
                // Copy runs first, so the clipboard is filled from the selection before the delete
                // executor acts.
                _adapter.CopyExecutor.Do(action);
                _adapter.DeleteExecutor.Do(action);
            }
        }
        #endregion
        #region Nested Types: CopyExecutorImpl

        /// <summary>
        /// Copies the selected elements and the connections between them to the clipboard; it is
        /// available whenever anything is selected, online as well.
        /// </summary>
        private class CopyExecutorImpl : ICommandExecutor
        {
            private GfxEdAdapter _adapter;

            internal CopyExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null) { throw new ArgumentNullException("adapter"); }
                _adapter = adapter;
            }

            public bool Can()
            {
                return _adapter.SelectedItems.Length > 0;
            }

            public bool Is()
            {
                return false;
            }

            public bool OfflineOnly
            {
                get { return false; }
            }

            /// <summary>
            /// The action callback is not used; copying goes straight to the clipboard without an
            /// undoable action.
            /// </summary>
            public void Do(Action<IUndoableAction> action)
            {
                CellsClipboardContentCollector nmspc_contentCollector = new CellsClipboardContentCollector(_adapter);

                _adapter.Host.GetReducedImplementationObject(false).Accept(nmspc_contentCollector);
                // The format name must match the one Paste checks in Can; passing true keeps the
                // data on the clipboard after the application exits.
                Clipboard.SetDataObject(_adapter.Host.CreateDataObject(nmspc_contentCollector.ItemsToCopy, "CFC_GfxEdAdapter"),
                    true);
            }
        }
        #endregion
        #region Nested Types: PasteExecutorImpl

        private partial class PasteExecutorImpl : ICommandExecutor
        {
            private GfxEdAdapter _adapter;

            internal PasteExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null) { throw new ArgumentNullException("adapter"); }
                _adapter = adapter;
            }

            /// <summary>
            /// Paste is offered when the clipboard holds data in the copy executor's format, and
            /// only offline.
            /// </summary>
            public bool Can()
            {
                return Clipboard.ContainsData("CFC_GfxEdAdapter");
            }

            public bool Is()
            {
                return false;
            }

            public bool OfflineOnly
            {
                get { return true; }
            }

            /// <summary>
            /// True for ICFCElement2 items placed in the left or right page margin; null and all
            /// other items give false.
            /// </summary>
            private bool IsMarginItem(ICFCItem item)
            {
                if (item == null)
                    return false;

                if (item is ICFCElement2)
                {
                    if (((ICFCElement2)item).PageArea == PageArea.LeftMargin ||
                        ((ICFCElement2)item).PageArea == PageArea.RightMargin)
                        return true;
                }
                return false;
            }
        }
        #endregion

    }
}
