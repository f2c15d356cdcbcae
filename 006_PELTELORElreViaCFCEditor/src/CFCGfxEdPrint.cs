/*
 * Prepares a graphics editor diagram for printing and prints it page by page; it also keeps a
 * shared store of prepared parameter values. CFCPreparedParameterHandler is a single shared
 * instance that maps parameter IDs to values and box IDs, and it records which boxes were cleared.
 * On a print run, a painter clones the routing object and moves elements off page borders. It then
 * clears the routing paths and passes each page to CFCGfxEdPrint, which moves a page-sized window
 * across the drawing in rows. The paged painter also adds numbered labels where connections cross
 * page borders. A painter's PrintPage is called once per page until it returns false, and then the
 * control is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using Orientation = System.Windows.Forms.Orientation;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    #region CFCPreparedParameterHandler

    /// <summary>
    /// Class to manage the IDs of fixed parameters on CFC plugin adjustments for a LCC
    /// </summary>
    internal class CFCPreparedParameterHandler
    {
        #region Members

        /// <summary>
        /// Created on first access through Instance, and reused by all callers afterwards.
        /// </summary>
        private static CFCPreparedParameterHandler s_Instance = null;

        /// <summary>
        /// Maps each parameter ID to its value; it is kept in step with _idToBoxId, since both are
        /// written and removed together.
        /// </summary>
        private LDictionary<Int64, object> _idToValue = new LDictionary<Int64, object>();
        /// <summary>
        /// Maps each parameter ID to the box that holds it, so ClearParameter can find which box to
        /// mark as cleared.
        /// </summary>
        private LDictionary<Int64, long> _idToBoxId = new LDictionary<Int64, long>();
        /// <summary>
        /// Box IDs whose parameters were cleared; the set is only built on first use.
        /// </summary>
        private Lazy<HashSet<Int64>> _clearedElements = new Lazy<HashSet<Int64>>();

        #endregion

        #region CFCPreparedParameterHandler

        /// <summary>
        /// Private so that Instance is the only way to get a handler.
        /// </summary>
        private CFCPreparedParameterHandler() { }

        #endregion

        #region Instance

        internal static CFCPreparedParameterHandler Instance
        {
            get
            {
                // Checks and creates without locking, so the first access creates the instance
                // that later calls get back.
                if (s_Instance == null)
                {
                    s_Instance = new CFCPreparedParameterHandler();
                }

                return s_Instance;
            }
        }
        #endregion

        #region AddParameterValue

        /// <summary>
        /// Add a value as CFC parameter on LCC
        /// </summary>
        /// <param name="nParameterId">ID of parameter</param>
        /// <param name="value">value to set on LCC</param>
        /// <param name="nBoxId">ID of parameter's box holder in CFC</param>
        internal void AddParameterValue(Int64 nParameterId, object value, Int64 nBoxId)
        {
            // Any add marks values as pending, even if the value overwrites an existing entry.
            PreparedValuesPending = true;

            // The indexer overwrites, so adding the same ID twice keeps only the latest value and
            // box.
            _idToValue[nParameterId] = value;

            _idToBoxId[nParameterId] = nBoxId;
        }

        #endregion

        #region RemoveParameterValue

        internal void RemoveParameterValue(Int64 nParameterId)
        {
            // Removing an unknown ID does nothing; the pending flag and the cleared-box set are
            // not changed here.
            _idToValue.Remove(nParameterId);
            _idToBoxId.Remove(nParameterId);
        }
        #endregion

        #region ClearParameter
        
        /// <summary>
        /// Removes values of parameter from this parameter handler. CFC should 
        /// ignore then the values attached to a marked element
        /// </summary>
        /// <param name="nParameterId">ID of parameter to clear</param>

        internal void ClearParameter(Int64 nParameterId)
        {
            // Only IDs with a known box are handled; an unknown ID leaves all state unchanged.
            long nBoxId;
            if (_idToBoxId.TryGetValue(nParameterId, out nBoxId))
            {
                // The box ID is recorded before its entries are removed, because the removal also
                // deletes the ID-to-box link.
                _clearedElements.Value.Add(nBoxId);
                RemoveParameterValue(nParameterId);

                // The pending flag is reset only when clearing removes the last value;
                // RemoveParameterValue on its own never resets it.
                if (_idToValue.Count == 0)
                {
                    PreparedValuesPending = false;
                }
            }
        }

        /// <summary>
        /// All parameters set to clear on LCC. </summary>
        internal IEnumerable<Int64> ClearedParameterElementIds
        {
            // Returns the live set, so the caller sees later additions and the effect of Clear.
            get { return _clearedElements.Value; }
        }

        #endregion

        #region ParameterValueCount
        /// <summary>
        /// Count of entries to hadle. </summary>
        internal int ParameterValueCount
        {
            get 
            { 
                // Counts stored values, not cleared boxes.
                return _idToValue.Count; 
            }
        }
        #endregion

        #region GetParameterCount

        /// <summary>
        /// Counts stored entries whose key appears in ids; repeats in ids do not count an entry
        /// twice. Each entry scans ids, so the cost grows with both sizes.
        /// </summary>
        internal int GetParameterCount(IEnumerable<Int64> ids)
        {
            return (from p in _idToValue
                   where ids.Any(q => q == p.Key)
                   select p).Count();
        }
        #endregion // GetParameterCount

        #region GetParameters

        /// <summary>
        /// A deferred LINQ query: it runs again on each enumeration, so it reflects entries added
        /// or removed after the call. It yields every parameter stored for the box, or nothing.
        /// </summary>
        internal IEnumerable<Int64> GetParameters(Int64 nBoxId)
        {
            return from p in _idToBoxId
                         where p.Value.Equals(nBoxId)
                         select p.Key;
        }

        #endregion

        #region GetValue
        /// <summary>
        /// Returns null both for a missing ID and for an ID stored with a null value; use Contains
        /// to tell them apart.
        /// </summary>
        internal object GetValue(Int64 nParameterId)
        {
            object val;

            if (_idToValue.TryGetValue(nParameterId, out val))
            {
                return val;
            }
            return null;
        }
        #endregion // GetValue

        #region ParameterValues

        internal IEnumerable<KeyValuePair<long, object>> ParameterValues
        {
            get
            {
                // Hands out the stored dictionary itself, not a snapshot, so changes to the
                // handler show through.
                return _idToValue;
            }
        }
        #endregion // ParameterValues

        #region Clear
        /// <summary>
        /// Clear all members needed to prepare a parameter value for
        /// a LCC.
        /// </summary>
        internal void Clear()
        {
            // Empties all three collections but leaves PreparedValuesPending as it was.
            _idToValue.Clear();
            _idToBoxId.Clear();

            _clearedElements.Value.Clear();
        }
        #endregion // Clear

        #region Contains
        /// <summary>
        /// Check if value of ID is set. </summary>
        /// <returns>
        ///     <c>true</c> value of parameter is set to LCC. <para></para>
        ///     <c>false</c> value of parameter is not set to LCC. 
        /// </returns>
        /// <param name="nParameterId">ID of parameter value to check.</param>
        internal bool Contains(Int64 nParameterId)
        {
            return _idToValue.ContainsKey(nParameterId);
        }
        #endregion

        #region PreparedValuesPending

        /// <summary>
        /// If true, set all values to LCC
        /// </summary>
        internal bool PreparedValuesPending { get; set; }

        #endregion // PreparedValuesPending

    }

    #endregion // CFCPreparedParameterHandler

    /// <summary>
    /// Class to print multiple pages of a GfxEdControl
    /// </summary>
    public class CFCGfxEdPrint
    {
        /// <summary>
        /// The control that is drawn; all bounds come from its visible cells.
        /// </summary>
        private GfxEdControl _control;

        /// <summary>
        /// The part of the scaled drawing that the current page shows. Empty means no page has been
        /// printed yet, and a negative height means a new row starts on the next call.
        /// </summary>
        private Rectangle _walkingRect = Rectangle.Empty;
        /// <summary>
        /// Scaled extent of all visible cells, computed on the first PrintPage call and kept for
        /// the rest of the run.
        /// </summary>
        private Rectangle _bounds = Rectangle.Empty;
        /// <summary>
        /// Number of page columns across the scaled width, set in InitializeMembers.
        /// </summary>
        private int _nColumnPages = -1;

        #region Constructor
        /// <summary>
        /// A null control is rejected at once, because every later step reads its cells.
        /// </summary>
        public CFCGfxEdPrint(GfxEdControl control)
        {
            if (control == null)
                throw new ArgumentNullException("control");

            _control = control;
        }
        #endregion

        #region GetPageCount
        /// <summary>
        /// Counts pages from the unscaled extent of visible cells. Width 2500 with a 1000-wide
        /// first page gives 2500/1000+1 = 3 columns. Height 3000 with a first page of 800 and later
        /// pages of 1000 gives (3000-800)/1000+2 = 4 rows. The first row uses the first page's
        /// height and later rows use the full page's height.
        /// </summary>
        public void GetPageCount(Rectangle firstPageRect, Rectangle subsequentPageRect, out int nHorzPages, out int nVertPages)
        {
            Point topleft = new Point(int.MaxValue, int.MaxValue);
            Point bottomright = new Point(int.MinValue, int.MinValue);
            CalculateBounds(_control.Cells, ref topleft, ref bottomright);

            nHorzPages = (bottomright.X - topleft.X) / firstPageRect.Width + 1;

            nVertPages = (bottomright.Y - topleft.Y - firstPageRect.Height) / subsequentPageRect.Height + 2;
        }
        #endregion


        #region PrintPage
        /// <summary>
        /// Prints at scale 1.
        /// </summary>
        public bool PrintPage(Graphics g, Rectangle pageRect, out int consumedHeight)
        {
            return PrintPage(g, pageRect, 1, out consumedHeight);
        }

        /// <summary>
        /// Prints the current window of the drawing into pageRect and moves to the next window. It
        /// returns true while more of the drawing is left. The window moves right along a row until
        /// it leaves the bounds, then starts the next row at x 0. State lives in the fields, so one
        /// instance must serve one print run from start to finish.
        /// </summary>
        public bool PrintPage(Graphics g, Rectangle pageRect, float scaleFactor, out int nConsumedHeight)
        {
            // Bounds are computed only once, using the page width and scale of the first call.
            if (_bounds == Rectangle.Empty)
            {
                InitializeMembers(pageRect.Width, scaleFactor);
            }

            if (_walkingRect == Rectangle.Empty)
            {
                // The first page starts at the drawing origin, not at the top-left of the bounds.
                _walkingRect = new Rectangle(0, 0, pageRect.Width, pageRect.Height);
            }         
            else if (_walkingRect.Height < 0)
            {
                // A row start marked by the -1 height below gets its real height from this page.
                _walkingRect.Height = pageRect.Height;
            }

            // Moves the drawing so that the window's top-left lands on the page's top-left.
            // Translate and clip come before the scale, so the window is in scaled units.
            g.TranslateTransform(pageRect.X - _walkingRect.X, pageRect.Y - _walkingRect.Y);
            g.SetClip(_walkingRect);

            g.ScaleTransform(scaleFactor, scaleFactor);

            PaintEventArgs pe = new PaintEventArgs(g, _walkingRect);
            _control.Print(pe);

            // Moves one page width to the right within the same row.
            _walkingRect = new Rectangle(_walkingRect.Right, _walkingRect.Top, pageRect.Width, _walkingRect.Height);
            
            // With bounds 2500 wide and pages 1000 wide, windows at x 0, 1000 and 2000 intersect
            // the bounds; at x 3000 the row ends.
            if (_bounds.IntersectsWith(_walkingRect))
            {
                nConsumedHeight = pageRect.Height; // no change in height
                return true;
            }
            else
            {
                // Looks 200 pixels into the next row to decide whether any of the drawing lies
                // below.
                _walkingRect = new Rectangle(0, _walkingRect.Bottom, pageRect.Width, 200);

                if (_bounds.IntersectsWith(_walkingRect))
                {
                    // Marks that the next call must set the full row height from its page
                    // rectangle.
                    _walkingRect.Height = -1;
                    nConsumedHeight = pageRect.Height; // no change in height
                    return true;
                }
                // No row is left, so the run is finished and the caller stops asking for pages.
                nConsumedHeight = pageRect.Height; // no change in height
                return false;
            }
        }
        #endregion

        #region InitializeMembers
        /// <summary>
        /// Builds the scaled bounds from the visible cells. Only position and size are multiplied
        /// by the scale, with each result truncated to an int. With a scaled width of 2500 and a
        /// page width of 1000, there are 3 column pages.
        /// </summary>
        private void InitializeMembers(int nPageWidth, float scale)
        {
            Point topLeft = new Point(int.MaxValue, int.MaxValue);
            Point bottomRight = new Point(int.MinValue, int.MinValue);
            CalculateBounds(_control.Cells, ref topLeft, ref bottomRight);

            _bounds = new Rectangle(topLeft.X, topLeft.Y, (bottomRight.X - topLeft.X), (bottomRight.Y - topLeft.Y));
            _bounds.X = (int)(_bounds.X * scale);
            _bounds.Y = (int)(_bounds.Y * scale);
            _bounds.Width = (int)(_bounds.Width * scale);
            _bounds.Height = (int)(_bounds.Height * scale);
            _nColumnPages = _bounds.Width / nPageWidth + 1;
        }
        #endregion

        #region CalculateBounds
        /// <summary>
        /// Widens the two corner points to take in every visible cell and, by recursion, its
        /// visible children. Children of a hidden cell are skipped with it. Callers seed the
        /// corners with int.MaxValue and int.MinValue, so the first visible cell sets them.
        /// </summary>
        private static void CalculateBounds(GfxCellCollection cells, ref Point ptLeftTop, ref Point ptRightBottom)
        {
            #region Debug Asserts
            System.Diagnostics.Debug.Assert(cells != null);
            #endregion

            foreach (GfxCell cell in cells)
            {
                if (cell.Visible)
                {
                    // Uses absolute bounds, so nested cells are measured in the same coordinates
                    // as top-level ones.
                    Rectangle bounds = cell.AbsoluteBounds;
                    ptLeftTop.X = Math.Min(ptLeftTop.X, bounds.Left);
                    ptLeftTop.Y = Math.Min(ptLeftTop.Y, bounds.Top);
                    ptRightBottom.X = Math.Max(ptRightBottom.X, bounds.Right);
                    ptRightBottom.Y = Math.Max(ptRightBottom.Y, bounds.Bottom);

                    CalculateBounds(cell.Cells, ref ptLeftTop, ref ptRightBottom);
                }
            }
        }
        #endregion
    }
    
    #region AbstractCFCPrintPainter

    /// <summary>
    /// abstract printpainter including shared painting functions.</summary>
    internal abstract class AbstractCFCPrintPainter : PELTELOR.ElreVia.Core.Printing.IPrintPainterEx
    {
        /// <summary>
        /// Count of finished PrintPage calls. It is 0 during the first call, so Page is 1 on the
        /// second call.
        /// </summary>
        private int _nPage;
        private CFCGfxEdPrint _print;
        protected GfxEdAdapter _adapter;
        protected GfxEdControl _control;

        /// <summary>
        /// Raw results of GetPageCount; HorizontalPages and VerticalPages add one to each.
        /// </summary>
        private int _nHorzPages = 0;
        private int _nVertPages = 0;
        private float _nScale = 1;
        /// <summary>
        /// A clone of the host's routing object; the layout changes below go through its items.
        /// </summary>
        protected ICFCRoutingImplementationObject _impl;
        /// <summary>
        /// Passes made by AdjustToPageHorizontally in this run. Its stop test compares this with
        /// HorizontalPages, and it is reset only when printing ends.
        /// </summary>
        private int _nHorzAlign = 0;
        private int _nVertAlign = 0;

        /// <summary>
        /// Sets up the adapter for printing. It refills the connection colours, clones the host's
        /// routing object, installs the clone as the print object, and reloads. The host object
        /// must implement ICloneable and the clone must be an ICFCRoutingImplementationObject, or
        /// the casts throw.
        /// </summary>
        public AbstractCFCPrintPainter(GfxEdAdapter adapter, float scale)
        {
            if(adapter == null)
                throw new ArgumentNullException("adapter");

            _adapter = adapter;
            _control = _adapter.Control;
            _adapter.RefillConnectionColorTable(null, true);                       

            _nScale = scale;


            _impl = (ICFCRoutingImplementationObject)((ICloneable)adapter.Host.RoutingImplementationObject).Clone();
            _adapter.PrintImplementationObject = _impl;
            _adapter.Reload();
        }

        /// <summary>
        /// Subclasses draw one page through print and report how much height they used.
        /// </summary>
        protected abstract bool PrintPage(PELTELOR.ElreVia.Core.Printing.IPrintContext ctx, CFCGfxEdPrint print, out int nConsumedHeight);

        #region IPrintPainter Members
        /// <summary>
        /// Called by the print framework once per page. Page counts are recomputed from the
        /// unscaled page rectangles before each page, and a subclass may replace them with scaled
        /// counts.
        /// </summary>
        public bool PrintPage(PELTELOR.ElreVia.Core.Printing.IPrintContext ctx, out int nConsumedHeight)
        {
            if(_print == null)
            {
                _print = new CFCGfxEdPrint(_control);
            }
            _print.GetPageCount(ctx.ThisPageRect, ctx.FullPageRect, out _nHorzPages, out _nVertPages );
            
            bool bHasPrinted = PrintPage(ctx, _print, out nConsumedHeight);
            _nPage++;
            // A false result ends the run: the control is disposed and the alignment counters are
            // reset. Any later call finds _control null.
            if (!bHasPrinted && _control != null)
            {
                _control.Dispose();
                _control = null;
                _nVertAlign = 0;
                _nHorzAlign = 0;
            }
            return bHasPrinted;
        }
        #endregion

        #region ApplyScaling
        /// <summary>
        /// Converts a page rectangle from paper units to drawing units by dividing its size by the
        /// scale; the location is kept. A page of 1000x800 at scale 0.5 covers 2000x1600 of the
        /// drawing.
        /// </summary>
        protected Rectangle ApplyScaling(Rectangle rectOriginal, float scaleFactor)
        {
            Rectangle result = rectOriginal;
            if (scaleFactor != 1)
            {
                result.Width = (int)(result.Width / scaleFactor);
                result.Height = (int)(result.Height / scaleFactor);
            }

            return result;
        }

        /// <summary>
        /// Same conversion for a point: each coordinate is divided by the scale.
        /// </summary>
        protected Point ApplyScaling(Point pointOriginal, float scaleFactor)
        {
            Point result = pointOriginal;

            if (scaleFactor != 1)
            {
                result.X = (int)(result.X / scaleFactor);
                result.Y = (int)(result.Y / scaleFactor);
            }

            return result;
        }
        #endregion

        #region AdjustToPageHorizontally
        /// <summary>
        /// Moves elements away from the vertical page border at nPos. An element is hit if its
        /// span, widened by one grid step on each side, crosses nPos. Comment cells wider than a
        /// third of nPos are skipped. It returns true only when no element was hit and this method
        /// has run at least HorizontalPages times, so the caller's loop keeps stepping the border
        /// page by page until then.
        /// </summary>
        protected bool AdjustToPageHorizontally(int  nPos, LDictionary<long, object> alreadyMoved)
        {
            ICFCItemList items = _impl.Items;
            int moveRight = 0;
            int minXPos = Int32.MaxValue;
            bool bChanged = false;
            _nHorzAlign++;

            int gridSize = _adapter.GridSize;

            foreach (ICFCItem item in items)
            {
                // alreadyMoved is used as a set of item IDs: an element that caused one shift is
                // not tested again at a later border. It can still be pushed along by later
                // shifts.
                if (alreadyMoved.ContainsKey(item.Id))
                {
                    continue;
                }

                GfxCell cell = _adapter.GetCellForItem(item.Id);

                if (cell == null || !(item is ICFCElement))
                {
                    continue;
                }
                if (cell.Bounds.Left - gridSize < nPos)
                {
                    if (cell.Bounds.Right + gridSize > nPos)
                    {
                        if (cell is CFCCommentElementCell)
                        {
                            if(cell.Bounds.Width > nPos/3)
                                continue;
                        }

                        // The shift needed to push the element's left edge, less one grid step,
                        // past the border. With grid 10, nPos 1000 and Left 960, this is
                        // 1000-960+10 = 50.
                        moveRight = System.Math.Max(moveRight, nPos - cell.Bounds.Left + gridSize);


                        // Every element from the leftmost hit element's padded left edge onward is
                        // moved, so relative positions to its right are kept.
                        minXPos = Math.Min(minXPos, cell.Bounds.Left - gridSize);
                        bChanged = true;
                        alreadyMoved[item.Id] = null;
                    }
                }
            }

            if (bChanged)
            {
                // Integer division turns the pixel shift into whole grid steps; 50 with grid 10
                // becomes 5.
                moveRight = moveRight / _adapter.GridSize;

                foreach (ICFCItem item in items)
                {
                    GfxCell cell = _adapter.GetCellForItem(item.Id);

                    if (cell == null || !(item is ICFCElement))
                    {
                        continue;
                    }
                    if (cell.Bounds.Left >= minXPos)
                    {
                        // Moves the cell right by the grid shift plus two more grid steps and
                        // keeps its grid size. A left edge at grid column 96 moves to 96+5+2 =
                        // 103.
                        cell.Bounds = _adapter.GridToPixel(new Rectangle(cell.Bounds.Left / _adapter.GridSize + moveRight + 2, cell.Bounds.Top / _adapter.GridSize, cell.Bounds.Width / _adapter.GridSize, cell.Bounds.Height / _adapter.GridSize));
                    }
                }
            }

            return (_nHorzAlign >= HorizontalPages && !bChanged);
        }
        #endregion

        #region AdjustToPageVertically
        /// <summary>
        /// The vertical counterpart of AdjustToPageHorizontally for the horizontal border at nPos.
        /// It uses no grid margin and makes no exception for comments. The stop test compares its
        /// own counter with VerticalPages.
        /// </summary>
        protected bool AdjustToPageVertically(int nPos, LDictionary<long, object> alreadyMoved)
        {
            ICFCItemList items = _impl.Items;
            int moveDown = 0;
            int minXPos = Int32.MaxValue;
            bool bChanged = false;
            _nVertAlign++;

            foreach (ICFCItem item in items)
            {
                if (alreadyMoved.ContainsKey(item.Id))
                {
                    continue;
                }

                GfxCell cell = _adapter.GetCellForItem(item.Id);

                if (cell == null || !(item is ICFCElement))
                {
                    continue;
                }
                if (cell.Bounds.Top < nPos)
                {
                    if (cell.Bounds.Bottom > nPos)
                    {
                        // The shift needed to bring the element's top down to the border. A top at
                        // 760 with the border at 800 needs 40.
                        moveDown = System.Math.Max(moveDown, nPos - cell.Bounds.Top);

                        // Despite its name, this holds the smallest top edge among the hit
                        // elements; everything at or below it is moved down.
                        minXPos = Math.Min(minXPos, cell.Bounds.Top);
                        bChanged = true;

                        alreadyMoved[item.Id] = null;
                    }
                }
            }

            if (bChanged)
            {
                moveDown = moveDown / _adapter.GridSize;

                foreach (ICFCItem item in items)
                {
                    GfxCell cell = _adapter.GetCellForItem(item.Id);

                    if (cell == null || !(item is ICFCElement))
                    {
                        continue;
                    }
                    if (cell.Bounds.Top >= minXPos)
                    {
                        // Moves the cell down by the grid shift plus two more grid steps and keeps
                        // its column and size.
                        cell.Bounds = _adapter.GridToPixel(new Rectangle(cell.Bounds.Left / _adapter.GridSize, cell.Bounds.Top / _adapter.GridSize + moveDown + 2, cell.Bounds.Width / _adapter.GridSize, cell.Bounds.Height / _adapter.GridSize));
                    }
                }
            }
            return (_nVertAlign >= VerticalPages && !bChanged);
        }
        #endregion

        #region IPrintPainter-Members

        public int Page
        {
            get { return _nPage; }
        }

        public float Scale
        {
            get { return _nScale; }
        }

        public int HorizontalPages
        {
            get
            {
                // One more than the computed count, so the alignment loops make an extra pass.
                return _nHorzPages + 1;
            }
        }

        public int VerticalPages
        {
            get
            {
                return _nVertPages + 1;
            }
        }
        #endregion

        /// <summary>
        /// Recomputes page counts with the given rectangles, usually the scaled ones. It does
        /// nothing before the first public PrintPage call has created the printer.
        /// </summary>
        protected void RefreshPageCount(Rectangle firstPageRect, Rectangle subsequentPageRect)
        {
            if(_print != null)
            {
                _print.GetPageCount(firstPageRect, subsequentPageRect, out _nHorzPages, out _nVertPages);
            }
        }
    }

    #endregion // AbstractCFCPrintPainter

    #region CFCPosterPrintPainter

    /// <summary>
    /// print wizard for poster print</summary>
    internal class CFCPosterPrintPainter : AbstractCFCPrintPainter
    {
        public CFCPosterPrintPainter(GfxEdAdapter adapter, float scale)
            : base(adapter, scale)
        {
        }

        /// <summary>
        /// Poster print: the drawing is laid out once, then printed over whole pages.
        /// </summary>
        protected override bool PrintPage(PELTELOR.ElreVia.Core.Printing.IPrintContext ctx, CFCGfxEdPrint print, out int nConsumedHeight)
        {
            // A shortened page is given up as used without drawing, so the drawing starts on a
            // full page.
            if (ctx.ThisPageRect.Height < ctx.FullPageRect.Height)
            {
                nConsumedHeight = ctx.ThisPageRect.Height;
                return true;
            }

            // Layout runs on the second call, because the page counter is incremented after each
            // call.
            if (Page == 1)
            {
                Rectangle fullPageRectWholePage = ApplyScaling(ctx.FullPageRect, Scale);
                Rectangle firstPageRect = ApplyScaling(ctx.ThisPageRect, Scale);

                RefreshPageCount(firstPageRect, fullPageRectWholePage);

                LDictionary<long, object> alreadyMovedHorizontally = new LDictionary<long, object>();
                LDictionary<long, object> alreadyMovedVertically = new LDictionary<long, object>();

                // Borders fall at whole page widths in drawing units: one page width, then two,
                // and so on.
                int nHorzPos = fullPageRectWholePage.Width;
                while (AdjustToPageHorizontally(nHorzPos, alreadyMovedHorizontally) == false)
                {
                    nHorzPos += fullPageRectWholePage.Width;
                }

                // The first horizontal border is at the first page's height; later borders are one
                // full page apart.
                int nVertPos = firstPageRect.Height;
                while (AdjustToPageVertically(nVertPos, alreadyMovedVertically) == false)
                {
                    nVertPos += fullPageRectWholePage.Height;
                }

                // Routes are cleared after elements moved, because the old paths no longer match
                // the new positions.
                _impl.RoutingPaths.ClearControlpoints();
                _impl.RoutingPaths.Clear();
                _adapter.Validate();

                if (Scale != 1)
                {
                    _control.ZoomFactor = Scale;
                }
            }

            // Poster pages always use the full page rectangle as their target.
            return print.PrintPage(ctx.Graphics, ctx.FullPageRect, Scale, out nConsumedHeight);
        }
    }

    #endregion // CFCPosterPrintPainter

    #region CFCPrintPainter

    /// <summary>
    /// Print wizard with print to pages.</summary>
    internal class CFCPrintPainter : AbstractCFCPrintPainter
    {
        #region member

        /// <summary>
        /// Next number to give to a new connection; marks start at 1.
        /// </summary>
        private int _nReference = 1;

        /// <summary>
        /// All marks gathered for the run. A connection crossing several borders keeps one number,
        /// shared by all its entries.
        /// </summary>
        private LList<ConnectionLineMark> _referencePoints = new LList<ConnectionLineMark>();
        #endregion // member

        #region CFCPrintPainter

        public CFCPrintPainter(GfxEdAdapter adapter, float scale)
            : base(adapter, scale)
        {
        }

        #endregion // CFCPrintPainter

        #region PrintPage

        /// <summary>
        /// Same layout steps as the poster painter, with connection labels added at page borders.
        /// Each page then prints into the context's current page rectangle.
        /// </summary>
        protected override bool PrintPage(PELTELOR.ElreVia.Core.Printing.IPrintContext ctx, CFCGfxEdPrint print, out int nConsumedHeight)
        {
            if (ctx.ThisPageRect.Height < ctx.FullPageRect.Height)
            {
                nConsumedHeight = ctx.ThisPageRect.Height;
                return true;
            }

            if (Page == 1)
            {
                Rectangle fullPageRectWholePage = ApplyScaling(ctx.FullPageRect, Scale);
                Rectangle firstPageRect = ApplyScaling(ctx.ThisPageRect, Scale);

                RefreshPageCount(firstPageRect, fullPageRectWholePage);

                LDictionary<long, object> alreadyMovedHorizontally = new LDictionary<long, object>();
                LDictionary<long, object> alreadyMovedVertically = new LDictionary<long, object>();

                int nHorzPos = fullPageRectWholePage.Width;

                while (AdjustToPageHorizontally(nHorzPos, alreadyMovedHorizontally) == false)
                {
                    nHorzPos += fullPageRectWholePage.Width;
                }

                int nVertPos = firstPageRect.Height;

                while (AdjustToPageVertically(nVertPos, alreadyMovedVertically) == false)
                {
                    nVertPos += fullPageRectWholePage.Height;
                }


                _impl.RoutingPaths.ClearControlpoints();
                _impl.RoutingPaths.Clear();
                _adapter.Validate();

                if (Scale != 1)
                {
                    _control.ZoomFactor = Scale;
                }

                // Labels are added only after rerouting, because they are placed by reading the
                // new routing table.
                DrawConnectionMarks(ctx);
            }

            return print.PrintPage(ctx.Graphics, ctx.ThisPageRect, Scale, out nConsumedHeight);
        }

        #endregion // PrintPage

        #region DrawConnectionMarks

        /// <summary>
        /// Finds where connections cross page borders and adds a pair of numbered labels at each
        /// crossing. It scans the grid cells along each page's right edge and, for rows after the
        /// first, along each page's top edge. Crossings with the same connection key share one
        /// number. The labels are then added to the control's cells.
        /// </summary>
        private void DrawConnectionMarks(PELTELOR.ElreVia.Core.Printing.IPrintContext ctx)
        {
            int nGridSize = _adapter.GridSize;
            Rectangle fullPageRectWholePage = ApplyScaling(ctx.FullPageRect, Scale);
            Rectangle firstPageRect = ApplyScaling(ctx.ThisPageRect, Scale);

            for (int vertPage = 0; vertPage < VerticalPages; vertPage++)
            {

                // Pixel top of the row. With a first page 800 high and full pages 1000 high, row 3
                // starts at 800+2*1000 = 2800.
                int vertPos;
                if (vertPage == 0)
                {
                    vertPos = 0;
                }
                else if (vertPage == 1)
                {
                    vertPos = firstPageRect.Height;
                }
                else
                {
                    vertPos = firstPageRect.Height + (vertPage - 1) * fullPageRectWholePage.Height;
                }

                Rectangle pageBounds = new Rectangle(0, vertPos, firstPageRect.Width, firstPageRect.Height);

                // The scans below work in grid cells, so the page rectangle is converted to grid
                // units.
                pageBounds = _adapter.PixelToGrid(pageBounds);

                for (int horzPage = 0; horzPage < HorizontalPages; horzPage++)
                {
                    #region vertical paging

                    // Row and column starts are counted in multiples of the page size in grid
                    // units.
                    int nVertStart = vertPage > 0 ? vertPage * pageBounds.Height : 0;
                    int nHorzStart = horzPage > 0 ? horzPage * pageBounds.Width : 0;

                    for (int y = nVertStart; y < pageBounds.Height + (vertPage * pageBounds.Height); y++)
                    {
                        Point pt = new Point(pageBounds.Right, y);
                        Point screenPt = _adapter.GridToPixel(pt);

                        IEnumerable<Int64> ids = _adapter.RoutingTable.GetConnectionIds(pt.X, pt.Y);
                        // If nothing is found on the edge cell, the cell just left of it is tried,
                        // so a line ending one cell short is still found.
                        if (ids.Count() == 0)
                            ids = _adapter.RoutingTable.GetConnectionIds(pt.X - 1, pt.Y);
                        if (ids.Count() > 0)
                        {
                            // The connection key is the sum of all connection IDs at that cell.
                            // The column is stored 1-based and the row 0-based.
                            ConnectionLineMark clm = new ConnectionLineMark(screenPt, _nReference, ids.Sum(p => p), horzPage + 1, vertPage, Orientation.Horizontal);
                            ConnectionLineMark clmExisting = _referencePoints.FirstOrDefault(p => p.ConnectionId == clm.ConnectionId);
                            // A key seen before reuses its number; a new key gets the current
                            // number, and the counter moves on.
                            if (clmExisting != null)
                                clm.Mark = clmExisting.Mark;
                            else
                                _nReference++;

                            // Skips a duplicate at the same x, key and page pair; marks at other
                            // rows on the same edge are still added.
                            if (!_referencePoints.Any(p => p.Point.X == clm.Point.X && p.ConnectionId == clm.ConnectionId && 
                                p.HorizontalPage == clm.HorizontalPage && p.VerticalPage == clm.VerticalPage))
                                _referencePoints.Add(clm);

                        }
                    }
                    #endregion

                    #region horizontal paging

                    // The first row has no border above it, so its top edge is not scanned.
                    if (vertPage > 0)
                    {
                        for (int x = nHorzStart; x < pageBounds.Width + (horzPage * pageBounds.Width); x++)
                        {
                            Point pt = new Point(x, pageBounds.Top);
                            Point screenPt = _adapter.GridToPixel(pt);

                            IEnumerable<Int64> ids = _adapter.RoutingTable.GetConnectionIds(pt.X, pt.Y);
                            if (ids.Count() > 0)
                            {
                                ConnectionLineMark clm = new ConnectionLineMark(screenPt, _nReference, ids.Sum(p => p), horzPage + 1, vertPage, Orientation.Vertical);
                                ConnectionLineMark clmExisting = _referencePoints.FirstOrDefault(p => p.ConnectionId == clm.ConnectionId);
                                if (clmExisting != null)
                                    clm.Mark = clmExisting.Mark;
                                else
                                    _nReference++;

                                if (!_referencePoints.Any(p => p.Point.Y == clm.Point.Y && p.ConnectionId == clm.ConnectionId &&
                                    p.HorizontalPage == clm.HorizontalPage && p.VerticalPage == clm.VerticalPage))
                                    _referencePoints.Add(clm);
                            }
                        }
                    }
                    #endregion // horizontal paging
                    // Steps the page one page width to the right in grid units; the width is
                    // rounded down and one is added.
                    pageBounds = new Rectangle(pageBounds.Right, pageBounds.Top, firstPageRect.Width / nGridSize + 1, firstPageRect.Height / nGridSize);
                }
            }


            foreach (ConnectionLineMark cmp in _referencePoints)
            {
                // A horizontal mark lies on a vertical border. It gets one label ending 8 pixels
                // left of the border and one starting 8 pixels right of it, both raised by half a
                // grid step.
                if (cmp.Orientation == Orientation.Horizontal)
                {
                    Point pt = cmp.Point;
                    pt.Offset(new Point(0, -nGridSize / 2));
                    CFCPrintConnectionMarkCell label = new CFCPrintConnectionMarkCell();
                    label.Text = cmp.Mark.ToString();
                    label.Size = label.GetPreferredSize(ctx.Graphics);
                    // The border x is the 1-based column times the first page's width; column 1
                    // gives one page width.
                    label.Location = new Point((cmp.HorizontalPage) * firstPageRect.Width - label.Size.Width - 8, pt.Y);
                    _control.Cells.Add(label);


                    pt = cmp.Point;
                    pt.Offset(new Point(0, (-nGridSize / 2)));
                    CFCPrintConnectionMarkCell label1 = new CFCPrintConnectionMarkCell();
                    label1.Text = cmp.Mark.ToString();
                    label1.Size = label1.GetPreferredSize(ctx.Graphics);
                    label1.Location = new Point((cmp.HorizontalPage) * firstPageRect.Width + 8, pt.Y);
                    _control.Cells.Add(label1);                    
                }
                else
                {
                    Point pt = cmp.Point;
                    int vertPosInPixel;
                    // Row 0 is never scanned for top edges, so a vertical mark's row is 1 or more.
                    if (cmp.VerticalPage == 1)
                    {
                        vertPosInPixel = firstPageRect.Height;
                    }
                    else
                    {
                        vertPosInPixel = firstPageRect.Height + (cmp.VerticalPage - 1) * fullPageRectWholePage.Height;
                    }
                    // The label's y is set to the border line and the scanned point's x is kept.
                    pt.Y = vertPosInPixel;
                    pt.Offset(new Point(-nGridSize / 2, -nGridSize / 3));
                    CFCPrintConnectionMarkCell label = new CFCPrintConnectionMarkCell();
                    label.Text = cmp.Mark.ToString();
                    label.Size = label.GetPreferredSize(ctx.Graphics);
                    // The first label sits just above the border.
                    label.Location = new Point(pt.X, pt.Y - (label.Size.Height));
                    _control.Cells.Add(label);

                    CFCPrintConnectionMarkCell label1 = new CFCPrintConnectionMarkCell();
                    label1.Text = cmp.Mark.ToString();
                    label1.Size = label1.GetPreferredSize(ctx.Graphics);
                    // The second label sits below the border.
                    label1.Location = new Point(pt.X, pt.Y + label1.Bounds.Height / 2);
                    _control.Cells.Add(label1);                    
                }
            }

            // Repaints so the added labels appear in the next print.
            _control.Refresh();
        }

        #endregion // DrawConnectionMarks

        #region ConnectionLineMark

        /// <summary>
        /// One border crossing: its pixel point, shared number, connection key, 1-based column,
        /// 0-based row and orientation.
        /// </summary>
        private class ConnectionLineMark
        {
            private Point _pt;
            private int _mark;
            private Int64 _connectionId;
            private int _nHorizontalPage;
            private int _nVerticalPage;
            private Orientation _orientation;


            public ConnectionLineMark(Point point, int mark, Int64 id, int nHorizontalPage, int nVerticalPage, Orientation orientation)
            {
                _pt = point;
                _mark = mark;
                _connectionId = id;
                _nHorizontalPage = nHorizontalPage;
                _nVerticalPage = nVerticalPage;
                _orientation = orientation;
            }

            public Point Point
            {
                get { return _pt; }
            }

            /// <summary>
            /// Settable so that a crossing of an already numbered connection can take over that
            /// number.
            /// </summary>
            public int Mark
            {
                get { return _mark; }
                set { _mark = value; }
            }

            public int HorizontalPage
            {
                get { return _nHorizontalPage; }
                set { _nHorizontalPage = value; }
            }

            public int VerticalPage
            {
                get { return _nVerticalPage; }
                set { _nVerticalPage = value; }
            }

            public Int64 ConnectionId
            {
                get { return _connectionId; }
            }

            public Orientation Orientation
            {
                get { return _orientation; }
            }
        }

        #endregion // ConnectionLineMark
    }

    #endregion // CFCprintPainter
}
