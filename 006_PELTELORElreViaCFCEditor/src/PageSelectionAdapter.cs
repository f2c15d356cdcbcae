/*
 * Keeps a ListView of a CFC object's pages in step with the host's implementation object and turns
 * user actions on that list into undoable edits. Reload rebuilds every row from the page list, and
 * the Handle... methods patch single rows as items are added, changed or removed. Each row's Tag
 * holds its page id, which ties rows back to model items. Selection flows both ways: list
 * selection changes are pushed to the host's SelectedPageIds, while Select maps an id of a page,
 * element, text, connection or pin to its page's row. Drag and drop, the nested command executors
 * and the owner drawing all share the cached selection and the insertion mark.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.ControlsContrib.Common;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Adapts or provides commands for a <c>ListView</c> presenting pages for a CFC object.
    /// </summary>
    internal class PageSelectionAdapter
    {
        /// <summary>
        /// Lazily built array of the selected rows' page ids; null means it must be rebuilt.
        /// OnItemSelectionChanged, SelectPages and Clear reset it, so the next SelectedPageIds read
        /// re-scans the ListView.
        /// </summary>
        long[] _cachedSelection = null;
        /// <summary>
        /// Set only while OnItemSelectionChanged pushes the selection to the host. While it is true
        /// the SelectedPageIds setter ignores writes, so a write made during that push does not
        /// re-select rows.
        /// </summary>
        bool _inSelectionChanged;
        /// <summary>
        /// Created on first access through the ListViewInsertionMark property; an Index of -1 is
        /// used throughout as "no drop target".
        /// </summary>
        ListViewInsertionMark _listViewInsertionMark = null;

        /// <summary>
        /// The same format name is passed when data objects are created and when they are
        /// extracted, and PasteExecutorImpl.Can tests the clipboard for it.
        /// </summary>
        private const string LocalDataType = "CFC_PageSelectionAdapter";

        /// <summary>
        /// Win32 SendMessage, used by HandleTimer to send line scroll requests to the list's window
        /// while a drag hovers near an edge.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam,
            IntPtr lParam);
        /// <summary>
        /// Standard Win32 vertical scroll message; SB_LINEUP and SB_LINEDOWN are passed as its
        /// wParam to scroll by one line.
        /// </summary>
        private const int WM_VSCROLL = 0x115;
        private const int SB_LINEUP = 0;
        private const int SB_LINEDOWN = 1;
        /// <summary>
        /// Pending auto-scroll request: set by OnDragOver near the top or bottom edge, carried out
        /// and reset by HandleTimer, and cleared by OnDragLeave and OnDragDrop; -1 means no scroll.
        /// </summary>
        private int _scrollDirection = -1;

        /// <summary>
        /// Both arguments are required; the constructor wires each ListView event the adapter
        /// handles, so it must run before the list is used. When the host is a CFCEditor it also
        /// listens for message changes so the underline indications get repainted. Each of the
        /// eight executors keeps a back reference to this adapter.
        /// </summary>
        internal PageSelectionAdapter(IHost host, ListView pageSelectionListView)
        {
            if (host == null)
                throw new ArgumentNullException("host");
            if (pageSelectionListView == null)
                throw new ArgumentNullException("pageSelectionListView");
            this.Host = host;
            if (this.Host is CFCEditor)
            {
                ((CFCEditor)this.Host).MessageIndicationController.MessagesModified += new MessagesModifiedEventHandler(this.OnMessageIndicationControllerMessagesModified);
            }
            this.ListView = pageSelectionListView;
            this.ListView.DrawItem += this.OnDrawItem;
            this.ListView.DragDrop += this.OnDragDrop;
            this.ListView.DragOver += this.OnDragOver;
            this.ListView.DragLeave += this.OnDragLeave;
            this.ListView.ItemDrag += this.OnItemDrag;
            this.ListView.ItemSelectionChanged += this.OnItemSelectionChanged;
            this.ListView.MouseUp += this.OnMouseUp;
            this.ListView.SizeChanged += this.OnSizeChanged;
            this.CutExecutor = new CutExecutorImpl(this);
            this.CopyExecutor = new CopyExecutorImpl(this);
            this.PasteExecutor = new PasteExecutorImpl(this);
            this.DeleteExecutor = new DeleteExecutorImpl(this);
            this.MoveUpExecutor = new MoveUpExecutorImpl(this);
            this.MoveDownExecutor = new MoveDownExecutorImpl(this);
            this.SendToFrontExecutor = new SendToFrontExecutorImpl(this);
            this.SendToBackExecutor = new SendToBackExecutorImpl(this);
        }

        /// <summary>
        /// Repaints the whole list so OnDrawItem redraws the message lines from the controller's
        /// current state.
        /// </summary>
        private void OnMessageIndicationControllerMessagesModified(object sender, EventArgs e)
        {
            ListView.Invalidate();
        }


        internal IHost Host { get; private set; }
        internal ListView ListView { get; private set; }
        /// <summary>
        /// Created lazily, so the mark object exists only once a drag, drop or leave touches it.
        /// </summary>
        internal ListViewInsertionMark ListViewInsertionMark
        {
            get
            {
                if (_listViewInsertionMark == null)
                {
                    _listViewInsertionMark = new ListViewInsertionMark(this.ListView);
                }
                return _listViewInsertionMark;
            }
        }

        internal ICommandExecutor CutExecutor { get; private set; }
        internal ICommandExecutor CopyExecutor { get; private set; }
        internal ICommandExecutor PasteExecutor { get; private set; }
        internal ICommandExecutor DeleteExecutor { get; private set; }
        internal ICommandExecutor MoveUpExecutor { get; private set; }
        internal ICommandExecutor MoveDownExecutor { get; private set; }
        internal ICommandExecutor SendToFrontExecutor { get; private set; }
        internal ICommandExecutor SendToBackExecutor { get; private set; }

        /// <summary>
        /// True when the list or any of its child controls has the focus.
        /// </summary>
        internal bool IsFocused { get { return this.ListView.ContainsFocus; } }

        /// <summary>
        /// Rebuilds every row from the model's pages and restores a single selection. If exactly
        /// one row was selected and its index is still in range it is reselected, otherwise the
        /// first row is. Example: with row 4 selected and only 3 pages left, row 0 is selected.
        /// Multi-selections are not kept, since SingleSelectedPageIndex returns -1 for them.
        /// </summary>
        internal void Reload()
        {
            // Read before Clear, because clearing the rows also drops the selection.
            int page = this.SingleSelectedPageIndex;
            this.ListView.Items.Clear();
            try
            {
                this.ListView.BeginUpdate();
                int iPage = 0;
                foreach (ICFCPage cfcPage in Common.GetPages(this.Host.ImplementationObject))
                {
                    this.InsertItem(iPage++, cfcPage);
                }
            }
            finally
            {
                this.ListView.EndUpdate();
            }
            if (this.ListView.Items.Count > 0)
            {
                if (page >= 0 && page < this.ListView.Items.Count)
                {
                    this.ListView.Items[page].Selected = true;
                    this.ListView.Items[page].Focused = true;
                }
                else
                {
                    this.ListView.Items[0].Selected = true;
                    this.ListView.Items[0].Focused = true;
                }
            }
        }

        /// <summary>
        /// Each call sends at most one line step in the direction OnDragOver left, then resets the
        /// request, so a further step needs another OnDragOver near the edge before the next call.
        /// </summary>
        internal void HandleTimer()
        {
            if (this._scrollDirection != -1)
            {
                // The ListView items ScrollTo(...) API scrolls down the 
                // selected item to the top of the list box.  We can't use 
                // that API to mimic the desired behaviour here.

                SendMessage(this.ListView.Handle, WM_VSCROLL, (IntPtr)_scrollDirection, IntPtr.Zero);
                this._scrollDirection = -1;
            }
        }

        /// <summary>
        /// Decides the drop effect, positions the insertion mark and sets the auto-scroll request.
        /// Only a toolbox page item or non-empty content in the local format is accepted; a toolbox
        /// page copies, local content copies while Ctrl is held (KeyState bit 8) and moves
        /// otherwise.
        /// </summary>
        void OnDragOver(object sender, DragEventArgs e)
        {
            ItemType toolBoxItem = this.Host.ToolBoxItemFromDataObject(e.Data);
            ICFCItem[] cfcItems = this.Host.ExtractFromDataObject(e.Data, LocalDataType);
            if ((ItemType.CFCPage != toolBoxItem) && ((cfcItems == null) || (0 == cfcItems.Length)))
            {
                e.Effect = DragDropEffects.None;
                this.ListViewInsertionMark.Index = -1;
                return;
            }

            if (ItemType.CFCPage == toolBoxItem)
                e.Effect = DragDropEffects.Copy;
            else if ((e.KeyState & 8) != 0 /* ctrl key is pressed? */)
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.Move;

            // Drag coordinates arrive in screen space and are converted to the list's client space
            // before hit testing.
            Point pt = this.ListView.PointToClient(new Point(e.X, e.Y));
            int index = this.ListViewInsertionMark.NearestIndex(pt);
            if (index >= 0)
            {
                Rectangle bounds = this.ListView.GetItemRect(index);
                // The mark goes after the nearest row when the pointer is below that row's
                // vertical midpoint. Example: a row spanning Y 40 to 60 has its midpoint at 50, so
                // Y 55 marks after it and Y 50 marks before it.
                if (pt.Y > (bounds.Top + (bounds.Height / 2)))
                {
                    this.ListViewInsertionMark.AppearsAfterItem = true;
                }
                else
                {
                    this.ListViewInsertionMark.AppearsAfterItem = false;
                }
            }
            // Index stays negative when no row is near; OnDragDrop rejects that unless the list is
            // empty.
            this.ListViewInsertionMark.Index = index;

            // Within one font height of the top edge requests a scroll up, within one font height
            // of the bottom edge a scroll down, and anywhere else cancels it.
            if (pt.Y <= this.ListView.Font.Height)
                this._scrollDirection = SB_LINEUP;
            else if (pt.Y >= (this.ListView.ClientSize.Height - this.ListView.Font.Height))
                this._scrollDirection = SB_LINEDOWN;
            else
                this._scrollDirection = -1;
        }

        /// <summary>
        /// Hides the mark and cancels any pending scroll, so HandleTimer does nothing after the
        /// pointer leaves.
        /// </summary>
        void OnDragLeave(object sender, EventArgs e)
        {
            this.ListViewInsertionMark.Index = -1;
            this._scrollDirection = -1;
        }

        /// <summary>
        /// Starts a drag of the selected pages when the host allows modification. DoDragDrop is
        /// modal, so if the drop lands on this same list OnDragDrop runs inside it and therefore
        /// inside the compound action begun here; its insertions and the removal of the source
        /// pages after a Move then belong to one compound action.
        /// </summary>
        void OnItemDrag(object sender, ItemDragEventArgs e)
        {
            // Can we modify the ImplementationObject?
            if (!this.Host.AttemptToModify())
                return;

            // NOTE: IMPORTANT!!! ACHTUNG!!! Old bug #5958 is here.
            // In the past, we have started drag & drop *before* determining
            // the selected pages from *this* ListView.  This, however, can lead
            // to an inconsistent state in a Multiple Document Interface where
            // another document window is activated while the drag & drop operation
            // occurs.

            long[] pageIds = this.SelectedPageIds;
            // The visitor is given this adapter, walks the implementation object, and its
            // ItemsToCopy become the dragged content.
            var visitor = new PagesClipboardContentCollector(this);
            this.Host.ImplementationObject.Accept(visitor);
            // The host builds the data object under the local format name, the same name
            // OnDragOver and OnDragDrop extract with.
            IDataObject dataObject = this.Host.CreateDataObject(visitor.ItemsToCopy, LocalDataType);

            // The cursor reset and EndCompoundAction sit in finally, so a failing drag or removal
            // neither leaves the wait cursor showing nor leaves the host inside an open compound
            // action.
            try
            {
                this.Host.BeginCompoundAction();
                this.ListView.Cursor = Cursors.WaitCursor;
                // start drag & drop
                if (DragDropEffects.Move == this.ListView.DoDragDrop(dataObject, DragDropEffects.Copy
                    | DragDropEffects.Move))
                {
                    // remove pages
                    this.Host.PerformAction(new RemoveAction(this.Host, pageIds, true, false), true, false, true);
                }
            }
            finally
            {
                this.ListView.Cursor = Cursors.Default;
                this.Host.EndCompoundAction();
            }
        }

        /// <summary>
        /// Inserts the dropped content at the insertion mark. A toolbox page becomes a new empty
        /// page, while local content is replayed group by group: each page followed by its
        /// elements, then all connections. Each insertion goes through Host.PerformAction.
        /// </summary>
        void OnDragDrop(object sender, DragEventArgs e)
        {
            ItemType toolBoxItem = this.Host.ToolBoxItemFromDataObject(e.Data);
            ICFCItem[] extractedItems = this.Host.ExtractFromDataObject(e.Data, LocalDataType);

            // The mark's index is a row index; a negative one is rejected unless the list is
            // empty, where there is no row to aim at.
            int iTargetPageIndex = this.ListViewInsertionMark.Index;
            if (iTargetPageIndex < 0 && this.ListView.Items.Count > 0)
            {
                e.Effect = DragDropEffects.None;
                return;
            }
            // An after-item mark or an empty list shifts the target by one. Example: a mark on row
            // 2 shown after the item gives 3; an empty list with the mark at -1 gives 0.
            if (this.ListViewInsertionMark.AppearsAfterItem || this.ListView.Items.Count == 0)
            {
                iTargetPageIndex++;
            }

            // AttemptToModify is asked only in the branch that matches the content, so a refused
            // modification leaves the model untouched and falls through to the cleanup below.
            if (ItemType.CFCPage == toolBoxItem && this.Host.AttemptToModify())
            {
                ICFCPage cfcPage = this.InsertPage(iTargetPageIndex);
                // Selecting by the new page's id marks its row and scrolls it into view.
                this.Select(new long[] { cfcPage.Id }, true);
            }
            else if (null != extractedItems && this.Host.AttemptToModify())
            {
                //	(i) If there are pages in the dragged content of the CFC ListView, 
                //		then they are inserted into the ListView following the order of 
                //		the pages as they where retrieved in the dragged content.
                LQueue<ICFCItem> pendingItems = new LQueue<ICFCItem>();
                // Connections are held back until all pages and elements exist, because their pins
                // must be found in the model when they are re-added.
                LList<ICFCConnection> connections = new LList<ICFCConnection>();
                foreach (ICFCItem item in extractedItems)
                {
                    if (item is ICFCConnection)       //	(ii) Collect connections.
                        connections.Add((ICFCConnection)item);
                    else
                        pendingItems.Enqueue(item);
                }
                // The model insertion index defaults to the end of Items. When the target row
                // exists it becomes that row's page position in Items, found by the page id in the
                // row's Tag, so it can differ from the row index.
                int iPageInsert = this.Host.ImplementationObject.Items.Count;
                if(iTargetPageIndex < this.ListView.Items.Count)
                {
                    ListViewItem pageItem = this.ListView.Items[iTargetPageIndex];
                    int i = this.Host.ImplementationObject.Items.IndexOf((long)pageItem.Tag);
                    if(i >= 0)
                        iPageInsert = i;
                }
                // Maps pin ids from the dropped content to the ids the pins carry after insertion;
                // only pins whose id changed during AddAction get an entry.
                LDictionary<long, long> dictPinIdMapping = new LDictionary<long, long>();
                LList<long> pageIds = new LList<long>();
                // Items are consumed in groups: a page, then every element directly after it,
                // until a non-element item appears. Items other than pages that are not preceded
                // by a page are dequeued without being inserted.
                while (pendingItems.Count > 0)
                {
                    ICFCPage cfcPage = pendingItems.Dequeue() as ICFCPage;
                    //	(a) Insert pages at the positions indicated by the InsertionMark;
                    if (null != cfcPage)
                    {
                        // iPageInsert grows by one per inserted item, so a page and its elements
                        // land consecutively in queue order. Example: starting at 5, a page and
                        // two elements go to 5, 6 and 7.
                        this.Host.PerformAction(new AddAction(this.Host, cfcPage,
                            iPageInsert++, true, false, this.Host.RoutingImplementationObject?.RoutingPaths), true, false, true);
                        pageIds.Add(cfcPage.Id);
                        // The page is looked up again by id to get the instance the model now
                        // holds, which becomes the owner of the elements that follow.
                        ICFCPage insertedPage = this.Host.ImplementationObject.Find(cfcPage.Id) as ICFCPage;
                        Debug.Assert(null != insertedPage);
                        //	(b) Insert all elements that follow a page in the content one after the other 
                        while (pendingItems.Count > 0)
                        {
                            if (!(pendingItems.Peek() is ICFCElement2))
                                break;
                            ICFCElement2 element = (ICFCElement2)pendingItems.Dequeue();
                            // Pin ids are recorded before AddAction, inputs first and then
                            // outputs, so they can be compared afterwards by the same slots.
                            // Example: 2 inputs and 1 output give slots 0 and 1 for the inputs and
                            // slot 2 for the output.
                            long[] pinIdsBeforeInsert = new long[element.Inputs.Count + element.Outputs.Count];
                            for (int i = 0; i < element.Inputs.Count; i++)
                                pinIdsBeforeInsert[i] = element.Inputs[i].Id;
                            for (int i = 0; i < element.Outputs.Count; i++)
                                pinIdsBeforeInsert[i + element.Inputs.Count] = element.Outputs[i].Id;
                            //	(1) Use the page at the spatial position also for the elements and 
                            //	    setting the owning page for each element to the inserted page.
                            this.Host.PerformAction(new AddAction(this.Host, element, iPageInsert++, true, false,
                                this.Host.RoutingImplementationObject?.RoutingPaths), true, false, true);
                            // A slot whose id differs after the insertion is recorded as a mapping
                            // from the old id to the new one.
                            for (int i = 0; i < element.Inputs.Count; i++)
                                if (element.Inputs[i].Id != pinIdsBeforeInsert[i])
                                    dictPinIdMapping[pinIdsBeforeInsert[i]] = element.Inputs[i].Id;
                            for (int i = 0; i < element.Outputs.Count; i++)
                                if (element.Outputs[i].Id != pinIdsBeforeInsert[i + element.Inputs.Count])
                                    dictPinIdMapping[pinIdsBeforeInsert[i + element.Inputs.Count]] = element.Outputs[i].Id;
                            // The owning page is set through an undoable action here, whereas
                            // PasteExecutorImpl assigns it directly on the element it finds in the
                            // model.
                            this.Host.PerformAction(new SetOwningPageAction(this.Host, element.Id, insertedPage.Id), true, false, true);
                        }
                    }
                }

                //	(c) Insert all connections of the content after the pages and elements
                foreach (ICFCConnection connection in connections)
                {
                    ((ICFCRoutingImplementationObject)this.Host.ImplementationObject).RoutingPaths.RemoveConnection(
                        Common.CreateCFCRoutingConnection(connection.Id, this.Host));
                    // After the routing connection with the connection's id has been removed from
                    // the routing paths, each pin id is translated through the mapping, keeping
                    // the original id when the pin was not renumbered.
                    long sourcePinId = connection.SourcePinId;
                    long destPinId = connection.DestinationPinId;
                    long sourcePinIdCorrected = dictPinIdMapping.ContainsKey(sourcePinId) ?
                        dictPinIdMapping[sourcePinId] : sourcePinId;
                    long destPinIdCorrected = dictPinIdMapping.ContainsKey(destPinId) ?
                        dictPinIdMapping[destPinId] : destPinId;
                    ICFCPin sourcePin = this.Host.ImplementationObject.Find(sourcePinIdCorrected) as ICFCPin;
                    ICFCPin destPin = this.Host.ImplementationObject.Find(destPinIdCorrected) as ICFCPin;
                    Debug.Assert(null != sourcePin);
                    Debug.Assert(null != destPin);
                    // The connection objects from the content are rewired to the pins resolved in
                    // the model before they are added.
                    connection.SourcePin = sourcePin;
                    connection.DestinationPin = destPin;
                    this.Host.PerformAction(new AddAction(this.Host, connection, -1, true, false, this.Host.RoutingImplementationObject?.RoutingPaths), true, false, false);
                }

                // select new pages
                this.DeselectAll();
                // The inserted pages become the selection and the first of them is focused and
                // scrolled into view.
                this.Select(pageIds.ToArray(), true);
            }
            // Runs on every path except the early return for a rejected index, so the mark and
            // scroll request are reset after both accepted and refused drops.
            this.ListViewInsertionMark.Index = -1;
            this._scrollDirection = -1;
            this.ListView.Focus();
        }


        /// <summary>
        /// Creates an empty page and adds it before the page with the given page ordinal, or at the
        /// end of Items when the index is negative or past the last page. Size and margin are
        /// copied from the page at that ordinal, or from the last page when appending; with no
        /// pages, or with non-positive values, the option defaults apply. Example: index 1 over
        /// pages A, B, C stops at B, copies B's size and inserts at B's position.
        /// </summary>
        ICFCPage InsertPage(int index)
        {
            int pageInsertIndex = this.Host.ImplementationObject.Items.Count;
            Size pageSize = Size.Empty;
            int pageMargin = 0;
            foreach (ICFCPage page in Common.GetPages(this.Host.ImplementationObject))
            {
                pageSize = page.Bounds.Size;
                pageMargin = page.MarginWidth;
                if (index-- == 0)
                {
                    // The insertion position is the page's index in its owning list, not the page
                    // ordinal counted by this loop.
                    pageInsertIndex = ((ICFCItem)page).OwningList.IndexOf(page);
                    break;
                }
            }

            // if snappoints are used, we need a default page size
            // that's an integer multiple of a page
            if (pageSize.Width <= 0)
                pageSize.Width = OptionsHelper.DefaultPageWidth;
            if (pageSize.Height <= 0)
                pageSize.Height = OptionsHelper.DefaultPageHeight;
            if (pageMargin <= 0)
                pageMargin = OptionsHelper.DefaultMarginWidth;

            ICFCPage newPage = APEnvironment.CreateCFCPage();
            newPage.Name.Text = string.Empty;
            newPage.Description.Text = string.Empty;
            newPage.Bounds = new Rectangle(Point.Empty, pageSize);
            newPage.MarginWidth = pageMargin;

            this.Host.PerformAction(new AddAction(this.Host, newPage,
                pageInsertIndex, true, true, this.Host.RoutingImplementationObject?.RoutingPaths), true, false, true);
            return newPage;
        }

        /// <summary>
        /// Owner-draws a row: a white background, the selection fill, a border for the modification
        /// state or the focus, a large grey 1-based page number, the page name, and an optional
        /// message line. The selection fill uses the VS.NET selection color only while the list has
        /// focus and the Control color otherwise.
        /// </summary>
        void OnDrawItem(object sender, DrawListViewItemEventArgs e)
        {
            // Interesting note:
            //
            // When DrawMode == OwnerDrawFixed, then the whole *client area* is not 
            // filled with the BackColor first.  The FillRectangle call below, highlights
            // the background of the selected items, however, you get black triangles at 
            // the bottom of the list.

            Rectangle bounds = this.ListView.GetItemRect(e.ItemIndex, ItemBoundsPortion.ItemOnly);
            // The rectangle is shrunk by one pixel in each direction because DrawRectangle paints
            // one pixel beyond the given width and height.
            bounds.Width--;
            bounds.Height--;
            e.Graphics.FillRectangle(Brushes.White, bounds);

            if (e.Item.Selected)
            {
                Color selectionColor;
                if (this.ListView.ContainsFocus)
                    selectionColor = ColorHelper.GetVSNetSelectionColor();
                else
                    selectionColor = SystemColors.Control;
                using (Brush selectedItemBackground = new SolidBrush(selectionColor))
                {
                    e.Graphics.FillRectangle(selectedItemBackground, bounds);
                }
            }

            //	Draw a blue, a red or a green border:
            //	routing functions display the change state of a page by a colored border
            //	Blue if the page was deleted during last online change
            //	Red if the page was changed
            //	Green if the page was added during the last online change
            //	yellow if the page was accepted and does not need to be downloaded.
            ICFCPage page = this.Host.ImplementationObject.Find((long)e.Item.Tag) as ICFCPage;

            // A modification border takes precedence over the focus border. The flags are tested
            // in the order added, changed, deleted, accepted, so a page that is both added and
            // changed gets green.
            if (null != page && page is ICFCModification && ((ICFCModification)page).IsModified)
            {
                Color borderColor = Color.Empty;
                if (((ICFCModification)page).Added) borderColor = Color.Green;
                else if (((ICFCModification)page).Changed) borderColor = Color.Red;
                else if (((ICFCModification)page).Deleted) borderColor = Color.Blue;
                else if (((ICFCModification)page).Accepted) borderColor = Color.Gold;
                using (Pen borderPen = new Pen(borderColor, 2.5f))
                {
                    // The border rectangle is a further 2 by 3 pixels smaller. Example: item
                    // bounds of 200 by 40 become 199 by 39, and the border is drawn at 197 by 36.
                    e.Graphics.DrawRectangle(borderPen,
                        new Rectangle(bounds.Location, new Size(bounds.Width - 2, bounds.Height - 3)));
                }
            }
            else if (e.Item.Focused && this.ListView.ContainsFocus)
            {
                e.Graphics.DrawRectangle(SystemPens.Highlight,
                    bounds);
            }
            // The number font is the list's font family at twice its size in bold, and it is
            // disposed once the row is drawn.
            using (Font largeFont = new Font(this.ListView.Font.FontFamily,
                2 * this.ListView.Font.Size, FontStyle.Bold))
            {
                // The number column is as wide as "99" plus 4 pixels, with the number
                // right-aligned; longer numbers are trimmed by the format's ellipsis setting.
                int numberFieldWidth = (int)e.Graphics.MeasureString("99", largeFont).Width + 4;
                Rectangle numberBounds = new Rectangle(bounds.X, bounds.Y, numberFieldWidth, bounds.Height);
                StringFormat numberFormat = new StringFormat();
                numberFormat.LineAlignment = StringAlignment.Center;
                numberFormat.Alignment = StringAlignment.Far;
                numberFormat.Trimming = StringTrimming.EllipsisCharacter;
                numberFormat.FormatFlags = StringFormatFlags.NoWrap;
                string page_num = string.Format("{0}", e.ItemIndex +
                    1);     //	1-based page number
                e.Graphics.DrawString(page_num, largeFont, Brushes.DarkGray,
                    numberBounds, numberFormat);
                // The name starts 4 pixels after the number column and takes the rest of the row's
                // width.
                Rectangle nameBounds = new Rectangle(bounds.X + numberFieldWidth + 4, bounds.Y,
                    bounds.Width - numberFieldWidth - 4, bounds.Height);

                StringFormat nameFormat = new StringFormat();
                nameFormat.LineAlignment = StringAlignment.Center;
                nameFormat.Alignment = StringAlignment.Near;
                nameFormat.Trimming = StringTrimming.EllipsisCharacter;
                nameFormat.FormatFlags = StringFormatFlags.NoWrap;
                //	Get name of page
                string pageName = string.Empty;
                // The model's current name wins over the row text when they differ, so a renamed
                // page shows its new name even before its row is updated.
                if (null != page && page.Name.Text != e.Item.Text)
                    pageName = page.Name.Text;
                else
                    pageName = e.Item.Text;
                e.Graphics.DrawString(pageName, this.ListView.Font,
                    Brushes.Black, nameBounds, nameFormat); //normal font for page name!!! user can change



                //	Draw red line or waveline above the pageName if page has a message
                //	changed from underline to overline, because otherwise red line might overlap caret
                if (this.Host is CFCEditor && null != page)
                {
                    // Only CFCEditor hosts have a message controller; the line is measured against
                    // the same name text and bounds used for drawing above.
                    MessageIndication messageMap = ((CFCEditor)Host).MessageIndicationController.GetPageMessage(page);
                    if (messageMap != null)
                    {
                        DrawMessageIndication(e.Graphics, messageMap, nameFormat,
                            this.ListView.Font, pageName, nameBounds);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the line style from the message: errors and fatal errors in red, warnings in blue;
        /// precompile messages get a wavy line and others a straight line. Other severities draw
        /// nothing.
        /// </summary>
        void DrawMessageIndication(Graphics g, MessageIndication message, StringFormat format, Font font, string stText, Rectangle bounds)
        {
            Rectangle measuredStringRectangle = GetMeasuredDisplayStringRect(g, format, font, stText, bounds);

            //	wave line for precompile errors of compile errors
            if (message.Precompile)
            {
                if (message.Severity == Severity.Error ||
                    message.Severity == Severity.FatalError)
                {
                    //	Draw red, wavy line for errors
                    Common.DrawWavyMessageIndication(g, Pens.Red, measuredStringRectangle);
                    return;
                }
            }
            else
            {
                if (message.Severity == Severity.Error ||
                    message.Severity == Severity.FatalError)
                {
                    //	Draw red, linear line for compile errors
                    Common.DrawLineMessageIndication(g, Pens.Red, measuredStringRectangle);
                    return;
                }
            }
            //	blue line for precompile warnings
            if (message.Precompile && message.Severity == Severity.Warning)
            {
                //	Draw blue, wavy line for warnings
                Common.DrawWavyMessageIndication(g, Pens.Blue, measuredStringRectangle);
                return;
            }
            if (!message.Precompile && message.Severity == Severity.Warning)
            {
                //	Draw blue, linear line for compile warnings
                Common.DrawLineMessageIndication(g, Pens.Blue, measuredStringRectangle);
                return;
            }
        }

        // splits the input string into chunks of size not exceeding 'maxChunkSize'
        IEnumerable<string> ChunkUpTo(string str, int maxChunkSize)
        {
            // An empty string yields nothing; the last chunk holds the remainder. Example: 70
            // characters with a size of 32 yield chunks of 32, 32 and 6.
            for (int i = 0; i < str.Length; i += maxChunkSize)
                yield return str.Substring(i, Math.Min(maxChunkSize, str.Length - i));
        }

        /// <summary>
        /// Measures where the drawn text lies inside bounds, so the message line spans the text
        /// rather than the whole name field. Each character is measured against the same bounds;
        /// the first box sets position and height, and each later box adds only its width. When
        /// nothing is measured the bounds are returned, otherwise 2 pixels are added to the height.
        /// </summary>
        Rectangle GetMeasuredDisplayStringRect(Graphics g, StringFormat format, Font font, string stText, Rectangle bounds)
        {
            Rectangle measuredStringRectangle = Rectangle.Empty;
            // A clone is used so that setting character ranges does not change the format used to
            // draw the name.
            StringFormat measurableCharacterFormat = format.Clone() as StringFormat;

            // MeasureCharacterRanges() accepts at most 32 character ranges,
            // so the text is measured in chunks of 32 characters.
            int chunkNumber = 0;
            int lastChunkSize = 0;
            foreach (string s in ChunkUpTo(stText, 32))
            {
                // For each character in the string, an array entry
                // must be created:
                List<CharacterRange> measurableRanges = new List<CharacterRange>();
                for (int i = 0; i < s.Length; i++)
                {
                    // The property SetMeasurableCharacterRanges
                    // measures the string per single character:
                    measurableRanges.Add(new CharacterRange(i, 1));
                }

                // The ranges are replaced for each chunk, and each chunk is measured from its own
                // index 0, so only the widths of later chunks count, not their positions.
                measurableCharacterFormat.SetMeasurableCharacterRanges(measurableRanges.ToArray());

                foreach (Region characterRange in
                        g.MeasureCharacterRanges(s, font, bounds, measurableCharacterFormat))
                {
                    Rectangle charBounds = Rectangle.Round(characterRange.GetBounds(g));
                    if (measuredStringRectangle.IsEmpty)
                        measuredStringRectangle = charBounds;
                    else
                    {
                        measuredStringRectangle.Width += charBounds.Width;
                        // Holds the width of the most recently added character box.
                        lastChunkSize = charBounds.Width;
                    }
                }
                ++chunkNumber;
            }
            // Text of more than three chunks, that is over 96 characters, gets three more
            // last-character widths added. Example: 100 characters form 4 chunks, so the width
            // grows by three times the width of the last measured character.
            if (chunkNumber > 3)
            {
                measuredStringRectangle.Width += 3 * lastChunkSize;
            }


            // Empty text yields no chunks and leaves the rectangle empty, so the whole bounds are
            // returned.
            if (measuredStringRectangle.IsEmpty)
                return bounds;

            measuredStringRectangle.Height += 2;
            return measuredStringRectangle;
        }

        /// <summary>
        /// Every row gets image index 0 and the page id as Tag; selection, drawing and drop code
        /// cast the Tag back to long, so it has to stay a long.
        /// </summary>
        ListViewItem InsertItem(int index, ICFCPage page)
        {
            ListViewItem item = new ListViewItem(page.Name.Text, 0);
            item.ToolTipText = PageSelectionAdapter.GetToolTipText(page);
            item.Tag = page.Id;
            this.ListView.Items.Insert(index, item);
            return item;
        }

        /// <summary>
        /// Refreshes the text, tooltip and Tag of an existing row, then calls OnSizeChanged, which
        /// only refits column 0 to the list width.
        /// </summary>
        ListViewItem ChangeItem(int index, ICFCPage page)
        {
            ListViewItem item = this.ListView.Items[index];
            item.Text = page.Name.Text;
            item.ToolTipText = PageSelectionAdapter.GetToolTipText(page);
            item.Tag = page.Id;
            //	recalculates the position of the line marking a warning or error if page name changed
            OnSizeChanged(this, System.EventArgs.Empty);
            return item;
        }

        /// <summary>
        /// Builds a two-line tooltip of name and description, with resource strings standing in for
        /// empty parts; a null page gives an empty string.
        /// </summary>
        static string GetToolTipText(ICFCPage page)
        {
            if (null == page)
                return string.Empty;

            // Possibly use the page *name* and *description* to show as a tooltip here:
            // [ Issue #5006 ] FormEditor: ToolTips should show page description
            string name;
            if (!string.IsNullOrEmpty(page.Name.Text))
                name = page.Name.Text;
            else
            {
                // the Resource.resx file: String resources for tooltip texts in the page selector list
                name = Strings.NoPageName;
            }
            string description;
            if (!string.IsNullOrEmpty(page.Description.Text))
                description = page.Description.Text;
            else
            {
                // the Resource.resx file: String resources for tooltip texts in the page selector list
                description = Strings.NoPageDescription;
            }

            return string.Format("{0}\r\n{1}", name, description);
        }

        void RemoveItem(int index)
        {
            this.ListView.Items.RemoveAt(index);
        }

        /// <summary>
        /// Returns the page's ordinal among the model's pages. When the model no longer lists the
        /// page, it falls back to the row whose Tag matches, which lets callers find a row for such
        /// a page; -1 when neither matches. The model ordinal is returned even if the rows are not
        /// yet in step with the model.
        /// </summary>
        int GetPageIndex(ICFCPage page)
        {
            int index = 0;
            foreach (ICFCPage p in Common.GetPages(this.Host.ImplementationObject))
            {
                if (page.Id == p.Id)
                    return index;
                index++;
            }
            index = 0;
            foreach (ListViewItem item in this.ListView.Items)
            {
                if (page.Id == (long)item.Tag)
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Only page additions create rows; the row goes to the page's model ordinal, so the rows
        /// are expected to match the model's page order before the call.
        /// </summary>
        internal void HandleItemAdded(CFCItemEventArgs e)
        {
            ICFCPage page = e.Item as ICFCPage;
            if (null != page)
            {
                int index = this.GetPageIndex(page);
                if (index >= 0)
                    this.InsertItem(index, page);
            }
        }

        /// <summary>
        /// Walks up from the changed item through its owning lists until it reaches a page and
        /// refreshes that page's row; for example a text owned by a page refreshes that page.
        /// Changes that never reach a page are ignored.
        /// </summary>
        internal void HandleItemChanged(CFCItemChangedEventArgs e)
        {
            ICFCItem item = e.Item;
            while (null != item)
            {
                if (item is ICFCPage)
                {
                    int index = this.GetPageIndex((ICFCPage)item);
                    if (index >= 0)
                    {
                        this.ChangeItem(index, (ICFCPage)item);
                    }
                    break;
                }
                else if (null != item.OwningList && item.OwningList.Owner is ICFCItem)
                    item = (ICFCItem)item.OwningList.Owner;
                else
                    break;
            }
        }

        /// <summary>
        /// Removes the row of a removed page; removals of other items leave the list unchanged.
        /// </summary>
        internal void HandleItemRemoved(CFCItemEventArgs e)
        {
            ICFCPage page = e.Item as ICFCPage;
            if (null != page)
            {
                int index = this.GetPageIndex(page);
                if (index >= 0)
                    this.RemoveItem(index);
            }
        }

        /// <summary>
        /// The statement position is handed to Select, which maps the item to its page's row and
        /// scrolls it into view.
        /// </summary>
        internal void HandleCurrentStatementChanged(long currentPositionId)
        {
            this.Select(currentPositionId, 0);
        }

        /// <summary>
        /// Reports only the first selected row, as its page id combined with offset 0, and a length
        /// of 0; with no selection the position stays -1.
        /// </summary>
        internal void GetSelection(out long position, out int length)
        {
            position = -1;
            length = 0;
            foreach (ListViewItem item in this.ListView.SelectedItems)
            {
                long instId = (long)item.Tag;
                position = PositionHelper.CombinePosition(instId, 0);
                break;
            }
        }

        /// <summary>
        /// length is ignored; the id is selected and scrolled into view.
        /// </summary>
        internal void Select(long position, int length)
        {
            this.Select(new long[] { position }, true);
        }

        /// <summary>
        /// One of the 2 methods to get the current selection.
        /// </summary>
        /// <returns></returns>
        internal IEnumerable<SourceRange> GetSelection()
        {
            // Yields one range per selected row, each holding the page id with length 0;
            // evaluation is lazy, so the result reflects the selection at enumeration time.
            foreach (ListViewItem item in this.ListView.SelectedItems)
            {
                long instId = (long)item.Tag;
                yield return new SourceRange(instId, 0);
            }
        }

        /// <summary>
        /// Null is passed on as a null id array, which Select(long[], bool) treats as nothing to
        /// select, leaving the current rows as they are.
        /// </summary>
        internal void Select(IEnumerable<SourceRange> selection)
        {
            if (selection == null)
            {
                this.Select(null, true);
                return;
            }

            // The sequence is enumerated twice, once to size the array and once to fill it, so it
            // must yield the same items both times.
            int nSel = 0;
            foreach (var range in selection) nSel++;

            var ids = new long[nSel];
            nSel = 0;
            foreach (var range in selection)
            {
                ids[nSel++] = range.Position;
            }
            this.Select(ids, true);
        }

        /// <summary>
        /// Resolves each id to a page: a page itself, an element's owning page, a text's owning
        /// page or its element's page, a connection's source-pin element's page, or a pin's
        /// element's page. The matching rows become the selection, and the lowest one is focused
        /// and optionally scrolled into view. If no id maps to a row, the selection is left
        /// unchanged rather than cleared.
        /// </summary>
        internal void Select(long[] itemIds, bool ensureVisible)
        {
            bool linkChange = false;
            try
            {
                int minIndex = Int32.MaxValue;
                // One flag per row; minIndex tracks the lowest matched row and stays
                // Int32.MaxValue when nothing matches.
                bool[] mapping = new bool[this.ListView.Items.Count];
                if (itemIds != null)
                {
                    foreach (long id in itemIds)
                    {
                        ICFCPage page;
                        ICFCItem item = this.Host.ImplementationObject.Find(id);
                        if (item is ICFCPage)
                            page = (ICFCPage)item;
                        else if (item is ICFCElement2)
                            page = ((ICFCElement2)item).OwningPage;
                        else if (item is ICFCText && null != item.OwningList)
                        {
                            if (item.OwningList.Owner is ICFCPage)
                                page = (ICFCPage)item.OwningList.Owner;
                            else if (item.OwningList.Owner is ICFCElement2)
                                page = ((ICFCElement2)item.OwningList.Owner).OwningPage;
                            else
                                page = null;
                        }
                        else if (item is ICFCConnection && null != ((ICFCConnection)item).SourcePin
                            && null != ((ICFCConnection)item).SourcePin.OwningList
                            && ((ICFCConnection)item).SourcePin.OwningList.Owner is ICFCElement2)
                            page = ((ICFCElement2)((ICFCConnection)item).SourcePin.OwningList.Owner).OwningPage;
                        else if (item is ICFCPin && null != item.OwningList && null != item.OwningList.Owner
                            && item.OwningList.Owner is ICFCElement2)
                            page = ((ICFCElement2)item.OwningList.Owner).OwningPage;
                        else
                            page = null;
                        int index = null != page ? this.GetPageIndex(page) : -1;
                        // Indices from GetPageIndex come from the model and can exceed the row
                        // count while the list lags behind; such indices are skipped.
                        if (index >= 0 && index < mapping.Length)
                        {
                            mapping[index] = true;
                            minIndex = Math.Min(minIndex, index);
                        }
                    }
                }
                bool changed = false;
                for (int i = 0; i < mapping.Length; i++)
                {
                    if (mapping[i])
                    {
                        changed = true;
                        break;
                    }
                }
                // BeginUpdate is called only on the first row that actually changes, and
                // linkChange makes the finally block call EndUpdate only then, keeping the calls
                // balanced.
                if (changed)
                {
                    for (int i = 0; i < this.ListView.Items.Count; i++)
                    {
                        if (this.ListView.Items[i].Selected != mapping[i])
                        {
                            if (!linkChange)
                            {
                                this.ListView.BeginUpdate();
                                linkChange = true;
                            }
                            this.ListView.Items[i].Selected = mapping[i];
                        }
                    }
                }
                // minIndex is still Int32.MaxValue when nothing matched, which fails this range
                // test.
                if (minIndex >= 0 && minIndex < this.ListView.Items.Count)
                {
                    if (!this.ListView.Items[minIndex].Focused)
                        this.ListView.Items[minIndex].Focused = true;
                    if (ensureVisible)
                        this.ListView.Items[minIndex].EnsureVisible();
                }
            }
            finally
            {
                if (linkChange)
                    this.ListView.EndUpdate();
            }
        }

        /// <summary>
        /// Goes straight to the ListView, so every call must be matched by EndUpdate.
        /// </summary>
        internal void BeginUpdate()
        {
            this.ListView.BeginUpdate();
        }

        internal void EndUpdate()
        {
            this.ListView.EndUpdate();
        }

        /// <summary>
        /// The page list offers no input assistant: no categories, completion does nothing and
        /// IsInputAssistantEnabled is false.
        /// </summary>
        internal IInputAssistantCategory[] GetInputAssistantCategories()
        {
            return null;
        }

        internal void InputAssistantCompleted(String text)
        {
        }

        public bool IsInputAssistantEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// The following visibility, dispose, save, replacement and mode members have empty bodies
        /// and do nothing for the page list.
        /// </summary>
        internal void SetVisible(bool visible)
        {
        }

        internal void EnableVisibilityChangedNotification()
        {
        }

        internal void Dispose()
        {

        }

        internal void Save(bool commit)
        {
        }

        internal void HandleCurrentImplementationObjectReplaced(ICFCImplementationObject implObj, bool changed)
        {

        }

        /// <summary>
        /// Collects every page id in model order and selects them without scrolling; Select focuses
        /// the first page's row.
        /// </summary>
        internal void SelectAll()
        {
            LList<long> ids = new LList<long>();
            foreach (ICFCPage page in Common.GetPages(this.Host.ImplementationObject))
            {
                ids.Add(page.Id);
            }
            this.Select(ids.ToArray(), false);
        }

        /// <summary>
        /// Clears the list's selection directly, without going through Select.
        /// </summary>
        internal void DeselectAll()
        {
            this.ListView.SelectedItems.Clear();
        }

        internal void AdaptGlobalDisplayMode()
        {
        }

        internal void AdaptOnlineMode()
        {
        }

        /// <summary>
        /// The getter builds the id array once per selection change from the selected rows via an
        /// LHashSet, so duplicate Tags collapse and the order follows the set. The same cached
        /// array is returned until the next reset, so callers share it. The setter forwards to
        /// Select unless a push to the host is in progress.
        /// </summary>
        internal long[] SelectedPageIds
        {
            get
            {
                if (null == this._cachedSelection)
                {
                    LHashSet<long> pageIdSelection = new LHashSet<long>();
                    foreach (ListViewItem item in this.ListView.Items)
                    {
                        if (null != item && item.Selected)
                        {
                            pageIdSelection.Add((long)item.Tag);
                        }
                    }
                    this._cachedSelection = new long[pageIdSelection.Count];
                    pageIdSelection.CopyTo(this._cachedSelection);
                }
                return this._cachedSelection;
            }
            set
            {
                if (!this._inSelectionChanged)
                    this.Select(value, true);
            }
        }

        /// <summary>
        /// The getter copies the selected row indices in the ListView's order; the setter replaces
        /// the selection by index through SelectPages.
        /// </summary>
        internal int[] SelectedPageIndices
        {
            get
            {
                LList<int> pageSelection = new LList<int>();
                foreach (int index in this.ListView.SelectedIndices)
                {
                    pageSelection.Add(index);
                }
                return pageSelection.ToArray();
            }
            set
            {
                this.SelectPages(value);
            }
        }

        /// <summary>
        /// Reselects rows by index within one BeginUpdate and EndUpdate pair, opened at the first
        /// requested row, which also clears the old selection. Before that row, each pass clears
        /// the selection and resets the cache. If the list has rows but none is requested, the
        /// selection ends up cleared and the list is refreshed. A null array fails once the list
        /// has rows.
        /// </summary>
        private void SelectPages(int[] indices)
        {
            bool beginUpdateCalled = false;
            try
            {
                for (int i = 0; i < this.ListView.Items.Count; i++)
                {
                    if (!beginUpdateCalled && ((ICollection<int>)indices).Contains(i))
                    {
                        beginUpdateCalled = true;
                        this.ListView.BeginUpdate();
                        this.ListView.SelectedIndices.Clear();
                    }

                    else if (!beginUpdateCalled)
                    {
                        this._cachedSelection = null;
                        this.ListView.SelectedIndices.Clear();
                    }

                    if (((ICollection<int>)indices).Contains(i))
                        this.ListView.Items[i].Selected = true;
                }
            }
            finally
            {
                if (beginUpdateCalled)
                {
                    this.ListView.EndUpdate();
                }
                else
                    this.ListView.Refresh();
            }
        }

        /// <summary>
        /// Only drops the cached selection so the next SelectedPageIds read re-scans the rows; the
        /// rows themselves are untouched.
        /// </summary>
        internal void Clear()
        {
            this._cachedSelection = null;
        }

        /// <summary>
        /// Runs once per changed row, so a change affecting several rows pushes the selection to
        /// the host several times. The cache is reset before reading so the host receives the
        /// current rows, and the flag is cleared in finally even if the host throws.
        /// </summary>
        void OnItemSelectionChanged(Object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                this._inSelectionChanged = true;
                this._cachedSelection = null;
                this.Host.SelectedPageIds = this.SelectedPageIds;
            }
            finally
            {
                this._inSelectionChanged = false;
            }
        }

        /// <summary>
        /// A right click opens the environment's context menu at the click point, given in list
        /// coordinates.
        /// </summary>
        void OnMouseUp(Object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, this.ListView, new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// Requires at least one column. Example: with a list 200 wide, a scroll bar of 17 and a
        /// border of 1, the column becomes 200 - 17 - 2 - 3 = 178.
        /// </summary>
        void OnSizeChanged(Object sender, EventArgs e)
        {
            this.ListView.Columns[0].Width = this.ListView.Width - SystemInformation.VerticalScrollBarWidth -
                2 * SystemInformation.BorderSize.Width - 3;	//	3 for outer borders of this-listbox
        }

        /// <summary>
        /// Index of the one selected row, or -1 when none or several rows are selected; the move
        /// and send executors use it to enable themselves only for a single selection.
        /// </summary>
        private int SingleSelectedPageIndex
        {
            get
            {
                if ((null != this.ListView.SelectedIndices) && (1 == this.ListView.SelectedIndices.Count))
                    return this.ListView.SelectedIndices[0];
                return -1;
            }
        }

        /// <summary>
        /// Counts rows, not model pages.
        /// </summary>
        private int PageCount
        {
            get
            {
                return this.ListView.Items.Count;
            }
        }

        // IXML2CXProvider
        internal string GetInstancePath(long nPosition)
        {
            // No instance path or preselected type is offered for page positions; both methods
            // return an empty string.
            return string.Empty;
        }

        internal string GetPreselectedType(long nPosition)
        {
            return string.Empty;
        }
        
        /// <summary>
        /// Cut runs the adapter's own copy and delete executors in that order and is enabled only
        /// when both are; it is offline-only because delete is.
        /// </summary>
        private class CutExecutorImpl : ICommandExecutor
        {
            PageSelectionAdapter _adapter;

            internal CutExecutorImpl(PageSelectionAdapter adapter)
            {
                if (adapter == null)
                    throw new ArgumentNullException("adapter");
                this._adapter = adapter;
            }

            #region ICommandExecutor Members

            public bool Can()
            {
                return this._adapter.CopyExecutor.Can()
                    && this._adapter.DeleteExecutor.Can();
            }

            public bool Is()
            {
                return false;
            }

            public bool OfflineOnly
            {
                get { return this._adapter.CopyExecutor.OfflineOnly
                        || this._adapter.DeleteExecutor.OfflineOnly; }
            }

            /// <summary>
            /// Copy runs first, so the clipboard holds the pages before the removal action is
            /// issued.
            /// </summary>
            public void Do(Action<IUndoableAction> action)
            {
                this._adapter.CopyExecutor.Do(action);
                this._adapter.DeleteExecutor.Do(action);
            }

            #endregion
        }

        private class CopyExecutorImpl : ICommandExecutor
        {
            PageSelectionAdapter _adapter;

            internal CopyExecutorImpl(PageSelectionAdapter adapter)
            {
                if (adapter == null)
                    throw new ArgumentNullException("adapter");
                this._adapter = adapter;
            }

            #region ICommandExecutor Members

            /// <summary>
            /// Enabled with at least one selected page; reading SelectedPageIds may rebuild the
            /// cache.
            /// </summary>
            public bool Can()
            {
                return (0 != this._adapter.SelectedPageIds.Length);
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
            /// Collects the content the same way OnItemDrag does; passing true to SetDataObject
            /// keeps the data on the clipboard after the application exits.
            /// </summary>
            public void Do(Action<IUndoableAction> action)
            {
                PagesClipboardContentCollector visitor = new PagesClipboardContentCollector(this._adapter);
                this._adapter.Host.ImplementationObject.Accept(visitor);
                Clipboard.SetDataObject(this._adapter.Host.CreateDataObject(visitor.ItemsToCopy, LocalDataType), true);
            }

            #endregion
        }

        /// <summary>
        /// Pastes local clipboard content through the action callback, in the same page, element
        /// and connection order as OnDragDrop. The target is the position of the selected page when
        /// the host reports exactly one, otherwise the end of Items.
        /// </summary>
        private class PasteExecutorImpl : ICommandExecutor
        {
            PageSelectionAdapter _adapter;

            internal PasteExecutorImpl(PageSelectionAdapter adapter)
            {
                if (adapter == null)
                    throw new ArgumentNullException("adapter");
                this._adapter = adapter;
            }

            #region ICommandExecutor Members

            public bool Can()
            {
                return Clipboard.ContainsData(LocalDataType);
            }

            public bool Is()
            {
                return false;
            }

            public bool OfflineOnly
            {
                get { return true; }
            }

            public void Do(Action<IUndoableAction> action)
            {
                // Receive items from clipboard
                IDataObject data = Clipboard.GetDataObject();
                // Returns without changes when the host finds no local content in the clipboard
                // data.
                ICFCItem[] extractedItems = this._adapter.Host.ExtractFromDataObject(data, LocalDataType);
                if (null == extractedItems)
                    return;

                //	(i) If there are pages in the dragged content of the CFC ListView, 
                //		then they are inserted into the ListView following the order of 
                //		the pages as they where retrieved in the dragged content.
                LQueue<ICFCItem> pendingItems = new LQueue<ICFCItem>();
                LList<ICFCConnection> connections = new LList<ICFCConnection>();
                foreach (ICFCItem item in extractedItems)
                {
                    if (item is ICFCConnection)       //	(ii) Collect connections.
                        connections.Add((ICFCConnection)item);
                    else
                        pendingItems.Enqueue(item);
                }
                int iPageInsert = this._adapter.Host.ImplementationObject.Items.Count;
                // The host's selection is used rather than the list's, and the selected page id is
                // passed to Items.IndexOf, so pasted pages go before the selected page.
                if (null != this._adapter.Host.SelectedPageIds && 1 == this._adapter.Host.SelectedPageIds.Length)
                {
                    int i = this._adapter.Host.ImplementationObject.Items.IndexOf(this._adapter.Host.SelectedPageIds[0]);
                    if (i >= 0)
                        iPageInsert = i;
                }
                LDictionary<long, long> dictPinIdMapping = new LDictionary<long, long>();
                LList<long> pageIds = new LList<long>();
                while (pendingItems.Count > 0)
                {
                    ICFCPage cfcPage = pendingItems.Dequeue() as ICFCPage;
                    //	(a) Insert pages at the positions indicated by the InsertionMark;
                    if (null != cfcPage)
                    {
                        // Items are issued through the action callback rather than
                        // Host.PerformAction, so the caller decides how each action is executed
                        // and recorded.
                        action(new AddAction(this._adapter.Host, cfcPage, iPageInsert++, true, false,
                            this._adapter.Host.RoutingImplementationObject?.RoutingPaths));
                        pageIds.Add(cfcPage.Id);
                        ICFCPage insertedPage = this._adapter.Host.ImplementationObject.Find(cfcPage.Id) as ICFCPage;
                        Debug.Assert(null != insertedPage);
                        //	(b) Insert all elements that follow a page in the content one after the other 
                        while (pendingItems.Count > 0)
                        {
                            if (!(pendingItems.Peek() is ICFCElement2))
                                break;
                            ICFCElement2 element = (ICFCElement2)pendingItems.Dequeue();
                            long[] pinIdsBeforeInsert = new long[element.Inputs.Count + element.Outputs.Count];
                            for (int i = 0; i < element.Inputs.Count; i++)
                                pinIdsBeforeInsert[i] = element.Inputs[i].Id;
                            for (int i = 0; i < element.Outputs.Count; i++)
                                pinIdsBeforeInsert[i + element.Inputs.Count] = element.Outputs[i].Id;
                            //	(1) Use the page at the spatial position also for the elements and 
                            //	    setting the owning page for each element to the inserted page.
                            action(new AddAction(this._adapter.Host, element, iPageInsert++, true, false,
                                this._adapter.Host.RoutingImplementationObject?.RoutingPaths));
                            for (int i = 0; i < element.Inputs.Count; i++)
                                if (element.Inputs[i].Id != pinIdsBeforeInsert[i])
                                    dictPinIdMapping[pinIdsBeforeInsert[i]] = element.Inputs[i].Id;
                            for (int i = 0; i < element.Outputs.Count; i++)
                                if (element.Outputs[i].Id != pinIdsBeforeInsert[i + element.Inputs.Count])
                                    dictPinIdMapping[pinIdsBeforeInsert[i + element.Inputs.Count]] = element.Outputs[i].Id;
                            ICFCElement2 insertedElement = this._adapter.Host.ImplementationObject.Find(element.Id) as ICFCElement2;
                            Debug.Assert(null != insertedElement);
                            // The owning page is assigned directly on the model's element instead
                            // of through an undoable action as in OnDragDrop.
                            insertedElement.OwningPage = insertedPage;
                        }
                    }
                }

                //	(c) Insert all connections of the content after the pages and elements
                foreach (ICFCConnection connection in connections)
                {
                    // Pin ids are kept unless the mapping shows the pin was renumbered; unlike
                    // OnDragDrop, no routing connection is removed first.
                    long sourcePinId = connection.SourcePinId;
                    long destPinId = connection.DestinationPinId;
                    long sourcePinIdCorrected = dictPinIdMapping.ContainsKey(sourcePinId) ?
                        dictPinIdMapping[sourcePinId] : sourcePinId;
                    long destPinIdCorrected = dictPinIdMapping.ContainsKey(destPinId) ?
                        dictPinIdMapping[destPinId] : destPinId;
                    ICFCPin sourcePin = this._adapter.Host.ImplementationObject.Find(sourcePinIdCorrected) as ICFCPin;
                    ICFCPin destPin = this._adapter.Host.ImplementationObject.Find(destPinIdCorrected) as ICFCPin;
                    Debug.Assert(null != sourcePin);
                    Debug.Assert(null != destPin);
                    connection.SourcePin = sourcePin;
                    connection.DestinationPin = destPin;
                    action(new AddAction(this._adapter.Host, connection, -1, true, false,
                        this._adapter.Host.RoutingImplementationObject?.RoutingPaths));
                }
            }

            #endregion
        }

        /// <summary>
        /// Removes every selected page in one RemoveAction, then reselects the row at the former
        /// focus index, clamped to the row count after the callback returns. Example: with focus on
        /// row 4 of 5, if the callback leaves 4 rows, row 3 is selected. Nothing is selected when
        /// no rows remain or no row had focus.
        /// </summary>
        private class DeleteExecutorImpl : ICommandExecutor
        {
            PageSelectionAdapter _adapter;

            internal DeleteExecutorImpl(PageSelectionAdapter adapter)
            {
                if (adapter == null)
                    throw new ArgumentNullException("adapter");
                this._adapter = adapter;
            }

            #region ICommandExecutor Members

            public bool Can()
            {
                return (0 != this._adapter.SelectedPageIds.Length);
            }

            public bool Is()
            {
                return false;
            }

            public bool OfflineOnly
            {
                get { return true; }
            }

            public void Do(Action<IUndoableAction> action)
            {
                int selectIndex = this._adapter.ListView.FocusedItem != null ?
                    this._adapter.ListView.FocusedItem.Index : -1;

                action(new RemoveAction(this._adapter.Host, this._adapter.SelectedPageIds, true, false));

                if (selectIndex >= this._adapter.ListView.Items.Count)
                    selectIndex = this._adapter.ListView.Items.Count - 1;
                if (selectIndex >= 0)
                {
                    this._adapter.ListView.Items[selectIndex].Selected = true;
                    this._adapter.ListView.Items[selectIndex].Focused = true;
                    this._adapter.ListView.Items[selectIndex].EnsureVisible();
                }
            }

            #endregion
        }

        /// <summary>
        /// Moves the single selected page one place up via MovePageUpAction.
        /// </summary>
        private class MoveUpExecutorImpl : ICommandExecutor
        {
            PageSelectionAdapter _adapter;

            internal MoveUpExecutorImpl(PageSelectionAdapter adapter)
            {
                if (adapter == null)
                    throw new ArgumentNullException("adapter");
                this._adapter = adapter;
            }

            #region ICommandExecutor Members

            /// <summary>
            /// Enabled only for a single selected page that is not the first row.
            /// </summary>
            public bool Can()
            {
                return (0 < this._adapter.SingleSelectedPageIndex);
            }

            public bool Is()
            {
                return false;
            }

            public bool OfflineOnly
            {
                get { return true; }
            }

            public void Do(Action<IUndoableAction> action)
            {
                // SelectedPageIds[0] is the single selected page, since Can requires exactly one
                // selected row.
                long id = this._adapter.SelectedPageIds[0];
                action(new MovePageUpAction(this._adapter.Host, id));
            }

            #endregion
        }

        /// <summary>
        /// Moves the single selected page one place down via MovePageDownAction.
        /// </summary>
        private class MoveDownExecutorImpl : ICommandExecutor
        {
            PageSelectionAdapter _adapter;

            internal MoveDownExecutorImpl(PageSelectionAdapter adapter)
            {
                if (adapter == null)
                    throw new ArgumentNullException("adapter");
                this._adapter = adapter;
            }

            #region ICommandExecutor Members

            public bool Can()
            {
                // Enabled only for a single selected page that is not the last row. Example: with
                // 5 rows, indices 0 to 3 qualify.
                return ((0 <= this._adapter.SingleSelectedPageIndex) &&
                    (this._adapter.SingleSelectedPageIndex < (this._adapter.PageCount - 1)));
            }

            public bool Is()
            {
                return false;
            }

            public bool OfflineOnly
            {
                get { return true; }
            }

            public void Do(Action<IUndoableAction> action)
            {
                long id = this._adapter.SelectedPageIds[0];
                action(new MovePageDownAction(this._adapter.Host, id));
            }

            #endregion
        }

        /// <summary>
        /// Issues SendPageToFrontAction for the single selected page.
        /// </summary>
        private class SendToFrontExecutorImpl : ICommandExecutor
        {
            PageSelectionAdapter _adapter;

            internal SendToFrontExecutorImpl(PageSelectionAdapter adapter)
            {
                if (adapter == null)
                    throw new ArgumentNullException("adapter");
                this._adapter = adapter;
            }

            #region ICommandExecutor Members

            public bool Can()
            {
                // Uses the same test as MoveUp: a single selected page other than the first row.
                return (0 < this._adapter.SingleSelectedPageIndex);
            }

            public bool Is()
            {
                return false;
            }

            public bool OfflineOnly
            {
                get { return true; }
            }

            public void Do(Action<IUndoableAction> action)
            {
                long id = this._adapter.SelectedPageIds[0];
                action(new SendPageToFrontAction(this._adapter.Host, id));
            }

            #endregion
        }

        /// <summary>
        /// Issues SendPageToBackAction for the single selected page.
        /// </summary>
        private class SendToBackExecutorImpl : ICommandExecutor
        {
            PageSelectionAdapter _adapter;

            internal SendToBackExecutorImpl(PageSelectionAdapter adapter)
            {
                if (adapter == null)
                    throw new ArgumentNullException("adapter");
                this._adapter = adapter;
            }

            #region ICommandExecutor Members

            public bool Can()
            {
                // Uses the same test as MoveDown: a single selected page other than the last row.
                return ((0 <= this._adapter.SingleSelectedPageIndex) &&
                    (this._adapter.SingleSelectedPageIndex < (this._adapter.PageCount - 1)));
            }

            public bool Is()
            {
                return false;
            }

            public bool OfflineOnly
            {
                get { return true; }
            }

            public void Do(Action<IUndoableAction> action)
            {
                long id = this._adapter.SelectedPageIds[0];
                action(new SendPageToBackAction(this._adapter.Host, id));
            }

            #endregion
        }
    }
}
