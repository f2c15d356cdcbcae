/*
 * Lazily enumerates the adapter's graphical cells and data derived from the current selection.
 * Cells walks the implementation object's top-level items and their nested cells depth-first, in
 * list order. SelectionRanges and SelectedInputConnections both read SelectedItems and map each id
 * to a source range or to the connections of a pin. GetOutOfViewEndPinsOfConnections tests
 * connection ends against a visible canvas rectangle. Every member is an iterator, so results
 * reflect the model when enumerated, not when called.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CFCObject;
using System.Linq;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
    partial class GfxEdAdapter
    {
        IEnumerable<IGfxCell> Cells
        {
            get
            {
                // An explicit stack gives a pre-order walk: items are pushed in reverse so they
                // pop in list order. For items A and B, where A holds A1 and A2, the order is A,
                // A1, A2, B.
                Stack<IGfxCell> stack = new Stack<IGfxCell>();
                for (int i = Host.ImplementationObject.Items.Count - 1; i >= 0; i--)
                {
                    ICFCItem item = Host.ImplementationObject.Items[i];
                    // Null items and items without an IGfxCell are skipped, and so are any cells
                    // nested under them.
                    IGfxCell cell = item != null ? GetCellForItem(item.Id) as IGfxCell : null;
                    if (cell != null)
                        stack.Push(cell);
                }
                while (stack.Count > 0)
                {
                    IGfxCell cell = stack.Pop();
                    yield return cell;
                    if (cell.Cells != null)
                    {
                        // Children are pushed reversed so the first child pops first, straight
                        // after its parent.
                        foreach (IGfxCell subCell in cell.Cells.Reverse<IGfxCell>())
                            stack.Push(subCell);
                    }
                }
            }
        }

        IEnumerable<SourceRange> SelectionRanges
        {
            get
            {
                // The selection is read once, so every id comes from the same array.
                long[] selectedItems = SelectedItems;
                foreach (long id in selectedItems)
                {
                    CFCTextCell textCell = GetCellForItem(id) as CFCTextCell;
                    if (textCell != null)
                    {
                        // Masking to 15 bits keeps the short cast non-negative. For example, 40000
                        // & 0x7fff = 7232. The offset is then combined with the item id into one
                        // position.
                        long position = PositionHelper.CombinePosition(id, (short)(textCell.SelectionStart & 0x7fff));
                        yield return new SourceRange(position, textCell.SelectionLength);
                    }
                    else
                    {
                        // Non-text cells, and ids with no cell, yield an empty range at offset 0
                        // of the item.
                        long position = PositionHelper.CombinePosition(id, 0);
                        yield return new SourceRange(position, 0);
                    }
                }
            }
        }

        IEnumerable<ICFCConnection> SelectedInputConnections
        {
            get
            {
                long[] selectedItems = this.SelectedItems;
                if (selectedItems == null || !selectedItems.Any())
                    yield break;

                foreach (long id in selectedItems)
                {
                    // Only ids that resolve to pins contribute. No deduplication is done, so a
                    // connection may appear once for each selected pin it is associated with.
                    ICFCPin pin = Host.ImplementationObject.Find(id) as ICFCPin;
                    if (pin == null)
                        continue;

                    foreach (ICFCConnection connection in Common.GetAssociatedConnections(Host.ImplementationObject, pin))
                    {
                        yield return connection;
                    }
                }
            }
        }

        /// <summary>
        /// The pin id of each connection end whose cell is not fully inside visibleCanvas is yielded. A
        /// partly visible end counts as out of view, and a connection with both ends out yields
        /// both pin ids. Ends without a cell are ignored.
        /// </summary>
        IEnumerable<long> GetOutOfViewEndPinsOfConnections(IEnumerable<long> collisionConnections, ICFCImplementationObject implementationObject, Rectangle visibleCanvas)
        {
            // Count() walks the sequence once before the loop walks it again.
            if (collisionConnections == null || collisionConnections.Count() == 0 || implementationObject == null)
                yield break;

            foreach (long connId in collisionConnections)
            {
                ICFCConnection connection = implementationObject.Find(connId) as ICFCConnection;
                if (connection == null)
                    continue;

                GfxCell cell = GetCellForItem(connection.SourcePinId);
                // Both rectangles are compared in canvas coordinates. The source end is tested
                // first, so its pin id comes before the destination's.
                if (cell != null && !visibleCanvas.Contains(cell.RectangleToCanvas(cell.DisplayRectangle)))
                {
                    yield return connection.SourcePinId;
                }
                cell = GetCellForItem(connection.DestinationPinId);
                if (cell != null && !visibleCanvas.Contains(cell.RectangleToCanvas(cell.DisplayRectangle)))
                {
                    yield return connection.DestinationPinId;
                }
            }
        }
    }
}
