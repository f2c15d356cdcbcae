/*
 * Provides the editor's arrangement commands for the selected visual elements: resizing them to a
 * reference element or to the grid, changing their spacing, aligning them and changing their
 * drawing order. It also implements the IView properties and the path for adding a new element.
 * Each arrangement method reads the rectangles of the selected elements, builds move, resize,
 * remove or insert actions, and applies each one at once with Redo. It then hands the whole array
 * to PerformUndoActions without redo, so the changes become one compound undo step. Every command
 * returns early when GetObjectToModify yields null. AddVisualElement blocks reentrant calls with
 * _bInAddVisualElement, records the new element's add action through PerformUndoActions with redo,
 * and then runs the trace and trend-recording insertions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TaskConfigUtilities;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// This is our visual editor.
    /// </summary>
    public partial class VisualEditor : UserControl, IVisualEditor3, IPropertyViewModelProvider4, IHasOnlineMode2, IHasToolBoxItems2, IGenericInterfaceExtensionProvider, IKeyHandlingView, IVisualElemListProvider, IHasAssociatedOnlineHelpTopic
    {
        #region IVisualEditor implementations

        /// <summary>
        /// Resizes the current selection.
        /// </summary>
        /// <param name="vcType">Defines how the elements should be arranged.</param>
        public void ChangeSize(VisualCommandType vcType)
        {
            // Without an object to modify there is nothing to change, so no action is created and
            // the view is not refreshed.
            if (GetObjectToModify() == null)
            {
                return;
            }

            // Only the comparison of nCounter with zero matters; it marks the first element, the
            // reference, which is skipped.
            int nCounter = 0;
            // nHeight is passed unchanged as an argument to every ModifyPointVisualElemAction this
            // method creates.
            int nHeight = 4;
            int nActionCount = 0;

            Rectangle baseRect = Rectangle.Empty;
            Rectangle nextRect = Rectangle.Empty;

            // SizeToGrid can produce one move and one resize per element, so it needs two slots
            // per selected element; the other commands produce at most one action each. Three
            // selected elements under SizeToGrid give 6 slots. Slots left null are skipped by
            // PerformUndoActions.
            IUndoableAction[] aActions = new IUndoableAction[vcType == VisualCommandType.SizeToGrid
                                                                 ? CurrentVisualElemList.SelectionCount*2
                                                                 : CurrentVisualElemList.SelectionCount];

            // The first selected element is the reference whose width and height the other
            // elements copy in the MakeSame cases.
            IVisualElem[] visElements = CurrentVisualElemList.SelectedElements;

            // The reference element has to be a grouping element in order to get the total rectangle
            if (visElements[0] is IVisualElem13)
            {
                ((IVisualElem13)visElements[0]).GetRect(ref baseRect, false, true, true);
            }
            else
            {
                // Elements that are not IVisualElem13 are read with the three-argument GetRect
                // overload; the same either-or pattern appears for every rectangle read in this
                // file.
                visElements[0].GetRect(ref baseRect, false, true);
            }

            foreach (IVisualElem visElem in visElements)
            {
                switch (vcType)
                {
                    case VisualCommandType.MakeSameWidth:
                    case VisualCommandType.MakeSameHeigth:
                    case VisualCommandType.MakeSameSize:
                    {
                        // The reference element keeps its size, so it gets no action.
                        if (nCounter++ == 0)
                        {
                            continue;
                        }

                        if (visElem is IVisualElem13)
                        {
                            ((IVisualElem13) visElem).GetRect(ref nextRect, false, true, true);
                        }
                        else
                        {
                            visElem.GetRect(ref nextRect, false, true);
                        }

                        nCounter++;

                        // Resizing moves the bottom-right corner and keeps the top-left in place.
                        // For nextRect (10,20,30,40) and a reference width of 50, MakeSameWidth
                        // moves the corner from (40,60) to (60,60).
                        Point oldPoint = new Point(nextRect.X + nextRect.Width, nextRect.Y + nextRect.Height);
                        Point newPoint;
                        if (vcType == VisualCommandType.MakeSameWidth)
                        {
                            newPoint = new Point(nextRect.X + baseRect.Width, nextRect.Y + nextRect.Height);
                        }
                        else if (vcType == VisualCommandType.MakeSameHeigth)
                        {
                            newPoint = new Point(nextRect.X + nextRect.Width, nextRect.Y + baseRect.Height);
                        }
                        else
                        {
                            newPoint = new Point(nextRect.X + baseRect.Width, nextRect.Y + baseRect.Height);
                        }
                        // The same point serves as both the old point and the last argument, and
                        // the ModifyPointAction value 0 is passed as is.
                        ModifyPointVisualElemAction modAction = new ModifyPointVisualElemAction(this,
                                                                                                FindElementId(visElem),
                                                                                                oldPoint, newPoint,
                                                                                                nHeight,
                                                                                                oldPoint,
                                                                                                (ModifyPointAction) 0);
                        // The action is applied immediately so later steps see the new size, and
                        // it is stored so the undo manager can revert it.
                        modAction.Redo();
                        aActions[nActionCount++] = modAction;

                        // After a MakeSame case, continue skips the grid-snapping code below the
                        // switch.
                        continue;
                    }
                    // Only SizeToGrid leaves the switch with break, which reaches the snapping
                    // code after it.
                    case VisualCommandType.SizeToGrid:
                    {
                        break;
                    }
                    default:
                    {
                        // Any other command type changes nothing; the action array then stays all
                        // null and an empty compound action is recorded.
                        continue;
                    }
                }

                // Size to Grid

                int nGrid = OptionHelper.GridSize;

                // The deltas start at zero, so the snapped position begins as the element's
                // current top-left.
                int nXDelta = 0;
                int nYDelta = 0;

                if (visElem is IVisualElem13)
                {
                    ((IVisualElem13)visElem).GetRect(ref nextRect, false, true, true);
                }
                else
                {
                    visElem.GetRect(ref nextRect, false, true);
                }
                int nPosX = nextRect.X + nXDelta;
                // Snaps to the nearest grid line. With grid 10 and X 23: range 2, start 20,
                // distances 3 and 7, so X stays 20. X 27 gives 7 > 3, so it becomes 30. The tie X
                // 25 rounds down to 20 because the test is strictly greater.
                int range = nPosX / nGrid;
                int start = range * nGrid;

                if (nPosX - start > (start + nGrid) - nPosX)
                {
                        // are near next grit
                        nPosX = start + nGrid;
                }
                else
                {
                    nPosX = start;
                }

                // nXDelta becomes the distance the left edge must move to reach the snapped
                // position.
                nXDelta = nPosX - nextRect.X;

                int nPosY = nextRect.Y + nYDelta;
                range = nPosY / nGrid;
                start = range * nGrid;

                // The top edge is snapped by the same nearest-line rule as the left edge.
                if ((nPosY - start) > (start + nGrid) - nPosY)
                {
                    // are near next grit
                    nPosY = start + nGrid;
                }
                else
                {
                    nPosY = start;
                }

                // nYDelta becomes the distance the top edge must move.
                nYDelta = nPosY - nextRect.Y;

                // Create undo record
                if (nXDelta != 0 || nYDelta != 0)
                {
						// A move is recorded only if the element is actually off the grid, which
						// is why some slots may stay null.
						MoveVisualElemAction moveVisElem = new MoveVisualElemAction(this, FindElementId(visElem),
																				new Point(nextRect.X, nextRect.Y), new Point(nextRect.X + nXDelta, nextRect.Y + nYDelta));
						moveVisElem.Redo();
						aActions[nActionCount++] = moveVisElem;
                }

                // The local rectangle is shifted to the snapped position so the right and bottom
                // edges below are computed for where the element now sits.
                nextRect.X += nXDelta;
                nextRect.Y += nYDelta;

                // resize

                Point oldSize = new Point(nextRect.X + nextRect.Width, nextRect.Y + nextRect.Height);
                // newSize is the snapped bottom-right corner; the top-left stays where the move
                // put it.
                Point newSize = new Point();

                // The right edge is rounded to the nearest grid line. With the left edge snapped
                // to 20, a width of 17 gives 37, which becomes 40.
                nPosX = nextRect.X + nextRect.Width;
                range = nPosX / nGrid;
                start = range * nGrid;

                if (nPosX - start > (start + nGrid) - nPosX)
                {
                        // are near next grit
                        nPosX = start + nGrid;
                }
                else
                {
                    nPosX = start;
                }

                newSize.X = nPosX;

                // The bottom edge is snapped the same way.
                nPosY = nextRect.Y + nextRect.Height;
                range = nPosY / nGrid;
                start = range * nGrid;

                if (nPosY - start > (start + nGrid) - nPosY)
                {
                    // are near next grit
                    nPosY = start + nGrid;
                }
                else
                {
                    nPosY = start;
                }

                newSize.Y = nPosY;

                // Create undo record
                ModifyPointVisualElemAction resizeVisElem = new ModifyPointVisualElemAction(this, FindElementId(visElem),
                                                                        oldSize, newSize, nHeight, oldSize, (ModifyPointAction)0);
                // Unlike the move, the resize is recorded even when the corner does not change.
                resizeVisElem.Redo();
                aActions[nActionCount++] = resizeVisElem;
            }
            // bRedo is false because every action above was already applied; this only records
            // them as one undo step.
            PerformUndoActions(aActions, false);

            // The property view and the painted area are refreshed after all elements have
            // changed.
            UpdatePropertyView();
            this .Invalidate();
        }

        /// <summary>
        /// Adjusts the gaps between the selected elements along one axis. For vertical commands,
        /// left and right hold the top and bottom edges, and Y and Height replace X and Width. The
        /// first selected element serves as the anchor for the increase, decrease and remove
        /// commands.
        /// </summary>
        public void MakeSpacing(VisualCommandType vcType)
        {
            if (GetObjectToModify() == null)
            {
                return;
            }

            // The extreme starting values let the first element set both references.
            int left = Int32.MaxValue;      // Reference for minimum left position
            int right = Int32.MinValue;     // Reference for maximum right position

            float overallWidth;                 // Overall size [left, right] 
            float totalWidth;                   // Sum of visuelement sizes
            float distance;                     // Desired space

            Rectangle ele = Rectangle.Empty;

            IVisualElem[] visElements = CurrentVisualElemList.SelectedElements;
            // Each element is paired with its center along the chosen axis, so it can be ordered
            // by position instead of by selection.
            List<PositionAndElement> comparePositionElements = new List<PositionAndElement>();

            int total = 0;

            // Each element gets at most one move, so one slot per selected element is enough.
            IUndoableAction[] aUndoActions = new IUndoableAction[CurrentVisualElemList.SelectionCount];
            int nUndoActionCount = 0;

            foreach (IVisualElem visElem in visElements)
            {
                if (visElem is IVisualElem13)
                {
                    ((IVisualElem13) visElem).GetRect(ref ele, false, true, true);
                }
                else
                {
                    visElem.GetRect(ref ele, false, true);
                }


                switch (vcType)
                {
                    case VisualCommandType.MakeVerticalSpacingEqual:
                    case VisualCommandType.IncreaseVerticalSpacing:
                    case VisualCommandType.DecreaseVerticalSpacing:
                    case VisualCommandType.RemoveVerticalSpacing:
                    {
                        if (left > ele.Y)
                        {
                            left = ele.Y;
                        }

                        if (right < ele.Y + ele.Height)
                        {
                            right = ele.Y + ele.Height;
                        }

                        total += ele.Height;

                        // The key is the element's vertical center; Y 10 with Height 30 gives 25.
                        comparePositionElements.Add(new PositionAndElement(ele.Y + (ele.Height / 2), visElem));

                        break;
                    }
                    case VisualCommandType.MakeHorizontalSpacingEqual:
                    case VisualCommandType.IncreaseHorizontalSpacing:
                    case VisualCommandType.DecreaseHorizontalSpacing:
                    case VisualCommandType.RemoveHorizontalSpacing:
                    {
                        if (left > ele.X)
                        {
                            left = ele.X;
                        }

                        if (right < ele.X + ele.Width)
                        {
                            right = ele.X + ele.Width;
                        }

                        total += ele.Width;

                        comparePositionElements.Add(new PositionAndElement(ele.X + (ele.Width / 2), visElem));

                        break;
                    }
                    default:
                    {
                        // For unrelated command types the element is not collected, and the second
                        // loop finds nothing to move.
                        continue;
                    }
                }
            }

            // After sorting, index i follows the order defined by PositionComparer, and the
            // equal-spacing and anchor logic below relies on that order.
            comparePositionElements.Sort(new PositionComparer());

            // The free space is the span minus the summed sizes, shared over the gaps between
            // elements. Three elements of height 20 spanning 0 to 100 give overallWidth 100,
            // totalWidth 40 and distance 20.
            overallWidth = right - left;
            totalWidth = overallWidth - total;
            distance = totalWidth / (CurrentVisualElemList.SelectionCount - 1);

            // Start and end are not moved
            int nIndex = 0;
            // newPos tracks where the next element's leading edge should be placed for the
            // equal-spacing commands, starting from the minimum edge.
            float newPos = left;
            int nNewValue = 0;

            switch (vcType)
            {
                case VisualCommandType.IncreaseHorizontalSpacing:
                case VisualCommandType.DecreaseHorizontalSpacing:
                case VisualCommandType.RemoveHorizontalSpacing:
                case VisualCommandType.IncreaseVerticalSpacing:
                case VisualCommandType.DecreaseVerticalSpacing:
                case VisualCommandType.RemoveVerticalSpacing:
                {
                    // nIndex becomes the sorted position of the first selected element, the anchor
                    // that stays put. The equal-spacing commands leave nIndex at 0 and do not use
                    // it.
                    for (int i = 0; i < comparePositionElements.Count; i++)
                    {
                        if (comparePositionElements[i].Element == visElements[0])
                        {
                            nIndex = i;
                            break;
                        }
                    }
                    break;
                }
            }
            // In the second pass, rectangles are read with the second flag false, unlike the first
            // pass.
            for (int i = 0; i < comparePositionElements.Count; i++)
            {
                PositionAndElement entry = comparePositionElements[i];

                if (entry.Element is IVisualElem13)
                {
                    ((IVisualElem13) entry.Element).GetRect(ref ele, false, false, true);
                }
                else
                {
                    entry.Element.GetRect(ref ele, false, false);
                }
                
                int nXDelta = 0;
                int nYDelta = 0;

                // Because && binds tighter than ||, the equal-spacing commands skip the first and
                // last sorted entries, which keep their place. All other commands process every
                // entry.
                if
                (
                    (vcType != VisualCommandType.MakeVerticalSpacingEqual) &&
                    (vcType != VisualCommandType.MakeHorizontalSpacingEqual) ||
                    ((i != 0) && (i != comparePositionElements.Count - 1))
                )
                {
                    switch (vcType)
                    {
                        case VisualCommandType.MakeVerticalSpacingEqual:
                        {
                            // The target is newPos plus distance truncated to int, and the delta
                            // is target minus current top. Entries at Y 0, 30 and 80, each of
                            // height 20, give distance 20. The first entry advances newPos to 20,
                            // the middle one targets 40 and moves by 10, and both gaps become 20.
                            nYDelta = (ele.Y - ((int)(newPos + distance))) * (-1);
                            newPos += (ele.Height + (int)distance);
                            break;
                        }
                        case VisualCommandType.MakeHorizontalSpacingEqual:
                        {
                            nXDelta = (ele.X - ((int)(newPos + distance))) * (-1);
                            newPos += (ele.Width + (int)distance);
                            break;
                        }
                        case VisualCommandType.IncreaseVerticalSpacing:
                        {
                            if (i != nIndex)
                            {
                                // Each element moves by its index distance from the anchor. For an
                                // anchor at index 1 of 4, the deltas are -1, 0, 1 and 2, so every
                                // gap grows by one.
                                nYDelta = i - nIndex;
                            }
                            break;
                        }
                        case VisualCommandType.DecreaseVerticalSpacing:
                        {
                            if (i != nIndex)
                            {
                                // This mirrors the increase case, so every gap shrinks by one
                                // unit.
                                nYDelta = nIndex - i;
                            }
                            break;
                        }
                        case VisualCommandType.IncreaseHorizontalSpacing:
                        {
                            if (i != nIndex)
                            {
                                nXDelta = i - nIndex;
                            }
                            break;
                        }
                        case VisualCommandType.DecreaseHorizontalSpacing:
                        {
                            if (i != nIndex)
                            {
                                nXDelta = nIndex - i;
                            }
                            break;
                        }
                        case VisualCommandType.RemoveHorizontalSpacing:
                        case VisualCommandType.RemoveVerticalSpacing:
                        {
                            // Elements before the anchor are pushed toward it. The loop walks from
                            // the anchor down to i and sums each gap between the previous
                            // element's top (nNewValue) and the current element's bottom. With A
                            // at 10..20, B at 30..40 and the anchor at 50..70, A moves 20 and B
                            // moves 10, so the three touch.
                            if (i < nIndex)
                            {
                                // The starting value of nNewValue is never added, because the
                                // anchor itself, j == nIndex, is excluded from the sum.
                                nNewValue = 0;
                                for (int j = nIndex; j >= i; j--)
                                {
                                    PositionAndElement chainEntry = comparePositionElements[j];
                                    if (chainEntry.Element is IVisualElem13)
                                    {
                                        ((IVisualElem13) chainEntry.Element).GetRect(ref ele, false, false, true);
                                    }
                                    else
                                    {
                                        // The chain loop reuses ele; its last iteration reads
                                        // entry i, so ele again holds this entry's rectangle for
                                        // the move record below.
                                        chainEntry.Element.GetRect(ref ele, false, false);
                                    }

                                    if (vcType == VisualCommandType.RemoveVerticalSpacing)
                                    {
                                        if (j != nIndex)
                                        {
                                            nYDelta += nNewValue - (ele.Y + ele.Height);
                                        }

                                        nNewValue = ele.Y;
                                    }
                                    else
                                    {
                                        if (j != nIndex)
                                        {
                                            nXDelta += nNewValue - (ele.X + ele.Width);
                                        }

                                        nNewValue = ele.X;
                                    }
                                }
                            }
                            else if (i > nIndex)
                            {
                                // Elements after the anchor are pulled back toward it. nNewValue
                                // carries the previous element's bottom or right edge. With the
                                // anchor at 0..20 and the next element at 50..60, that element
                                // moves by 20 - 50 = -30.
                                nNewValue = 0;
                                for (int j = nIndex; j <= i; j++)
                                {
                                    PositionAndElement chainEntry = comparePositionElements[j];
                                    if (chainEntry.Element is IVisualElem13)
                                    {
                                        ((IVisualElem13) chainEntry.Element).GetRect(ref ele, false, false, true);
                                    }
                                    else
                                    {
                                        chainEntry.Element.GetRect(ref ele, false, false);
                                    }

                                    if (vcType == VisualCommandType.RemoveVerticalSpacing)
                                    {
                                        if (j != nIndex)
                                        {
                                            nYDelta += nNewValue - ele.Y;
                                        }

                                        nNewValue = ele.Y + ele.Height;
                                    }
                                    else
                                    {
                                        if (j != nIndex)
                                        {
                                            nXDelta += nNewValue - ele.X;
                                        }

                                        nNewValue = ele.X + ele.Width;
                                    }
                                }
                            }
                            break;
                        }
                    }

                    // Create undo record
                    if (nXDelta != 0 || nYDelta != 0)
                    {
                        // The move starts from ele, which at this point holds this entry's
                        // rectangle, as read either above or in the last chain iteration.
                        MoveVisualElemAction moveVisElem = new MoveVisualElemAction(this, FindElementId(entry.Element),
                                                                new Point(ele.X, ele.Y), new Point(ele.X + nXDelta, ele.Y + nYDelta));

                        moveVisElem.Redo();
                        aUndoActions[nUndoActionCount++] = moveVisElem;
                    }
                }
                else
                {
                    // A fixed first or last element still advances newPos by its size, so the next
                    // target leaves room for it.
                    if (vcType == VisualCommandType.MakeVerticalSpacingEqual)
                    {
                        newPos += ele.Height;
                    }
                    else
                    {
                        newPos += ele.Width;
                    }
                }
            }
				// All moves were applied in the loop and are only recorded here as one undo step.
				PerformUndoActions(aUndoActions, false);
				UpdatePropertyView();
				this.Invalidate();
        }

        /// <summary>
        /// Aligns all currently selected elements.
        /// </summary>
        /// <param name="nDirection">Defines how the elements should be arranged.</param>
        public void AlignSelection(int nDirection)
        {
            if (GetObjectToModify() == null)
            {
                return;
            }

            // The first loop builds the bounding box of the whole selection, which gives the
            // alignment references.
            int nLeft = Int32.MaxValue;      // Reference for minimum left position
            int nRight = Int32.MinValue;     // Reference for maximum right position
            int nTop = Int32.MaxValue;        // Reference for minimum top position
            int nBottom = Int32.MinValue;     // Reference for maximum bottom position
            int nCenter;                    // Reference for centered horizontal position
            int nMiddle;                    // Reference for centered vertical position

            Rectangle ele = Rectangle.Empty;

            IVisualElem[] visElements = CurrentVisualElemList.SelectedElements;

            IUndoableAction[] aUndoActions = new IUndoableAction[CurrentVisualElemList.SelectionCount];
            int nUndoActionCount = 0;

            foreach (IVisualElem visElem in visElements)
            {
                if (visElem is IVisualElem13)
                {
                    ((IVisualElem13) visElem).GetRect(ref ele, false, false, true);
                }
                else
                {
                    visElem.GetRect(ref ele, false, false);
                }

                if (nLeft > ele.X)
                {
                    nLeft = ele.X;
                }

                if (nRight < ele.X + ele.Width)
                {
                    nRight = ele.X + ele.Width;
                }

                if (nTop > ele.Y)
                {
                    nTop = ele.Y;
                }

                if (nBottom < ele.Y + ele.Height)
                {
                    nBottom = ele.Y + ele.Height;
                }
            }

            // Integer midpoints: a left edge of 10 and a right edge of 101 give a center of 55.
            nCenter = (nLeft + nRight) / 2;
            nMiddle = (nTop + nBottom) / 2;

            foreach (IVisualElem visElem in visElements)
            {
                int nXDelta = 0;
                int nYDelta = 0;

                if (visElem is IVisualElem13)
                {
                    ((IVisualElem13) visElem).GetRect(ref ele, false, false, true);
                }
                else
                {
                    visElem.GetRect(ref ele, false, false);
                }

                // nDirection 0 aligns left edges, 1 right edges, 2 top edges, 3 bottom edges, 5
                // horizontal centers and 4 vertical middles; any other value moves nothing.
                switch (nDirection)
                {
                    case 0:
                    {
                        nXDelta = nLeft - ele.X;
                        break;
                    }
                    case 1:
                    {
                        nXDelta = nRight - (ele.X + ele.Width);
                        break;
                    }
                    case 2:
                    {
                        nYDelta = nTop - ele.Y;
                        break;
                    }
                    case 3:
                    {
                        nYDelta = nBottom - (ele.Y + ele.Height);
                        break;
                    }
                    case 5: // center
                    {
                        // With a center of 55, an element at X 40 with width 20 has its center at
                        // 50, so it moves by 5.
                        nXDelta = nCenter - (ele.X + (ele.Width / 2));
                        break;
                    }
                    case 4: // middle
                    {
                        nYDelta = nMiddle - (ele.Y + (ele.Height / 2));
                        break;
                    }
                }

                // Create undo record
                if (nXDelta != 0 || nYDelta != 0)
                {
                    // Only elements that actually move get a record; the remaining slots stay null
                    // and are skipped.
                    MoveVisualElemAction moveVisElem = new MoveVisualElemAction(this, FindElementId(visElem),
                                                            new Point(ele.X, ele.Y), new Point(ele.X + nXDelta, ele.Y + nYDelta));

                    moveVisElem.Redo();
                    aUndoActions[nUndoActionCount++] = moveVisElem;
                }
            }

            PerformUndoActions(aUndoActions, false);
            UpdatePropertyView();
            this.Invalidate();
        }


        /// <summary>
        /// Changes the order by pushing all selected elements to the front or the back.
        /// </summary>
        /// <param name="bInFront">Defines whether the elements should be pushed to the top or the bottom.</param>
        public void Order(bool bInFront)
        {
            // Without an object to modify, nothing is reordered.
            IMetaObject metaObject = GetObjectToModify();
            if (metaObject == null)
            {
                return;
            }

            IVisualElem[] aElements = CurrentVisualElemList.SelectedElements;

            {
                bool bAllInSameParent;
                // When HasSameNestedElementParent returns true and reports that every selected
                // element shares one nested parent, the order is changed inside that parent by
                // MoveElementsInGroupOrder. The flat element list is then left untouched.
                if (HasSameNestedElementParent(aElements, out bAllInSameParent))
                {
                    if (bAllInSameParent)
                    {
                        // Since all selected elements share the parent, the last one visited is
                        // enough to reach the parent's identification.
                        IVisualElem nestedElement = null;
                        List<Guid> lstSelected = new List<Guid>();
                        foreach (IVisualElem visElem in aElements)
                        {
                            nestedElement = visElem;
                            lstSelected.Add(visElem.Identification);
                        }
                        // The last argument is false here and true in OrderByOne.
                        MoveElementsInGroupOrder(((IVisualElem13)nestedElement).NestedElementParent.Identification, lstSelected.ToArray(),
                            bInFront, false);

                        UpdatePropertyView();
                        this.Invalidate();
                        return;
                    }
                }
            }

            // Each element needs two actions: one remove and then one add or insert.
            IUndoableAction[] aActions = new IUndoableAction[CurrentVisualElemList.SelectionCount * 2];
            int nActionCount = 0;

            // The element order in the list has to be changed first
            IVisualElem ele;

            int nInsertCount = 0;
			// Each element is removed and then re-added, in the order SelectedElements returns
			// them, so the selected elements keep their relative order.
			foreach (IVisualElem visElem in aElements)
			{
				ele = visElem;
				RemoveVisualElemAction removeElement = new RemoveVisualElemAction(this, ele, CurrentVisualElemList.FindElement(ele), FindElementId(ele));
				removeElement.Redo();
				aActions[nActionCount++] = removeElement;

				if (bInFront == true)
				{
					// Count is read after the removal, so the element is appended at the end of
					// the list, which counts as the front.
					AddVisualElemAction addElement = new AddVisualElemAction(this, ele, CurrentVisualElemList.Count);
					addElement.Redo();
					aActions[nActionCount++] = addElement;
				}
				else
				{
					// Insert positions count up from 0, so the first element sent back lands at
					// index 0 and the next at 1.
					InsertVisualElemAction insertElement = new InsertVisualElemAction(this, ele, nInsertCount, FindElementId(ele));
					insertElement.Redo();
					aActions[nActionCount++] = insertElement;
					nInsertCount++;
				}


			}

			PerformUndoActions(aActions, false);
			UpdatePropertyView();
			this.Invalidate();

		}

        /// <summary>
        /// Changes the order by pushing all selected elements one step to the front or the back.
        /// </summary>
        /// <param name="bInFront">Defines whether the elements should be pushed to the (first) top or the (last) bottom.</param>
        public void OrderByOne(bool bInFront)
        {
            int i;
            // bFirst becomes true only after an unselected element has been passed in the scan
            // direction. Selected elements already at the front or back therefore stay where they
            // are.
            bool bFirst = false;

            IMetaObject metaObject = GetObjectToModify();
            if (metaObject == null)
            {
                return;
            }

            IVisualElem[] aElements = CurrentVisualElemList.SelectedElements;

            {
                bool bAllInSameParent;
                if (HasSameNestedElementParent(aElements, out bAllInSameParent))
                {
                    if (bAllInSameParent)
                    {
                        IVisualElem nestedElement = null;
                        List<Guid> lstSelected = new List<Guid>();
                        foreach (IVisualElem visElem in aElements)
                        {
                            nestedElement = visElem;
                            lstSelected.Add(visElem.Identification);
                        }
                        MoveElementsInGroupOrder(((IVisualElem13)nestedElement).NestedElementParent.Identification, lstSelected.ToArray(),
                            bInFront, true);

                        UpdatePropertyView();
                        this.Invalidate();
                        return;
                    }
                }
            }

            IUndoableAction[] aActions = new IUndoableAction[CurrentVisualElemList.SelectionCount * 2];
            int nActionCount = 0;

            // The element order in the list has to be changed first
            IVisualElem ele;

            if (bInFront)
            {
                // Scanning from the end, each selected element that has an unselected neighbour
                // above it is reinserted at i + 1. For A, B, C with A selected, A is removed and
                // inserted at 1, giving B, A, C. The downward scan never revisits a moved element.
                for (i = CurrentVisualElemList.Count - 1; i >= 0; i--)
                {
                    if (CurrentVisualElemList.GetVisualElem(i).Selected)
                    {
                        if (bFirst)
                        {
                            ele = CurrentVisualElemList.GetVisualElem(i);

                            RemoveVisualElemAction removeElement = new RemoveVisualElemAction(this, ele, CurrentVisualElemList.FindElement(ele), FindElementId(ele));

                            removeElement.Redo();
                            aActions[nActionCount++] = removeElement;

                            // The insert index i + 1 applies to the list after the removal, which
                            // puts the element directly after its former upper neighbour.
                            InsertVisualElemAction insertElement = new InsertVisualElemAction(this, ele, i + 1, FindElementId(ele));

                            insertElement.Redo();
                            aActions[nActionCount++] = insertElement;
                        }
                    }
                    else
                    {
                        bFirst = true;
                    }
                }
            }
            else
            {
                // Scanning from the start, each selected element is reinserted at i - 1. For A, B,
                // C with C selected, the result is A, C, B.
                for (i = 0; i < CurrentVisualElemList.Count; i++)
                {
                    if (CurrentVisualElemList.GetVisualElem(i).Selected)
                    {
                        if (bFirst)
                        {
                            ele = CurrentVisualElemList.GetVisualElem(i);

                            RemoveVisualElemAction removeElement = new RemoveVisualElemAction(this, ele, CurrentVisualElemList.FindElement(ele), FindElementId(ele));

                            removeElement.Redo();
                            aActions[nActionCount++] = removeElement;

                            InsertVisualElemAction insertElement = new InsertVisualElemAction(this, ele, i - 1, FindElementId(ele));

                            insertElement.Redo();
                            aActions[nActionCount++] = insertElement;
                        }
                    }
                    else
                    {
                        bFirst = true;
                    }
                }
            }

            // The remove and insert pairs were applied during the scan and are recorded here as
            // one undo step.
            PerformUndoActions(aActions, false);
            UpdatePropertyView();
            this.Invalidate();

        }


        #endregion


        #region IView implementation

        // These are the implementation of the IView interface

        public Control Control
        { 
            // The editor is its own control and its only pane.
            get { return this; }
        }

        public Control[] Panes
        { 
            // A new one-element array is returned on every access.
            get { return new Control[]{this}; }
        }

        /// <summary>
        /// Gets the default icon for this view
        /// </summary>
        /// <remarks>This Property is provided for future expansion and returns the same as SmallIcon.</remarks>
        public System.Drawing.Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public string Caption
        {
            get 
            {
                // The caption is the name of the meta object stub for this editor's project handle
                // and object guid.
                return SystemInstances.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name;
            }
        }

        public string Description
        {
            get
            {
                // The description is two lines: the object's full name, then the online state
                // string for the current online application and instance path.
                return string.Format("{0}\r\n{1}",
                    SystemInstances.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid),
                    StringHelper.GetOnlineStateString(_onlineState.OnlineApplication, _onlineState.InstancePath));
            }
        }

        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Document; }
        }

        #endregion

        #region miscellaneous undo related functions

        /// <summary>
        /// Adds the given actions to the undo manager as one compound action, optionally performing them first.
        /// </summary>
        internal void PerformUndoActions(IEnumerable<IUndoableAction> actions, bool bRedo)
        {
            // Callers may pass arrays with null slots but not a null sequence.
            Debug.Assert(actions != null);
            try
            {
                // Every action added between BeginCompoundAction and EndCompoundAction is undone
                // as one step.
                _undoMgr.BeginCompoundAction(String.Empty);
                // Null entries are skipped, so partly filled action arrays can be passed directly.
                foreach(IUndoableAction action in actions)
                    if (action != null)
                    {
                        // bRedo is true only for actions that are not applied yet, as in
                        // AddVisualElement; the arrangement methods apply their actions themselves
                        // and pass false.
                        if (bRedo)
                        {
                            action.Redo();
                        }
                        _undoMgr.AddAction(action);
                    }
            }
            catch
            {
                // try undoing all actions
                try
                {
                    // On failure, Undo is called for each non-null action in the sequence.
                    // Exceptions from this rollback are discarded, so the bare throw rethrows the
                    // original exception with its stack trace.
                    foreach (IUndoableAction action in actions)
                        if (action != null)
                        {
                            action.Undo();
                        }
                }
                catch { }
                throw;	// repeat; finally block still executed
            }
            finally
            {
                // The compound action is closed on both the success and the failure path.
                _undoMgr.EndCompoundAction();
            }
        }
        #endregion

        #region Adding VisuElems (also via Paste)

        /// <summary>
        /// Frames get the frame selection dialog and elements named "Image" get the image chooser.
        /// The trend recording editor check runs for every element.
        /// </summary>
        internal void ScheduleOpenElementSpecificConfigurationDialog(IVisualElem visElem)
        {
            if (visElem.IsFrame)
            {
                ScheduleOpenFrameSelectionDialog();
            }
            else if (visElem.ElementName == "Image")
            {
                ScheduleChooseImageDialog();
            }

            ScheduleOpenTrendRecordingEditorIfNecessary(visElem);
        }

        public bool AddVisualElement(IVisualElementCreator optCreator, IVisualElem visElem, bool bUpdate)
        {
            // The public overload uses the current visual object's UniqueIdentifier as the
            // instance name.
            return AddVisualElement(optCreator, visElem, bUpdate, CurrentVisualObject.UniqueIdentifier);
        }

        internal bool AddVisualElement(IVisualElementCreator optCreator, IVisualElem visElem, bool bUpdate, string stInstanceName)
        {
            // This placeholder names the type in the error message until the element's real type
            // name is known.
            string stErrorTypeName = "<unknown>";
            // A nested call made while an add is in progress (for example from element setup)
            // is refused and returns false, before the try, so the flag stays set for the outer call.
            if (_bInAddVisualElement)
            {
                return false; // already in an AddVisualElement -> prevent reentrancy
            }
            try
            {
                // Setting the flag inside the try means the finally block clears it on every exit
                // from this call.
                _bInAddVisualElement = true;
                IMetaObject metaObject = GetObjectToModify();
                if (metaObject == null)
                {
                    // Returning here produces no message; the finally block still clears the
                    // reentrancy flag.
                    return false;
                }

                if (visElem == null && optCreator == null)
                {
                    // This exception is caught by the catch below, reported as an error message
                    // with the placeholder type name, and turned into a false result.
                    throw new ArgumentNullException("An IVisualElementCreator must be passed when no element instance is passed", "optCreator");
                }

                DevelopmentVersionAssertion(CurrentVisualMetaObject.IsToModify);

                // The id from UniqueId goes either into a newly created element or into a passed
                // element that implements IVisualElem6.
                int nId = UniqueId;

                if (visElem == null)
                {
                    if (optCreator is IVisualElementCreator2)
                    {
                        // Creators that implement IVisualElementCreator2 also receive the project
                        // handle; other creators get the shorter argument list.
                        visElem = (optCreator as IVisualElementCreator2).Create(stInstanceName, 
                            nId, ProjectHandle, ObjectGuid, true, _hotkeysProvider, CurrentHotkeysConfiguration);
                    }
                    else
                    {
                        visElem = optCreator.Create(stInstanceName, nId, ObjectGuid, true, _hotkeysProvider, CurrentHotkeysConfiguration);
                    }
                }
                else
                {   // special case: there are some visuelems (dlgelement i.e.) that we don't create through the tools and that we don't paste by duplication, but as monitors have to be created
                    visElem.InstanceName = stInstanceName;
                    if (visElem is IVisualElem6)
                    {
                        ((IVisualElem6)visElem).Id = nId;
                    }
                }

                // From this point, a failure is reported with the element's actual type name.
                stErrorTypeName = visElem.TypeName;
                
                if (visElem != null)
                {   // Don't do anything if we couldn't create a visuelem
                    // The element is assigned and attached before its initial values are
                    // determined and before it is added to the list.
                    AssignToElementForReading(visElem);
                    AttachToElement(visElem);

                    DetermineInitialValues(visElem);

                    // The new element goes at the end of the list, the position given by the
                    // current Count.
                    AddVisualElemAction aAction = new AddVisualElemAction(this, visElem, CurrentVisualElemList.Count);

                    IUndoableAction[] aActions = new IUndoableAction[1];
                    aActions[0] = aAction;

                    // bRedo is true because the add action has not been applied yet;
                    // PerformUndoActions applies it and records it in one step.
                    PerformUndoActions(aActions, true);

                    CheckAddRemoveElementsToGroup();

                    // With bUpdate false, this call neither refreshes the property view nor
                    // repaints, and later skips scheduling dialogs.
                    if (bUpdate)
                    {
                        UpdatePropertyView();
                        this.Invalidate();
                    }
                }

                // Moved here so in particular when pasting,
                // only one trace lib is added, and not
                // one for each instance.
                InsertTraceLibraryIfNecessary(visElem);
                // This step stores the application chosen for trend recording in
                // _gdApplicationForTrendRecording before the trend-related insertions that follow.
                DetermineAppGuidForTrendRecordingIfNecessary(visElem);
                InsertTrendStorageAccessLibraryIfNecessary(visElem);
                InsertTrendRecordingManagerIfNecessary(visElem);
                InsertTrendRecordingIfNecessary(visElem);

                if (bUpdate)
                {
                    ScheduleOpenElementSpecificConfigurationDialog(visElem);
                }

                return true;
            }
            catch (Exception e)
            {
                // Any failure is logged as an Error message built from the resource pattern, the
                // type name and the exception text; the call then returns false instead of
                // throwing.
                string stMsg = string.Format(SystemInstances.Engine.ResourceManager.GetString(typeof(Strings),
                    "AddingElementError_Pattern"), stErrorTypeName, e.Message);
                SystemInstances.MessageStorage.AddMessage(new VisualMessageCategory(),
                    new VisualMessage(Severity.Error, stMsg));
                return false;
            }
            finally
            {
                // The flag is cleared on success, on the early return and on failure, so the next
                // call is not refused.
                _bInAddVisualElement = false;
            }
        }

        /// <summary>
        /// Only elements named "Trend" whose type name equals "VisuFbElemTrend", ignoring case, are
        /// handled; all others leave the field unchanged.
        /// </summary>
        private void DetermineAppGuidForTrendRecordingIfNecessary(IVisualElem visElem)
        {
            if (   visElem.ElementName == "Trend"
                && visElem.TypeName.Equals(
                    "VisuFbElemTrend",
                    StringComparison.OrdinalIgnoreCase)
               )
            {
                // If the created component does not implement IObjectManagerUtilities3, nothing is
                // determined and the field keeps its previous value.
                IObjectManagerUtilities3 objectManagerUtilities
                    = Core.Components.ComponentManager.Singleton.CreateInstance(Guids.OBJECT_MANAGER_UTILITIES)
                        as IObjectManagerUtilities3;
                if (objectManagerUtilities != null)
                {
                    // Finds the application object that owns the object being edited.
                    IMetaObjectStub owningApplication = (objectManagerUtilities as IObjectManagerUtilities).FindOwningObject(
                        _metaObject.ProjectHandle,
                        _metaObject.ObjectGuid,
                        typeof(IApplicationObject));
                    if (owningApplication != null)
                    {
                        // DetermineAppGuidForTrendRecording may name a different application from
                        // the owning one.
                        Guid objectGuidForTrendRecording = DetermineAppGuidForTrendRecording(
                            owningApplication.ObjectGuid,
                            objectManagerUtilities);
                        // The user is asked only when the proposed application differs from the
                        // owning one.
                        if (!owningApplication.ObjectGuid.Equals(
                            objectGuidForTrendRecording))
                        {
                            string appName = objectManagerUtilities.GetFullApplicationName(owningApplication);
                            IMetaObjectStub otherAppMO = SystemInstances.ObjectMgr.GetMetaObjectStub(
                                owningApplication.ProjectHandle,
                                objectGuidForTrendRecording);
                            string otherAppName = objectManagerUtilities.GetFullApplicationName(otherAppMO);
                            string question = string.Format(
                                    Strings.InsertTrendRecordingObjectsInRemoteApplication_Message,
                                    otherAppName, appName);
                            // It is a Yes/No prompt with No as the default choice, identified by
                            // the given key.
                            PromptResult res = SystemInstances.MessageService.Prompt(
                                question,
                                PromptChoice.YesNo, PromptResult.No,
                                "VisualEditor_InsertTrendRecordingObjectsInRemoteApplication_Prompt");
                            // Any answer other than Yes falls back to the owning application.
                            if (PromptResult.Yes != res)
                            {
                                objectGuidForTrendRecording = owningApplication.ObjectGuid;
                            }
                        }
                        // The choice is stored only when an owning application was found;
                        // otherwise the field is not touched.
                        _gdApplicationForTrendRecording = objectGuidForTrendRecording;
                    }
                }
            }
        }
        #endregion
    }
}
