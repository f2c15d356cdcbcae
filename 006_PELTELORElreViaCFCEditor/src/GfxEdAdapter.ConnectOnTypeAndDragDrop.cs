/*
 * Turns keyboard input, drag-and-drop and scrolling on the CFC canvas into model edits and view
 * updates. ConnectOnType creates an input or output assistant box next to a pin, wires it to that
 * pin with an AddAction, then selects the box and can start editing its text. OnDragDrop maps the
 * drop point from screen to client, canvas and grid coordinates, then branches on the payload and
 * e.Effect: toolbox items, moved cell proxies, re-wired pins, linked pins, or dropped variable
 * text. Model changes are bracketed by BeginUpdate/EndUpdate and Host compound actions. Scroll and
 * resize events recompute the grid rectangle passed to inline monitoring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
    partial class GfxEdAdapter : ICFCViewModel
    {
        #region private

        #region connection on pin filled with incompatible type

        /// <summary>
        /// Creates an assistant box beside selectedPin, connects it, and selects it. A non-null key
        /// is typed into the box's first text cell. stText is the initial text handed to
        /// InsertNewObject. When called with a null key, as from the drop handler, no edit is
        /// started.
        /// </summary>
        private void ConnectOnType(ICFCPin selectedPin, char? key, string stText)
        {
            // Scroll positions are captured before any insertion. The Output branch's finally
            // block writes them back, so the view does not jump there.
            int iVerticalScrollPos = Control.VerticalScroll.Value;
            int iHorizontalScrollPos = Control.HorizontalScroll.Value;
            
            // Both stay null unless an element was actually inserted, and the code after the
            // switch relies on that to skip selection and editing.
            ICFCElement newElement = null;
            ICFCText newText = null;

            // Only Input, Negated and Output are handled. Any other direction falls through with
            // newElement still null, so nothing happens.
            switch (selectedPin.Direction)
            {
                case PinDirection.Input:
                case PinDirection.Negated:
                {
                    // input or negated input
                    // if pin is in use then do nothing
                    foreach (ICFCItem item in Host.ImplementationObject.Items)
                    {
                        // Any connection whose DestinationPin is this pin means the input is
                        // already driven, so the method returns before opening an update or
                        // compound action.
                        if (item is ICFCConnection &&
                            ((ICFCConnection)item).DestinationPin == selectedPin)
                        {
                            return;
                        }
                    }

                    try
                    {
                        // The update and the compound action opened here are closed in the finally
                        // block, so an exception during insertion still leaves both balanced.
                        BeginUpdate(true);
                        Host.BeginCompoundAction();

                        // The new box is placed to the left of the input pin, five grid units
                        // away, clamped at 0. For example, with GridSize 10 and a pin left edge of
                        // 30, Max(0, 30 - 50) gives 0, so the box lands in the first column.
                        GfxCell pinCell = GetCellForItem(selectedPin.Id);
                        Debug.Assert(pinCell != null);

                        // position of new element with field "..."
                        Point ppCell = new Point(
                            Math.Max(0, pinCell.AbsoluteBounds.Left - GridSize * 5),
                            pinCell.AbsoluteBounds.Top);
                        // InsertNewObject receives control coordinates, so the canvas position is
                        // converted back with PointToControl.
                        Point pp = Control.PointToControl(ppCell);
                        // Returns the new element id, or null when nothing was inserted, in which
                        // case no connection is made. newText receives the box's text item, which
                        // is used later for keyboard editing.
                        long? lTestType = InsertNewObject(ItemType.InputAssistantBox, pp, out newText, stText);

                        if (lTestType.HasValue)
                        {
                            newElement = Host.ImplementationObject.Find(lTestType.Value) as ICFCElement;
                            Debug.Assert(newElement != null);
                            // An input assistant box is expected to have exactly one output, and
                            // that output becomes the source driving the selected input pin.
                            Debug.Assert(newElement.Outputs.Count == 1);

                            ICFCPin newPin = newElement.Outputs[0] as ICFCPin;
                            Debug.Assert(newPin != null);

                            //new connection to pin cell
                            ICFCConnection connection = APEnvironment.CreateCFCConnection();
                            Debug.Assert(connection != null);

                            connection.SourcePin = newPin;
                            connection.DestinationPin = selectedPin;

                            // Both pin cells are invalidated so they are repainted once the
                            // connection exists.
                            Invalidate(selectedPin.Id, false);
                            Invalidate(newPin.Id, false);

                            // The connection is added through an action on the Host. Routing paths
                            // are passed only when a routing implementation object exists,
                            // otherwise null.
                            Host.PerformAction(new AddAction(Host, connection, -1, false, true, 
                                (Host.RoutingImplementationObject != null ? Host.RoutingImplementationObject.RoutingPaths : null)), true, false, true);
                        }
                    }
                    finally
                    {
                        Host.EndCompoundAction();
                        EndUpdate(true);
                    }
                }
                break;

                // Mirror of the input case: the box sits two grid units right of the pin's right
                // edge, and the selected output pin becomes the connection's source while the
                // box's single input becomes the destination. Unlike inputs, no check is made for
                // existing connections.
                case PinDirection.Output:
                {
                    try
                    {
                        BeginUpdate(true);
                        Host.BeginCompoundAction();

                        GfxCell pinCell = GetCellForItem(selectedPin.Id);
                        Debug.Assert(pinCell != null);

                        // position of new element with field "..."
                        Point ppCell = new Point(
                            pinCell.AbsoluteBounds.Right + 2 * GridSize,
                            pinCell.AbsoluteBounds.Top);
                        Point pp = Control.PointToControl(ppCell);
                        long? lOutputTestType = InsertNewObject(ItemType.OutputAssistantBox, pp, out newText, stText);

                        if (lOutputTestType.HasValue)
                        {
                            newElement = Host.ImplementationObject.Find(lOutputTestType.Value) as ICFCElement;
                            Debug.Assert(newElement != null);
                            Debug.Assert(newElement.Inputs.Count == 1);

                            ICFCPin newPin = newElement.Inputs[0] as ICFCPin;
                            Debug.Assert(newPin != null);

                            //new connection to pin cell
                            ICFCConnection connection = APEnvironment.CreateCFCConnection();
                            Debug.Assert(connection != null);
                            connection.SourcePin = selectedPin;
                            connection.DestinationPin = newPin;

                            Invalidate(selectedPin.Id, false);
                            Invalidate(newPin.Id, false);

                            Host.PerformAction(new AddAction(Host, connection, -1, false, true,
                                (Host.RoutingImplementationObject != null ? Host.RoutingImplementationObject.RoutingPaths : null)), true, false, true);
                        }
                    }
                    finally
                    {
                        Host.EndCompoundAction();
                        // Scroll values are restored before EndUpdate, so the repaint uses the
                        // original viewport.
                        Control.HorizontalScroll.Value = iHorizontalScrollPos;
                        Control.VerticalScroll.Value = iVerticalScrollPos;
                        EndUpdate(true);
                    }
                }
                break;
            }

            // The selection step runs in its own update bracket, separate from the model change
            // above.
            if (newElement != null)
            {
                BeginUpdate(false);

                // If the pin's owning element belongs to a group, the new box gets the same
                // ElementGroupId so it joins that group.
                if (selectedPin.OwningList.Owner is ICFCItem5 &&
                    ((ICFCItem5)selectedPin.OwningList.Owner).IsPartOfAGroup &&
                    newElement is ICFCItem5)
                {
                    ((ICFCItem5)newElement).ElementGroupId = ((ICFCItem5)selectedPin.OwningList.Owner).ElementGroupId;
                }

                GfxCell newCell = GetCellForItem(newElement.Id);
                Debug.Assert(newCell != null);

                newCell.Selected = true;
                newCell.Focus();
                // Scrolls the view so the newly focused box is visible.
                Control.EnsureVisible(newCell);

                EndUpdate(false);
            }

            // Keyboard editing starts only when a key was supplied and the insertion produced a
            // text item.
            if (newText != null &&
                key != null)
            {
                // new box may have more than one text cell, key in first (assistant) cell
                CFCTextCell newFirstTextCell = GetCellForItem(newText.Id) as CFCTextCell;
                Debug.Assert(newFirstTextCell != null);

                if (newFirstTextCell is CFCSynEdTextCell)
                {
                    // A space opens the editor without inserting a character, and any other key is
                    // passed in as the first typed character.
                    if (key.Value == ' ')
                    {
                        ((CFCSynEdTextCell)newFirstTextCell).BeginEdit();
                    }
                    else
                    {
                        ((CFCSynEdTextCell)newFirstTextCell).BeginEdit(key.Value);
                    }
                }
                else
                {
                    newFirstTextCell.BeginEdit(key.Value);
                }
            }
        }
        #endregion

        #region Drag and Drop

        //**************************************************************************

        private void OnDragDrop(Object sender, DragEventArgs e)
        {
            // If the Host refuses modification, the drop is ignored entirely.
            if (!Host.AttemptToModify())
            {
                return;
            }

            // e.X and e.Y are screen coordinates. ptSource (client coordinates) feeds
            // InsertNewObject, while the snapped canvas point ptCanvasPos is used for hit tests
            // and grid math.
            Point ptMapped = new Point(e.X, e.Y);

            Point ptSource = Control.PointToClient(ptMapped);
            Point ptCanvasPos = Control.PointToCanvas(ptSource);
            ptCanvasPos = SnapToGrid(ptCanvasPos);

            //special section for box out of tool box
            ItemType type = Host.ToolBoxItemFromDataObject(e.Data);

            // building elements from tool box
            if (type != ItemType.None)
            {
                // A control point can only be dropped onto an existing routed line. With an empty
                // routing table, the user gets an information message instead.
                if (type == ItemType.ControlPoint)
                {
                    // Drag'n'drop new controlpoint out of toolbox
                    ICFCRoutingImplementationObject impl = Host.GetReducedImplementationObject(false) as ICFCRoutingImplementationObject;
                    if (impl != null)
                    {
                        if (impl != null && impl.RoutingPaths.Count == 0)
                        {
                            APEnvironment.MessageService.Information(Strings.FillTheRoutingTableFirst_Text, "CFCEditorInfoToFillRoutingTableFirstTime");
                        }
                        else
                        {
                            // The grid cell under the drop must carry at least one connection and
                            // must not be a joint. Otherwise the drop does nothing.
                            Point gridPos = PixelToGrid(ptCanvasPos);

                            IEnumerable<long> linesIndices = _routingTable.GetConnectionIds(gridPos.X, gridPos.Y);
                            
                            if (linesIndices.Count() > 0 &&
                                !_routingTable.IsJoint(gridPos.X, gridPos.Y))
                            {
                                Host.PerformAction(new CreateControlpointAction(Host, impl, linesIndices, gridPos), true, false, true);
                                // After creation, the connection at that grid position is
                                // selected.
                                SelectConnection(gridPos);
                            }
                        }
                    }
                }
                else
                {
                    // new box from toolbox
                    ICFCText text;
                    long? lTestType = null;

                    if (type == ItemType.CustomToolBoxItem)
                    {
                        // A custom toolbox item is read from the data object under its first
                        // listed format.
                        string[] formats = e.Data.GetFormats();
                        string format = formats.GetValue(0).ToString();
                        ICFCCustomToolBoxItem customToolBoxItem = e.Data.GetData(format) as ICFCCustomToolBoxItem;
                        if (customToolBoxItem != null)
                        {
                            lTestType = InsertNewCustomObject(customToolBoxItem, ptSource, out text);
                        }
                    }
                    else
                    {
                        lTestType = InsertNewObject(type, ptSource, out text);
                    }
                    // Only a successful insertion gets selected and focused.
                    if (lTestType.HasValue)
                    {
                        SelectAndFocusNewlyInsertedId(lTestType.Value);
                    }
                }
                // The pointer tool is selected after every toolbox drop, whether or not anything
                // was inserted.
                Host.SelectPointerTool();
            }
            else if (e.Data.GetDataPresent(typeof(LList<GfxCell>)) &&
                     e.Effect == DragDropEffects.Move)
            {
                // Dragged cells arrive as proxy cells wrapping the real canvas cells.
                LList<GfxCell> cellsToMove = (LList<GfxCell>)e.Data.GetData(typeof(LList<GfxCell>));
                Debug.Assert(cellsToMove != null);

                // The target grid position is the first proxy's offset from its real cell, added
                // to the drop point and divided by GridSize. For example, with GridSize 10, proxy
                // Left 100, cell Left 80 and drop X 250, (100 + 250 - 80) / 10 gives column 27.
                Point ptPosition = new Point((cellsToMove[0].Left + ptCanvasPos.X - ((CFCProxyCell)cellsToMove[0]).Cell.Left) / GridSize, (cellsToMove[0].Top + ptCanvasPos.Y - ((CFCProxyCell)cellsToMove[0]).Cell.Top) / GridSize);
                // When this static flag is set, the moved items are pinned to column 0.
                if (s_dndSnapToX == true)
                {
                    ptPosition.X = 0;
                }

                // Converts each proxy to the ItemId of the real cell it wraps.
                long[] idsToMove = Array.ConvertAll<GfxCell, long>(cellsToMove.ToArray(),
                    new Converter<GfxCell, long>(delegate(GfxCell cell)
                   {
                       return ((CFCProxyCell)cell).Cell.ItemId;
                   }));

                // The event args carry the object guid recorded when the drag began and this
                // editor's guid as the end, plus the ids and the target grid position.
                s_dndEndDragObjectGuid = Host.ObjectGuid;
                CFCItemsMovedEventArgs args = new CFCItemsMovedEventArgs(s_dndBeginDragObjectGuid, s_dndEndDragObjectGuid, idsToMove, ptPosition);

                OnMoved(this, args);
            }
            else if (e.Data.GetDataPresent(typeof(CFCPinCell)) && e.Effect == DragDropEffects.Move)
            {
                // Moving a pin end onto another pin re-wires its connections to the target pin.
                // Removals are performed first, and the new links are raised afterwards through
                // OnConnected.
                ICFCPin firstPin = null;
                CFCPinCell cell = (CFCPinCell)e.Data.GetData(typeof(CFCPinCell));
                Debug.Assert(cell != null);

                ICFCPin movePin = Host.ImplementationObject.Find(cell.ItemId) as ICFCPin;
                Debug.Assert(movePin != null);

                CFCCell targetCell = Control.GetCellAt(ptCanvasPos) as CFCCell;
                ICFCPin targetPin = null;

                List<Tuple<ICFCPin, ICFCPin>> newConnections = new List<Tuple<ICFCPin,ICFCPin>>();

                if (targetCell is CFCPinCell) 
                {
                    targetPin = Host.ImplementationObject.Find(targetCell.ItemId) as ICFCPin;
                }

                if (targetPin != null)
                {
                    Host.BeginCompoundAction();

                    foreach (ICFCConnection connection in Common.GetAssociatedConnections(Host.ImplementationObject, movePin))
                    {
                        // For an input or negated pin, only the first connection ending at it is
                        // taken over. Its source is re-linked to the target, and the break stops
                        // after that one.
                        if (movePin.Direction == PinDirection.Input ||
                            movePin.Direction == PinDirection.Negated)
                        {
                            if (connection.DestinationPinId == movePin.Id)
                            {
                                firstPin = connection.SourcePin;
                                newConnections.Add(new Tuple<ICFCPin, ICFCPin>(firstPin, targetPin));

                                Host.PerformAction(new RemoveAction(Host, new long[] { connection.Id }, true, false), true, true, true);
                                break;
                            }
                        }
                        else if (movePin.Direction == PinDirection.Output &&
                                 connection.SourcePinId == movePin.Id)
                        {
                            firstPin = targetPin;
                            newConnections.Add(new Tuple<ICFCPin, ICFCPin>(firstPin, connection.DestinationPin));

                            Host.PerformAction(new RemoveAction(Host, new long[] { connection.Id }, true, false), true, true, true);
                        }
                    }

                    // OnConnected is raised only after all removals, so the recorded pin pairs are
                    // used rather than the removed connection objects.
                    foreach (Tuple<ICFCPin, ICFCPin> connection in newConnections)
                    {
                        CFCConnectedEventArgs args = new CFCConnectedEventArgs(connection.Item1, connection.Item2);

                        OnConnected(this, args);
                    }

                    Host.EndCompoundAction();
                }
            }
            else if (e.Data.GetDataPresent(typeof(CFCPinCell)) && e.Effect == DragDropEffects.Link)
            {
                CFCPinCell dragCell = (CFCPinCell)e.Data.GetData(typeof(CFCPinCell));
                Debug.Assert(dragCell != null);

                ICFCPin dragPin = Host.ImplementationObject.Find(dragCell.ItemId) as ICFCPin;
                Debug.Assert(dragPin != null);

                CFCCell targetCell = Control.GetCellAt(ptCanvasPos) as CFCCell;
                ICFCPin targetPin = null;
               
                CFCConnectedEventArgs args;

                if (targetCell is CFCPinCell)
                {
                    targetPin = Host.ImplementationObject.Find(targetCell.ItemId) as ICFCPin;
                }
                else if (targetCell is CFCBasicElementCell)
                {
                    ICFCElement targetElement = Host.ImplementationObject.Find(targetCell.ItemId) as ICFCElement;
                    Debug.Assert(targetElement != null);

                    if (dragPin.Direction == PinDirection.Output)
                    {
                        targetPin = Common.GetFreeInput(Host.ImplementationObject, targetElement);
                    }
                    else
                    {
                        targetPin = Common.GetFreeOutput(Host.ImplementationObject, targetElement);
                    }
                }
                else if (targetCell == null)
                {
                    // An input dragged to empty canvas gets a Return box in the left page area.
                    // Its X is forced to one grid unit, while the snapped Y is kept.
                    if (dragPin.Direction == PinDirection.Input ||
                        dragPin.Direction == PinDirection.Negated)
                    {
                        ICFCText text;

                        Point ptPositionMarker = Control.PointToCanvas(ptSource);
                        ptPositionMarker = SnapToGrid(ptPositionMarker);
                        ptPositionMarker.X = GridSize;
                        ptPositionMarker = Control.PointToControl(ptPositionMarker);

                        long? lRetVal = InsertNewObject(ItemType.Return, ptPositionMarker, out text);
                        Debug.Assert(lRetVal.HasValue);

                        ICFCElement newElement = Host.ImplementationObject.Find(lRetVal.Value) as ICFCElement2;
                        Debug.Assert(newElement != null);

                        ((ICFCElement2)newElement).PageArea = PageArea.Left;
                        targetPin = newElement.Outputs[0] as ICFCPin;
                    }
                    else
                    {
                        ICFCText text;

                        Point ptPositionMarker = Control.PointToCanvas(ptSource);
                        ptPositionMarker = SnapToGrid(ptPositionMarker);
                        // An output dragged to empty canvas gets a Jump box in the right area. X
                        // is the page width minus the margin width plus one grid unit.
                        ptPositionMarker.X = _pageSize.Width - _pageMarginWidth + GridSize;
                        ptPositionMarker = Control.PointToControl(ptPositionMarker);

                        long? lLeftJumpRetVal = InsertNewObject(ItemType.Jump, ptPositionMarker, out text);
                        Debug.Assert(lLeftJumpRetVal.HasValue);

                        ICFCElement newElement = Host.ImplementationObject.Find(lLeftJumpRetVal.Value) as ICFCElement2;
                        Debug.Assert(newElement != null);

                        ((ICFCElement2)newElement).PageArea = PageArea.Right;
                        targetPin = newElement.Inputs[0] as ICFCPin;
                    }
                }
                // Every branch above is expected to have produced a target pin.
                Debug.Assert(targetPin != null);

                // The output side is always passed first, as the source of the connection.
                if (dragPin.Direction == PinDirection.Output)
                {
                    args = new CFCConnectedEventArgs(dragPin, targetPin);
                }
                else
                {
                    args = new CFCConnectedEventArgs(targetPin, dragPin);
                }

                OnConnected(this, args);
            }
            else if (e.Data.GetDataPresent(typeof(string)) && e.Effect == DragDropEffects.Copy)
            {
                // Dropped text is trimmed, and empty text is ignored.
                string variable = ((string)e.Data.GetData(typeof(string))).Trim();
                if (!string.IsNullOrEmpty(variable))
                {
                    //remove the color signatur
                    int pos = variable.IndexOf("\r\n");
                    // Only the part before the first CRLF is kept. For example, "x\r\nabc" becomes
                    // "x".
                    if (pos != -1) variable = variable.Substring(0, pos);
                    CFCCell targetCell = Control.GetCellAt(ptCanvasPos) as CFCCell;
                    IType variableType = null;

                    //check if we can declare the variable name -> open the auto declaration dialog
                    string retText = Common.GetVariableToDeclare(variable, out variableType);
                    if (!string.IsNullOrEmpty(retText) && variableType != null)
                    {
                        if (targetCell is CFCPinCell)
                        {
                            CFCPinCell targetPinCell = targetCell as CFCPinCell;
                            ICFCPin targetPin = Host.ImplementationObject.Find(targetPinCell.ItemId) as ICFCPin;
                            if (targetPin != null)
                            {
                                //create a new box, connect it and add it
                                ConnectOnType(targetPin, null, retText);
                            }
                        }
                        else if (variableType != null &&
                                 variableType.Class == TypeClass.Array &&
                                 targetCell == null)
                        {
                            try
                            {
                                Control.BeginUpdate();
                                Host.BeginCompoundAction();

                                //creat a new indexed access expression box
                                ICFCText positionText;
                                long? newLoadToTestType = InsertNewObject(ItemType.IndexedAccessExpression, ptSource, out positionText, "???");
                                if (newLoadToTestType.HasValue)
                                {
                                    ICFCElement newElement = Host.ImplementationObject.Find(newLoadToTestType.Value) as ICFCElement;
                                    //the new text cells
                                    (newElement.Texts[newElement.Texts.Count - 1] as ICFCText).Modifiable = true;
                                    (newElement.Texts[newElement.Texts.Count - 1] as ICFCText).Text = retText;
                                    (newElement.Texts[newElement.Texts.Count - 2] as ICFCText).Modifiable = true;
                                    (newElement.Texts[newElement.Texts.Count - 2] as ICFCText).Text = variableType.ToString();

                                    //refresh box and bring it to edit mode    
                                    HandleBoxTypeChanged(newElement.Id, false);
                                    SelectAndFocusNewlyInsertedId(newElement.Id);
                                }
                            }
                            finally
                            {
                                Host.EndCompoundAction();
                                Control.EndUpdate();
                            }
                        }
                    }
                    else
                    {
                        //no variable -> check if the string can be parsed by the scanner and parser
                        //if YES -> change the text of an textcell or create a new textbox)  
                        IScanner scan = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(variable, false, false, false, false);
                        IParser2 parse = APEnvironment.LanguageModelMgr.CreateParser(scan) as IParser2;
                        if (parse != null)
                        {
                            IExpression exp = parse.ParseExpression();
                            if (exp != null)
                            {
                                if (exp is IVariableExpression || exp is ICompoAccessExpression || exp is IIndexAccessExpression)
                                {
                                    // The parsed expression's string form replaces the raw dropped
                                    // text.
                                    variable = exp.ToString();
                                    ICFCText editText = null;

                                    if (targetCell is CFCPinCell)
                                    {
                                        //create a new box, connect it and add it
                                        CFCPinCell targetPinCell = targetCell as CFCPinCell;
                                        ICFCPin targetPin = Host.ImplementationObject.Find(targetPinCell.ItemId) as ICFCPin;
                                        if (targetPin != null)
                                        {
                                            ConnectOnType(targetPin, null, variable);
                                        }
                                    }
                                    else if (targetCell is CFCSynEdTextCell)
                                    {
                                        CFCSynEdTextCell targetTextCell = targetCell as CFCSynEdTextCell;
                                        // A text cell counts only when its parent is an input or
                                        // output element cell.
                                        if (targetTextCell.Parent is CFCInputElementCell ||
                                            targetTextCell.Parent is CFCOutputElementCell)
                                        {
                                            editText = Host.ImplementationObject.Find(targetTextCell.ItemId) as ICFCText;
                                        }
                                    }
                                    else if (targetCell is CFCInputElementCell ||
                                             targetCell is CFCOutputElementCell)
                                    {
                                        //find the text item in the box
                                        ICFCItemList texts = (Host.ImplementationObject.Find(targetCell.ItemId) as ICFCElement).Texts;
                                        // Dropping on the element cell itself edits that element's
                                        // first text, if it has one.
                                        if (texts.Count > 0)
                                        {
                                            editText = texts[0] as ICFCText;
                                        }
                                    }

                                    if (editText != null)
                                    {
                                        // The text change goes through the Host as an action. A
                                        // drop on any other cell kind leaves editText null, so
                                        // nothing changes.
                                        Host.PerformAction(new ChangeTextAction(Host, editText.Id, variable, true), true, false, true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        //**************************************************************************

        private void OnDragEnter(Object sender, DragEventArgs e)
        {
            // OnDragDrop branches on e.Effect, so the effect chosen here during the drag decides
            // which drop branch runs.
            SetDragDropEffects(e);
        }

        //**************************************************************************

        private void OnDragOver(Object sender, DragEventArgs e)
        {
            // Recomputed on every move, so the effect follows the cell currently under the cursor.
            SetDragDropEffects(e);
        }
        #endregion

        #region Variable monitoring (on chart)
        private void OnScroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            // Scrolling changes which grid cells are visible, so the monitored area is recomputed.
            AdjustMonitoringArea();
        }

        private void OnSizeChanged(object sender, EventArgs e)
        {
            AdjustMonitoringArea();
        }

        /// <summary>
        /// Converts the visible viewport into grid units, padded by one cell on each side. For
        /// example, with GridSize 10, ZoomFactor 1.0, DisplayRectangle.X of -200 and a width of
        /// 500, the area starts at column 19 and spans 52 columns. The cell size is truncated to
        /// int after zooming, so 10 × 1.25 gives 12.
        /// </summary>
        private void AdjustMonitoringArea()
        {
            // Nothing is computed while inline monitoring is not active.
            if (InlineMonitoring != null)
            {
                Rectangle area = new Rectangle(-Control.DisplayRectangle.X / (int)(GridSize * Control.ZoomFactor) - 1,
                    -Control.DisplayRectangle.Y / (int)(GridSize * Control.ZoomFactor) - 1,
                    Control.Width / (int)(GridSize * Control.ZoomFactor) + 2,
                    Control.Height / (int)(GridSize * Control.ZoomFactor) + 2);
                InlineMonitoring.SetMonitoringArea(area);
                // The control is repainted so the monitoring values match the new area.
                Control.Invalidate();
            }
        }
        #endregion
        #endregion
    }
}
