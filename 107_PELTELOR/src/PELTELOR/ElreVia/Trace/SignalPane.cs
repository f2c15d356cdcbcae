/*
 * Shows the signals of one trace as rows in a tree-table and lets the user reorder, add, copy and
 * paste them. Refill rebuilds the rows from a trace record, and the pane keeps the trace guid,
 * cursor mode and trace-manager flag from that call for later option lookups, drag checks and the
 * instance-path prefix. Drag and drop, clipboard paste and reordering never change the trace
 * directly: each ends in one of the Requested events, whose handler is expected to update the
 * trace and call Refill again. Changes to the hide-instance-paths option trigger a redraw of the
 * value rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Trace.Configuration.Common;
using PELTELOR.ElreVia.Utilities;
using TD.SandBar;

using IEC = PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Trace
{
	internal class SignalPane : UserControl
	{
        /// <summary>
        /// Custom data format that marks a drag of a signal row, so drop targets can tell it apart
        /// from plain expression text.
        /// </summary>
        private static readonly String DND_SIGNAL_NODE_ID_FORMAT = "AP_Trace_SignalNode_Id";

		private DefaultTreeTableModel m_model;
		/// <summary>
		/// When true, each signal name row is followed by a row showing its values at the cursors.
		/// </summary>
		private bool m_bCursorMode;
		/// <summary>
		/// Guid of the shown trace object; it is used for the per-trace option, the application
		/// prefix, variable checks and to tell whether a dragged signal comes from this trace.
		/// </summary>
		private Guid m_gdTrace;
        private bool m_bTraceManagerUsed;
        /// <summary>
        /// Set by the last Copy; its guid lets Paste recognise clipboard data that came from this
        /// pane.
        /// </summary>
        private AdditionalClipboardData m_additionalClipboardData;

        private System.ComponentModel.IContainer components;
        private TreeTableView m_ttv;
        private System.Windows.Forms.Button m_btOptions;
        private TD.SandBar.MenuBar m_menuBar;

		#region IUserInterface

        public SignalPane()
        {
            InitializeComponent();
            m_model = new DefaultTreeTableModel();
            // The renderer gets a delegate rather than a value, so it reads the current
            // hide-instance-paths setting each time it draws.
            m_model.AddColumn("Name", HorizontalAlignment.Left, new VariableTTVRenderer(GetHideInstancePaths), TextBoxTreeTableViewEditor.TextBox, false);
            m_ttv.Model = m_model;
            m_bCursorMode = false;
            m_gdTrace = Guid.Empty;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
           // Subscribing here and unsubscribing in OnHandleDestroyed ties the handler to the
           // window's lifetime, so a destroyed pane stops reacting to option changes.
           APEnvironment.OptionStorage.OptionChanged += OnOptionChanged;
           PlaceOptionsButton();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            APEnvironment.OptionStorage.OptionChanged -= OnOptionChanged;
        }

        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            // Only the hide-instance-paths option affects how rows are drawn; other option changes
            // are ignored.
            if (UserProjectOptions.IsHideInstancePathsKey(e.OptionKey, e.Value))
            {
                InvalidateValues();
            }
        }

        private bool GetHideInstancePaths()
        {
            return UserProjectOptions.GetHideInstancePaths(m_gdTrace);
        }

        public Control ViewControl
        {
            get { return m_ttv; }
        }

        public void Refill(Guid gdTrace, TraceRec tr, GetCursorsDrawInfo getCursorsDrawInfo, bool bCursorMode, bool bTraceManagerUsed)
        {
           // These values are kept for later drag, option and paste handling, so they must be set
           // before any of those run.
           m_gdTrace = gdTrace;
           m_bCursorMode = bCursorMode;
           m_bTraceManagerUsed = bTraceManagerUsed;

           m_ttv.BeginUpdate();
            // Remembers the selection by signal guid, because the rows are about to be replaced by
            // new node objects.
            TraceSignal ts = GetSelectedSignal();
            Guid curSelGuid = ts != null ? ts.guid : Guid.Empty;

            try
			{
                m_model.ClearRootNodes();
				for (int i = 0; i < tr.Signals.Count; i++)
				{
                    TraceSignal signal = tr.Signals[i];
                    // Disabled signals get no row, but the loop index i is still passed on, so a
                    // row's SignalIndex is its position in tr.Signals, not its row number; with
                    // signals 0 and 2 enabled and 1 disabled the rows carry indices 0 and 2.
                    if (signal.Variable.IsEnabled())
                    {
                        SignalNode signalNode = new SignalNode(signal, m_model.Sentinel, i);
                        m_model.AddRootNode(signalNode);
                        if (m_bCursorMode)
                        {
                            // In cursor mode the value row is added right after its name row;
                            // RemoveSelectedSignal relies on this pairing.
                            SignalValueNode signalValueNode = new SignalValueNode(signal, getCursorsDrawInfo, m_model.Sentinel, i);
                            m_model.AddRootNode(signalValueNode);
                        }
                        if (signal.guid == curSelGuid)
                            m_ttv.GetViewNode(signalNode).Selected = true;
                    }
				}
                m_ttv.ExpandAll();
			}
			finally
			{
				m_ttv.EndUpdate();
			}

            // Called after rebuilding because the new row count may show or hide the vertical
            // scroll bar.
            PlaceOptionsButton();
		}

        public void InvalidateValues()
        {
            m_ttv.BeginUpdate();
            try
            {
                // Only value rows are reported as changed, which makes the view redraw them with
                // fresh cursor values without rebuilding the model.
                for (int i = 0, n = m_model.Sentinel.ChildCount; i != n; ++i)
                {
                    ITreeTableNode node = m_model.Sentinel.GetChild(i);
                    if (node is SignalValueNode)
                    {
                        m_model.RaiseChanged(new TreeTableModelEventArgs(node.Parent, node.Parent.GetIndex(node), node));
                    }
                }
            }
            finally
            {
                m_ttv.EndUpdate();
            }
        }

        public TraceSignal GetSelectedSignal()
        {
			ISignalNode node = GetSelectedNode();
			return node == null ? null : node.Signal;
        }

        /// <summary>
        /// Removes the selected signal's rows from the view and returns its signal, or null when
        /// nothing is selected; the trace itself is not changed here.
        /// </summary>
        public TraceSignal RemoveSelectedSignal()
        {
            m_ttv.BeginUpdate();
            try
            {
                ISignalNode node = GetSelectedNode();
                if (node == null)
                    return null;
                TreeTableViewNode viewNode = m_ttv.GetViewNode(node);
                var nextViewNode = viewNode.NextNode;
                // In cursor mode a signal owns two adjacent rows, name then value, and both must
                // go; which neighbour is the partner depends on which of the two rows is selected.
                if (m_bCursorMode)
                {
                    TreeTableViewNode valViewNode;
                    if (node is SignalNode)
                    {
                        valViewNode = viewNode.NextNode;
                        nextViewNode = valViewNode.NextNode;
                    }
                    else
                    {
                        // The selected row is a value row, so its name row is the one before it
                        // and selection moves to the row after it.
                        valViewNode = viewNode.PrevNode;
                        nextViewNode = viewNode.NextNode;
                    }
                    m_model.RemoveRootNode(m_ttv.GetModelNode(valViewNode));
                }
                m_model.RemoveRootNode(node);
                // Selection moves to the row after the removed ones, if there is one.
                if (nextViewNode != null)
                    nextViewNode.Selected = true;
                return node.Signal;
            }
            finally
            {
                m_ttv.EndUpdate();
            }
        }

        public event EventHandlerAddSignalVariable AddSignalVariableRequested;
        
        public event EventHandlerAddSignal AddSignalRequested;

        public event EventHandlerAddSignalNode AddSignalNodeRequested;

        public event EventHandlerMoveSignal MoveSignalRequested;

        public event SelectedSignalChangedEventHandler SelectedSignalChanged;

        #endregion

		#region Private daten

        private ISignalNode GetSelectedNode()
        {
            SelectedTreeTableViewNodeCollection c = m_ttv.SelectedNodes;
            return c.Count == 0 ? null : (m_ttv.GetModelNode(c[0]) as ISignalNode);
        }

		/// <summary>
		/// Returns the trace index just after the selected signal, or 0 with no selection; with a
		/// selected row of SignalIndex 3 it returns 4.
		/// </summary>
		private int GetInsertIndex()
		{
            SelectedTreeTableViewNodeCollection c = m_ttv.SelectedNodes;
            if (c.Count > 0)
            {
                ISignalNode node = m_ttv.GetModelNode(c[0]) as ISignalNode;
                if (node != null)
                {
                    return node.SignalIndex + 1;
                }
            }
			return 0;
		}

        #endregion

		#region Options button

        /// <summary>
        /// Builds a fresh popup menu on every click, shows it just below the options button and
        /// then removes it from the menu bar again.
        /// </summary>
        private void m_btOptions_Click(object sender, EventArgs e)
        {
            MenuBarItem i = new MenuBarItem();
            m_menuBar.Items.Add(i);

            MenuButtonItem hipItem = new MenuButtonItem();
            hipItem.Text = Strings.Cmd_HideInstancePaths;
            hipItem.Icon = null;
            hipItem.BeginGroup = true;
            // The check mark mirrors the current per-trace setting at the moment the menu opens.
            hipItem.Checked = GetHideInstancePaths();
            hipItem.Activate += OnHideInstancePath;
            i.Items.Add(hipItem);

            i.Show(this, new System.Drawing.Point(m_btOptions.Left, m_btOptions.Bottom + 1));

            m_menuBar.Items.Clear();
        }

        private void OnHideInstancePath(object sender, EventArgs e)
        {
            // Only toggles the stored option; the redraw comes from OnOptionChanged.
            UserProjectOptions.ToggleHideInstancePaths(m_gdTrace);
        }

        #endregion

		#region Positioning label/options button

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            PlaceOptionsButton();
        }

        /// <summary>
        /// Puts the options button in the top right corner, one scroll-bar width wide; with the
        /// scroll bar shown it moves one more width to the left, e.g. Width 200 and bar width 17
        /// give x = 165 instead of 182.
        /// </summary>
        private void PlaceOptionsButton()
        {
            if (IsVerticalScrollBarVisible())
            {
                m_btOptions.Bounds = new Rectangle(Width - 2 * SystemInformation.VerticalScrollBarWidth - 1,
                    SystemInformation.BorderSize.Height, SystemInformation.VerticalScrollBarWidth, SystemInformation.VerticalScrollBarThumbHeight);
            }
            else
            {
                m_btOptions.Bounds = new Rectangle(Width - SystemInformation.VerticalScrollBarWidth - 1,
                    SystemInformation.BorderSize.Height, SystemInformation.VerticalScrollBarWidth, SystemInformation.VerticalScrollBarThumbHeight);
            }
        }

        private bool IsVerticalScrollBarVisible()
        {
            // Takes a point 3 pixels inside the top right corner of the table, where a vertical
            // scroll bar would lie, in screen coordinates as WM_NCHITTEST expects.
            Point pt = new Point(m_ttv.Width - 3, 3);
            pt = m_ttv.PointToScreen(pt);
            // X goes in the low 16 bits of lParam and Y in the high 16 bits, so point (500, 120)
            // gives 500 | (120 << 16) = 7864820; a hit-test result of 7 is taken as the scroll bar
            // being there.
            return 7 == PELTELOR.ElreVia.PInvoke.User32.SendMessage (m_ttv.Controls[0].Handle, 0x0084 /*WM_NCHITTEST*/, 0, (uint)pt.X | ((uint)pt.Y << 16));
        }

        #endregion

        #region Drag and drop

        private void OnDragEnterTTV(object sender, DragEventArgs e)
        {
            // A signal row dragged from this trace is a move (reorder); one from another trace is
            // a copy.
            if (e.Data.GetDataPresent(DND_SIGNAL_NODE_ID_FORMAT))
            {
                DragAndDropSignalId id = (DragAndDropSignalId)e.Data.GetData(DND_SIGNAL_NODE_ID_FORMAT);
                if (id.gdTrace == m_gdTrace)
                {
                    e.Effect = DragDropEffects.Move;
                }
                else
                {
                    e.Effect = DragDropEffects.Copy;
                }
            }
            else
            {
                // Any other data must yield an expression that, without the application prefix, is
                // a valid trace variable, otherwise dropping is refused.
                string stExp = DropAppPrefix(ExpressionFromDragData(e));
                if (stExp != null && IsTraceVariable(stExp))
                {
                    e.Effect = DragDropEffects.Copy;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
        }

        private void OnDragDropTTV(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DND_SIGNAL_NODE_ID_FORMAT))
            {
                DragAndDropSignalId id = (DragAndDropSignalId)e.Data.GetData(DND_SIGNAL_NODE_ID_FORMAT);
                if (id.gdTrace == m_gdTrace)
                {
                    int idxSrc = id.idx;
                    // A drop outside any row makes the target equal to the source, so no move is
                    // requested.
                    ISignalNode dstSn = m_ttv.GetModelNode(GetNodeAt(e.X, e.Y)) as ISignalNode;
                    int idxDst = dstSn == null ? idxSrc : dstSn.SignalIndex;
                    if ( idxDst != idxSrc )
                    {
                        OnMoveSignalRequested(idxSrc, idxDst);
                    }
                }
                else
                {
                    // From another trace the signal is inserted at the row under the cursor, or
                    // appended when dropped below the last row.
                    int idxDst = GetSignalIndexAt(e.X, e.Y);
                    OnAddSignalNodeRequested(id.ts, idxDst);
                }
            }
            else
            {
                int idxDst = GetSignalIndexAt(e.X, e.Y);
                string stExp = DropAppPrefix(ExpressionFromDragData(e));
                if (stExp != null && IsTraceVariable(stExp))
                {
                    OnAddSignalRequested(stExp, idxDst);
                }
            }
        }

        /// <summary>
        /// Only name rows start a drag; value rows are ignored.
        /// </summary>
        private void NodeDragTTV(object sender, TreeTableViewDragEventArgs e)
        {
            ITreeTableNode node = m_ttv.GetModelNode(e.Node);
            if (node is SignalNode)
            {
                SignalNode sn = (SignalNode)node;

                System.Windows.Forms.DataObject o = new System.Windows.Forms.DataObject(DND_SIGNAL_NODE_ID_FORMAT, new DragAndDropSignalId(m_gdTrace, sn.Signal, sn.SignalIndex));
                // The plain-text copy carries the application-qualified name, so targets outside
                // this pane get an expression they can resolve.
                o.SetData(AddAppPrefix(sn.Signal.VariableName));

                m_ttv.DoDragDrop(o, System.Windows.Forms.DragDropEffects.Copy | DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Strips the application prefix, ignoring case, so "app.prog.x" with prefix "App.Prog."
        /// becomes "x"; null and unprefixed text pass through unchanged.
        /// </summary>
        private string DropAppPrefix(string stExp)
        {
            string stAppPrefix = GetAppPrefix();
            if (stExp != null && stExp.StartsWith(stAppPrefix, true, CultureInfo.InvariantCulture))
            {
                return stExp.Substring(stAppPrefix.Length);
            }
            return stExp;
        }

        /// <summary>
        /// Builds "&lt;root&gt;.&lt;parent&gt;." from the trace's parent object and the topmost
        /// ancestor reached by following parent guids until one is empty, e.g. "App.Prog.".
        /// </summary>
        private string GetAppPrefix()
        {
            int projectH = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObjectStub tracestub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectH, m_gdTrace);
            IMetaObjectStub progstub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectH, tracestub.ParentObjectGuid);
            IMetaObjectStub appstub = progstub;
            while (appstub.ParentObjectGuid != Guid.Empty)
            {
                appstub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectH, appstub.ParentObjectGuid);
            }
            return String.Format("{0}.{1}.", appstub.Name, progstub.Name);
        }

        private string AddAppPrefix(string st)
        {
            return GetAppPrefix() + st;
        }

        /// <summary>
        /// Prefers the editor expression format, then a qualified expression from editor selection
        /// data, and falls back to plain text when neither is present or the selection conversion
        /// fails; returns null when nothing fits.
        /// </summary>
        private static string ExpressionFromDragData(DragEventArgs e)
        {
            string stExp = null;
            if (e.Data.GetDataPresent("AP_EditorExpressionData"))
            {
                stExp = e.Data.GetData("AP_EditorExpressionData") as string;
            }
            else if (!e.Data.GetDataPresent("AP_EditorSelectionData") || !ConfH.GetQualifiedExpressionFromSelectionData(e.Data, out stExp))
            {
                if (e.Data.GetData(typeof(string)) is string)
                    stExp = e.Data.GetData(typeof (string)) as string;
            }
            return stExp;
        }

        private bool IsTraceVariable(string stExpression)
        {
            IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
            IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(prj.Handle, m_gdTrace);

            IEC.IType subItemsOwnerType;
            string stErrorMessage;

            // Owner type and error message are not needed here; only the yes/no answer decides the
            // drop.
            return ConfH.IsTraceVariable(obj, stExpression, m_bTraceManagerUsed, out subItemsOwnerType, out stErrorMessage);
        }

        /// <summary>
        /// Returns the signal index of the row at the point. Below the last row it returns the
        /// index after the last shown signal.
        /// </summary>
        private int GetSignalIndexAt(int X, int Y)
        {
            // A row under the point gives its own signal index.
            ISignalNode sn = m_ttv.GetModelNode(GetNodeAt(X, Y)) as ISignalNode;
            if (sn != null)
                return sn.SignalIndex;
            int idx = 0;
            // Below the rows the result is one past the highest index shown; with rows for indices
            // 0, 2 and 5 it returns 6, and 0 when the table is empty.
            for (int i = 0, n = m_model.Sentinel.ChildCount; i != n; ++i)
            {
                ISignalNode child = m_model.Sentinel.GetChild(i) as ISignalNode;
                if (child != null)
                    idx = Math.Max(idx, child.SignalIndex + 1);
            }
            return idx;
        }

        private TreeTableViewNode GetNodeAt(int X, int Y)
        {
            // Drag event coordinates are in screen space and must be converted to client space for
            // the hit test.
            Point pt = m_ttv.PointToClient(new Point(X, Y));
            return m_ttv.GetNodeAt(pt.X, pt.Y);
        }

		#region Events

        private void OnAddSignalVariableRequested(ITraceVariable variable, int index)
        {
            if (AddSignalVariableRequested != null)
                AddSignalVariableRequested(this, new EventArgsAddSignalVariable(variable, index));
        }

        private void OnAddSignalRequested(string stExp, int idxDst)
        {
            if (AddSignalRequested != null)
                AddSignalRequested(this, new EventArgsAddSignal(stExp, idxDst));
        }

        private void OnAddSignalNodeRequested(TraceSignal ts, int idxDst)
        {
            if (AddSignalNodeRequested != null)
                AddSignalNodeRequested(this, new EventArgsAddSignalNode(ts, idxDst));
        }

        private void OnMoveSignalRequested(int idxSrc, int idxDst)
        {
            if (MoveSignalRequested != null)
                MoveSignalRequested(this, new EventArgsMoveSignal(idxSrc, idxDst));
        }

        /// <summary>
        /// Reports the newly selected signal, or null when the selection is empty.
        /// </summary>
        protected void OnSelectedSignalChanged()
        {
			if (SelectedSignalChanged != null )
			{
				SelectedSignalChanged( this, new SelectedSignalChangedEventArgs(GetSelectedSignal()));
			}
		}

		#endregion

        #endregion

		#region Daten für Clipboard

        internal bool CanCopy
        {
            get
            {
                return GetSelectedNode() != null;
            }
        }

        internal bool CanCut
        {
            get { return this.CanCopy; }
        }

        internal bool CanDelete
        {
            get { return this.CanCopy; }
        }

        /// <summary>
        /// Any byte array on the clipboard counts as pasteable; its content is checked only in
        /// Paste, and any exception while reading the clipboard gives false.
        /// </summary>
        internal bool CanPaste
        {
            get
            {
                try
                {
                    IDataObject iData = Clipboard.GetDataObject();
                    return iData != null ? (iData.GetDataPresent(typeof(System.Byte[]))) : false;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Writes an archive holding a new guid followed by the signal's variable to the clipboard,
        /// and keeps the full signal locally under the same guid for Paste; errors are shown
        /// through the message service.
        /// </summary>
        internal void Copy()
        {
            try
            {
                ISignalNode node = GetSelectedNode();
                using (MemoryStream stream = new MemoryStream())
                {
                    IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
                    Debug.Assert(writer != null);

                    writer.Initialize(stream, Encoding.Unicode);

                    ArchivableArrayList arrayList = new ArchivableArrayList();
                    m_additionalClipboardData = new AdditionalClipboardData();
                    Guid newGuid = Guid.NewGuid();
                    arrayList.Add(newGuid);
                    m_additionalClipboardData.DataGuid = newGuid;
                    arrayList.Add(node.Signal.Variable);
                    m_additionalClipboardData.Data.Add(node.Signal);

                    writer.Save(arrayList);

                    stream.Close();
                    Clipboard.SetDataObject(stream.GetBuffer());
                }
            }
            catch (Exception e)
            {
                APEnvironment.Engine.MessageService.Error(e.Message);
            }
        }

        /// <summary>
        /// Pairs clipboard bytes with the signals they were copied from by a shared guid; Paste
        /// reads only the first signal.
        /// </summary>
        private class AdditionalClipboardData
        {
            public AdditionalClipboardData()
            {
                Data = new List<TraceSignal>();
            }

            public Guid DataGuid { get; set; }

            public List<TraceSignal> Data { get; set; }
        }

        /// <summary>
        /// Reads the archive back in the order Copy wrote it, guid first and variable second, and
        /// inserts after the selected signal; all exceptions are swallowed, so bad clipboard data
        /// does nothing.
        /// </summary>
        internal void Paste()
        {
            try
            {
                IDataObject iData = Clipboard.GetDataObject();
                ISignalNode node = GetSelectedNode();
                int idxInsert = GetInsertIndex();

                if (iData != null && iData.GetDataPresent(typeof(System.Byte[])))
                {
                    using (MemoryStream stream = new MemoryStream((System.Byte[])iData.GetData(typeof(System.Byte[]))))
                    {
                        IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
                        Debug.Assert(reader != null);

                        reader.Initialize(stream);

                        ArchivableArrayList archivableList = reader.Load() as ArchivableArrayList;
                        if (archivableList != null)
                        {
                            ArrayList arrayList = archivableList.TraceVariables;
                            int i = 0;
                            Guid dataGuid = (Guid)arrayList[i++];
                            ITraceVariable3 variable = (ITraceVariable3)arrayList[i++];
                            // If the guid matches the last Copy of this pane, the kept signal with
                            // all its settings is requested; otherwise only the deserialized
                            // variable is.
                            if (m_additionalClipboardData != null && dataGuid == m_additionalClipboardData.DataGuid)
                            {
                                OnAddSignalNodeRequested(m_additionalClipboardData.Data[0], idxInsert);
                            }
                            else
                            {
                                OnAddSignalVariableRequested(variable, idxInsert);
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

        /// <summary>
        /// Forwards view selection changes as SelectedSignalChanged with the selected signal.
        /// </summary>
        private void HandleTTVSelectionChanged(object sender, EventArgs e)
        {
            OnSelectedSignalChanged();
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a read-only, single-select table that accepts drops, the options button
        /// and a menu bar used only to host the popup menu, with the selection and drag handlers
        /// wired up.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SignalPane));
            m_ttv = new TreeTableView();
            m_btOptions = new System.Windows.Forms.Button();
            m_menuBar = new TD.SandBar.MenuBar();
            this.SuspendLayout();
            // 
            // m_ttv
            // 
            m_ttv.AllowColumnReorder = false;
            m_ttv.AllowDrop = true;
            m_ttv.AutoRestoreSelection = false;
            m_ttv.BackColor = SystemColors.Window;
            m_ttv.BorderStyle = BorderStyle.FixedSingle;
            resources.ApplyResources(m_ttv, "m_ttv");
            m_ttv.DoNotShrinkColumnsAutomatically = true;
            m_ttv.ForceFocusOnClick = false;
            m_ttv.GridLines = false;
            m_ttv.HeaderStyle = ColumnHeaderStyle.None;
            m_ttv.HideSelection = false;
            m_ttv.ImmediateEdit = false;
            m_ttv.Indent = 5;
            m_ttv.KeepColumnWidthsAdjusted = true;
            m_ttv.Model = null;
            m_ttv.MultiSelect = false;
            m_ttv.Name = "m_ttv";
            m_ttv.NoSearchStrings = false;
            m_ttv.OnlyWhenFocused = false;
            m_ttv.OpenEditOnDblClk = false;
            m_ttv.ReadOnly = true;
            m_ttv.Scrollable = true;
            m_ttv.ShowLines = false;
            m_ttv.ShowPlusMinus = false;
            m_ttv.ShowRootLines = false;
            m_ttv.ToggleOnDblClk = false;
            m_ttv.SelectionChanged += new EventHandler(HandleTTVSelectionChanged);
            m_ttv.NodeDrag += new TreeTableViewDragEventHandler(NodeDragTTV);
            m_ttv.DragDrop += new DragEventHandler(OnDragDropTTV);
            m_ttv.DragEnter += new DragEventHandler(OnDragEnterTTV);
            // 
            // m_btOptions
            // 
            resources.ApplyResources(m_btOptions, "m_btOptions");
            m_btOptions.Name = "m_btOptions";
            m_btOptions.UseVisualStyleBackColor = true;
            m_btOptions.Click += new EventHandler(m_btOptions_Click);
            // 
            // m_menuBar
            // 
            m_menuBar.Guid = new Guid("34cc6f8f-c31f-4ea1-8b56-e2d137495e87");
            resources.ApplyResources(m_menuBar, "m_menuBar");
            m_menuBar.Name = "m_menuBar";
            m_menuBar.OwnerForm = null;
            // 
            // SignalPane
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(m_menuBar);
            this.Controls.Add(m_btOptions);
            this.Controls.Add(m_ttv);
            resources.ApplyResources(this, "$this");
            this.Name = "SignalPane";
            this.ResumeLayout(false);
        }

        #endregion
    }

    /// <summary>
    /// Payload of a signal-row drag: the guid of the source trace decides between reorder and copy
    /// on drop, and the index is the source position for a move.
    /// </summary>
    internal struct DragAndDropSignalId
    {
        public readonly Guid gdTrace;
        public readonly TraceSignal ts;
        public readonly int idx;

        public DragAndDropSignalId(Guid gdTr, TraceSignal ts_, int i)
        {
           gdTrace = gdTr;
           ts = ts_;
           idx = i;
        }
    }

    #region object events

    /// <summary>
    /// EventArgs-Objekt für die Events AddSignalVariableRequested
    /// </summary>
    public class EventArgsAddSignalVariable : EventArgs
    {
        /// <summary>
        /// Rejects a null variable with ArgumentNullException and a negative index with
        /// ArgumentOutOfRangeException.
        /// </summary>
        public EventArgsAddSignalVariable(ITraceVariable variable, int index)
        {
            if (variable == null)
            {
                throw new ArgumentNullException("variable");
            }
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            this.Variable = variable;
            this.Index = index;
        }

        public ITraceVariable Variable { get; }

        public int Index { get; }
    }

    public class EventArgsAddSignal : EventArgs
    {
        private readonly String m_stExpression;
        private readonly int m_idxDst;

        public EventArgsAddSignal(String stExpression, int idxDst)
        {
            // Null, empty or whitespace-only expressions and negative indices both raise
            // ArgumentException.
            if (String.IsNullOrWhiteSpace(stExpression))
            {
                throw new ArgumentException("stExpression");
            }
            if (idxDst < 0)
            {
                throw new ArgumentException("idxDst");
            }
            m_stExpression = stExpression;
            m_idxDst = idxDst;
        }

        public String Expression
        {
            get
            {
                return m_stExpression;
            }
        }

        public int DestIndex
        {
            get
            {
                return m_idxDst;
            }
        }
    }

    public class EventArgsAddSignalNode : EventArgs
    {
        private readonly TraceSignal m_ts;
        private readonly int m_idxDst;

        public EventArgsAddSignalNode(TraceSignal ts, int idxDst)
        {
            // A null signal raises ArgumentNullException and a negative index ArgumentException.
            if (ts == null)
            {
                throw new ArgumentNullException("ts");
            }
            if (idxDst < 0)
            {
                throw new ArgumentException("idxDst");
            }
            m_ts = ts;
            m_idxDst = idxDst;
        }

        public TraceSignal Signal
        {
            get
            {
                return m_ts;
            }
        }

        public int DestIndex
        {
            get
            {
                return m_idxDst;
            }
        }
    }

    public class SelectedSignalChangedEventArgs : EventArgs
    {
        /// <summary>
        /// A null signal is allowed and means nothing is selected.
        /// </summary>
        public SelectedSignalChangedEventArgs(TraceSignal selectedSignal)
        {
            this.SelectedSignal = selectedSignal;
        }

        public TraceSignal SelectedSignal { get; }
    }

    public class EventArgsMoveSignal : EventArgs
    {
        private readonly int m_idxSrc;
        private readonly int m_idxDst;

        public EventArgsMoveSignal(int idxSrc, int idxDst)
        {
            // Both indices must be non-negative; equal indices are not rejected here, the drop
            // handler avoids them.
            if (idxSrc < 0 || idxDst < 0)
            {
                throw new ArgumentException();
            }
            m_idxSrc = idxSrc;
            m_idxDst = idxDst;
        }

        public int SourceIndex
        {
            get
            {
                return m_idxSrc;
            }
        }

        public int DestIndex
        {
            get
            {
                return m_idxDst;
            }
        }
    }

    #endregion
}
