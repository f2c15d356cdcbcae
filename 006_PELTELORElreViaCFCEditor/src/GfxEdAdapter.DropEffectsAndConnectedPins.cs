/*
 * Implements the editor adapter's interactive logic for a CFC diagram: wiring pins together,
 * choosing drag-and-drop effects on the canvas, showing hover tooltips, and moving the selection
 * between pins, their connections and connection marks. Model items are looked up by id through
 * Host.ImplementationObject.Find, and the canvas cells that draw them are reached through Control
 * and GetCellForItem. New connections are not applied directly; they are handed to a
 * caller-supplied callback as undoable actions. Drag feedback reads static drag state
 * (s_dndSnapToX, s_inOrOutputInMargin, s_dndBeginDragObjectGuid) that this file never writes. The
 * selection helpers act only when exactly one qualifying item is selected, and then they change
 * the selection, the page and the scroll position.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

#pragma warning disable CS0169

namespace PELTELOR.ElreVia.CFCEditor
{
    internal partial class GfxEdAdapter : ICFCViewModel, IDisposable
    {
        #region Methods

        /// <summary>
        /// Treats the destination pin as taking one incoming connection: an existing connection
        /// into destinationPin is emitted as a RemoveAction before the new connection is emitted as
        /// an AddAction. Both go through the action callback, so the caller receives them in that
        /// order and decides how to run or group them.
        /// </summary>
        internal void EstablishConnection(ICFCPin sourcePin, ICFCPin destinationPin, Action<IUndoableAction> action)
        {
            ICFCConnection conOld = null;
            // Linear scan over all items; it stops at the first connection ending at
            // destinationPin, so at most one old connection is replaced.
            foreach (object o in Host.ImplementationObject.Items)
            {
                ICFCConnection con = o as ICFCConnection;
                if (con != null && con.DestinationPin == destinationPin)
                {
                    conOld = con;
                    break;
                }
            }
            if (conOld != null)
            {
                // The old connection is identified only by its item id.
                action(new RemoveAction(this.Host, new long[] { ((ICFCItem)conOld).Id }, true, false));
            }
            ICFCConnection conNew = APEnvironment.CreateCFCConnection();

            // The owners of both pins are viewed as ICFCItem5 so their element-group membership
            // can be compared; if either owner is not an ICFCItem5, the grouping step below is
            // skipped.
            var sourcePinParent = ((ICFCItem)sourcePin).OwningList.Owner as ICFCItem5;
            var destinationPinParent = ((ICFCItem)destinationPin).OwningList.Owner as ICFCItem5;
            if (sourcePinParent != null && sourcePinParent is ICFCElement && sourcePinParent.IsPartOfAGroup &&
                destinationPinParent != null && destinationPinParent is ICFCElement && destinationPinParent.IsPartOfAGroup)
            {
                // The connection joins a group only when both ends are grouped elements with equal
                // group ids. For example, with source group 7 and destination group 7 the
                // connection gets group 7; with 7 and 9 it stays ungrouped.
                if (sourcePinParent.ElementGroupId.Value == destinationPinParent.ElementGroupId.Value && conNew is ICFCItem5)
                {
                    ((ICFCItem5)conNew).ElementGroupId = sourcePinParent.ElementGroupId;
                }
            }

            // When the source pin belongs to an element, that element's connections are taken out
            // of the routing table before the new connection is added.
            if (((ICFCItem)sourcePin).OwningList.Owner is ICFCElement)
            {
                // Remove all collision connection marked pins out of routing table.
                Common.RemoveAllAssociatedConnectionsOutOfRoutingTable(this.Host.RoutingImplementationObject
                    , ((ICFCItem)sourcePin).OwningList.Owner as ICFCElement);
            }

            System.Diagnostics.Debug.Assert(conNew != null);
            conNew.SourcePin = sourcePin;
            conNew.DestinationPin = destinationPin;
            // Both end pins are invalidated so that their cells repaint with the new connection.
            if (sourcePin != null)
            {
                Invalidate(((ICFCItem)(sourcePin)).Id, false);
            }
            if (destinationPin != null)
            {
                Invalidate(((ICFCItem)destinationPin).Id, false);
            }

            // The routing path collection is passed when the host has a routing object, and null
            // otherwise.
            action(new AddAction(this.Host, (ICFCItem)conNew, -1, false, true,
                ((this.Host.RoutingImplementationObject != null) ? (IRoutedConnectionCollection)this.Host.RoutingImplementationObject.RoutingPaths : (IRoutedConnectionCollection)null)));
        }

        /// <summary>
        /// Decides the drag effect from the dragged data: a toolbox item gives Copy, cells already
        /// on the canvas give Move, a dragged pin gives Link or Move for wiring, and a text
        /// expression gives Copy. The effect starts at None, so any case that does not set it
        /// rejects the drop.
        /// </summary>
        private void SetDragDropEffects(DragEventArgs dea)
        {
            // Converts from screen to client to canvas coordinates, then snaps to the grid. Cell
            // lookups use the snapped point, but the area tests below use the unsnapped onCanvas
            // point.
            Point absolute = new Point(dea.X, dea.Y);
            Point local = Control.PointToClient(absolute);
            Point onCanvas = Control.PointToCanvas(local);
            Point snapped = SnapToGrid(onCanvas);

            ItemType it = Host.ToolBoxItemFromDataObject(dea.Data);
            dea.Effect = DragDropEffects.None;

            // Toolbox items are handled here; Margin and Selection fall through to the data-format
            // branches below.
            if (it != ItemType.Margin && it != ItemType.Selection)
            {
                // Most toolbox items need an empty spot, so a null cell is required for them;
                // inputs and outputs instead need an existing cell.
                GfxCell cell = Control.GetCellAt(snapped);
                switch (it)
                {
                    case ItemType.Aryelem:
                    case ItemType.Literal:
                    case ItemType.Operator:
                    case ItemType.Call:
                    case ItemType.Member:
                    case ItemType.Deref:
                    case ItemType.Ident:
                    case ItemType.Qident:
                        // Expression-like elements may go on empty space inside the dangling-cells
                        // area, or on any empty space when there is no such area.
                        if (cell == null && (Control.DanglingCellsArea == null || Control.DanglingCellsArea.Rectangle.Contains(onCanvas)))
                            dea.Effect = DragDropEffects.Copy;
                        break;

                    case ItemType.ProcedureCall:
                        // Procedure calls also accept a strip along the left margin: x from 0,
                        // _pageMarginWidth wide, spanning the dangling area's height. With a
                        // margin of 40 and an area at top 30 with height 500, that strip covers x
                        // 0..39 and y 30..529.
                        if (cell == null && (Control.DanglingCellsArea == null || Control.DanglingCellsArea.Rectangle.Contains(onCanvas) || new Rectangle(0, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height).Contains(onCanvas)))
                            dea.Effect = DragDropEffects.Copy;
                        break;

                    case ItemType.Connector:
                        // Connectors instead accept the margin-wide strip that starts at the
                        // dangling area's right edge.
                        if (cell == null && (Control.DanglingCellsArea == null || Control.DanglingCellsArea.Rectangle.Contains(onCanvas) || new Rectangle(Control.DanglingCellsArea.Rectangle.Right, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height).Contains(onCanvas)))
                            dea.Effect = DragDropEffects.Copy;
                        break;

                    // An Empty item is accepted at any position, even over an existing cell.
                    case ItemType.Empty:
                        dea.Effect = DragDropEffects.Copy;
                        break;

                    case ItemType.InOutput:
                    case ItemType.InOutputAssign:
                        if (cell != null)
                            dea.Effect = DragDropEffects.Copy;
                        break;

                    case ItemType.LeftPowerRail:
                        // A left power rail is accepted only in the strip right of the dangling
                        // area, not inside the area itself; a right power rail is accepted only in
                        // the strip at x = 0.
                        if (cell == null && (Control.DanglingCellsArea == null || new Rectangle(Control.DanglingCellsArea.Rectangle.Right, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height).Contains(onCanvas)))
                            dea.Effect = DragDropEffects.Copy;
                        break;

                    case ItemType.RightPowerRail:
                        if (cell == null && (Control.DanglingCellsArea == null || new Rectangle(0, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height).Contains(onCanvas)))
                            dea.Effect = DragDropEffects.Copy;
                        break;

                    // Composer sets no effect here, so it stays None.
                    case ItemType.Composer:
                        break;
                }
                // Toolbox drops require exactly one selected page when page ids exist. A null
                // page-id array passes this check, while zero or several ids force None.
                if (Host.SelectedPageIds != null && Host.SelectedPageIds.Length != 1)
                {
                    dea.Effect = DragDropEffects.None;
                    return;
                }
            }
            else if (dea.Data.GetDataPresent(typeof(LList<GfxCell>)))
            {
                // Move is assumed first and withdrawn if the cells cannot be placed at the snapped
                // point.
                dea.Effect = DragDropEffects.Move;
                LList<GfxCell> cells = (LList<GfxCell>)dea.Data.GetData(typeof(LList<GfxCell>));
                Debug.Assert(cells != null);
                // SetDanglingCells positions the dragged cells at the snapped point; a false
                // result rejects the drop.
                if (!Control.SetDanglingCells(cells.ToArray(), snapped))
                {
                    dea.Effect = DragDropEffects.None;
                }
                // The overlap checks below run only when one of the static drag flags is set.
                if (s_dndSnapToX || s_inOrOutputInMargin)
                {
                    bool restrikt = false;
                    foreach (GfxCell movedCell in Control.Cells)
                    {
                        foreach (GfxCell cell in cells)
                        {
                            // Translates a dragged cell by the snapped offset. For AbsoluteBounds
                            // at (20,10) and snapped (100,200), the test rectangle is at (120,210)
                            // with the cell's own width and height.
                            Rectangle absParentBounds = new Rectangle(cell.AbsoluteBounds.X + snapped.X, cell.AbsoluteBounds.Y + snapped.Y, cell.Width, cell.Height);

                            // In margin mode, an overlap is tolerated when the translated bounds
                            // also touch a selected cell. Otherwise the drop is rejected and the
                            // inner loop ends. This branch always continues or breaks, so it never
                            // reaches the general check below.
                            if (s_inOrOutputInMargin)
                            {
                                if (movedCell == cell) continue;
                                if (!movedCell.Bounds.IntersectsWith(absParentBounds)) continue;

                                bool intersectsSelected = false;
                                foreach (GfxCell sel in Control.SelectedCells)
                                {
                                    if (sel.AbsoluteBounds.IntersectsWith(absParentBounds))
                                        intersectsSelected = true;
                                }
                                if (intersectsSelected) continue;
                                dea.Effect = DragDropEffects.None;
                                restrikt = false;
                                break;
                            }
                            // General mode: any other canvas cell overlapping the translated
                            // bounds rejects the drop.
                            if (movedCell != cell)
                            {
                                if (movedCell.Bounds.IntersectsWith(absParentBounds))
                                {
                                    dea.Effect = DragDropEffects.None;
                                    restrikt = false;
                                    break;
                                }
                            }
                        }
                        if (restrikt)
                            break;
                    }
                }
            }
            else if (dea.Data.GetDataPresent(typeof(CFCPinCell)))
            {
                // A pin dragged from a different object leaves the effect at None.
                if (s_dndBeginDragObjectGuid != Host.ObjectGuid)
                    return;
                // Holding Ctrl switches from linking to moving a connection end, so no rubber band
                // is drawn.
                bool setEffectForPointer = ((System.Windows.Forms.Control.ModifierKeys & Keys.Control) == Keys.Control);
                CFCPinCell beginDragCell = (CFCPinCell)dea.Data.GetData(typeof(CFCPinCell));
                Debug.Assert(beginDragCell != null);
                // Both ends are offset by half a grid so that the rubber band joins cell centres.
                // With GridSize 10, a cell at (50,80) draws from (55,85).
                Point from = beginDragCell.AbsoluteLocation;
                Point to = snapped;
                from.Offset(GridSize / 2, GridSize / 2);
                to.Offset(GridSize / 2, GridSize / 2);

                if (!setEffectForPointer)
                    Control.DrawRubberbandLine(from, to);
                else
                    Control.EraseRubberbandLine();

                GfxCell cellToConnect = Control.GetCellAt(snapped);

                bool effectLink = false;
                bool effectMove = false;
                if (cellToConnect != null)
                {
                    if (cellToConnect is CFCPinCell)
                    {
                        var targetCell = (CFCPinCell)cellToConnect;
                        Debug.Assert(targetCell != null);
                        var startPin = Host.ImplementationObject.Find(beginDragCell.ItemId) as ICFCPin;
                        var targetPin = Host.ImplementationObject.Find(targetCell.ItemId) as ICFCPin;
                        Debug.Assert(startPin != null);
                        Debug.Assert(targetPin != null);
                        bool isConnected = Common.IsConnected(Host.ImplementationObject, startPin);
                        // Linking needs exactly one side to be an Output pin. Output to Input and
                        // Output to InOut link; Input to InOut does not, because neither is
                        // Output.
                        if (((startPin.Direction == PinDirection.Output) != (targetPin.Direction == PinDirection.Output))
                        && (!setEffectForPointer))
                        {
                            effectLink = true;
                        }
                        else if (targetCell.Parent == beginDragCell.Parent && setEffectForPointer
                        && isConnected)
                        {
                            // With Ctrl held, a connected start pin can be moved to another pin of
                            // the same element, provided that pin has the same direction.
                            if (startPin.Direction == targetPin.Direction)
                                effectMove = true;
                        }
                    }
                    else
                    {
                        if (cellToConnect is CFCBasicElementCell) // Inline methods have to have a free input or output pin
                        {
                            var startPin = Host.ImplementationObject.Find(beginDragCell.ItemId) as ICFCPin;
                            Debug.Assert(startPin != null);

                            ICFCPin freePin;
                            // Dropping an output pin onto an element looks for a free input on it;
                            // any other direction looks for a free output.
                            if (startPin.Direction == PinDirection.Output)
                            {
                                freePin = Common.GetFreeInput(Host.ImplementationObject,
                                                        Host.ImplementationObject.Find(((CFCBasicElementCell)cellToConnect).ItemId) as ICFCElement);
                            }
                            else
                            {
                                freePin = Common.GetFreeOutput(Host.ImplementationObject,
                                                        Host.ImplementationObject.Find(((CFCBasicElementCell)cellToConnect).ItemId) as ICFCElement);
                            }
                            if (freePin != null)
                                effectLink = true;
                            // Dropping a pin onto its own element is refused, even when that
                            // element has a free pin.
                            if ((beginDragCell.Parent == cellToConnect) && (effectLink))
                                effectLink = false;
                        }
                    }
                }
                else
                {
                    // Over empty space, a pin can link to the page-edge strips only when exactly
                    // one page is selected.
                    if (Host.SelectedPageIds != null && Host.SelectedPageIds.Length == 1)
                    {
                        // check if over left powerrail
                        ICFCPin rPin = Host.ImplementationObject.Find(beginDragCell.ItemId) as ICFCPin;

                        if (rPin != null && (rPin.Direction == PinDirection.Input || rPin.Direction == PinDirection.InOut))
                        {
                            // Left strip for input and InOut pins: it starts three grid units
                            // down. With GridSize 10, margin 40 and page height 600, the rectangle
                            // is (0,30,40,570).
                            Rectangle lpr = new Rectangle(0, (int)(3 * GridSize), _pageMarginWidth, _pageSize.Height - (3 * GridSize));
                            if (lpr.Contains(onCanvas))
                            {
                                effectLink = true;
                            }
                        }
                        else if ((rPin != null) && (rPin.Direction == PinDirection.Output))
                        {
                            // Output pins use the matching strip at the right page edge, starting
                            // at page width minus the margin.
                            Rectangle lpr = new Rectangle(_pageSize.Width - (_pageMarginWidth), (int)(3 * GridSize), _pageMarginWidth, _pageSize.Height - (3 * GridSize));
                            if (lpr.Contains(onCanvas))
                            {
                                effectLink = true;
                            }
                        }

                    }


                }

                // Link takes priority over Move; if neither applies, the drop is rejected.
                if (effectLink)
                {
                    dea.Effect = DragDropEffects.Link;
                    return;
                }
                if (effectMove)
                {
                    dea.Effect = DragDropEffects.Move;
                    return;
                }
                dea.Effect = DragDropEffects.None;
                return;
            }
            else if (dea.Data.GetDataPresent(typeof(string)))
            {
                // Text drops are parsed into a variable name and an optional declared type. Those
                // two results select the case below.
                GfxCell targetCell = Control.GetCellAt(snapped);
                string expression = (string)dea.Data.GetData(typeof(string));
                IType type = null;
                string varname = Common.GetVariableToDeclare(expression, out type);
                // A name without a type is accepted only for an assignment. The first token must
                // not be EOF, and the second token must be the assignment operator; the second
                // GetNext runs only when the first token is not EOF.
                if (!string.IsNullOrEmpty(varname) && type == null)
                {//means drop some thing without declarartion like lit1 = 2
                    var scanner = (APEnvironment.LanguageModelMgr as ILanguageModelManager21).CreateScanner(expression, false, false, false, false);
                    IToken token;
                    if (scanner.GetNext(out token) == TokenType.EOF || scanner.GetNext(out token) != TokenType.OP_ASSIGN)
                    {
                        dea.Effect = DragDropEffects.None;
                        return;
                    }

                    // An assignment is accepted on a text cell inside an input or output element,
                    // or directly on such an element or on a pin cell.
                    if (targetCell is CFCSynEdTextCell)
                    {
                        var synEdTextCell = targetCell as CFCSynEdTextCell;
                        if (synEdTextCell.Parent is CFCInputElementCell || synEdTextCell.Parent is CFCOutputElementCell)
                        {
                            dea.Effect = DragDropEffects.Copy;
                            return;
                        }
                    }
                    else if (targetCell is CFCInputElementCell ||
                             targetCell is CFCOutputElementCell ||
                             targetCell is CFCPinCell)
                    {
                        dea.Effect = DragDropEffects.Copy;
                        return;
                    }
                    else
                    {
                        dea.Effect = DragDropEffects.None;
                        return;
                    }
                }
                else if (!string.IsNullOrEmpty(varname) && targetCell is CFCPinCell)
                {
                    dea.Effect = DragDropEffects.Copy; // means we want to drag a pin and drop a variable to create connection
                    return;
                }
                else if (type != null)
                {
                    // A typed declaration is accepted only for a direct variable dropped on empty
                    // space.
                    if (type.Class == TypeClass.DIRECT_VAR && targetCell == null)
                    {
                        dea.Effect = DragDropEffects.Copy;
                    }
                    else
                    {
                        dea.Effect = DragDropEffects.None;
                    }
                    return;
                }
                else
                {
                    dea.Effect = DragDropEffects.None;
                    return;
                }
            }
        }

        /// <summary>
        /// Stores the new position id and repaints, so the drawing reflects the current statement
        /// at once.
        /// </summary>
        internal void HandleCurrentStatementChanged(long currentPositionId)
        {
            this.CurrentPositionId = currentPositionId;
            this.Control.Repaint();
        }

        /// <summary>
        /// Picks one tooltip source by priority: the routing button's collision count, then a watch
        /// box under empty space, then a message indication, then pin or text info. Exceptions are
        /// swallowed. The finally block hides the tooltip whenever none was shown, so a failed
        /// hover or an early return clears the old tip.
        /// </summary>
        private void ProcessMouseHover()
        {
            bool toolTipAdded = false;
            try
            {
                // Recalculate the mouse position as sometimes the reported position is not the correct one.
                Point mousePosition = System.Windows.Forms.Control.MousePosition;
                // This scroll-adjusted point is used only for the routing-button hit test; cell
                // lookup uses the unadjusted point converted to canvas coordinates.
                mousePosition.Y += Control.VerticalScroll.Value;
                mousePosition.X += Control.HorizontalScroll.Value;

                Point local = this.Control.PointToClient(System.Windows.Forms.Control.MousePosition);
                Point localWithErrors = this.Control.PointToClient(mousePosition);
                Point canvasPoint = this.Control.PointToCanvas(local);
                var cell = this.Control.GetCellAt(canvasPoint) as CFCCell;

                string strTip = string.Empty;
                ICFCItem item = null;

                if (this.ExplicitRoutingButtonBounds.Contains(localWithErrors))
                {
                    var collisionIdsCount = this._routingTable.GetCollisionConnectionIds().Count().ToString();
                    strTip = string.Format(Strings.CollisionsDetectedText, collisionIdsCount);

                    // A zero-size rectangle at the pointer makes the tooltip appear 16 pixels
                    // below it.
                    this._toolTipRectangle = new Rectangle(local.X, local.Y, 0 ,0);
                    toolTipAdded = true;
                }
                else if (cell == null)
                {
                    // info of monitorboxes
                    if (this.InlineMonitoring != null)
                    {
                        string monitorBoxInfo;
                        WatchBox watchbox = this.InlineMonitoring.GetWatchBoxAt(canvasPoint);

                        if (watchbox != null)
                        {
                            monitorBoxInfo = APEnvironment.CreateToolTipService().
                                CreateWatchBoxToolTip(watchbox.OnlineVarRef,
                                watchbox.VarRef,
                                watchbox.IsShortened ? watchbox.ValueString : null);

                            // An empty string from the tooltip service means the watch box shows
                            // no tip.
                            if (monitorBoxInfo != string.Empty)
                            {
                                // The watch box location is converted from canvas to control
                                // coordinates, and the box size is kept.
                                this._toolTipRectangle = new Rectangle(Control.PointToControl(watchbox.Location).X, Control.PointToControl(watchbox.Location).Y, watchbox.Size.Width, watchbox.Size.Height);
                                strTip = monitorBoxInfo;
                                toolTipAdded = true;
                            }
                        }
                    }
                }
                else
                {
                    item = Host.ImplementationObject.Find(cell.ItemId);
                    if (item == null)
                    {
                        // Returning here still runs finally, which hides any previous tooltip
                        // because toolTipAdded is false.
                        return;
                    }
                    IPreCompileContext precompCtx = Common.GetPrecompileContext(Host.ProjectHandle, Host.ObjectGuid);
                    if (precompCtx == null)
                    {
                        return;
                    }
                    ItemInfo info = null;
                    // Only pins and texts produce item info; other items can show only a message
                    // indication.
                    if (item is ICFCPin)
                    {
                        info = Common.GetItemInfoForPin(precompCtx, (ICFCPin)item, this.Host.ObjectGuid, Host.ProjectHandle);
                    }
                    else if (item is ICFCText)
                    {
                        info = Common.GetItemInfoForText(precompCtx, (ICFCText)item, this.Host.ObjectGuid, Host.ProjectHandle);
                    }

                    // Message indications are additional information that overlay usual tooltip 
                    if (!toolTipAdded && Host is CFCEditor && (Host as CFCEditor).MessageIndicationController.MessageIndications.Count > 0 && item.OwningList != null && item.OwningList.Owner != null)
                    {
                        // The message indication is looked up by the owning element's id and takes
                        // priority over the item info.
                        ICFCItem owner = item.OwningList.Owner as ICFCItem;
                        if (owner != null)
                        {
                            MessageIndication messageIndication = (Host as CFCEditor).MessageIndicationController.GetMessageIndication(owner.Id);
                            if (messageIndication != null)
                            {
                                _toolTipRectangle = Control.RectangleToControl(cell.AbsoluteBounds);
                                strTip = messageIndication.Text;
                                toolTipAdded = true;
                            }
                        }
                    }
                    if (info != null && !toolTipAdded)
                    {
                        _toolTipRectangle = Control.RectangleToControl(cell.AbsoluteBounds);
                        strTip = info.Info;
                        toolTipAdded = true;
                    }
                }

                if (toolTipAdded)
                {
                    // The tip appears at the rectangle's right edge, 16 pixels below its bottom.
                    this._toolTip.Show(strTip, this.Control, this._toolTipRectangle.Right, this._toolTipRectangle.Bottom + 16);
                }
            }
            catch { }
            finally
            {
                if (toolTipAdded == false)
                {
                    this._toolTip.Hide(Control);
                    this._toolTipRectangle = Rectangle.Empty;
                }
            }
        }

        /// <summary>
        /// Requires ConnectionMarkExecutor.Is() and exactly one selected element that has outputs.
        /// The element's first text is used as the mark name, the connection mark that
        /// GetSourceConnectionMark returns for it is selected, and the view scrolls to it.
        /// </summary>
        private void SelectConnectedOutputPinSinkConnectionMark()
        {
            this._updateCount = 0;
            ICFCElement selectedItem = null;
            if (selectedItem == null)
            {
                foreach (long l in SelectedItems)
                {
                    // Each qualifying element is counted; a second element with outputs cancels
                    // the choice. For example, one element with outputs plus one without selects
                    // the first, while two elements with outputs select nothing.
                    if (Host.ImplementationObject.Find(l) is ICFCElement && ConnectionMarkExecutor.Is())
                    {
                        ICFCElement element = Host.ImplementationObject.Find(l) as ICFCElement;
                        if (element.Outputs.Count > 0)
                        {
                            if (selectedItem == null)
                            {
                                selectedItem = element;
                            }
                            else
                            {
                                selectedItem = null;
                                break;
                            }
                        }
                    }
                }
            }
            if (selectedItem != null)
            {
                // The first text of the element names the connection mark that is searched for.
                string strID = (selectedItem.Texts[0] as ICFCText).Text;
                bool added;
                ICFCItem ci = Common.GetSourceConnectionMark(Host.ImplementationObject, strID, null, out added);
                if (ci != null)
                {
                    ICFCElement2 cm = ci as ICFCElement2;
                    Debug.Assert(cm != null);
                    // Without page ids, the mark's cell is added to the current selection. In
                    // paged mode the view switches to the mark's page, the old selection is
                    // cleared, and the cell lookup is null-checked.
                    if (this.Host.SelectedPageIds == null)
                    {
                        // Jump to item with first position (at users view!)
                        GfxCell cell = GetCellForItem(cm.Id);
                        Debug.Assert(cell != null);
                        cell.Selected = true;
                        this.Control.EnsureVisible(cell);
                    }
                    else
                    {
                        this.Host.SelectedPageIds = new long[] { cm.OwningPageId };
                        GfxCell cell = this.GetCellForItem(cm.Id);
                        if (cell != null)
                        {
                            DeselectAll();
                            cell.Selected = true;
                            this.Control.EnsureVisible(cell);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart for one selected element with inputs: it finds every sink connection mark
        /// with the same name through GetSinkConnectionMarks, clears the old selection once, and
        /// scrolls to the first mark.
        /// </summary>
        private void SelectConnectedInputPinsSourceConnectionMark()
        {
            this._updateCount = 0;
            ICFCElement selectedItem = null;
            if (selectedItem == null)
            {
                foreach (long l in SelectedItems)
                {
                    if (Host.ImplementationObject.Find(l) is ICFCElement && ConnectionMarkExecutor.Is())
                    {
                        ICFCElement element = Host.ImplementationObject.Find(l) as ICFCElement;
                        if (element.Inputs.Count > 0)
                        {
                            if (selectedItem == null)
                            {
                                selectedItem = element;
                            }
                            else
                            {
                                selectedItem = null;
                                break;
                            }
                        }
                    }
                }
            }
            if (selectedItem != null)
            {
                string strID = (selectedItem.Texts[0] as ICFCText).Text;
                // firstIteration clears the selection once, before the first mark. firstShowFrame
                // limits scrolling and, in paged mode, the page switch and selection to the first
                // mark only.
                bool firstIteration = true;
                bool firstShowFrame = true;
                foreach (ICFCItem ci in Common.GetSinkConnectionMarks(Host.ImplementationObject, strID))
                {
                    ICFCElement2 cm = ci as ICFCElement2;
                    Debug.Assert(cm != null);
                    if (firstIteration)
                    {
                        DeselectAll();
                        firstIteration = false;
                    }
                    if (this.Host.SelectedPageIds == null)
                    {
                        // Jump to item with first position (at users view!)
                        GfxCell cell = this.GetCellForItem(cm.Id);
                        Debug.Assert(cell != null);
                        cell.Selected = true;
                        if (firstShowFrame)
                            this.Control.EnsureVisible(cell);
                    }
                    else if (firstShowFrame)
                    {
                        this.Host.SelectedPageIds = new long[] { cm.OwningPageId };
                        GfxCell cell = this.GetCellForItem(cm.Id);
                        if (cell != null)
                        {
                            cell.Selected = true;
                            this.Control.EnsureVisible(cell);
                        }
                    }
                    firstShowFrame = false;
                }
            }
        }

        /// <summary>
        /// Builds an "owner.pin" label from the element's text list, whose layout differs by
        /// element type. A pin that is not owned by an element yields an empty string.
        /// </summary>
        private string GetConnectedPinText(ICFCPin pin)
        {
            string strTextOfConnectedPin = string.Empty;

            if (((ICFCItem)pin).OwningList.Owner is ICFCElement)
            {
                ICFCElement element = (ICFCElement)((ICFCItem)pin).OwningList.Owner;
                TypeGuidAttribute att = TypeGuidAttribute.FromObject(element);
                System.Guid type = att.Guid;

                if (type == APEnvironment.CFCBoxElementTypeGuid)
                {
                    string inOut = string.Empty;
                    if (pin.Direction == PinDirection.Input)
                    {
                        // Box layout: input names, then output names, then the instance name at
                        // Inputs.Count + Outputs.Count + 1. With 2 inputs and 1 output, input 1
                        // maps to Texts[1], output 0 to Texts[2], and the name to Texts[4]. An
                        // InOut pin leaves inOut empty, which gives "name.".
                        inOut = (element.Texts[element.Inputs.IndexOf((ICFCItem)pin)] as ICFCText).Text;
                    }
                    else if (pin.Direction == PinDirection.Output)
                    {
                        inOut = (element.Texts[(element.Inputs.Count) + element.Outputs.IndexOf((ICFCItem)pin)] as ICFCText).Text;
                    }

                    strTextOfConnectedPin = string.Format("{0}.{1}", (element.Texts[(element.Inputs.Count) + (element.Outputs.Count) + 1] as ICFCText).Text, inOut);
                }
                else if (type == APEnvironment.CFCComposerElementTypeGuid)
                {
                    // Composer layout: input names first, with the element name at index
                    // Inputs.Count.
                    string m = ((ICFCText)element.Texts[element.Inputs.IndexOf((ICFCItem)pin)]).Text;
                    strTextOfConnectedPin = string.Format("{0}.{1}", ((ICFCText)element.Texts[element.Inputs.Count]).Text, m);
                }
                else if (type == APEnvironment.CFCSelectorElementTypeGuid)
                {
                    // Selector layout: the name at index 0, with output names starting at index 1.
                    string o = ((ICFCText)element.Texts[element.Outputs.IndexOf((ICFCItem)pin) + 1]).Text;
                    strTextOfConnectedPin = string.Format("{0}.{1}", ((ICFCText)element.Texts[0]).Text, o);
                }
                else
                {
                    // Any other element type is labelled by its first text alone.
                    strTextOfConnectedPin = (element.Texts[0] as ICFCText).Text;
                }
            }
            return strTextOfConnectedPin;
        }

        /// <summary>
        /// Requires exactly one selected output pin. It then selects the destination pin of every
        /// connection from that pin and scrolls to the first one.
        /// </summary>
        private void SelectConnectedInputPins()
        {
            ICFCPin selectedItem = null;
            foreach (long l in SelectedItems)
            {
                if (Host.ImplementationObject.Find(l) is ICFCPin && (Host.ImplementationObject.Find(l) as ICFCPin).Direction == PinDirection.Output)
                {
                    if (selectedItem == null)
                    {
                        selectedItem = Host.ImplementationObject.Find(l) as ICFCPin;
                    }
                    else
                    {
                        selectedItem = null;
                        break;
                    }
                }
            }

            if (selectedItem != null)
            {
                IList<ICFCConnection> pins = Common.GetAssociatedConnections(Host.ImplementationObject, selectedItem);
                if (pins != null && pins.Count > 0)
                {
                    // The multi-selection bracket groups the deselect and the several selections
                    // into one change.
                    Control.BeginMultiSelection();
                    DeselectAll();
                    for (int i = 0; i < pins.Count; i++)
                    {
                        GfxCell cell = GetCellForItem(pins[i].DestinationPinId);
                        Debug.Assert(cell != null);
                        cell.Selected = true;
                        if (i == 0)
                        {
                            Control.EnsureVisible(cell);
                        }
                    }
                    Control.EndMultiSelection();
                }
            }
        }

        /// <summary>
        /// Requires exactly one selected Input or InOut pin. It selects the source pin of the first
        /// connection found and scrolls to it.
        /// </summary>
        private void SelectConnectedOutputPins()
        {
            ICFCPin selectedItem = null;
            foreach (long l in SelectedItems)
            {
                if (Host.ImplementationObject.Find(l) is ICFCPin)
                {
                    if ((Host.ImplementationObject.Find(l) as ICFCPin).Direction == PinDirection.Input
                    || (Host.ImplementationObject.Find(l) as ICFCPin).Direction == PinDirection.InOut)
                    {
                        if (selectedItem == null)
                        {
                            selectedItem = Host.ImplementationObject.Find(l) as ICFCPin;
                        }
                        else
                        {
                            selectedItem = null;
                            break;
                        }
                    }
                }
            }
            if (selectedItem != null)
            {
                // Select only first connected pin
                IList<ICFCConnection> connections = Common.GetAssociatedConnections(Host.ImplementationObject, selectedItem);

                if (connections != null && connections.Count > 0)
                {
                    DeselectAll();
                    GfxCell cell = GetCellForItem(connections[0].SourcePinId);
                    Debug.Assert(cell != null);
                    cell.Selected = true;
                    Control.EnsureVisible(cell);
                }
            }
        }

        internal void SetVisible(bool visible)
        {
            // Only stores the flag; nothing is repainted here.
            this._visible = visible;
        }

        internal void EnableVisibilityChangedNotification()
        {
            // Sets the notification flag; nothing in this file clears it again.
            this._visibilityChangeNotificationEnabled = true;
        }

        internal void HandlePageAttributesChanged()
        {
        }

        #endregion Methods
    }
}
