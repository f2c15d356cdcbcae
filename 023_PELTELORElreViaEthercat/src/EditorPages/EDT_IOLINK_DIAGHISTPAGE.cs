/*
 * Shows a slave's CoE diagnosis history, object 0x10F3, in a tree table and lets the user refresh
 * it, poll it every second, show only unacknowledged entries and acknowledge them. UpdateHistory
 * reads the header subindices and then each entry over SDO through the online device, and collects
 * DiagHistoryNode objects in a keyed list. ShowHistory then copies that list into
 * EthercatDiagHistoryModel, which defines the table columns. Reload must run before any update,
 * because it creates the model and fetches the value converter that ShowHistory and the time stamp
 * formatting use. The page's hidden state and the auto-update button together decide whether the
 * timer runs, and a change of the global options swaps the converter and redraws the table.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Ethercat.EditorPages
{
	/// <summary>
	/// Shows the diagnosis history of the slave with all entries
	/// </summary>
    [AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_diagnosis_history.htm")]
	public class EtherCATDiagHistoryPage : UserControl, IEditorPage, IVisibleEditor, IEditorPageAppearance2, IEditorPageAppearance
	{
        /// <summary>
        /// Starts true, so no polling happens until the editor reports the page as visible through
        /// IsHidden.
        /// </summary>
        private Boolean _bIsHidden;
		/// <summary>
		/// Set while UpdateHistory runs, so a timer tick or click that arrives during its SDO reads
		/// returns without starting a second pass.
		/// </summary>
		private Boolean _bReentrance;
        private IConverterToIEC _converter;
        private EthercatDiagHistoryModel _model;
        private IOnlineDevice _onlineDevice;
        private IConnectorEditorFrame _parentFrame;
        /// <summary>
        /// Entries from the last read, keyed by their distance from the newest entry; cleared at
        /// the start of each UpdateHistory and also used by ShowHistory and by acknowledging.
        /// </summary>
        private readonly LSortedList<Int32, DiagHistoryNode> _liNodes = new LSortedList<Int32, DiagHistoryNode>();
        private readonly Timer _readTimer = new Timer();
        /// <summary>
        /// Offset in DateTime ticks between the PC clock and the device time, computed once for the
        /// first local-time entry and reused afterwards; nothing in this class sets it back to 0.
        /// </summary>
        private UInt64 _uiLocalTimeStamp;

        private System.ComponentModel.IContainer components = null;
        private TreeTableView _parametersTree;
        private ToolStrip _toolStrip;
        private ToolStripButton _btUpdateHistory;
        private ToolStripButton _btAckMessages;
        private ToolStripButton _btAutoUpdate;
        private ToolStripButton _btOnlyNewMessages;

		/// <summary>
		/// Default constructor, initializes the diagnosis history page.
		/// </summary>
		public EtherCATDiagHistoryPage()
		{
            _bIsHidden = true;
			InitializeComponent();

            _toolStrip.Renderer = new ProfessionalToolStripRenderer();

            // The subscriptions made here are removed again in OnHandleDestroyed.
            this.AttachEventHandlers();
		}

		#region IEditorPage Members

		/// <summary>
		/// Parent Frame for this Editor Page
		/// </summary>
		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get { return _parentFrame; }
			set
			{
				// Once a frame is set, assigning null is ignored and the page keeps its frame;
				// before that, null is accepted.
				if (value == null && _parentFrame != null)
				{
					return;
				}
				_parentFrame = value;
			}
		}

		/// <summary>
		/// ConnectorId for connector handling
		/// </summary>
		public Int32 ConnectorId { get; set; }

		/// <summary>
		/// Connection to the connector editor to which this page belongs.
		/// </summary>
		internal EthercatSlaveConnectorEditor Editor { get; set; }

		/// <summary>
		/// Control for page editing or null if not available
		/// </summary>
		public Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// Page Icon, currently not used
		/// </summary>
		public Icon Icon
		{
			get { return null; }
		}

		/// <summary>
		/// Pagename shown as page name in editor
		/// </summary>
		public string PageName
		{
			get { return Strings.EtherCATDiagHistoryPageName; }
		}

		/// <summary>
		/// Unique identifier of the page
		/// </summary>
		public String PageIdentifier
		{
			get { return "EthercatDiagHistoryPage"; }
		}

		/// <summary>
		/// this page has an online mode
		/// </summary>
		public bool HasOnlineMode
		{
			get { return true; }
		}

		/// <summary>
		/// Is called by the editor to tell whether the page is visible
		/// </summary>
		public Boolean IsHidden
		{
			get { return _bIsHidden; }
			set
			{
				_bIsHidden = value;
                // The timer runs only while the page is visible and auto-update is on; if either
                // condition fails, the timer stops.
                if (!_bIsHidden && this._btAutoUpdate.Checked)
				{
					_readTimer.Start();
				}
				else
				{
                    _readTimer.Stop();
				}
			}
		}

        /// <see cref="System.Windows.Forms.Timer.Tick"/>
        void _readTimer_Tick(Object sender, EventArgs e)
        {
            // Checked here as well because a tick can still arrive after the page was hidden.
            if (!_bIsHidden)
            {
                UpdateHistory();
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            if (_onlineDevice != null)
            {
                _onlineDevice = null;
            }
            // Detaching also stops the timer, so no further ticks reach UpdateHistory once the
            // handle is gone.
            this.DetachEventHandlers();
        }

		#endregion

        #region event handling

        /// <summary>
        /// Hooks up into events.
        /// </summary>
        public void AttachEventHandlers()
        {
            APEnvironment.OptionStorage.OptionChanged +=
                new OptionEventHandler(this.OnOptionChanged);

            // 1000 ms, so auto-update rereads the whole history once per second.
            _readTimer.Interval = 1000;
            _readTimer.Tick +=
                new EventHandler(this._readTimer_Tick);
        }

        /// <summary>
        /// Reverses the effects of <see cref="AttachEventHandlers"/>.
        /// </summary>
        public void DetachEventHandlers()
        {
            // A new delegate instance still removes the earlier subscription, because delegates
            // compare equal by target and method.
            APEnvironment.OptionStorage.OptionChanged -=
                new OptionEventHandler(this.OnOptionChanged);

            _readTimer.Stop();
            _readTimer.Tick -=
                new EventHandler(this._readTimer_Tick);
        }

        #endregion

		#region Reload, Save

        private void OnOptionChanged(Object sender, OptionEventArgs e)
        {
            // Only changes under the global options key matter; the table is redrawn only when the
            // converter object differs from the current one and the page is visible.
            if (e.OptionKey != null && e.OptionKey.Name == GlobalOptionsHelper.SUB_KEY)
            {
                IConverterToIEC converter = GlobalOptionsHelper.GetCurrentConverterToIEC();
                if (converter != _converter)
                {
                    _converter = converter;
                    Debug.Assert(_converter != null);
                    if (!_bIsHidden)
                    {
                        this.ShowHistory();
                    }
                }
            }
        }

		/// <summary>
		/// Reload page
		/// </summary>
		public void Reload()
		{
            // Replacing the model empties the table until the next UpdateHistory or ShowHistory,
            // while _liNodes keeps the previous entries.
            _converter = GlobalOptionsHelper.GetCurrentConverterToIEC();

            _model = new EthercatDiagHistoryModel(_parametersTree);
            _parametersTree.Model = _model;
		}

        /// <summary>
		/// Nothing to save on this page.
		/// </summary>
		public void Save(bool bCommit)
		{
		}

        /// <summary>
		/// GetOnlineDevice
		/// </summary>
        private void GetOnlineService()
        {
            // The device is looked up once and cached; a cached device that is no longer connected
            // is dropped further down, so the next call looks it up again.
            if (this._onlineDevice == null)
            {
                IMetaObject host = this.Editor.GetHost();
                if (host != null && host.ObjectGuid != Guid.Empty)
                {
                    try
                    {
                        // Any exception here leaves _onlineDevice null, and the SDO calls that
                        // follow receive null.
                        this._onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(host.ObjectGuid);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // Reached when the editor has no host or the host's GUID is empty.
                    APEnvironment.MessageService.Error(Strings.No_Gateway, "No_Gateway", new object[0]);
                }
            }

            //Host can be in the process of closing at this point
            if (this._onlineDevice != null
				&& !this._onlineDevice.IsConnected)
            {
                this._onlineDevice = null;
            }
        }
		#endregion

        private void _btUpdateHistory_Click(Object sender, EventArgs e)
        {
            UpdateHistory();
        }

        /// <summary>
        /// Reads the number of entries from SDO(0x10F3.0) and then 
        /// reads each diagnostic entry from SDO(0x10F3.x).
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private void UpdateHistory()
        {
            // The finally below releases this guard even when a read throws.
            if (_bReentrance == false)
            {
                try
                {
                    _bReentrance = true;

                    // Cleared first, so when the header read fails, the ShowHistory call at the
                    // end shows an empty table.
                    this._liNodes.Clear();

                    this.GetOnlineService();

                    Byte[] byRead;
                    UInt32 ulErrorCode;
                    IDeviceObject device = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                    // Diag-History index = 0x10F3
                    if (APEnvironment.EthercatService.
                        CoESdoRead(this._onlineDevice, device, 0x10F3, 0, out byRead, out ulErrorCode)
                        && byRead != null && byRead.Length > 0 && ulErrorCode == 0)
                    {
                        // The first byte of subindex 0 gives the highest subindex to read.
                        Byte byMaxEntries = byRead[0];
                        Byte byMessageCount = 0;
                        Byte byMax = 0;
                        Byte byMin = 0;
                        // The i != 0 test ends the loop when the byte counter wraps from 255 to 0,
                        // which would otherwise never end for a byMaxEntries of 255.
                        for (Byte i = 1; i <= byMaxEntries && i != 0; i++)
                        {
                            if
                                (APEnvironment.EthercatService.
                                    CoESdoRead(this._onlineDevice, device, 0x10F3, i, out byRead, out ulErrorCode))
                            {
                                // Subindices 1 to 5 form the header: the first bytes of 1, 2 and 3
                                // fill byMessageCount, byMax and byMin, while 4 and 5 are read and
                                // ignored; entries start at subindex 6.
                                if (i <= 5)
                                {
                                    switch (i)
                                    {
                                        case 1:
                                            byMessageCount = byRead[0];
                                            break;
                                        case 2:
                                            byMax = byRead[0];
                                            break;
                                        case 3:
                                            byMin = byRead[0];
                                            break;
                                    }
                                    continue;
                                }
                                // An entry needs at least 16 bytes: the code in bytes 0 to 3,
                                // flags in 4 and 5, and the time stamp in 8 to 15. Shorter replies
                                // and entries with code 0 are skipped.
                                if (byRead.Length >= 16)
                                {
                                    UInt32 value = BitConverter.ToUInt32(byRead, 0);
                                    UInt16 flags = BitConverter.ToUInt16(byRead, 4);
                                    UInt64 time_stamp = BitConverter.ToUInt64(byRead, 8);

                                    if (value > 0)
                                    {
                                        Boolean bIsActive = false;

                                        // With byMin nonzero and not above byMax, an entry is
                                        // active when it is not in byMin + 1 to byMax: byMin = 8
                                        // and byMax = 12 make 6 to 8 and 13 upward active. When
                                        // byMax is below byMin, only byMax + 1 to byMin are
                                        // active, as 8 to 20 for byMax = 7 and byMin = 20. When
                                        // byMin is 0, no entry is active.
                                        if (byMax >= byMin && byMin != 0)
                                        {
                                            if (i <= byMin || i > byMax)
                                            {
                                                bIsActive = true;
                                            }
                                        }
                                        else if (i <= byMin && i > byMax)
                                        {
                                            bIsActive = true;
                                        }

                                        // Keys count back from subindex byMax and wrap by
                                        // byMessageCount: with byMax = 10 and byMessageCount = 50,
                                        // subindex 10 gets key 0, subindex 6 key 4 and subindex 11
                                        // key -1 + 50 = 49.
                                        Int32 ulIndex = byMax - i;
                                        if (ulIndex < 0)
                                        {
                                            ulIndex = byMessageCount + ulIndex;
                                        }

                                        String strTimeStamp;
                                        // A zero time stamp, and any stamp without flag bit 4, is
                                        // shown as a plain integer through the current converter.
                                        if (time_stamp == 0)
                                        {
                                            strTimeStamp = _converter.GetInteger(time_stamp, TypeClass.LWord);
                                        }
                                        else
                                        {
                                            // bit 4 of the flags set: time stamp is converted to local time
                                            if ((flags & (1 << 4)) == (1 << 4))
                                            {
                                                Byte[] byTimeStamp; 
                                                // The offset is read from object 0x10F8 only while
                                                // it is still 0; if that read fails, the entry is
                                                // converted with an offset of 0.
                                                if (_uiLocalTimeStamp == 0 
                                                    && APEnvironment.EthercatService
                                                        .CoESdoRead(this._onlineDevice, device, 0x10F8, 0, out byTimeStamp, out ulErrorCode))
                                                {
                                                    _uiLocalTimeStamp = BitConverter.ToUInt64(byTimeStamp, 0);
                                                    // Device times are divided by 100 before being
                                                    // combined with DateTime ticks, which count 100 ns
                                                    // each, so a device value of 5,000,000,000 adds
                                                    // 50,000,000 ticks, or five seconds.
                                                    _uiLocalTimeStamp = (UInt64)DateTime.Now.Ticks - _uiLocalTimeStamp / 100;
                                                }

                                                DateTime dtTimeStamp = new DateTime((Int64)(_uiLocalTimeStamp + time_stamp / 100));
                                                // DateTime's default string has no milliseconds, so
                                                // they are appended separately.
                                                strTimeStamp = dtTimeStamp + " " + dtTimeStamp.Millisecond + "ms";
                                            }
                                            else
                                            {
                                                strTimeStamp = _converter.GetInteger(time_stamp, TypeClass.LWord);
                                            }
                                        }

                                        // A later entry with the same key replaces the earlier
                                        // one; the node keeps the raw entry bytes.
                                        this._liNodes[ulIndex] =
                                            new DiagHistoryNode(this.Editor, bIsActive, strTimeStamp, byRead);
                                    }
                                }
                            }
                        }
                    }
                    this.ShowHistory();
                }
                finally
                {
                    _bReentrance = false;
                }
            }
        }

        /// <summary>
        /// Shows the read diagnosis entries in the tree table.
        /// </summary>
        void ShowHistory()
        {
            // Rebuilds the table from _liNodes each time, so toggling the filter needs no device
            // access.
            this._model.ClearAll();
            foreach (DiagHistoryNode node in this._liNodes.Values)
            {
                // The converter is given to every node, including those filtered out, so they use
                // the current setting once they are shown.
                node.Converter = this._converter;
                if (!this._btOnlyNewMessages.Checked ||
                    node.Acknowledged == false)
                {
                    this._model.AddNode(node);
                }
            }
            this._model.AdjustColumnWidths();
        }

        private void _btAutoUpdate_Click(Object sender, EventArgs e)
        {
            // With CheckOnClick set, Checked already holds the new state when Click is raised; the
            // hidden state is not checked here because the tick handler skips updates while
            // hidden.
            if (_btAutoUpdate.Checked)
            {
                _readTimer.Start();
            }
            else
            {
                _readTimer.Stop();
            }
        }

        private void _btOnlyNewMessages_Click(Object sender, EventArgs e)
        {
            this.ShowHistory();
        }

        private void _btAckMessages_Click(Object sender, EventArgs e)
        {
            // Copies the value of subindex 2 into subindex 3; only after both SDO calls succeed
            // are the cached nodes marked acknowledged, without rereading the device.
            this.GetOnlineService();

            Byte[] byRead;
            UInt32 ulErrorCode;
            IDeviceObject device = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            // acknowledge messages up to the newest one
            if (APEnvironment.EthercatService
                .CoESdoRead(this._onlineDevice, device, 0x10F3, 2, out byRead, out ulErrorCode))
            {
                if (APEnvironment.EthercatService
                    .CoESdoWrite(this._onlineDevice, device, 0x10F3, 3, byRead, out ulErrorCode))
                {
                    foreach (DiagHistoryNode node in this._liNodes.Values)
                    {
                        node.Acknowledged = true;
                    }
                    this.ShowHistory();
                }
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EtherCATDiagHistoryPage));
            this._parametersTree = new TreeTableView();
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._btUpdateHistory = new System.Windows.Forms.ToolStripButton();
            this._btAutoUpdate = new System.Windows.Forms.ToolStripButton();
            this._btOnlyNewMessages = new System.Windows.Forms.ToolStripButton();
            this._btAckMessages = new System.Windows.Forms.ToolStripButton();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.AutoRestoreSelection = false;
            this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
            this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = true;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = true;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = false;
            this._parametersTree.Model = null;
            this._parametersTree.MultiSelect = true;
            this._parametersTree.Name = "_parametersTree";
            this._parametersTree.NoSearchStrings = false;
            this._parametersTree.OnlyWhenFocused = false;
            this._parametersTree.OpenEditOnDblClk = true;
            this._parametersTree.ReadOnly = false;
            this._parametersTree.Scrollable = true;
            this._parametersTree.ShowLines = false;
            this._parametersTree.ShowPlusMinus = false;
            this._parametersTree.ShowRootLines = false;
            this._parametersTree.ToggleOnDblClk = false;
            // 
            // _toolStrip
            // 
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this._btUpdateHistory,
                this._btAutoUpdate,
                this._btOnlyNewMessages,
                this._btAckMessages});
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.TabStop = true;
            // 
            // _btUpdateHistory
            // 
            this._btUpdateHistory.Name = "_btUpdateHistory";
            resources.ApplyResources(this._btUpdateHistory, "_btUpdateHistory");
            this._btUpdateHistory.Click += new System.EventHandler(this._btUpdateHistory_Click);
            // 
            // _btAutoUpdate
            // 
            this._btAutoUpdate.CheckOnClick = true;
            this._btAutoUpdate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._btAutoUpdate, "_btAutoUpdate");
            this._btAutoUpdate.Name = "_btAutoUpdate";
            this._btAutoUpdate.Click += new System.EventHandler(this._btAutoUpdate_Click);
            // 
            // _btOnlyNewMessages
            // 
            this._btOnlyNewMessages.CheckOnClick = true;
            this._btOnlyNewMessages.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._btOnlyNewMessages, "_btOnlyNewMessages");
            this._btOnlyNewMessages.Name = "_btOnlyNewMessages";
            this._btOnlyNewMessages.Click += new System.EventHandler(this._btOnlyNewMessages_Click);
            // 
            // _btAckMessages
            // 
            resources.ApplyResources(this._btAckMessages, "_btAckMessages");
            this._btAckMessages.Name = "_btAckMessages";
            this._btAckMessages.Click += new System.EventHandler(this._btAckMessages_Click);
            // 
            // EtherCATDiagHistoryPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._toolStrip);
            this.Controls.Add(this._parametersTree);
            this.Name = "EtherCATDiagHistoryPage";
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }

    /// <summary>
    /// Flat table model: each entry is added as a root node, and the constructor defines four
    /// columns for type, flags, time stamp and message.
    /// </summary>
    internal class EthercatDiagHistoryModel : AbstractTreeTableModel
    {
        public EthercatDiagHistoryModel(TreeTableView view)
        {
            this.View = view;

            this.UnderlyingModel.AddColumn(
                Strings.TreetableColumnType,
                HorizontalAlignment.Left,
                IconLabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);
            this.UnderlyingModel.AddColumn(
                Strings.TreetableColumnFlags,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);
            this.UnderlyingModel.AddColumn(
                Strings.TreetableColumnTimeStamp,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);
            this.UnderlyingModel.AddColumn(
                Strings.TreetableColumnMessage,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);
        }

        public TreeTableView View { get; }

        /// <summary>
        /// Add node without expanding rootnode
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public DiagHistoryNode AddNode(DiagHistoryNode node)
        {
            try
            {
                // Each single insertion is wrapped in BeginUpdate and EndUpdate, and EndUpdate
                // runs even if the insert throws.
                this.View.BeginUpdate();
                this.UnderlyingModel.AddRootNode(node);
            }
            finally
            {
                this.View.EndUpdate();
            }

            return node;
        }

        /// <summary>
        /// Notifies the view that the given node has changed.
        /// </summary>
        public void RaiseChanged(DiagHistoryNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // The change event needs the node's position within its parent; root nodes are looked
            // up in the model's sentinel.
            Int32 parentIndex = (node.Parent != null)
                ? node.Parent.GetIndex(node)
                : this.UnderlyingModel.Sentinel.GetIndex(node);

            base.RaiseChanged(
                new TreeTableModelEventArgs(
                    node,
                    parentIndex,
                    node));
        }

        /// <summary>
        /// Call view.AdjustColumnWidth(i, true) for each view column.
        /// </summary>
        internal void AdjustColumnWidths()
        {
            // Runs over the view's columns after the rows have been added, so the widths fit the
            // current entries.
            for (Int32 i = 0; i < this.View.Columns.Count; i++)
            {
                this.View.AdjustColumnWidth(i, true);
            }
        }

        /// <summary>
        /// Clears all root tree nodes from the view.
        /// </summary>
        public void ClearAll()
        {
            // Removes only the root nodes; the columns defined in the constructor stay.
            this.UnderlyingModel.ClearRootNodes();
        }
    }
}
