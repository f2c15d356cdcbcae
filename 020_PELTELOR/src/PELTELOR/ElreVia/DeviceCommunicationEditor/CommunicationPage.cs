/*
 * Hosts the device editor page where the user picks the gateway and device that the project talks
 * to. A NetworkModel tree of gateway and device nodes is shown in a tree-table view. Reload
 * rebuilds that tree from the device object's communication settings, and OnActivePathChanged
 * writes the model's active device node back into those settings. Scans and address resolutions
 * run asynchronously on a gateway node: each Begin call registers a per-device callback and a
 * completion callback, which add or replace nodes, may set the active device and refresh the
 * controls through UpdateControlStates. The static s_bInUpdate flag is raised while the page
 * itself rebuilds or writes settings, so the change handlers fired by those writes return early,
 * and _nodeResolverInfo holds the resolve request that is currently pending.
 */
using System;
using System.Collections;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;

using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Summary description for CommunicationPage.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_edt_device_communication_settings.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Communication_Settings.htm")]
	public class CommunicationPage : UserControl, IEditorPage3, IDeviceCommunicationEditor2
	{
		#region Fields
		/// <summary>
		/// Describes the resolve request in progress: IP and port, block driver, the old node name
		/// and address, and whether that node was the active device. Each scan starter sets it
		/// before its Begin call, and the callbacks and completion handlers reset it to null.
		/// AddDeviceByTcpIPAddress starts a resolve only while it is null.
		/// </summary>
		private NodeResolverInfo	 		_nodeResolverInfo = null;
		
		/// <summary>
		/// Identification of the edited device, built before a scan from the device object's type
		/// and hex ID. CommSettingsFilterPassed compares found devices with it when the type filter
		/// is selected; it stays null when the ID can't be read.
		/// </summary>
		private DeviceIdentification		_deviceIdentToMatch = null;

        /// <summary>
        /// Address of a device found by a scan or a gateway resolve. DeviceCallback sets it for
        /// correct-target devices and GatewayCallbackResolveBlkDrvAddr sets it from the result;
        /// ScanForGatewayByIpAddressSyncronously returns it, and ScanComplete uses it to activate a
        /// single found device before clearing it.
        /// </summary>
        private IDeviceAddress				_deviceAddressToUse = null;
        
		/// <summary>
		/// Raised while the context menu from a right click is open, so CanExecuteStandardCommand
		/// offers no command and a nested right click opens no second menu.
		/// </summary>
		private bool						_bSuppressStandardCommands = false;
	    
		/// <summary>
		/// Timeout use case handed to FinishResolveOperation when Escape ends a running gateway
		/// resolve; each scan or resolve starter stores its own value here.
		/// </summary>
		private AdjustTimeoutUseCase		_adjustTimeoutUseCase;


		/// <summary>
		/// Static, so every instance of this page shares it. Reload and the handlers that write
		/// settings raise it, and the address, checkbox, combo box and active-path handlers check
		/// it so that changes made by the page itself are not handled a second time. The writers
		/// reset it in finally blocks, except TriggerActivePathWizard, which resets it right after
		/// setting the filter.
		/// </summary>
		private static bool				s_bInUpdate = false;
		
		/// <summary>
		/// TypeName that marks a device node as a gateway placeholder; CheckForOrphanedDummies
		/// removes such nodes once they have no children.
		/// </summary>
		internal const string			STRING_GATEWAY_IDENTIFIER = "89A6DC71-DA43-43e6-BD3C-DAEC43D49856";
		/// <summary>
		/// Bit length passed with the six bytes built by GetIPAddressAndPortBytes: 6 bytes times 8
		/// bits gives 48.
		/// </summary>
		internal const byte				TCP_ADDRESS_BIT_LENGTH = 48;
		
		/// <summary>
		/// Indexes into _networkImageList. A node's ImageIndex is compared with them to tell
		/// correct targets, wrong targets and routers apart, as in UpdateControlStates and
		/// EnsureSafeOperation, so their order must match the image order set in
		/// InitializeComponent.
		/// </summary>
		internal const int				IMAGE_DEVICE_CORRECT_TARGET = 0;
		internal const int				IMAGE_DEVICE_WRONG_TARGET = 1;
		internal const int				IMAGE_DEVICE_ROUTER = 2;
		internal const int				IMAGE_GATEWAY_DONTKNOW = 3;
		internal const int				IMAGE_GATEWAY_OFFLINE = 4;
		internal const int				IMAGE_GATEWAY_ONLINE = 5;
		internal const int				IMAGE_DEVICE_TCP_CORRECT_TARGET = 6;
		internal const int				IMAGE_DEVICE_TCP_WRONG_TARGET = 7;

		/// <summary>
		/// Command GUID that CanExecuteStandardCommand and ExecuteStandardCommand treat as delete,
		/// which runs DeleteSelectedDevice.
		/// </summary>
		readonly static Guid			GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

		// The communication settings being in the query online mode
		private IOnlineDevice			_onldev = null;

		GatewayConfig.LocalIPCheck		_localIpCheck = new LocalIPCheck();

		private System.Windows.Forms.Label label1;
		private AutoCompleteComboBox _networkPathComboBox;
		private System.Windows.Forms.ImageList _networkImageList;
		private System.Windows.Forms.Timer _updateTimer;
		private System.Windows.Forms.Button _setActivePathButton;
		private System.Windows.Forms.Button _addGatewayButton;
		private System.Windows.Forms.Button _addDeviceButton;
		private System.Windows.Forms.Button _scanNetworkButton;
		private System.ComponentModel.IContainer components;

		private DeviceCommunicationEditor	_comEditor;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.CheckBox _storeNetworkPathLocallyCheckBox;
		private System.Windows.Forms.CheckBox _secureOnlineModeCheckBox;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private TreeTableView _networkPathTreeTableView;
		private System.Windows.Forms.RichTextBox _networkPathRichTextBox;
		/// <summary>
		/// Gateway entries that DeleteSelectedDevice removes together with the gateway node.
		/// </summary>
		private GatewayUpdateItemList		_gatewayUpdateItemList = new GatewayUpdateItemList();
		private System.Windows.Forms.Label _lbFilter;
		private System.Windows.Forms.ComboBox _cbFilterType;
		private ComboBox _cbSortingOrder;
		private Label _lbSorting;
		/// <summary>
		/// Tree of gateways and devices shown in _networkPathTreeTableView; Reload replaces it with
		/// a new instance each time. OnHandleCreated and OnHandleDestroyed use it without a null
		/// check, so Reload must have built it before the window handle is created.
		/// </summary>
		private NetworkModel				_networkModel;
		#endregion

		#region Constructor/Destructor
		/// <summary>
		/// Builds the designer controls and keeps the owning editor, which supplies the device
		/// object, the editor frame, the other pages and the scan tracking used throughout this
		/// page.
		/// </summary>
		public CommunicationPage(DeviceCommunicationEditor communicationEditor)
		{
			InitializeComponent();
			_comEditor = communicationEditor;

			// Because the constructor can become a deep call stack, I do not want to have any timers running when
			// the constructor gets called. Otherwise it is possible that at a random time the call stack gets
			// extremly deep and this causes stack overflow and crashes the application.
			// I restart the timer inside OnVisibleChanged and OnDestroyed, in the constructor the timer should be stopped!
			_updateTimer.Stop(); 

			// The tick handler is attached only after the stop, so no tick reaches
			// _updateTimer_Tick before OnVisibleChanged starts the timer.
			EventHandler extHandlerUpdateTimerTick = new EventHandler(this._updateTimer_Tick);
			this._updateTimer.Tick += extHandlerUpdateTimerTick;
		}

		
		/// <summary>
		/// Reacts to address changes from elsewhere. The active path is cleared only for this
		/// editor's own object, except when the new address equals the current one or the page
		/// itself is writing it.
		/// </summary>
		void OnDeviceAddressChanging(object sender, DeviceAddressChangingEventArgs e)
		{
			// Ignore the event while the page itself writes the address, in Reload or in
			// OnActivePathChanged, so its own write doesn't clear the path it just set.
			if (s_bInUpdate) return;

			// if the new device address is the same as the active path, do nothing
			if (_networkModel != null 
				&& _networkModel.ActiveDeviceNode != null
				&& _networkModel.ActiveDeviceNode.DeviceAddress != null 
				&& e.DeviceAddress != null 
				&& e.DeviceAddress.ToString() == _networkModel.ActiveDeviceNode.DeviceAddress.ToString()) 
			{
				return;
			}

			// Events for other device objects end here, and so does every event while the editor
			// has no frame.
			if (_comEditor.DeviceEditorFrame == null || e.ObjectGuid != _comEditor.DeviceEditorFrame.Editor.ObjectGuid)
				return;

            // Listeners are told before the model clears its active node; this event is raised
            // directly, not through RaiseActivePathChanged.
            if (ActivePathChanged != null)
			{
				ActivePathChanged(this, new EventArgs());
			}

			_networkModel.SetActiveDevice(null, false, true);
		}
        #endregion

		#region Protected methods
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed; the event subscriptions are removed in
			// OnHandleDestroyed.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommunicationPage));
			this.label1 = new System.Windows.Forms.Label();
			this._networkPathComboBox = new PELTELOR.ElreVia.Controls.Controls.AutoCompleteComboBox();
			this._setActivePathButton = new System.Windows.Forms.Button();
			this._addGatewayButton = new System.Windows.Forms.Button();
			this._addDeviceButton = new System.Windows.Forms.Button();
			this._scanNetworkButton = new System.Windows.Forms.Button();
			this._networkImageList = new System.Windows.Forms.ImageList(this.components);
			this._updateTimer = new System.Windows.Forms.Timer(this.components);
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this._storeNetworkPathLocallyCheckBox = new System.Windows.Forms.CheckBox();
			this._secureOnlineModeCheckBox = new System.Windows.Forms.CheckBox();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this._networkPathTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._networkPathRichTextBox = new System.Windows.Forms.RichTextBox();
			this._lbFilter = new System.Windows.Forms.Label();
			this._cbFilterType = new System.Windows.Forms.ComboBox();
			this._cbSortingOrder = new System.Windows.Forms.ComboBox();
			this._lbSorting = new System.Windows.Forms.Label();
			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _networkPathComboBox
			// 
			resources.ApplyResources(this._networkPathComboBox, "_networkPathComboBox");
			this._networkPathComboBox.Name = "_networkPathComboBox";
			this._networkPathComboBox.AcceptEdit += new System.EventHandler(this._networkPathComboBox_AcceptEdit);
			this._networkPathComboBox.CancelEdit += new System.EventHandler(this._networkPathComboBox_CancelEdit);
			this._networkPathComboBox.SelectionChangeCommitted += new System.EventHandler(this._networkPathComboBox_SelectionChangeCommitted);
			// 
			// _setActivePathButton
			// 
			resources.ApplyResources(this._setActivePathButton, "_setActivePathButton");
			this._setActivePathButton.Name = "_setActivePathButton";
			this._setActivePathButton.Click += new System.EventHandler(this._setActivePathButton_Click);
			// 
			// _addGatewayButton
			// 
			resources.ApplyResources(this._addGatewayButton, "_addGatewayButton");
			this._addGatewayButton.Name = "_addGatewayButton";
			this._addGatewayButton.Click += new System.EventHandler(this._addGatewayButton_Click);
			// 
			// _addDeviceButton
			// 
			resources.ApplyResources(this._addDeviceButton, "_addDeviceButton");
			this._addDeviceButton.Name = "_addDeviceButton";
			this._addDeviceButton.Click += new System.EventHandler(this._addDeviceButton_Click);
			// 
			// _scanNetworkButton
			// 
			resources.ApplyResources(this._scanNetworkButton, "_scanNetworkButton");
			this._scanNetworkButton.Name = "_scanNetworkButton";
			this._scanNetworkButton.Click += new System.EventHandler(this._scanNetworkButton_Click);
			// 
			// _networkImageList
			// 
			this._networkImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_networkImageList.ImageStream")));
			this._networkImageList.TransparentColor = System.Drawing.Color.Transparent;
			this._networkImageList.Images.SetKeyName(0, "DeviceCorrectTarget.bmp");
			this._networkImageList.Images.SetKeyName(1, "DeviceWrongTarget.bmp");
			this._networkImageList.Images.SetKeyName(2, "Router.bmp");
			this._networkImageList.Images.SetKeyName(3, "");
			this._networkImageList.Images.SetKeyName(4, "");
			this._networkImageList.Images.SetKeyName(5, "");
			this._networkImageList.Images.SetKeyName(6, "DeviceTcpCorrectTarget.bmp");
			this._networkImageList.Images.SetKeyName(7, "DeviceTcpWrongTarget.bmp");
			// 
			// _updateTimer
			// 
			this._updateTimer.Enabled = true;
			this._updateTimer.Interval = 200;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this._storeNetworkPathLocallyCheckBox);
			this.panel1.Controls.Add(this._secureOnlineModeCheckBox);
			this.panel1.Name = "panel1";
			// 
			// _storeNetworkPathLocallyCheckBox
			// 
			resources.ApplyResources(this._storeNetworkPathLocallyCheckBox, "_storeNetworkPathLocallyCheckBox");
			this._storeNetworkPathLocallyCheckBox.Name = "_storeNetworkPathLocallyCheckBox";
			this._storeNetworkPathLocallyCheckBox.UseVisualStyleBackColor = true;
			this._storeNetworkPathLocallyCheckBox.CheckedChanged += new System.EventHandler(this._storeNetworkPathLocallyCheckBox_CheckedChanged);
			// 
			// _secureOnlineModeCheckBox
			// 
			resources.ApplyResources(this._secureOnlineModeCheckBox, "_secureOnlineModeCheckBox");
			this._secureOnlineModeCheckBox.Name = "_secureOnlineModeCheckBox";
			this._secureOnlineModeCheckBox.UseVisualStyleBackColor = true;
			this._secureOnlineModeCheckBox.CheckedChanged += new System.EventHandler(this._secureOnlineModeCheckBox_CheckedChanged);
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this._networkPathTreeTableView);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this._networkPathRichTextBox);
			this.splitContainer1.TabStop = false;
			// 
			// _networkPathTreeTableView
			// 
			this._networkPathTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._networkPathTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._networkPathTreeTableView, "_networkPathTreeTableView");
			this._networkPathTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._networkPathTreeTableView.ForceFocusOnClick = false;
			this._networkPathTreeTableView.GridLines = false;
			this._networkPathTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._networkPathTreeTableView.HideSelection = false;
			this._networkPathTreeTableView.ImmediateEdit = false;
			this._networkPathTreeTableView.Indent = 20;
			this._networkPathTreeTableView.KeepColumnWidthsAdjusted = true;
			this._networkPathTreeTableView.Model = null;
			this._networkPathTreeTableView.MultiSelect = false;
			this._networkPathTreeTableView.Name = "_networkPathTreeTableView";
			this._networkPathTreeTableView.NoSearchStrings = false;
			this._networkPathTreeTableView.OpenEditOnDblClk = false;
			this._networkPathTreeTableView.ReadOnly = false;
			this._networkPathTreeTableView.Scrollable = true;
			this._networkPathTreeTableView.ShowLines = true;
			this._networkPathTreeTableView.ShowPlusMinus = true;
			this._networkPathTreeTableView.ShowRootLines = true;
			this._networkPathTreeTableView.ToggleOnDblClk = false;
			this._networkPathTreeTableView.SelectionChanged += new System.EventHandler(this._networkPathTreeTableView_SelectionChanged);
			this._networkPathTreeTableView.DoubleClick += new System.EventHandler(this._networkPathTreeTableView_DoubleClick);
			this._networkPathTreeTableView.MouseUp += new System.Windows.Forms.MouseEventHandler(this._networkPathTreeTableView_MouseUp);
			// 
			// _networkPathRichTextBox
			// 
			resources.ApplyResources(this._networkPathRichTextBox, "_networkPathRichTextBox");
			this._networkPathRichTextBox.Name = "_networkPathRichTextBox";
			this._networkPathRichTextBox.ReadOnly = true;
			this._networkPathRichTextBox.TabStop = false;
			// 
			// _lbFilter
			// 
			resources.ApplyResources(this._lbFilter, "_lbFilter");
			this._lbFilter.Name = "_lbFilter";
			// 
			// _cbFilterType
			// 
			resources.ApplyResources(this._cbFilterType, "_cbFilterType");
			this._cbFilterType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbFilterType.FormattingEnabled = true;
			this._cbFilterType.Items.AddRange(new object[] {
            resources.GetString("_cbFilterType.Items"),
            resources.GetString("_cbFilterType.Items1")});
			this._cbFilterType.Name = "_cbFilterType";
			this._cbFilterType.SelectedIndexChanged += new System.EventHandler(this._cbFilterType_SelectedIndexChanged);
			// 
			// _cbSortingOrder
			// 
			resources.ApplyResources(this._cbSortingOrder, "_cbSortingOrder");
			this._cbSortingOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbSortingOrder.FormattingEnabled = true;
			this._cbSortingOrder.Items.AddRange(new object[] {
            resources.GetString("_cbSortingOrder.Items"),
            resources.GetString("_cbSortingOrder.Items1")});
			this._cbSortingOrder.Name = "_cbSortingOrder";
			this._cbSortingOrder.SelectedIndexChanged += new System.EventHandler(this._cbSortingOrder_SelectedIndexChanged);
			// 
			// _lbSorting
			// 
			resources.ApplyResources(this._lbSorting, "_lbSorting");
			this._lbSorting.Name = "_lbSorting";
			// 
			// CommunicationPage
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._cbSortingOrder);
			this.Controls.Add(this._cbFilterType);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this._scanNetworkButton);
			this.Controls.Add(this._addDeviceButton);
			this.Controls.Add(this._addGatewayButton);
			this.Controls.Add(this._setActivePathButton);
			this.Controls.Add(this._networkPathComboBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._lbSorting);
			this.Controls.Add(this._lbFilter);
			this.Name = "CommunicationPage";
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		
		/// <summary>
		/// Runs the 200 ms refresh timer only while the page is visible. Together with the stops in
		/// the constructor and OnHandleDestroyed, this is the one place where the timer starts.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			Debug.Assert(_updateTimer!=null);

			if(Visible == true)
			{
				_updateTimer.Start();
			}
			else
			{
				_updateTimer.Stop();
			}

			base.OnVisibleChanged (e);
		}
		
		/// <summary>
		/// Wires the page to the model and the environment once a window handle exists: login and
		/// logout of the online device toggle the set-active button, the model's path events are
		/// forwarded, and address changes of any device are watched. OnHandleDestroyed removes each
		/// of these subscriptions, so a recreated handle doesn't subscribe twice.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// _onldev is set only after GetOnlineDevice ran, normally from Reload; while it is
			// still null, login and logout are not observed.
			if (_onldev != null)
			{
				_onldev.AfterDeviceLogin += new AfterDeviceLoginEventHandler(AfterDeviceLogin);	
				_onldev.AfterDeviceLogout += new AfterDeviceLogoutEventHandler(AfterDeviceLogout);	
			}
			// The first Reload finds no model and subscribes nothing, so these lines give the
			// first model its handlers; later Reloads move the handlers to each new model
			// themselves.
			_networkModel.BeforeActivePathChanged += new BeforeActivePathChangedHandler(OnBeforeActivePathChanged);
			_networkModel.ActivePathChanged += new ActivePathChangedHandler(OnActivePathChanged);
			_networkPathTreeTableView.Model = _networkModel;
			_networkPathTreeTableView.KeyUp += new KeyEventHandler(_networkPathTreeTableView_KeyUp);

			UpdateControlStates();

			_networkPathTreeTableView.ExpandAll();

			// The secure online mode option is hidden when the helper reports it disabled for this
			// device object; Reload only decides whether it is enabled and checked.
			_secureOnlineModeCheckBox.Visible = !DeviceCommunicationHelper.IsSecureOnlineModeDisabled(_comEditor.GetDeviceObject(false));

			APEnvironment.DeviceMgr.DeviceAddressChanging += new DeviceAddressChangingEventHandler(this.OnDeviceAddressChanging);
		}

		private void _networkPathTreeTableView_KeyUp(object sender, KeyEventArgs e)
		{
			// Escape on a single selected gateway node ends that gateway's running resolve; every
			// other key is left unhandled for the view.
			if (e.KeyCode == Keys.Escape)
			{
				e.Handled = true;
				if (_networkPathTreeTableView.SelectedNodes != null && _networkPathTreeTableView.SelectedNodes.Count == 1)
				{
					TreeTableViewNode ttvNode = _networkPathTreeTableView.SelectedNodes[0];
					GatewayNetworkNode gwNode = _networkPathTreeTableView.GetModelNode(ttvNode) as GatewayNetworkNode;
					if (gwNode != null && gwNode.Gateway is IGateway3)
					{
						// The editor's scan tracking is refreshed first, so IsGatewayScanning
						// reports the current state. Only an IGateway3 gateway that still scans is
						// told to finish, with 50 and the use case stored by the last scan
						// starter.
						_comEditor.RefreshScanningGateways();
						if (_comEditor.IsGatewayScanning(gwNode.Gateway.GatewayGuid))
						{
							((IGateway3)(gwNode.Gateway)).FinishResolveOperation(50, _adjustTimeoutUseCase);
						}
					}
				}
			}
			else
			{
				e.Handled = false;
			}
		}

		/// <summary>
		/// After logout the set-active button depends only on whether a device node is selected;
		/// after login it is disabled, matching UpdateControlStates, which allows activation only
		/// while no connection exists.
		/// </summary>
		private void AfterDeviceLogout(object sender, OnlineEventArgs e)
		{
			_setActivePathButton.Enabled = (this.SelectedNetworkNode != null && this.SelectedNetworkNode is DeviceNetworkNode);
		}

		private void AfterDeviceLogin(object sender, OnlineEventArgs e)
		{
			_setActivePathButton.Enabled = false;
		}
		
		/// <summary>
		/// Fetches the online device of the edited object once and caches it in _onldev. On failure
		/// it writes a debug line and returns null, and the next call tries again.
		/// </summary>
		internal IOnlineDevice GetOnlineDevice()
		{
			if (_onldev == null)
			{
				try
				{
					_onldev = APEnvironment.OnlineMgr.GetOnlineDevice(_comEditor.DeviceEditorFrame.Editor.ObjectGuid);
				}
				catch (Exception exception)
				{
					System.Diagnostics.Debug.WriteLine("CommPage: " + exception.Message);
				}
			}
			return _onldev;
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			// The timer is stopped here and restarted only through OnVisibleChanged,
			// so no tick runs after the handle is gone.
			_updateTimer.Stop();

			// Removing a delegate built from the same method and target drops the one added in
			// OnHandleCreated or Reload; the view is detached from the model before the handle
			// goes away.
			_networkModel.BeforeActivePathChanged -= new BeforeActivePathChangedHandler(OnBeforeActivePathChanged);
			_networkModel.ActivePathChanged -= new ActivePathChangedHandler(OnActivePathChanged);
			_networkPathTreeTableView.Model = null;

			if (_onldev != null)
			{
				_onldev.AfterDeviceLogin -= new AfterDeviceLoginEventHandler(AfterDeviceLogin);	
				_onldev.AfterDeviceLogout -= new AfterDeviceLogoutEventHandler(AfterDeviceLogout);	
			}

			APEnvironment.DeviceMgr.DeviceAddressChanging -= new DeviceAddressChangingEventHandler(this.OnDeviceAddressChanging);
			
			base.OnHandleDestroyed (e);
		}

		#region Public methods
		
		public string PageName 
		{
			get
			{
				// Localized page title, read from the string resources each time it is asked for.
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PageName");
			}
		}
		
		public System.Drawing.Icon Icon 
		{
			get
			{
                return null;				
			}
		}

        public Control Control 
		{
			get
			{
				return this;
			}
		}


		/// <summary>
		/// Rebuilds the network model from the device object: the device ID and type go into the
		/// model for its target checks, the storage and secure mode checkboxes follow the settings,
		/// the node matching the stored gateway and address becomes active and selected, and then
		/// the stored filter and sort order are applied. s_bInUpdate stays raised for the whole
		/// rebuild, so the change handlers fired by these control updates don't write back into the
		/// settings.
		/// </summary>
		public void Reload()
		{
			// GetDeviceObject(false) is the read access used here; the writing handlers call it
			// with true and handle a null result as no write access.
			IDeviceObject			comSettingsDev = _comEditor.GetDeviceObject(false);
			ICommunicationSettings	settings = comSettingsDev.CommunicationSettings;
			GetOnlineDevice();

			// Both values stay -1 when the ID or type can't be read; otherwise the ID text is
			// parsed as hex, so 1A gives 26.
			long deviceIDCurrent = -1;
			long deviceTypeCurrent = -1;
			try
			{
				deviceIDCurrent = Convert.ToInt64(DeviceCommunicationHelper.GetDeviceID(comSettingsDev), 16);
				deviceTypeCurrent = comSettingsDev.DeviceIdentification.Type;
			}
			catch
			{
			}
			
			_networkPathTreeTableView.BeginUpdate();
			s_bInUpdate = true;
			try
			{
				// The old model's handlers are removed here and attached to the new model only
				// when an old one existed; the first model gets them in OnHandleCreated.
				bool			bModelExisted = false;
				if(_networkModel != null)
				{
					bModelExisted = true;
					_networkModel.BeforeActivePathChanged-=new BeforeActivePathChangedHandler(OnBeforeActivePathChanged);
					_networkModel.ActivePathChanged-=new ActivePathChangedHandler(OnActivePathChanged);
				}

				// The path text is cleared; UpdateControlStates fills it again from the selection
				// once the update ends.
				_networkPathComboBox.Text = "";
				_networkModel = new NetworkModel(_networkImageList, deviceIDCurrent, deviceTypeCurrent);

				ICommunicationSettingsWithStorageLocation commSettingsWithLocation = settings as ICommunicationSettingsWithStorageLocation;
				
				// Only settings that know a storage location can be stored locally; for any other
				// settings the box is disabled and unchecked.
				if (commSettingsWithLocation != null)
				{
					_storeNetworkPathLocallyCheckBox.Enabled			=  true;
					_storeNetworkPathLocallyCheckBox.Checked			=  commSettingsWithLocation.SaveLocally;
				}
				else
				{
					_storeNetworkPathLocallyCheckBox.Enabled			=  false;
					_storeNetworkPathLocallyCheckBox.Checked			=  false;
				}

				
				_secureOnlineModeCheckBox.Enabled					=  DeviceCommunicationHelper.HasSecureOnlineMode(settings, comSettingsDev);
				_secureOnlineModeCheckBox.Checked					=  DeviceCommunicationHelper.GetSecureOnlineMode(settings, comSettingsDev);
	
				_networkPathTreeTableView.Model = _networkModel;
				
				_networkModel.Rebuild();

				DeviceNetworkNode activeNode = null;
				// activeNode stays null without settings or without an address; the model then has
				// no active device, and the SelectedNetworkNode setter ignores null, so the
				// selection is left alone.
				if(settings != null)
				{
					Guid	gwCurrentGWGuid = settings.Gateway;
					if (settings.Address != null)
					{
						activeNode = _networkModel.FindDevice(settings.Gateway, settings.Address);
					}
				}

				_networkModel.ActiveDeviceNode = activeNode;
				this.SelectedNetworkNode = activeNode;

                // Setting the combo boxes fires their handlers, which return early because
                // s_bInUpdate is set, so filtering and sorting are called here directly.
                // FilterNetworkModel selects the first top-level node, which replaces the
                // selection made just above whenever the model has any top-level node.
                this.CommSettingFilter = GetCommSettingFilter(settings);
                this.CommSettingSorting = GetCommSettingSorting(settings);
                FilterNetworkModel();
                SortNetworkModel();

				if(bModelExisted == true)
				{
					_networkModel.BeforeActivePathChanged+=new BeforeActivePathChangedHandler(OnBeforeActivePathChanged);
					_networkModel.ActivePathChanged+=new ActivePathChangedHandler(OnActivePathChanged);
				}
			}
			finally
			{
				s_bInUpdate = false;
				_networkPathTreeTableView.EndUpdate();
			}

			// Called after the flag is reset, since UpdateControlStates does nothing while
			// s_bInUpdate is set.
			UpdateControlStates();
		}
		
		/// <summary>
		/// Lets other classes see the shared update flag, which handlers writing settings also
		/// raise, not only Reload.
		/// </summary>
		internal static bool IsReloading
		{
			get { return s_bInUpdate; }
		}

        /// <summary>
        /// Nothing to save here: the handlers write into the device object's settings as soon as a
        /// value changes.
        /// </summary>
        public void Save(bool bCommit)
		{		
		}

        public IDeviceEditorFrame DeviceEditorFrame
		{
			get {return _comEditor.DeviceEditorFrame;}
		}

		/// <summary>
		/// Returns the image at one of the IMAGE_ indexes; an index outside the list throws.
		/// </summary>
		internal System.Drawing.Image GetNetworkImage(int nImageIndex)
		{
			return _networkImageList.Images[nImageIndex];
		}
		
		/// <summary>
		/// The getter returns the model node behind the first selected view node, or null without a
		/// selection. The setter scrolls the matching view node into view and selects it; null, or
		/// a node without a view node, leaves the selection unchanged.
		/// </summary>
		internal NetworkNode SelectedNetworkNode
		{
			get
			{

				if (_networkPathTreeTableView.SelectedNodes.Count > 0)
				{
					return (NetworkNode)(_networkPathTreeTableView.GetModelNode(_networkPathTreeTableView.SelectedNodes[0]));
				}				
				return null;
			}
			set
			{
				if (value != null)
				{
					TreeTableViewNode viewNode = _networkPathTreeTableView.GetViewNode(value);
					if (viewNode != null)
					{
						viewNode.EnsureVisible(0);
						viewNode.Selected = true;
					}
				}
			}
		}

		/// <summary>
		/// Recomputes buttons, filter and sort boxes, path text and property text for the selected
		/// node. By default scan is off, add device is on for any selection and set active is off;
		/// set active is turned on only for a device node whose image marks a correct target while
		/// no online connection exists. The property pane lists node name first, then address,
		/// target ID and target type for devices, then the remaining properties in key order, each
		/// as a bold caption line followed by its value.
		/// </summary>
		private void UpdateControlStates()
		{
			if(s_bInUpdate==true)
				return;
			
			NetworkNode networkNode = SelectedNetworkNode;
			_networkPathRichTextBox.Clear();

			_scanNetworkButton.Enabled = false;
			_addDeviceButton.Enabled = (networkNode != null);
			_setActivePathButton.Enabled = false;
						
			if (networkNode is DeviceNetworkNode)
			{
				if (_onldev == null || _onldev.IsConnected == false)
				{
					if (((DeviceNetworkNode)networkNode).ImageIndex ==  IMAGE_DEVICE_CORRECT_TARGET || ((DeviceNetworkNode)networkNode).ImageIndex ==  IMAGE_DEVICE_TCP_CORRECT_TARGET)
					{					
						_setActivePathButton.Enabled = true;
					}
				}
			}

			if(networkNode!=null)
			{
				// Not disposed: Mono's rich text box paints its text with the font it was given.
				Font boldFont = new Font(this.Font, FontStyle.Bold);
				{
					// Placeholder in case a lookup fails; since each lookup follows a ContainsKey
					// check, TryGetValue overwrites it every time.
					string propValue = "N/A";
					
					// The sorted dictionary keeps the remaining properties in key order for the
					// final loop; each entry printed earlier is removed so it doesn't appear
					// twice.
					SortedDictionary<string, string> sortedProperties = new SortedDictionary<string, string>();
					networkNode.FillPropertyTable(sortedProperties);

					if (sortedProperties.ContainsKey(Strings.PropertyNodeName))
					{
						_networkPathRichTextBox.SelectionFont = boldFont;
						_networkPathRichTextBox.SelectedText = Strings.PropertyNodeName + ":\n";
						_networkPathRichTextBox.SelectionFont = this.Font;
						sortedProperties.TryGetValue(Strings.PropertyNodeName, out propValue);
						_networkPathRichTextBox.SelectedText = propValue + "\n\n";
						
						sortedProperties.Remove(Strings.PropertyNodeName);
					}

					if (networkNode is DeviceNetworkNode)
					{
						if (sortedProperties.ContainsKey(Strings.PropertyAddress))
						{
							propValue = "N/A";
							_networkPathRichTextBox.SelectionFont = boldFont;
							_networkPathRichTextBox.SelectedText = Strings.PropertyAddress + ":\n";
							_networkPathRichTextBox.SelectionFont = this.Font;
							sortedProperties.TryGetValue(Strings.PropertyAddress, out propValue);
							_networkPathRichTextBox.SelectedText = propValue + "\n\n";
						
							sortedProperties.Remove(Strings.PropertyAddress);
						}
						try
						{
							if (sortedProperties.ContainsKey(Strings.PropertyTargetId))
							{
								propValue = "N/A";
								if (sortedProperties.TryGetValue(Strings.PropertyTargetId, out propValue))
								{
									// A target ID is reformatted only when it has 11 characters
									// and a 16# prefix: 16#0000100A becomes 0000 100A, eight hex
									// digits in two groups of four. Any other form stays in the
									// dictionary and the final loop prints it unchanged.
									if (propValue.Length == 11 && propValue.StartsWith("16#"))
									{
										propValue = propValue.Substring(3);
										propValue = propValue.Insert(4, " ");
										_networkPathRichTextBox.SelectionFont = boldFont;
										_networkPathRichTextBox.SelectedText = Strings.PropertyTargetId + ":\n";
										_networkPathRichTextBox.SelectionFont = this.Font;
										_networkPathRichTextBox.SelectedText = propValue + "\n\n";
						
										sortedProperties.Remove(Strings.PropertyTargetId);
									}
								}
							}
						}
						catch
						{
						}

						try
						{
							if (sortedProperties.ContainsKey(Strings.PropertyTargetType))
							{
								propValue = "N/A";
								if (sortedProperties.TryGetValue(Strings.PropertyTargetType, out propValue))
								{
									// A 16# type value is shown in decimal, so 16#1F becomes 31.
									// If parsing fails, the entry stays in the dictionary and the
									// final loop prints it as given.
									if (propValue.Length > 3 && propValue.StartsWith("16#"))
									{
										propValue = propValue.Substring(3);
										long typeNumber = 0;
										if (Int64.TryParse(propValue, NumberStyles.HexNumber, null,  out typeNumber))
										{
											_networkPathRichTextBox.SelectionFont = boldFont;
											_networkPathRichTextBox.SelectedText = Strings.PropertyTargetType + ":\n";
											_networkPathRichTextBox.SelectionFont = this.Font;
											_networkPathRichTextBox.SelectedText = typeNumber.ToString() + "\n\n";
						
											sortedProperties.Remove(Strings.PropertyTargetType);
										}
									}
								}
							}
						}
						catch
						{
						}
					}


					foreach (KeyValuePair<string, string> kvp in sortedProperties) 
					{
						_networkPathRichTextBox.SelectionFont = boldFont;
						_networkPathRichTextBox.SelectedText = kvp.Key + ":\n";
						_networkPathRichTextBox.SelectionFont = this.Font;
						_networkPathRichTextBox.SelectedText = kvp.Value + "\n\n";
					}
				}
				
				if (networkNode is GatewayNetworkNode)
				{
					// Holds the negation of NetworkScanInProgress, true while the gateway is idle,
					// so the filter, sort, add and scan controls are enabled only when no scan
					// runs on it.
					bool bScanInProgress = !((GatewayNetworkNode)networkNode).NetworkScanInProgress;
					// suppress changes of the filter during a running scan to prevent that the current selection inside the network model becomes invalid
					_cbFilterType.Enabled = bScanInProgress;
					_cbSortingOrder.Enabled = bScanInProgress;
					// suppress changes of the gateways and devices during a running scan request to prevent that the current selection inside the network model becomes invalid
					_addDeviceButton.Enabled = bScanInProgress;
					_addGatewayButton.Enabled = bScanInProgress;
					_scanNetworkButton.Enabled = bScanInProgress;

					// The path text shows where the selected node sits in the model; typing a path
					// back into the box selects by the same form through SelectNetworkPath.
					_networkPathComboBox.Text = _networkModel.GetNetworkPath(networkNode);
				}
				else if (networkNode.Parent != null)
				{
					// For a node below a gateway, the gateway above it decides the same states;
					// the add-gateway button keeps whatever state it had.
					GatewayNetworkNode gwNode = NetworkModelHelper.GetGatewayNode(networkNode);
					if (gwNode != null)
					{
						// suppress changes of the filter during a running scan to prevent that the current selection inside the network model becomes invalid
						_cbFilterType.Enabled = !gwNode.NetworkScanInProgress;
						_cbSortingOrder.Enabled = _cbFilterType.Enabled;
						// suppress changes of the gateways and devices during a running scan request to prevent that the current selection inside the network model becomes invalid
						_addDeviceButton.Enabled = _cbFilterType.Enabled;
						_scanNetworkButton.Enabled = _cbFilterType.Enabled;
						_networkPathComboBox.Text = _networkModel.GetNetworkPath(networkNode);
					}
				}
			}
		}
		
		/// <summary>
		/// Asks the page's listeners whether the active path may change. Returns false only when a
		/// listener recorded an exception in the arguments, and true when nobody listens.
		/// </summary>
		protected bool RaiseBeforeActivePathChanged()
		{
			CancelEventArgsEx e=new CancelEventArgsEx();
			if(this.BeforeActivePathChanged!=null)
			{
				BeforeActivePathChanged(this, e);
				// fix for CDS-17948	ab 003.000
				if(e.Exception!=null)
					return false;
			}
			return true;
		}
		
		protected void RaiseActivePathChanged()
		{
			if(this.ActivePathChanged!=null)
			{
				ActivePathChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// Model hook before the active device changes. A refusal by the page's listeners cancels
		/// the change. While the page itself updates, or when the path is stored locally, no write
		/// access is needed; otherwise a device object that can't be opened for writing also
		/// cancels it.
		/// </summary>
		private void OnBeforeActivePathChanged(
			Object sender,
			CancelEventArgsEx e)
		{
			if(RaiseBeforeActivePathChanged()==false)
			{
				// fix for CDS-17948	ab 003.000
				e.Cancel(new Exception(Strings.ActivePathCancelled));
			}

			if (s_bInUpdate) return;
			if (_storeNetworkPathLocallyCheckBox.Checked) return;

			if ( _comEditor.GetDeviceObject(true) == null )
			{
				// fix for CDS-17948	ab 003.000
				e.Cancel(new Exception("Device object not writeable"));
			}
		}

		/// <summary>
		/// Writes the model's new active device into the device object: the node's gateway GUID and
		/// address, its name and scan information, and remembers address and name as the last
		/// active device. With no active node, the last name is taken from the settings and gateway
		/// and address are reset. Locally stored paths use the read access object, others need
		/// write access; a null object skips every write, but listeners are still notified at the
		/// end.
		/// </summary>
		private void OnActivePathChanged(Object sender, EventArgs e)
		{
			if(s_bInUpdate==false)
			{
				IDeviceObject deviceObject;
				if(_storeNetworkPathLocallyCheckBox.Checked==true)
				{
					deviceObject = _comEditor.GetDeviceObject(false);
				}
				else
				{
					deviceObject = _comEditor.GetDeviceObject(true);
				}
				if(deviceObject!=null)
				{
					// Raised so that change events caused by these writes are ignored, for example
					// OnDeviceAddressChanging clearing the path that is just being stored.
					s_bInUpdate = true;
					try
					{

					DeviceNetworkNode	devNode = _networkModel.ActiveDeviceNode;
					if (devNode != null)
					{
						// The address and name stored here are what DeviceCallback compares found
						// devices with, to reactivate the last active device after a scan.
						OptionsHelper.LastActiveDeviceAddress = devNode.DeviceAddress.ToString();
						OptionsHelper.LastActiveDeviceName = devNode.Name;

						GatewayNetworkNode	gwNode = NetworkModelHelper.GetGatewayNode(devNode);
						if (gwNode != null)
						{
							// Gateway and address are written only when the node has a gateway
							// above it; without one, the settings keep their previous gateway and
							// address.
							deviceObject.CommunicationSettings.Gateway = gwNode.Gateway.GatewayGuid;
							deviceObject.CommunicationSettings.Address = devNode.DeviceAddress;
						}

						// das setzen des Device-Name wird erst nach dem Einloggen komplett zum laufen gebracht. Sollte der
						// Namen aber nach dem auswählen im Editor gewechselt werden, bereits jetzt ausführen:
						SetDeviceNameToDeviceObject(deviceObject, devNode.Name);
						UpdateScanInformation(deviceObject, devNode);
					}
					else
					{
						// Without an active node, the last name comes from the project settings
						// behind a storage location, or from the settings themselves when they
						// carry a name; otherwise it stays empty.
						OptionsHelper.LastActiveDeviceAddress = deviceObject.CommunicationSettings.Address.ToString();
						OptionsHelper.LastActiveDeviceName = string.Empty;

						if (deviceObject.CommunicationSettings is ICommunicationSettingsWithStorageLocation)
						{
							ICommunicationSettings2 commSettings2 = ((ICommunicationSettingsWithStorageLocation)deviceObject.CommunicationSettings).ProjectCommunicationSettings as ICommunicationSettings2;
							if (commSettings2 != null)
							{
								OptionsHelper.LastActiveDeviceName = commSettings2.Name;
							}
						}
						else if (deviceObject.CommunicationSettings is ICommunicationSettings2)
						{
							OptionsHelper.LastActiveDeviceName = ((ICommunicationSettings2)deviceObject.CommunicationSettings).Name;
						}

						deviceObject.CommunicationSettings.Gateway = Guid.Empty;
						// The existing address object is reset through SetAddress rather than
						// replaced.
						deviceObject.CommunicationSettings.Address.SetAddress("00");
					}

					// The applications and upload/download pages of the same editor are reset
					// after every path change, when they exist.
					if(_comEditor.ApplicationsPage != null)
					{
						_comEditor.ApplicationsPage.Reset();
					}
					if(_comEditor.UpDownloadPage!=null)
					{
						_comEditor.UpDownloadPage.Reset();
					}
					}
					finally
					{
						s_bInUpdate = false;
					}
				}
			}

			RaiseActivePathChanged();
		}

		/// <summary>
		/// Copies vendor, version, IP address, name, target ID and target type from the node's
		/// property table into a LocalScanInfo, reformatting ID and type as UpdateControlStates
		/// does, and hands it to the helper with tracking mode ScanInformation. Only settings
		/// implementing ICommunicationSettings5 get it, and an exception while reading the
		/// properties skips the update.
		/// </summary>
		private void UpdateScanInformation(IDeviceObject device, DeviceNetworkNode devNode)
		{
			if (device != null && devNode != null && device.CommunicationSettings is ICommunicationSettings5)
			{
                LocalScanInfo scanInfo = new LocalScanInfo();
                SortedDictionary<string, string> sortedProperties = new SortedDictionary<string, string>();
                devNode.FillPropertyTable(sortedProperties);

                scanInfo.DeviceName = ((ICommunicationSettings5)device.CommunicationSettings).Name;

                string tgtID = string.Empty;
                string tgtType = string.Empty;
                try
                {
                    if (sortedProperties.ContainsKey(Strings.PropertyTargetVendor))
                        scanInfo.TargetVendor = sortedProperties[Strings.PropertyTargetVendor];
                    if (sortedProperties.ContainsKey(Strings.PropertyTargetVersion))
                        scanInfo.TargetVersion = sortedProperties[Strings.PropertyTargetVersion];
                    if (sortedProperties.ContainsKey(Strings.PropertyIPAddress))
                        scanInfo.IPAddressAndPort = sortedProperties[Strings.PropertyIPAddress];
                    if (sortedProperties.ContainsKey(Strings.PropertyTargetName))
                        scanInfo.TargetName = sortedProperties[Strings.PropertyTargetName];
                    if (sortedProperties.ContainsKey(Strings.PropertyTargetId))
                    {
                        tgtID = sortedProperties[Strings.PropertyTargetId];
                        if (tgtID.Length == 11 && tgtID.StartsWith("16#"))
                        {
                            tgtID = tgtID.Substring(3);
                            tgtID = tgtID.Insert(4, " ");
                        }
                    }
                    if (sortedProperties.ContainsKey(Strings.PropertyTargetType))
                    {
                        tgtType = sortedProperties[Strings.PropertyTargetType];
                        if (tgtType.Length > 3 && tgtType.StartsWith("16#"))
                        {
                            tgtType = tgtType.Substring(3);
                            long typeNumber = 0;
                            if (Int64.TryParse(tgtType, NumberStyles.HexNumber, null, out typeNumber))
                            {
                                tgtType = typeNumber.ToString();
                            }
                        }
                    }
                    scanInfo.TargetID = tgtID;
                    scanInfo.TargetType = tgtType;
                }
                catch (Exception e)
                {
                    System.Diagnostics.Debug.WriteLine(e.Message);
                    return;
                }

                // activate Tracking
                DeviceCommunicationHelper.UpdateScanInfoAndTrackingMode(scanInfo, device, DeviceTrackingMode.ScanInformation, false);
			}
		}

		private void _storeNetworkPathLocallyCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// Stores the checkbox state in settings that have a storage location. When such
			// settings are missing, the box is unchecked again; when the device object can't be
			// opened for writing, the click is undone by toggling back. Both resets fire this
			// handler again, which returns at this flag check.
			if (s_bInUpdate) return;
			
			IDeviceObject deviceObject = _comEditor.GetDeviceObject(true);
				
			s_bInUpdate = true;
			try
			{
				if(deviceObject != null)
				{
					ICommunicationSettingsWithStorageLocation commSettingsWithLocation = deviceObject.CommunicationSettings as ICommunicationSettingsWithStorageLocation;
					if (commSettingsWithLocation != null)
					{
						commSettingsWithLocation.SaveLocally = _storeNetworkPathLocallyCheckBox.Checked;
					}
					else
					{
						_storeNetworkPathLocallyCheckBox.Checked = false;
					}
				}
				else
				{
					_storeNetworkPathLocallyCheckBox.Checked = !_storeNetworkPathLocallyCheckBox.Checked;
				}
			}
			finally
			{
				s_bInUpdate = false;
			}
		}

		// auto refresh the network path
		private void _updateTimer_Tick(object sender, System.EventArgs e)
		{
			// Each tick, every 200 ms by the designer setting, refreshes the online state of the
			// model's nodes while the page is visible and a model exists.
			if(Visible == false || _networkModel == null)
			{
				return;
			}
			
			_networkModel.UpdateOnlineState();
		}

		private void _networkPathComboBox_AcceptEdit(object sender, System.EventArgs e)
		{
			// Accepting a typed path selects the node with that path; for an unknown path
			// UpdateControlStates puts back the path of the current selection, if there is one.
			// Focus then returns to the tree.
			if (!SelectNetworkPath(_networkPathComboBox.Text))
			{
				UpdateControlStates();
			}
			_networkPathTreeTableView.Focus();
		}

		private void _networkPathComboBox_CancelEdit(object sender, System.EventArgs e)
		{
			// Cancelling discards the typed text by recomputing it from the selection.
			UpdateControlStates();
			_networkPathTreeTableView.Focus();
		}

		private void _networkPathComboBox_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			// Picking a path from the list is handled like accepting an edit.
			if (!SelectNetworkPath(_networkPathComboBox.Text))
			{
				UpdateControlStates();
			}
			_networkPathTreeTableView.Focus();
		}
		
		/// <summary>
		/// Adds a device with an unresolved address and the given name under the selected gateway,
		/// or under the gateway above the selected device, selects the new node and starts a name
		/// scan to resolve it. A selection is required; without a gateway nothing is added.
		/// </summary>
		private void AddDeviceByName(string stName)
		{
			GatewayNetworkNode		gwNode = null;
			Debug.Assert(this.SelectedNetworkNode != null);
			if (this.SelectedNetworkNode is GatewayNetworkNode)
			{
				gwNode = (GatewayNetworkNode)this.SelectedNetworkNode;
			}
			else
			{
				gwNode = NetworkModelHelper.GetGatewayNode(this.SelectedNetworkNode);
			}

			if (gwNode != null)
			{
				IDeviceAddress devAddress = null;
				devAddress = gwNode.Gateway.Driver.CreateDeviceAddress(AddressMode.UNRESOLVED_ADDRESS);
				IDeviceAddress gwAddress = gwNode.Gateway.Driver.CreateDeviceAddress();
				ITargetDescription devDesc = APEnvironment.OnlineMgr.CreateTargetDescription(devAddress, gwAddress, stName);
				this.SelectedNetworkNode = _networkModel.AddDevice(gwNode, devDesc);

				ScanForDeviceByName();
			}
		}

		private void AddDeviceBySystemAddress(string stSystemAddress)
		{
			GatewayNetworkNode		gwNode = null;
			Debug.Assert(this.SelectedNetworkNode != null);
			if (this.SelectedNetworkNode is GatewayNetworkNode)
			{
				gwNode = (GatewayNetworkNode)this.SelectedNetworkNode;
			}
			else
			{
				gwNode = NetworkModelHelper.GetGatewayNode(this.SelectedNetworkNode);
			}
			
			if(gwNode != null)
			{
				// The gateway's driver turns the typed system address into its address type, and
				// an address that can't be used for a connection is rejected before any connection
				// is tried.
				IDeviceAddress	devAddress = gwNode.Gateway.Driver.CreateDeviceAddress(stSystemAddress);
				if (!DeviceAddressHandler.CheckIfValidAddressForConnection(devAddress))
				{
					APEnvironment.MessageService.Error(Strings.InvalidAddressSpecification, "Error_InvalidAddressSpecification");
					return;
				}
		
				// A temporary online device for this gateway and address is created only to read
				// the target's node name, and is disconnected again before leaving.
				IOnlineDevice5	onlDev = (IOnlineDevice5)APEnvironment.OnlineMgr.CreateOnlineDevice(gwNode.Name, devAddress);
				try
				{
					// The wait cursor covers only the connect; the catch resets it as well.
					Cursor = Cursors.WaitCursor;
					onlDev.Connect();
					Cursor = Cursors.Default;
					string	stName = ConfigHelper.ReadConfigString(onlDev, "SysTarget", "NodeName");
					if (stName == null)
					{
						stName = Strings.NewDevice;
					}

					IDeviceAddress gwAddress = gwNode.Gateway.Driver.CreateDeviceAddress();
					ITargetDescription devDesc = APEnvironment.OnlineMgr.CreateTargetDescription(devAddress, gwAddress, stName);
					DeviceNetworkNode devNode = _networkModel.AddDevice(gwNode, devDesc);
					// When AddDevice returns null, the node is looked up by the typed system
					// address instead, so the selection still lands on the device.
					if(devNode == null)
					{
						devNode = _networkModel.FindDevice(gwNode.Gateway.GatewayGuid, stSystemAddress);
					}
					this.SelectedNetworkNode = devNode;
					onlDev.Disconnect();
					// The default name means the node name couldn't be read, so an address scan is
					// started to fill in the device's data.
					if (stName == Strings.NewDevice)
					{
						ScanForDeviceByAddress();
					}
					// Cleared so the finally block doesn't disconnect a second time.
					onlDev = null;
				}
				catch
				{
					// Any failure of connect, read or add ends here; the device is still added
					// with the default name, and a second failure is only reported.
					Cursor = Cursors.Default;
					APEnvironment.MessageService.Error(Strings.Info_NoDeviceResponding, "Info_NoDeviceResponding");
					try
					{
						IDeviceAddress gwAddress = gwNode.Gateway.Driver.CreateDeviceAddress();
						ITargetDescription devDesc = APEnvironment.OnlineMgr.CreateTargetDescription(devAddress, gwAddress, Strings.NewDevice);
						this.SelectedNetworkNode = _networkModel.AddDevice(gwNode, devDesc);
					}
					catch (Exception exception)
					{
						APEnvironment.MessageService.Error(exception.Message, "Error_AddDeviceBySystemAddress");
					}
				}
				finally
				{
					if ((onlDev != null) && onlDev.IsConnected)
					{
						onlDev.Disconnect();
					}
				}
			}		
		}

		/// <summary>
		/// Starts an asynchronous TCP block-driver resolve on the gateway for the given IP address
		/// and port, unless another resolve is pending. _nodeResolverInfo records the request with
		/// an empty name and no old address, so DeviceCallbackResolveBlkDrvAddr adds a new node
		/// instead of replacing one. The gateway row is redrawn to show the running resolve.
		/// </summary>
		private void AddDeviceByTcpIPAddress(IPAddress ipaddress, UInt16 usPort)
		{
			GatewayNetworkNode		gwNode = null;
			Debug.Assert(this.SelectedNetworkNode != null);
			if (this.SelectedNetworkNode is GatewayNetworkNode)
			{
				gwNode = (GatewayNetworkNode)this.SelectedNetworkNode;
			}
			else
			{
				gwNode = NetworkModelHelper.GetGatewayNode(this.SelectedNetworkNode);
			}
			if (gwNode != null && _nodeResolverInfo==null)
			{
				try
				{
					_comEditor.TrackGatewayStartScan(gwNode.Gateway.GatewayGuid, false);
					_nodeResolverInfo = new NodeResolverInfo(ipaddress, usPort, BlockDriverType.TCP, default(BlockDriverFlags), string.Empty, null, false);
					// gwNode is passed as the async state, which ResolveBlkDrvAddrComplete reads
					// back to find the gateway.
					gwNode.BeginResolveBlkDrvAddr(BlockDriverType.TCP, 0, TCP_ADDRESS_BIT_LENGTH, GetIPAddressAndPortBytes(ipaddress, usPort), new DeviceCallbackHandler(this.DeviceCallbackResolveBlkDrvAddr), new AsyncCallback(this.ResolveBlkDrvAddrComplete), gwNode);
					_networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));
					UpdateControlStates();
				}
				catch (Exception exc)
				{
					// Reset so a later add can start a resolve again.
					_nodeResolverInfo = null;
					APEnvironment.MessageService.Error(exc.Message, "Error_AddDeviceByTcpAddress");
				}
			}
		}

		/// <summary>
		/// Packs port and IPv4 address into six bytes, port first with its high byte first. For
		/// address bytes a.b.c.d and port 0x1234 the result is 12 34 a b c d. Only the first four
		/// address bytes are copied, and any failure is swallowed, leaving the remaining bytes
		/// zero.
		/// </summary>
		internal static byte[] GetIPAddressAndPortBytes(System.Net.IPAddress ipaddress, UInt16 usPort)
		{
			byte[] bAddressBytes = new byte[6];
			
			try
			{
				byte[] b = ipaddress.GetAddressBytes();
				bAddressBytes[0] = (byte)(usPort >> 8);
				bAddressBytes[1] = (byte)(usPort >> 0);
				for(int i = 0; i < 6-2; i++)
				{
					bAddressBytes[i+2] = (byte)(b[i]);
				}
			}
			catch{}
			return bAddressBytes;
		}

		/// <summary>
		/// Renames the selected device on the target: it connects, writes the node's NewName into
		/// the NodeName entry, or without bForceName only after the user agrees because the stored
		/// name differs, disconnects, and on result 0 replaces the node by one built with the new
		/// name. A node that was active is made active again and, unless the path is stored
		/// locally, the device object's name and scan info are updated. Returns true only when the
		/// node was replaced.
		/// </summary>
		internal bool ConnectForChangingDeviceName(bool bForceName)
		{
			GatewayNetworkNode	gwNode = null;
			UInt16				result = 0;
			// Callers must have a device node selected; the cast throws for any other node type.
			DeviceNetworkNode	devNode = (DeviceNetworkNode)this.SelectedNetworkNode;
			if (devNode == null || devNode.DeviceAddress == null)
			{
				return false;
			}

			bool bWasActiveAddress = devNode.Active;
			gwNode = NetworkModelHelper.GetGatewayNode(devNode);
			if (gwNode == null)
			{
				APEnvironment.MessageService.Error(Strings.RenamingDeviceFailed, "Error_RenamingDeviceFailed");				
				return false;
			}

			// A separate online device for this gateway and address, independent of the editor's
			// own _onldev.
			IOnlineDevice5	onlDev = (IOnlineDevice5)APEnvironment.OnlineMgr.CreateOnlineDevice(gwNode.Name, devNode.DeviceAddress);

			if (onlDev != null)
			{
                if (!DeviceAddressHandler.CheckIfValidAddressForConnection(onlDev.GetDeviceAddressInUse()))
                {
                    APEnvironment.MessageService.Error(Strings.InvalidAddressSpecification, "Error_InvalidAddressSpecification");
                    return false;
                }

				try
				{
					Cursor = Cursors.WaitCursor;
					onlDev.Connect();
					Cursor = Cursors.Default;
				}
				catch
				{
					APEnvironment.MessageService.Error(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RenamingDeviceFailed") + " " + APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrNoConnection"), "Error_RenamingDeviceFailed");
					Cursor = Cursors.Default;
					return false;
				}

				if (onlDev.IsConnected)
				{
					if (bForceName)
					{
						// With bForceName the new name is written unconditionally; the returned
						// code decides below whether the node is rebuilt.
						result = ConfigHelper.WriteConfigString(onlDev, "SysTarget", "NodeName", devNode.NewName);
					}
					else
					{
						string s = ConfigHelper.ReadConfigString(onlDev, "SysTarget", "NodeName");
						if (s != null && !s.Equals(devNode.NewName))
						{
							if (APEnvironment.MessageService.Prompt(Strings.DeviceNameIsDifferent, PromptChoice.YESNO, PromptResult.YES, "Prompt_DeviceNameIsDifferent") == PromptResult.YES)
							{
								result = ConfigHelper.WriteConfigString(onlDev, "SysTarget", "NodeName", devNode.NewName);
							}
						}
					}

					onlDev.Disconnect();

					// result stays 0 when the target already holds NewName or the user declines
					// the prompt, so the node is rebuilt in those cases too.
					if (result == 0)
					{
						GatewayNetworkNode	gw = NetworkModelHelper.GetGatewayNode(devNode);
						if(gw != null)
						{
							try
							{
								ITargetDescription2 newDevDesc = CreateNewTargetDescription(gw, devNode);
								// The node is removed and added again because its description,
								// which carries the name, is rebuilt rather than edited.
								_networkModel.RemoveDevice(devNode);
								this.SelectedNetworkNode = _networkModel.AddDevice(gw, newDevDesc);
								if (bWasActiveAddress)
								{
									_networkModel.SetActiveDevice(((DeviceNetworkNode)this.SelectedNetworkNode), true, true);

									if (_storeNetworkPathLocallyCheckBox.Checked == false)
									{
										IDeviceObject activeDevice = _comEditor.GetDeviceObject(true);
										if (activeDevice != null)
										{
											SetDeviceNameToDeviceObject(activeDevice, devNode.NewName);
											UpdateScanInformation(activeDevice, devNode);
										}
									}
								}
								return true;
							}
							catch
							{
								APEnvironment.MessageService.Error(Strings.RenamingSuccessUpdateManually, "Error_RenamingSuccessUpdateManually");
							}
						}
					}
					else
					{
						// ERR_GENERIC from the write is reported as renaming not supported; every
						// other non-zero code as a failed rename.
						if (result == ErrorCode.ERR_GENERIC)
						{
							APEnvironment.MessageService.Error(Strings.RenamingDeviceNotSupported, "Error_RenamingDeviceNotSupported");
						}
						else
						{
							APEnvironment.MessageService.Error(Strings.RenamingDeviceFailed, "Error_RenamingDeviceFailed");
							
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Builds a description for the renamed node at its current address under the gateway. When
		/// the old description has an identification, type, ID, version, type name and vendor are
		/// carried over with NewName; otherwise, or when that creation returns null, a plain
		/// description with address and name is used.
		/// </summary>
		private ITargetDescription2 CreateNewTargetDescription(GatewayNetworkNode gw, DeviceNetworkNode node)
		{
			ITargetDescription2 newDevDesc = null;
			IDeviceAddress newDevAddress = gw.Gateway.Driver.CreateDeviceAddress(node.GetNodeAddress());
			IDeviceAddress gwAddress = gw.Gateway.Driver.CreateDeviceAddress();
			ITargetDescription2 targetDescription = node.DeviceDescription;
			if (targetDescription.Ident != null)
			{
				newDevDesc = APEnvironment.OnlineMgr.CreateTargetDescription2(newDevAddress, gwAddress, (uint)targetDescription.Ident.Type, (uint)targetDescription.Ident.Id, (uint)targetDescription.Ident.Version, node.NewName, targetDescription.TypeName, targetDescription.VendorName);
			}
			if (newDevDesc == null)
			{
				newDevDesc = (ITargetDescription2)APEnvironment.OnlineMgr.CreateTargetDescription(newDevAddress, gwAddress, node.NewName);
			}
			return newDevDesc;
		}

		/// <summary>
		/// Passes the name to the settings through their generic SetName function, as an Input
		/// document with one value element. Returns true also when the settings don't offer SetName
		/// and nothing was changed; false only for a null device or an exception.
		/// </summary>
		private bool SetDeviceNameToDeviceObject(IDeviceObject device, string stName)
		{
			if(device != null)
			{
				ICommunicationSettings commSettings = device.CommunicationSettings;
				try
				{
					
					if (commSettings is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)commSettings).IsFunctionAvailable("SetName"))
					{
						XmlDocument xmldoc = new XmlDocument();
						xmldoc.AppendChild(xmldoc.CreateElement("Input"));
						xmldoc.DocumentElement.AppendChild(xmldoc.CreateElement("value"));
						xmldoc.DocumentElement["value"].InnerText = stName;
				
						((IGenericInterfaceExtensionProvider)commSettings).CallFunction("SetName", xmldoc);
					}
					return true;
				}
				catch
				{
				}
			}
			return false;
		}
		#endregion

		#region Private methods
		private void _addGatewayButton_Click(object sender, System.EventArgs e)
		{
			AddGateway();
		}

		private void _addDeviceButton_Click(object sender, System.EventArgs e)
		{
			AddDevice();
		}

		private void _setActivePathButton_Click(object sender, System.EventArgs e)
		{
			// Activation by button goes through EnsureSafeOperation, which refuses while
			// connected, for wrong targets, routers and gateways, and when a configured safety
			// dialog isn't confirmed.
			DeviceNetworkNode	devNode = this.SelectedNetworkNode as DeviceNetworkNode;
			if (devNode != null)
			{
				if (EnsureSafeOperation(devNode, false))
				{
					_networkModel.ActiveDeviceNode = devNode;
				}
			}
		}
		
		/// <summary>
		/// For a node, reports the scan state of its gateway, the node itself or the gateway above
		/// it; a node without a gateway gives false. For null, returns true as soon as any
		/// top-level gateway scans, and errors from single children are skipped.
		/// </summary>
		internal bool IsScanInProgress(NetworkNode node)
		{
			if (node != null)
			{
				if (node is GatewayNetworkNode)
				{
					return ((GatewayNetworkNode)node).NetworkScanInProgress;
				}

				node = NetworkModelHelper.GetGatewayNode(node);
				if (node != null)
				{
					return ((GatewayNetworkNode)node).NetworkScanInProgress;
				}
			}
			else
			{
				for(int n=0; n < _networkModel.Sentinel.ChildCount; n++)
				{
					try
					{
						GatewayNetworkNode gw = _networkModel.Sentinel.GetChild(n) as GatewayNetworkNode;
						if (gw != null && gw.NetworkScanInProgress)
						{
							return true;
						}
					}
					catch
					{
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Removes the selected gateway, asking first when it is scanning and keeping it unless the
		/// user answers yes, or removes the selected device. The gateway's update entry is removed
		/// together with the node.
		/// </summary>
		internal void DeleteSelectedDevice()
		{
			NetworkNode selectedNode = this.SelectedNetworkNode;
			if (selectedNode != null)
			{
				if (selectedNode is GatewayNetworkNode)
				{
					if (((GatewayNetworkNode)selectedNode).NetworkScanInProgress)
					{
						if (APEnvironment.MessageService.Prompt(Strings.ErrorScanInProgressDeleteAnyway, PromptChoice.YESNO, PromptResult.NO, "Prompt_ErrorScanInProgressDeleteAnyway", null) == PromptResult.YES)
						{
							_gatewayUpdateItemList.Remove((GatewayNetworkNode)selectedNode);
							_networkModel.RemoveGateway((GatewayNetworkNode)selectedNode);
						}
					}
					else
					{
						_gatewayUpdateItemList.Remove((GatewayNetworkNode)selectedNode);
						_networkModel.RemoveGateway((GatewayNetworkNode)selectedNode);
					}
				}
				else if (selectedNode is DeviceNetworkNode)
				{
					_networkModel.RemoveDevice((DeviceNetworkNode)selectedNode);
				}
			}
		}
		
		/// <summary>
		/// Edits the selected gateway in a dialog; on OK the node returned by the form is selected
		/// and its row redrawn.
		/// </summary>
		internal void EditGateway()
		{
			NetworkNode node = this.SelectedNetworkNode;
			if (node is GatewayNetworkNode)
			{
				GatewayForm gwForm = new GatewayForm();
				gwForm.Initialize(_networkModel, (GatewayNetworkNode)node);
				if (gwForm.ShowDialog(this) == DialogResult.OK)
				{
					this.SelectedNetworkNode = gwForm.GatewayNetworkNode;
					_networkModel.RaiseChanged(new TreeTableModelEventArgs(gwForm.GatewayNetworkNode.Parent, gwForm.GatewayNetworkNode.Parent.GetIndex(gwForm.GatewayNetworkNode), gwForm.GatewayNetworkNode));
				}
			}
		}

		/// <summary>
		/// Adds a gateway through the same dialog started without a node; on OK the new gateway
		/// node is selected.
		/// </summary>
		internal void AddGateway()
		{
			GatewayForm gwForm = new GatewayForm();
			gwForm.Initialize(_networkModel, null);
			if (gwForm.ShowDialog(this) == DialogResult.OK)
			{
				this.SelectedNetworkNode = gwForm.GatewayNetworkNode;
			}
			
		}


		/// <summary>
		/// Shows the add dialog for the current selection and passes the entered name, system
		/// address, or IP address and port to the matching add method according to the chosen
		/// tracking mode. Errors from the add methods are shown as messages, and the controls are
		/// refreshed after a successful add.
		/// </summary>
		internal void AddDevice()
		{
			AddDeviceForm devForm = new AddDeviceForm(this);
			devForm.Initialize(_networkModel, this.SelectedNetworkNode);
			if (devForm.ShowDialog(this) == DialogResult.OK)
			{
				try
				{
					if (devForm.TrackingMode == DeviceTrackingMode.Name)
					{
						AddDeviceByName(devForm.DeviceName);
					}
					else if (devForm.TrackingMode == DeviceTrackingMode.SystemPath)
					{
						AddDeviceBySystemAddress(devForm.SystemAddress);
					}
					else if (devForm.TrackingMode == DeviceTrackingMode.TcpIP)
					{
						AddDeviceByTcpIPAddress(devForm.IpAddress, devForm.PortNumber);
					}
					else if (devForm.TrackingMode == DeviceTrackingMode.Serial)
					{
						IPAddress ipAddress = devForm.IpAddress;
						UInt16 portNumber = devForm.PortNumber;
					}

					UpdateControlStates();
				}
				catch(Exception exc)
				{
					APEnvironment.MessageService.Error(exc.Message, "Error_AddDevice");
				}
			}
		}
		
		/// <summary>
		/// Resolves a device through the selected gateway and blocks until done. It stores the
		/// resolver info on the gateway node, starts a serial block-driver resolve with the info's
		/// flags and the packed IP and port, then pumps window messages every 100 ms until the scan
		/// ends or GatewayCallbackResolveBlkDrvAddr reports an address. Returns _deviceAddressToUse
		/// as it stands; it is cleared before a resolve starts, so null then means nothing was
		/// reported.
		/// </summary>
		internal IDeviceAddress ScanForGatewayByIpAddressSyncronously(NodeResolverInfo gwScanInfo)
		{
			if (this.SelectedNetworkNode is GatewayNetworkNode)
			{
				GatewayNetworkNode gwNode = this.SelectedNetworkNode as GatewayNetworkNode;
				gwNode.ResolverInfo = gwScanInfo;
				try
				{
					if(gwNode != null && gwNode.NetworkScanInProgress == false && gwNode.ResolverInfo != null)
					{
						_comEditor.TrackGatewayStartScan(gwNode.Gateway.GatewayGuid, false);
						// this is a workaround to avoid a deadlock of Gateway-4 after download (cb-9981)
						// on switching a device with Gw4 from multi to single layout
						_deviceAddressToUse = null;
						try
						{
							gwNode.BeginResolveBlkDrvAddr(BlockDriverType.Serial, (byte)gwNode.ResolverInfo.BlockDriverFlags, TCP_ADDRESS_BIT_LENGTH, GetIPAddressAndPortBytes(gwNode.ResolverInfo.IP, gwNode.ResolverInfo.Port), new DeviceCallbackHandler(this.GatewayCallbackResolveBlkDrvAddr), new AsyncCallback(this.ResolveBlkDrvAddrComplete), gwNode);
						}
						catch(Exception e)
						{
							APEnvironment.MessageService.Error(e.Message,  "Error_BeginResolveBlkAddrFailed");
						}
						UpdateControlStates();


						// DoEvents lets the callbacks and the UI run on this thread while waiting;
						// the loop also ends as soon as an address has arrived, even if the
						// gateway still reports a scan.
						while(gwNode.NetworkScanInProgress == true)
						{
							System.Windows.Forms.Application.DoEvents();
							System.Threading.Thread.Sleep(100);
							if (_deviceAddressToUse != null)
								break;

						}
					}
				}
				catch(Exception e)
				{
					APEnvironment.MessageService.Error(e.ToString(), "Error_ScanForGatewaySyncFailed");
				}
			}

			return _deviceAddressToUse;
		}

		/// <summary>
		/// Per-result callback of the blocking gateway resolve: stores the found address for the
		/// wait loop, counts the device as found and clears the pending request.
		/// </summary>
		private void GatewayCallbackResolveBlkDrvAddr(ITargetDescription devDesc, GatewayNetworkNode gwNode)
        {
			if (this.IsDisposed)
				return;

			_deviceAddressToUse = devDesc.Address;
			_comEditor.TrackGatewayDeviceFound(gwNode.Gateway.GatewayGuid);
			_nodeResolverInfo = null;
		}

		/// <summary>
		/// Resolves the selected TCP device again over its gateway. The node is marked as not
		/// answering, its IP, port, name, address and active state go into _nodeResolverInfo so
		/// that the callback can replace this node, its row text is refreshed at once, and a TCP
		/// block-driver resolve starts. Nothing happens while the gateway scans or without resolver
		/// info; non-TCP devices go through ScanForDeviceByAddress.
		/// </summary>
		internal void ScanForDeviceByIpAddress()
		{
			if(this.SelectedNetworkNode is DeviceNetworkNode)
			{
				DeviceNetworkNode devNode = (DeviceNetworkNode)this.SelectedNetworkNode;
				GatewayNetworkNode gwNode = NetworkModelHelper.GetGatewayNode(devNode);
				try
				{
					if(gwNode != null && gwNode.NetworkScanInProgress == false && devNode != null && devNode.ResolverInfo != null)
					{
						if ( devNode.ResolverInfo.BlockDriver == BlockDriverType.TCP)
						{
							_comEditor.TrackGatewayStartScan(gwNode.Gateway.GatewayGuid, false);
							// The failed-ping mark stays on this node; the callback replaces the
							// node with a new one once the device answers.
							devNode.PingFailed = true;
							_nodeResolverInfo = new NodeResolverInfo(devNode.ResolverInfo.IP, devNode.ResolverInfo.Port, devNode.ResolverInfo.BlockDriver, default(BlockDriverFlags), devNode.Name, devNode.DeviceAddress, devNode.Active);
							// CDS-38797 Scanning for a device with TCP/IP protocol runs into timeout after 1 s (after changing the timeout resolution of the driver)
							_adjustTimeoutUseCase = AdjustTimeoutUseCase.UseCaseTypeResolveBlkDrvAddr;
							// CDS-33034 Isolated use-case: The node cell value would be update in the GatewayCallbackResolveBlkDrvAddr first. therefore it is obsolete this update the data now. 
							// this.SelectedNetworkNode may differ from devNode
							_networkPathTreeTableView.GetViewNode(devNode).CellValues[0] = devNode.GetNodeData();
							try
							{
								gwNode.BeginResolveBlkDrvAddr(BlockDriverType.TCP, 0, TCP_ADDRESS_BIT_LENGTH, GetIPAddressAndPortBytes(devNode.ResolverInfo.IP, devNode.ResolverInfo.Port), new DeviceCallbackHandler(this.DeviceCallbackResolveBlkDrvAddr), new AsyncCallback(this.ResolveBlkDrvAddrComplete), gwNode);
							}
							catch(Exception e)
							{
								APEnvironment.MessageService.Error(e.Message,  "Error_BeginResolveBlkAddrFailed");
							}
							_networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));
							UpdateControlStates();
						}
					}
				}
				catch(Exception e)
				{
					APEnvironment.MessageService.Error(e.ToString(),  "Error_ScanForDeviceByIpFailed");
				}
			}
		}

		/// <summary>
		/// Resolves the selected non-TCP device by its address. The dotted address text is turned
		/// into 16-bit words, high byte first, and passed with their count to BeginResolveAddress;
		/// DeviceCallbackResolveAddress then replaces the node.
		/// </summary>
		internal void ScanForDeviceByAddress()
		{
			if(this.SelectedNetworkNode is DeviceNetworkNode)
			{
				DeviceNetworkNode devNode = (DeviceNetworkNode)this.SelectedNetworkNode;
				GatewayNetworkNode gwNode = NetworkModelHelper.GetGatewayNode(devNode);
				try
				{
					if(gwNode != null && gwNode.NetworkScanInProgress == false && devNode != null && devNode.ResolverInfo != null)
					{
						if(devNode.ResolverInfo.BlockDriver != BlockDriverType.TCP)
						{
							_comEditor.TrackGatewayStartScan(gwNode.Gateway.GatewayGuid, false);
							devNode.PingFailed = true;
							_nodeResolverInfo = new NodeResolverInfo(devNode.ResolverInfo.IP, devNode.ResolverInfo.Port, devNode.ResolverInfo.BlockDriver, default(BlockDriverFlags), devNode.Name, devNode.DeviceAddress, devNode.Active);
							// CDS-38797 Scanning for a device with TCP/IP protocol runs into timeout after 1 s (after changing the timeout resolution of the driver)
							_adjustTimeoutUseCase = AdjustTimeoutUseCase.UseCaseTypeResolveAddress;
							// CDS-33034 Isolated use-case: The node cell value would be update in the GatewayCallbackResolveBlkDrvAddr first. The this.SelectedNetworkNode may differ from devNode
							_networkPathTreeTableView.GetViewNode(devNode).CellValues[0] = devNode.GetNodeData();
							try
							{
								byte[] b = new byte[32];
								string stAddr = devNode.DeviceAddress.ToString();
								int m = -1;
								int mtemp = -1;
								byte n = 0;
								// Each dot-separated part is read as hex, for at most 15 parts.
								// For 0012.0A03: n=0 stores 00 12 and keeps 0A03; n=1 stores 0A 03
								// and breaks at the end of the text with n=1. A part above FFFF
								// throws in ToUInt16 and ends in the error message below.
								for (n=0; n<15; n++)
								{
									if (stAddr.Contains("."))
									{
										m = stAddr.IndexOf(".");
									}
									else
									{
										m = stAddr.Length;
									}
	
									mtemp = Convert.ToUInt16(stAddr.Substring(0, m), 16);
									b[2*n] = (byte)(mtemp >> 8);
									b[2*n+1] = (byte)(mtemp >> 0);
									if (m >= stAddr.Length)
									{
										break;
									}
									stAddr = stAddr.Substring(m+1);
								}
							
								// Turns the last index into the number of words, so the example
								// above passes 2 words.
								n++;
								gwNode.BeginResolveAddress(n, b, new DeviceCallbackHandler(this.DeviceCallbackResolveAddress), new AsyncCallback(this.ResolveAddrComplete), gwNode);
							}
							catch(Exception e)
							{
								APEnvironment.MessageService.Error(e.Message,  "Error_BeginResolveAddressFailed");
							}
							_networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));
							UpdateControlStates();
						}
					}
				}
				catch(Exception e)
				{
					APEnvironment.MessageService.Error(e.ToString(),  "Error_ScanForDeviceByAddressFailed");
				}
			}
		}

		/// <summary>
		/// Sends an echo to the selected device through a new online device for its gateway and
		/// address, unless that gateway is scanning. The helper receives null when the created
		/// object isn't an IOnlineDevice19.
		/// </summary>
		internal void SendEchoService()
		{
			if(this.SelectedNetworkNode is DeviceNetworkNode)
			{
				DeviceNetworkNode devNode = (DeviceNetworkNode)this.SelectedNetworkNode;
				GatewayNetworkNode gwNode = NetworkModelHelper.GetGatewayNode(devNode);
				try
				{
					if(gwNode != null && gwNode.NetworkScanInProgress == false)
					{
						DeviceCommunicationHelper.ExecuteSendEchoService( APEnvironment.OnlineMgr.CreateOnlineDevice(gwNode.Name, devNode.DeviceAddress) as IOnlineDevice19);
					}
				}
				catch(Exception e)
				{
					APEnvironment.MessageService.Error(e.ToString(),  "Error_SendEchoServiceFailed");
				}
			}
		}

		/// <summary>
		/// Scans the selected device's gateway to find the device by its name. With the type
		/// filter, the device object's type and hex ID, with version 0, become the identity found
		/// devices are checked against. _nodeResolverInfo carries the node's name, address and
		/// active state for DeviceCallbackResolveName; a scan that completes synchronously is ended
		/// at once, otherwise the gateway row is redrawn.
		/// </summary>
		internal void ScanForDeviceByName()
		{
			if(this.SelectedNetworkNode is DeviceNetworkNode)
			{
				DeviceNetworkNode devNode = (DeviceNetworkNode)this.SelectedNetworkNode;
				GatewayNetworkNode gwNode = NetworkModelHelper.GetGatewayNode(devNode);
				try
				{
					if(gwNode != null && gwNode.NetworkScanInProgress == false)
					{
						// Reset first, so a failed ID read leaves no identity from an earlier scan
						// and the filter check lets every device pass.
						_deviceIdentToMatch = null;
						
						_comEditor.TrackGatewayStartScan(gwNode.Gateway.GatewayGuid, false);
						
						if(this.CommSettingFilter == CommSettingFilterEnum.Type)
						{
							try
							{
								// Get device identification of device from database
								IDeviceObject devObject = _comEditor.GetDeviceObject(false);
								long id = 0;
								if (devObject != null)
								{
									id = Convert.ToInt64(DeviceCommunicationHelper.GetDeviceID(devObject), 16);
									_deviceIdentToMatch = new DeviceIdentification(devObject.DeviceIdentification.Type, id, 0);
								}
							}
							catch
							{
							}
						}
						_nodeResolverInfo = new NodeResolverInfo(devNode.Name, devNode.DeviceAddress, devNode.Active);
						_adjustTimeoutUseCase = AdjustTimeoutUseCase.UseCaseTypeResolveName;
						System.IAsyncResult	gwAsyncRes = gwNode.BeginNetworkScan(new DeviceCallbackHandler(this.DeviceCallbackResolveName), new AsyncCallback(this.ScanComplete), gwNode);
						if (gwAsyncRes.CompletedSynchronously)
						{
							gwNode.EndNetworkScan(gwAsyncRes);
						}
						else
						{
							_networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));
						}
						UpdateControlStates();
					}
				}
				catch(Exception e)
				{
					APEnvironment.MessageService.Error(e.ToString(),  "Error_ScanForDeviceByNameFailed");
				}
			}
		}
		
		/// <summary>
		/// Lets the user enter a new name for the selected device. Returns it only when it differs
		/// from the current name and the node has a resolved address; otherwise returns an empty
		/// string. The returned name is the node's NewName, which ConnectForChangingDeviceName
		/// writes to the target.
		/// </summary>
		internal string ChangeDeviceName()
		{
			string	stName = String.Empty;
			NetworkNode node = this.SelectedNetworkNode;
			if (node is DeviceNetworkNode)
			{
				ChangeDeviceNameForm form = new ChangeDeviceNameForm();
				form.Initialize((DeviceNetworkNode)node);
				if (form.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						this.SelectedNetworkNode = form.NetworkNode;
						if (form.NetworkNode.NewName != node.Name && form.NetworkNode.GetNodeAddress() != AddressMode.UNRESOLVED_ADDRESS)
						{
							stName = form.NetworkNode.NewName;
						}
					}
					catch
					{
						APEnvironment.MessageService.Information(Strings.RenamingNotPossible, "Info_RenamingNotPossible");
					}
				}
			}
			return stName;
		}
		
		/// <summary>
		/// Opens the gateway configuration dialog for a selected gateway with a wait cursor, which
		/// the finally block resets after the dialog closes or fails.
		/// </summary>
		internal void ConnectGateway()
		{
			NetworkNode node = this.SelectedNetworkNode;
			try
			{
				if (node is GatewayNetworkNode)
				{
					GatewayConfigForm gwForm = new GatewayConfigForm();
					gwForm.Initialize(_networkModel, (GatewayNetworkNode)node);
					this.Cursor = Cursors.WaitCursor;
					gwForm.ShowDialog(this);
				}
			}
			catch(Exception e)
			{
				APEnvironment.MessageService.Error(String.Format(GatewayConfig.Res.ExceptionUnexpected, e.Message), "Error_ConnectGatewayFailed");
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}
		
		/// <summary>
		/// Same activation path as the set-active button, for callers outside the page.
		/// </summary>
		internal void SetActivePath()
		{
			NetworkNode	node = this.SelectedNetworkNode;
			if (node is DeviceNetworkNode)
			{
				if (EnsureSafeOperation((DeviceNetworkNode)node, false))
				{
					_networkModel.ActiveDeviceNode = (DeviceNetworkNode)node;
				}
			}
		}
		
		/// <summary>
		/// Scans the gateway of the selection, the selected gateway itself or the one above a
		/// device; any exception is swallowed.
		/// </summary>
		internal void ScanNetwork()
		{
			NetworkNode node = this.SelectedNetworkNode;
			if (node == null)
			{
				return;
			}
			GatewayNetworkNode gwNode = node as GatewayNetworkNode;
			try
			{
				if (gwNode == null)
				{
					gwNode = NetworkModelHelper.GetGatewayNode(node);
				}
				
				if (gwNode != null)
				{
					ScanNetwork(gwNode);
				}
			}
			catch
			{
			}
		}
		
		/// <summary>
		/// True when no other device under the node's gateway has the same name; unresolved nodes
		/// always count as unique. Devices among the gateway's direct children with that name are
		/// counted, and since the node itself matches when it is one of them, only a second match
		/// returns false.
		/// </summary>
		internal bool CheckUniqueName(DeviceNetworkNode nodeToCheck)
		{
			if (nodeToCheck != null)
			{
				if (nodeToCheck.GetNodeAddress() == AddressMode.UNRESOLVED_ADDRESS)
				{
					return true;
				}
				
				int counter = 0;
				GatewayNetworkNode		gw = NetworkModelHelper.GetGatewayNode(nodeToCheck);
				if (gw != null)
				{
					foreach (NetworkNode node in gw.Children)
					{
						if (node is DeviceNetworkNode && node.Name == nodeToCheck.Name)
						{
							counter++;
						}
						if (counter > 1)
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// True unless a direct device child of the gateway has exactly this name; a null gateway
		/// or an empty name counts as unique, and one match is enough to fail.
		/// </summary>
		internal bool CheckUniqueName(GatewayNetworkNode gatewayNode, string stNameToCheck)
		{
			if (gatewayNode != null && stNameToCheck != string.Empty)
			{
				foreach (NetworkNode node in gatewayNode.Children)
				{
					if (node is DeviceNetworkNode && node.Name == stNameToCheck)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Full network scan of one idle gateway. Scan tracking starts, the edited device's type,
		/// ID and version become the filter identity, the gateway's cache is cleared, its view node
		/// is selected and expanded, and BeginNetworkScan reports each device to DeviceCallback and
		/// the end to ScanComplete. A gateway error removes the gateway from the model; too many
		/// requests only shows a message.
		/// </summary>
		private void ScanNetwork(GatewayNetworkNode gwNode)
		{
			if (gwNode != null && gwNode.NetworkScanInProgress == false)
			{
				try
				{
					_comEditor.TrackGatewayStartScan(gwNode.Gateway.GatewayGuid, true);
					_adjustTimeoutUseCase = AdjustTimeoutUseCase.UseCaseTypeResolveName;
					// Reset before reading, so a failed ID read leaves no identity from an earlier
					// scan.
					_deviceIdentToMatch = null;
					// this is a workaround to avoid a deadlock of Gateway-4 after download (cb-9981)
					// on switching a device with Gw4 from multi to single layout
					_deviceAddressToUse = null;

					try
					{
						// Get device identification of device from database
						IDeviceObject devObject = _comEditor.GetDeviceObject(false);
						long id = 0;
						if (devObject != null)
						{
							id = Convert.ToInt64(DeviceCommunicationHelper.GetDeviceID(devObject), 16);
							_deviceIdentToMatch = new DeviceIdentification(devObject.DeviceIdentification.Type, id, devObject.DeviceIdentification.Version);
						}
					}
					catch
					{
					}

					// Clearing the cache means devices that an earlier scan filtered out are not
					// kept for this one.
					_networkModel.ClearGatewayCache(gwNode);

					TreeTableViewNode gwViewNode = _networkPathTreeTableView.GetViewNode(gwNode);
					gwViewNode.Selected = true;
					gwViewNode.Expand();

					System.IAsyncResult gwAsyncRes = gwNode.BeginNetworkScan(new DeviceCallbackHandler(this.DeviceCallback), new AsyncCallback(ScanComplete), gwNode);
					if (gwAsyncRes.CompletedSynchronously)
					{
						gwNode.EndNetworkScan(gwAsyncRes);
					}
					else
					{
						_networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));
					}
					UpdateControlStates();
				}
				catch (GWNumRequestsException)
				{
					APEnvironment.MessageService.Error(Strings.ErrorScanAlreadyInProgress, "Error_ScanAlreadyInProgress");
				}
				catch (GWException gwException)
				{
					APEnvironment.MessageService.Error(gwException.ToString(),  "Error_GwScanNetworkFailed");
					_networkModel.RemoveGateway(gwNode);
				}
				catch (Exception exc)
				{
					APEnvironment.MessageService.Error(exc.ToString(),  "Error_ScanNetworkFailed");
				}
			}
		}
		
		private void _scanNetworkButton_Click(object sender, System.EventArgs e)
		{
			// Scans the gateway of the selection, like ScanNetwork without arguments.
			NetworkNode node = this.SelectedNetworkNode;
			if (node == null)
			{
				return;
			}
			GatewayNetworkNode gwNode = node as GatewayNetworkNode;
			try
			{
				if (gwNode == null)
				{
					gwNode = NetworkModelHelper.GetGatewayNode(node);
				}
				if (gwNode != null)
				{
					ScanNetwork(gwNode);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Selects the model node with the given path text and reports whether one was found.
		/// </summary>
		private bool SelectNetworkPath(string stPath)
		{
			NetworkNode node = _networkModel.FindNode(stPath);
			if (node != null)
			{
				this.SelectedNetworkNode = node;
				return true;
			}
			return false;
		}

		/// <summary>
		/// ScanComplete
		/// </summary>
		/// <param name="asyncRes">IAsyncRes</param>
        private void ScanComplete(IAsyncResult asyncRes)
        {
			// Completion of a network scan. The pending request is cleared, the scan is ended on
			// the gateway, and a message appears when no device answered. If exactly one device
			// was found, none is active yet and a correct-target address was recorded, that device
			// is activated after EnsureSafeOperation. Any failure shows the gateway settings
			// error; after either path the recorded address is cleared.
			GatewayNetworkNode gwNode = null;
			_nodeResolverInfo = null;
			try
			{
				gwNode = asyncRes.AsyncState as GatewayNetworkNode;
				if (gwNode == null)
				{
					Debug.Fail("Unexpected call");
					return;
				}
				gwNode.EndNetworkScan(asyncRes);
				if (_comEditor.TrackGatewayGetDevicesFound(gwNode.Gateway.GatewayGuid) < 1)
				{
					APEnvironment.MessageService.Information(Strings.Info_NoDeviceResponding, "Info_NoDeviceRespondingScanComplete");
				}

				// The page may have been disposed while the scan ran; the model and controls are
				// then left alone.
				if (this.IsDisposed == false)
				{
					try
					{
						if(_comEditor.TrackGatewayGetDevicesFound(gwNode.Gateway.GatewayGuid) == 1 && _networkModel.ActiveDeviceNode == null && _deviceAddressToUse != null)
						{
							// Das einzige Device wurde gefunden, sollte das das aktive sein, aktiv setzen
							DeviceNetworkNode	node = gwNode.FindDevice(_deviceAddressToUse);
							if(node != null && EnsureSafeOperation(node, false))
							{
								_networkModel.SetActiveDevice(node, true, false);
							}
						}
					}
					catch
					{
					}

					// RaiseChanged on the gateway's position in its parent redraws the gateway
					// row.
					_networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));
					UpdateControlStates();
				}
			}
			catch
			{
				APEnvironment.MessageService.Error(Strings.Error_ScanCheckGwSettings, "Error_ScanCheckGwSettings");
				if (gwNode != null)
				{
					if (this.IsDisposed == false)
					{
						_networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));
						UpdateControlStates();
					}
				}
			}
			_deviceAddressToUse = null;
		}

		/// <summary>
		/// ResolveBlkDrvAddrComplete
		/// </summary>
		/// <param name="asyncRes">IAsyncRes</param>
        private void ResolveBlkDrvAddrComplete(IAsyncResult asyncRes)
        {
			// Completion of a block-driver resolve: a message when nothing answered, end the
			// operation, redraw the gateway and refresh the controls. The finally block clears the
			// pending request even on the early return for a missing gateway.
			GatewayNetworkNode gwNode = null;

			try
			{
				gwNode = asyncRes.AsyncState as GatewayNetworkNode;
				if (gwNode == null)
				{
					Debug.Fail("Unexpected call");
					return;
				}
				if (_comEditor.TrackGatewayGetDevicesFound(gwNode.Gateway.GatewayGuid) < 1)
				{
					if (gwNode.ResolverInfo != null)
					{
						// The no-device message is suppressed for a serial resolve that requests
						// direct block-driver resolution, as ScanForGatewayByIpAddressSyncronously
						// may start with the gateway's resolver info.
						if (gwNode.ResolverInfo.BlockDriver != BlockDriverType.Serial || gwNode.ResolverInfo.BlockDriverFlags != BlockDriverFlags.ResolveBlkDrvAddressDirectly)
						{
							APEnvironment.MessageService.Information(Strings.Info_NoDeviceResponding, "Info_NoDeviceResponding");
						}
					}
					else
					{
						APEnvironment.MessageService.Information(Strings.Info_NoDeviceResponding, "Info_NoDeviceResponding");
					}
				}
				gwNode.EndResolveBlkDrvAddr(asyncRes);
				
				if (this.IsDisposed == false)
				{
					_networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));
					UpdateControlStates();
				}
			}
			catch
			{
				APEnvironment.MessageService.Error(Strings.Error_ScanCheckGwSettings, "Error_ScanCheckGwSettings");
				if (gwNode != null)
				{
					if (this.IsDisposed == false)
					{
						_networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));
						UpdateControlStates();
					}
				}
			}
			finally
			{
				_nodeResolverInfo = null;
			}
		}

		/// <summary>
		/// ResolveAddrComplete
		/// </summary>
		/// <param name="asyncRes">IAsyncRes</param>
        private void ResolveAddrComplete(IAsyncResult asyncRes)
        {
			// Completion of an address resolve, in the same steps as the block-driver completion;
			// the pending request is cleared at the start and again in finally.
			GatewayNetworkNode gwNode = null;
			_nodeResolverInfo = null;
			try
			{
				gwNode = asyncRes.AsyncState as GatewayNetworkNode;
				if (gwNode == null)
				{
					Debug.Fail("Unexpected call");
					return;
				}
				if (_comEditor.TrackGatewayGetDevicesFound(gwNode.Gateway.GatewayGuid) < 1)
				{
					APEnvironment.MessageService.Information(Strings.Info_NoDeviceResponding, "Info_NoDeviceResponding");
				}
				gwNode.EndResolveAddr(asyncRes);
				
				if (this.IsDisposed == false)
				{
					_networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));
					UpdateControlStates();
				}
			}
			catch
			{
				APEnvironment.MessageService.Error(Strings.Error_ScanCheckGwSettings, "Error_ScanCheckGwSettings");
				if (gwNode != null)
				{
					if (this.IsDisposed == false)
					{
						_networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));
						UpdateControlStates();
					}
				}
			}
			finally
			{
				_nodeResolverInfo = null;
			}
		}

		/// <summary>
		/// Maps the sort box index to the enum and back. In the getter, any index other than 1 or
		/// 2, including -1 for no selection, reads as Insertion; in the setter, every value without
		/// its own case selects index 0.
		/// </summary>
		internal CommSettingSortingEnum CommSettingSorting
		{
			get
			{
				switch (_cbSortingOrder.SelectedIndex)
				{
                    default:
                    case 0:
                        return CommSettingSortingEnum.Insertion;
					case 1:
						return CommSettingSortingEnum.Name;
					case 2:
						return CommSettingSortingEnum.Address;
				}
			}
			set
			{
				switch (value)
				{
					default:
					case CommSettingSortingEnum.Insertion:
						_cbSortingOrder.SelectedIndex = 0;
						break;

					case CommSettingSortingEnum.Name:
						_cbSortingOrder.SelectedIndex = 1;
						break;
				}
			}
		}

		/// <summary>
		/// Exposes the pending resolve request, null when none is running.
		/// </summary>
		internal NodeResolverInfo CurrentNodeResolver

		{
			get {return _nodeResolverInfo;}
		}
		
		/// <summary>
		/// Index 1 of the filter box means the type filter; every other index, including none
		/// selected, means no filter.
		/// </summary>
		internal CommSettingFilterEnum CommSettingFilter
		{
			get
			{
				switch (_cbFilterType.SelectedIndex)
				{
					case 1:
						return CommSettingFilterEnum.Type;
					default:
						return CommSettingFilterEnum.None;
				}
			}
			
			set
			{
				switch (value)
				{
					default:
					case CommSettingFilterEnum.None:
						_cbFilterType.SelectedIndex = 0;
						break;

					case CommSettingFilterEnum.Type:
						_cbFilterType.SelectedIndex = 1;
						break;
				}
			}
		}

		/// <summary>
		/// Decides whether a found device is shown. Without the type filter, or without a
		/// description, everything passes. With it, a custom filter from the environment decides
		/// when present; otherwise ID and type must both equal _deviceIdentToMatch, whose ID is
		/// read as hex after removing spaces, so 0000 100A gives 4106. Any exception, such as a
		/// null identity to match, lets the device pass.
		/// </summary>
		internal bool CommSettingsFilterPassed(ITargetDescription devDesc)
		{
			if(devDesc == null)
			{
				return true;
			}
			
			if (this.CommSettingFilter == CommSettingFilterEnum.Type)
			{
                try
                {
                    if (APEnvironment.CustomDeviceIdentificationFilterOrNull != null)
                    {
                        DeviceIdentification identToMatch = new DeviceIdentification(devDesc.Ident.Type, devDesc.Ident.Id, devDesc.Ident.Version);
                        string stInfo = String.Empty;
                        return APEnvironment.CustomDeviceIdentificationFilterOrNull.IsFilterPassed(_deviceIdentToMatch, identToMatch, false, out stInfo);
                    }
                    else
                    {
                        if ((Convert.ToInt64(_deviceIdentToMatch.Id.Replace(" ", ""), 16) == devDesc.Ident.Id) && (_deviceIdentToMatch.Type == devDesc.Ident.Type))
                        {
						    return true;
					    }
					    return false;
				    }
                }
                catch
                {
                    return true;
                }
			}
			else
			{
				return true;
			}
		}
			
		/// <summary>
		/// Per-device callback of ScanNetwork. Results for a gateway no longer in the model are
		/// dropped. A device passing the filter is added or its existing node found, the gateway is
		/// expanded on its first child, and the node may become active: matching the settings'
		/// gateway, address, type and ID activates it, silently when the name also matches, else
		/// after EnsureSafeOperation; matching the last active device activates it when no safety
		/// dialog is configured. Filtered-out devices go to the gateway cache.
		/// </summary>
		private void DeviceCallback(ITargetDescription devDesc, GatewayNetworkNode gwNode)
		{
			if (this.IsDisposed)
				return;

			try
			{
				// Check if gateway is still valid, otherwise ignore value !!!
				if ( _networkModel.FindGateway(gwNode.Gateway.GatewayGuid)==gwNode )
				{
					if (this.CommSettingsFilterPassed(devDesc))
					{
						DeviceNetworkNode	devNode = _networkModel.AddDevice(gwNode, devDesc);
						if (devNode == null)
						{
							devNode = _networkModel.FindDevice(gwNode.Gateway.GatewayGuid, devDesc.Address);
						}
						
						// The parent is expanded the first time it gets a child, so the new device
						// is visible.
						if (devNode.Parent.ChildCount == 1)
						{						
							TreeTableViewNode viewNodeParent = _networkPathTreeTableView.GetViewNode(devNode.Parent);
							if(viewNodeParent != null)
							{
								viewNodeParent.Expand();
							}
						}

						if(_comEditor.DeviceEditorFrame != null)
						{
							IDeviceObject	comSettingsDev = _comEditor.GetDeviceObject(false);
							if(comSettingsDev != null)
							{
								// The stored ID is hex text, so FF becomes 255 before it is
								// compared with the numeric ID in the found description.
								long deviceIDCurrent = Convert.ToInt64(DeviceCommunicationHelper.GetDeviceID(comSettingsDev), 16);
									
								if(comSettingsDev.CommunicationSettings.Gateway.Equals(Guid.Empty) == false)
								{
									if (comSettingsDev.CommunicationSettings.Gateway.Equals(gwNode.Gateway.GatewayGuid))
									{
										if (comSettingsDev.CommunicationSettings.Address.Equals(devDesc.Address) 
											&& comSettingsDev.DeviceIdentification.Type == devDesc.Ident.Type
											&& deviceIDCurrent == devDesc.Ident.Id)
										{
											if (comSettingsDev.CommunicationSettings is ICommunicationSettings2 
												&& ((ICommunicationSettings2)comSettingsDev.CommunicationSettings).Name == devDesc.Name )
											{
												/*Set Active No Prompt because the found device is the exact same	*/
												_networkModel.SetActiveDevice(devNode, true, true);
											}
											else if (EnsureSafeOperation(devNode, true))
											{
												_networkModel.SetActiveDevice(devNode, true, true);
											}
										}
									}
									else if(APEnvironment.OnlineMgr.GetGateway(gwNode.Gateway.GatewayGuid) == null
											&& devNode.DeviceAddress.ToString() == OptionsHelper.LastActiveDeviceAddress
											&& devNode.Name == OptionsHelper.LastActiveDeviceName
											&& comSettingsDev.DeviceIdentification.Type == devDesc.Ident.Type
											&& deviceIDCurrent == devDesc.Ident.Id
											&& APEnvironment.Engine.OEMCustomization.GetValue("OnlineConnection", "SafetyPopup") == null)
									{
										
										// Reached when the settings name a gateway that the online
										// manager doesn't know, and this device equals the last
										// active one by address, name, type and ID.
										_networkModel.SetActiveDevice(devNode, true, true);
									}
								}
								else if (devNode.DeviceAddress.ToString() == OptionsHelper.LastActiveDeviceAddress
									&& devNode.Name == OptionsHelper.LastActiveDeviceName
									&& comSettingsDev.DeviceIdentification.Type == devDesc.Ident.Type
									&& deviceIDCurrent == devDesc.Ident.Id
									&& devNode != null
									&& APEnvironment.Engine.OEMCustomization.GetValue("OnlineConnection", "SafetyPopup") == null)
								{
									// No gateway stored in the settings: a device equal to the
									// last active one is activated, with the first flag false,
									// unlike the calls above.
									_networkModel.SetActiveDevice(devNode, false, true);
								}
							}
						}

						// Only correct-target devices count as found and become the address
						// ScanComplete may activate.
						if (devNode.ImageIndex == IMAGE_DEVICE_CORRECT_TARGET)
						{
							_comEditor.TrackGatewayDeviceFound(gwNode.Gateway.GatewayGuid);
                            _deviceAddressToUse = devNode.DeviceAddress;
						}

						// The tree is resorted after each added device, so it stays in the chosen
						// order while the scan runs.
						SortNetworkModel();
					}
					else
					{
						// Filtered-out devices are kept in the gateway's cache rather than
						// dropped; ScanNetwork clears that cache before each scan.
						_networkModel.AddDeviceToGatewayCache(gwNode, devDesc);
					}
				}
			}
			catch (Exception exc)
			{
				Debug.WriteLine(exc);
			}
		}

		/// <summary>
		/// Result of a TCP block-driver resolve, used only for ITargetDescription3 results. If the
		/// filter rejects the device, OK drops it; CANCEL keeps it, and the saved request reference
		/// is put back before going on. The node at the old address is replaced by one with the
		/// block-driver address, counted as found, made active again when it was the active device,
		/// and selected. The request is cleared at the end in every case.
		/// </summary>
		private void DeviceCallbackResolveBlkDrvAddr(ITargetDescription devDesc, GatewayNetworkNode gwNode)
		{
			if (this.IsDisposed)
				return;

			Debug.Assert(gwNode != null && _nodeResolverInfo != null, "gwNode != null && _nodeResolverInfo != null");

			if (devDesc is ITargetDescription3)
			{
				try
				{
					if( _networkModel.FindGateway(gwNode.Gateway.GatewayGuid)==gwNode )
					{
						if (!CommSettingsFilterPassed(devDesc))
						{
							NodeResolverInfo nodeResolverInfo = _nodeResolverInfo;
							if (APEnvironment.MessageService.Prompt(string.Format(Strings.InvalidTarget,  _cbFilterType.Text), PromptChoice.OKCANCEL, PromptResult.CANCEL, "Prompt_InvalidTargetResolveBlkDrvAddr", null) == PromptResult.OK)
							{
								return;
							}
							_nodeResolverInfo = nodeResolverInfo;
						}

						// An empty AddressString, as set by AddDeviceByTcpIPAddress, means there
						// is no old node to remove.
						if (_nodeResolverInfo.AddressString != String.Empty)
						{
							DeviceNetworkNode nodeToRemove = _networkModel.FindDevice(gwNode.Gateway.GatewayGuid, _nodeResolverInfo.AddressString);
							if (nodeToRemove != null)
							{
								_networkModel.RemoveDevice(nodeToRemove);
							}
						}

                        // The node is added with the block-driver address taken from the pending
                        // request.
                        DeviceNetworkNode devNode = _networkModel.AddDeviceWithBlockDriverAddress(gwNode, (ITargetDescription3)devDesc, this._nodeResolverInfo);
						_comEditor.TrackGatewayDeviceFound(gwNode.Gateway.GatewayGuid);

						if( devNode != null && _nodeResolverInfo.IsActiveDevice && EnsureSafeOperation(devNode, true) )
						{                                                                                             
							if(devNode.Name == _nodeResolverInfo.NodeName)
							{
								_networkModel.SetActiveDevice(devNode, false, true);
							}
							else
							{
								_networkModel.SetActiveDevice(devNode, true, true);
							}
						}
						else if ( devNode == null ) // CB-Bug, against Elrevia V2 device
						{
							// A null result from the add leads to a lookup by the found address,
							// so the selection below still lands on the device.
							devNode = _networkModel.FindDevice( gwNode.Gateway.GatewayGuid, devDesc.Address );
						}

						SortNetworkModel();
						this.SelectedNetworkNode = devNode;
					}
				}
				catch (Exception exc)
				{
					APEnvironment.MessageService.Error(exc.Message,  "Error_DeviceCallbackResolveBlkAddr");
				}
				finally
				{
					_nodeResolverInfo = null;
				}
			}
		}
		
		/// <summary>
		/// Result of an address resolve: the node at the old address is found, removed and replaced
		/// by a node for the found device. When the result has extended data and the node sits
		/// under another device, a new description combines the old address, the parent device's
		/// address and the found identity and names. Serial devices are added as plain devices,
		/// others with their block-driver address; the new node is marked as answering, sorted in,
		/// selected and made active again if it was active.
		/// </summary>
		private void DeviceCallbackResolveAddress(ITargetDescription devDesc, GatewayNetworkNode gwNode)
		{
			if (this.IsDisposed || _nodeResolverInfo == null)
				return;

			try
			{
				if( _networkModel.FindGateway(gwNode.Gateway.GatewayGuid)==gwNode )
				{
					_comEditor.TrackGatewayDeviceFound(gwNode.Gateway.GatewayGuid);

					// The old address is rebuilt from the text recorded when the resolve started,
					// to find the node being resolved.
					IDeviceAddress oldDevAddress = gwNode.Gateway.Driver.CreateDeviceAddress();
					oldDevAddress.SetAddress(_nodeResolverInfo.AddressString);
					DeviceNetworkNode devNodeToResolve = _networkModel.FindDevice(gwNode.Gateway.GatewayGuid, oldDevAddress);
					
					Debug.Assert(devNodeToResolve != null, "DeviceNetworkNode for the current 'Resolve Address' is not in the model anymore!");

					if (devNodeToResolve != null)
					{
						DeviceNetworkNode newDevNode = null;
						ITargetDescription newDevDesc = null;
						// try get id of new found device
						// look for existing device with new name first
						try
						{
							// CDS-41432 GetParent() may call DiscoverParent() which may call add device to gateway. The added device caused an error enumeration change exceptions
							ITargetDescription3 tagDesc = devDesc as ITargetDescription3;

							string oldAddress = string.Empty;
							if (tagDesc != null && devNodeToResolve.Parent != null)
							{
								IDeviceAddress tmpDevAddress = gwNode.Gateway.Driver.CreateDeviceAddress();
								if (devNodeToResolve.Parent is DeviceNetworkNode)
								{
									oldAddress = ((DeviceNetworkNode)devNodeToResolve.Parent).GetNodeAddress();
									tmpDevAddress.SetAddress(oldAddress);
								}
								newDevDesc = APEnvironment.OnlineMgr.CreateTargetDescription2(oldDevAddress, tmpDevAddress, (uint)devDesc.Ident.Type, (uint)devDesc.Ident.Id, (uint)devDesc.Ident.Version, tagDesc.Name, tagDesc.TypeName, tagDesc.VendorName);
							}
						}
						catch{}

						// begin CB-Bug, NodeResovlerInfo.AddressString is not unique, DeviceNetworkNode.Address
						_networkModel.RemoveDevice(devNodeToResolve);
						// end CB-Bug
						if (_nodeResolverInfo.BlockDriver == BlockDriverType.Serial)
						{
							if (newDevDesc != null)
								newDevNode = _networkModel.AddDevice(gwNode, newDevDesc);
							else
								newDevNode = _networkModel.AddDevice(gwNode, devDesc);
						}
						else
						{
							if (newDevDesc != null)
								newDevNode = _networkModel.AddDeviceWithBlockDriverAddress(gwNode, (ITargetDescription3)newDevDesc, _nodeResolverInfo);
							else
								newDevNode = _networkModel.AddDeviceWithBlockDriverAddress(gwNode, (ITargetDescription3)devDesc, _nodeResolverInfo);
						}
						// The device answered, so the failed-ping mark set when the resolve
						// started is cleared on its new node.
						newDevNode.PingFailed = false;
						SortNetworkModel();
						this.SelectedNetworkNode = newDevNode;

						if(_nodeResolverInfo.IsActiveDevice && EnsureSafeOperation(newDevNode, true))
						{                                                                                             
							if(newDevNode.Name == devNodeToResolve.Name)
							{
								_networkModel.SetActiveDevice(newDevNode, false, true);
							}
							else
							{
								_networkModel.SetActiveDevice(newDevNode, true, true);
							}

						}
					}
				}
			}
			catch(Exception exc)
			{
				Debug.WriteLine(exc);
			}
			finally
			{
				_nodeResolverInfo = null;
			}
		}

		/// <summary>
		/// Per-device callback of the name scan; only a device with the recorded name counts. On
		/// the first hit, the nodes at the recorded address are removed, then the device is
		/// counted, checked against the filter with the same OK-to-drop prompt, added, sorted in
		/// and selected. If the resolved node was active, it is activated once and IsActiveDevice
		/// is cleared so later hits don't activate again.
		/// </summary>
		private void DeviceCallbackResolveName(ITargetDescription devDesc, GatewayNetworkNode gwNode)
		{
			if (this.IsDisposed || _nodeResolverInfo == null)
				return;
			
			try
			{
				if ( _networkModel.FindGateway(gwNode.Gateway.GatewayGuid)==gwNode )
				{
					List<DeviceNetworkNode>		unresolvedNodes = FindUnresolvedNodes(gwNode.Gateway.GatewayGuid, devDesc);
					
					if (devDesc.Name.Equals(_nodeResolverInfo.NodeName))
					{
						// A found count of 0 means this is the first hit for this gateway, so
						// stale nodes are removed only once before the counter goes up on the next
						// line.
						if (_comEditor.TrackGatewayGetDevicesFound(gwNode.Gateway.GatewayGuid) == 0)
						{
							foreach (DeviceNetworkNode node in unresolvedNodes)
							{
								_networkModel.RemoveDevice(node);
							}
						}
						_comEditor.TrackGatewayDeviceFound(gwNode.Gateway.GatewayGuid);
						if (!CommSettingsFilterPassed(devDesc))
						{
							NodeResolverInfo nodeResolverInfo = _nodeResolverInfo;
							if (APEnvironment.MessageService.Prompt(string.Format(Strings.InvalidTarget, _cbFilterType.Text), PromptChoice.OKCANCEL, PromptResult.CANCEL, "Prompt_InvalidtargetDevCallbackResolveName", null) == PromptResult.OK)
							{
								return;
							}
							_nodeResolverInfo = nodeResolverInfo;
						}
						
						DeviceNetworkNode nodeToSelect = _networkModel.AddDevice(gwNode, devDesc);
						SortNetworkModel();
						this.SelectedNetworkNode = nodeToSelect;
						if (_nodeResolverInfo.IsActiveDevice && EnsureSafeOperation(nodeToSelect, true))
						{
							_networkModel.SetActiveDevice(this.SelectedNetworkNode as DeviceNetworkNode, true, true);
							_nodeResolverInfo.IsActiveDevice = false;
						}
					}
				}
			}
			catch (Exception exc)
			{
				Debug.WriteLine(exc);
			}
		}

		/// <summary>
		/// Collects the nodes under the gateway at the recorded address when the found name equals
		/// the recorded one. FindDevice is asked repeatedly, and the loop stops when it returns
		/// null or a node already collected, which also ends it when the same node comes back.
		/// </summary>
		private List<DeviceNetworkNode> FindUnresolvedNodes(Guid guid, ITargetDescription devDesc)
		{
			List<DeviceNetworkNode>		result = new List<DeviceNetworkNode>();

			if(_nodeResolverInfo != null)
			{
				if (devDesc.Name.Equals(_nodeResolverInfo.NodeName))
				{
					while (true)
					{
						DeviceNetworkNode node = _networkModel.FindDevice(guid, _nodeResolverInfo.AddressString);
						if (node == null || result.Contains(node) == true)
						{
							break;
						}
						result.Add(node);
					}
				}
			}

			return result;
		}
		
		/// <summary>
		/// Any change of the selection recomputes buttons, path text and property pane.
		/// </summary>
		private void _networkPathTreeTableView_SelectionChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// Counterpart of SetDeviceNameToDeviceObject: calls the settings' generic GetName function
		/// with an empty Input document and returns the text of the result's root element, or an
		/// empty string when the function isn't offered.
		/// </summary>
		private string GetDeviceName(IDeviceObject device)
		{
			ICommunicationSettings commSettings = device.CommunicationSettings;
            if (commSettings is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)commSettings).IsFunctionAvailable("GetName"))
			{
				XmlDocument xmldoc = new XmlDocument();
				xmldoc.AppendChild(xmldoc.CreateElement("Input"));

				return ((IGenericInterfaceExtensionProvider)commSettings).CallFunction("GetName", xmldoc).DocumentElement.InnerText;
			}
			return String.Empty;
		}
		
		/// <summary>
		/// Check before a device becomes active. Outside a scan it refuses while the online device
		/// is connected. Correct targets pass, after a configured safety dialog where any answer
		/// but OK refuses and an exception in the dialog is ignored; wrong targets show an error
		/// and refuse; routers, gateways and all other images refuse. A null node passes.
		/// </summary>
		private bool EnsureSafeOperation(DeviceNetworkNode node, bool bIsCalledImplicitlyAfterNetworkScan)
		{
			if (bIsCalledImplicitlyAfterNetworkScan==false && _onldev != null && _onldev.IsConnected)
			{
				return false;
			}

			Form safetyForm = APEnvironment.Engine.OEMCustomization.GetValue("OnlineConnection", "SafetyPopup") as Form;
					
			if(node != null)
			{
				switch(node.ImageIndex)
				{
					case IMAGE_DEVICE_CORRECT_TARGET:
					case IMAGE_DEVICE_TCP_CORRECT_TARGET:
						{
							if (safetyForm != null)
							{
								try
								{
									if (safetyForm.ShowDialog() != DialogResult.OK)
									{
										return false;
									}
								}
								catch{}
							}
						}
						return true;

					case IMAGE_DEVICE_WRONG_TARGET:
					case IMAGE_DEVICE_TCP_WRONG_TARGET:
					{
						APEnvironment.MessageService.Error(Strings.ErrorWrongTargetID, "Error_WrongTarget");
									
						return false;
					}
						
					case IMAGE_DEVICE_ROUTER:
					case IMAGE_GATEWAY_OFFLINE:
					case IMAGE_GATEWAY_ONLINE:
					default:
					{
						return false;
					}
				}
			}
			else
			{
				return true;
			}
		}
		#endregion

		#region IEditorPage Members
		
		/// <summary>
		/// Maps an editor position to a page: only the position that driverInfo.GetPositionId(2)
		/// returns leads to the PLC options page; anything else, or a device object without driver
		/// info, returns null.
		/// </summary>
		public IEditorPage Select(long lPosition, int nOffset, int nLength)
		{
			IDeviceObject2		deviceObject = _comEditor.GetDeviceObject(false) as IDeviceObject2;
			IDriverInfo2		driverInfo = null;

			if(deviceObject != null)
			{
				driverInfo = (IDriverInfo2)deviceObject.DriverInfo;
			}

			if(driverInfo == null) return null;
            if(lPosition == driverInfo.GetPositionId(2))
            {
				return _comEditor.PlcOptionsPage;
            }
			return null;
		}
		
		
		/// <summary>
		/// Orders by position first, then by offset: (5,3) comes before (5,7), and (4,9) before
		/// (5,0).
		/// </summary>
		public int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2)
		{
			if(nPosition1 == nPosition2)
				return nOffset1.CompareTo(nOffset2);
			return nPosition1.CompareTo(nPosition2);
		}
		
		
		public string PageIdentifier 
		{
			get {return "CommunicationPage";}
		}

		public bool HasOnlineMode
		{
			get {return true;}
		}

		/// <summary>
		/// Writes the secure online mode into the settings when they support it and can be written;
		/// otherwise the click is undone by toggling back, which returns at the flag check. The
		/// editor is saved in the finally block in every case, after the flag is reset.
		/// </summary>
		private void _secureOnlineModeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (s_bInUpdate) return;
			IDeviceObject comSettingsDev = _comEditor.GetDeviceObject(true);
			
			try
			{
				s_bInUpdate = true;
				if (comSettingsDev != null && DeviceCommunicationHelper.HasSecureOnlineMode(comSettingsDev.CommunicationSettings, comSettingsDev))
				{
					DeviceCommunicationHelper.SetSecureOnlineMode(comSettingsDev.CommunicationSettings, _secureOnlineModeCheckBox.Checked, comSettingsDev);
				}
				else
				{
					_secureOnlineModeCheckBox.Checked = !_secureOnlineModeCheckBox.Checked;
				}
			}
			finally
			{
				s_bInUpdate = false;
				if (_comEditor.DeviceEditorFrame != null && _comEditor.DeviceEditorFrame.Editor != null)
				{
					_comEditor.DeviceEditorFrame.Editor.Save(true);	// Fix for CDS-8753: Setting Communication "Open in Online Mode only in safe state" not saved
				}
			}
		}

		#endregion

		#region Events
		/// <summary>
		/// Raised by RaiseBeforeActivePathChanged and RaiseActivePathChanged;
		/// OnDeviceAddressChanging also raises ActivePathChanged directly.
		/// </summary>
		public event BeforeActivePathChangedEventHandler BeforeActivePathChanged;
		public event ActivePathChangedEventHandler ActivePathChanged;
		#endregion

		
		/// <summary>
		/// Own Tab order: from the path box into the tree, and from the secure mode box to the
		/// set-active button, or to add gateway when that button is disabled. Every other key goes
		/// to the base handler.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Tab)
			{
				if (_networkPathComboBox.Focused)
				{
					_networkPathTreeTableView.Focus();
					return true;
				}
				if (_secureOnlineModeCheckBox.Focused)
				{
					if (_setActivePathButton.Enabled)
						_setActivePathButton.Focus();
					else
						_addGatewayButton.Focus();
					
					return true;
				}
			}
			base.ProcessDialogKey(keyData);
			return false;

		}

		/// <summary>
		/// Double-clicking a gateway starts a scan; double-clicking a correct-target device while
		/// not connected activates it after EnsureSafeOperation. Other nodes and any exception are
		/// ignored.
		/// </summary>
		private void _networkPathTreeTableView_DoubleClick(object sender, EventArgs e)
		{
			int column = -1;
			try
			{
				TreeTableViewNode ttvNode = _networkPathTreeTableView.GetFocusedNode(out column);
				if (ttvNode != null)
				{
					ITreeTableNode node = _networkPathTreeTableView.GetModelNode(ttvNode);
					if (node is GatewayNetworkNode)
					{
						GatewayNetworkNode gwNode = node as GatewayNetworkNode;
						ScanNetwork(gwNode);
					}
					else if (_onldev == null || _onldev.IsConnected == false)
					{
						if (((DeviceNetworkNode)(node)).ImageIndex ==  IMAGE_DEVICE_CORRECT_TARGET || ((DeviceNetworkNode)(node)).ImageIndex ==  IMAGE_DEVICE_TCP_CORRECT_TARGET)
						{					
							if (EnsureSafeOperation((DeviceNetworkNode)(node), false))
							{
								_networkModel.ActiveDeviceNode = (DeviceNetworkNode)node;
							}
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Shows the frame's context menu two pixels off the pointer; while it is open, the flag
		/// makes CanExecuteStandardCommand return false.
		/// </summary>
		private void _networkPathTreeTableView_MouseUp(object sender, MouseEventArgs e)
		{
			if (!_bSuppressStandardCommands && e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				_bSuppressStandardCommands = true;
				APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, _networkPathTreeTableView, new Point(e.X + 2, e.Y + 2));
				_bSuppressStandardCommands = false;
			}
		}

        /// <summary>
        /// Reads the stored sort order: with a storage location from the project settings behind
        /// it, otherwise from the settings themselves when they implement ICommunicationSettings3.
        /// Insertion is the fallback.
        /// </summary>
        private CommSettingSortingEnum GetCommSettingSorting(ICommunicationSettings commSettings)
        {
            if (commSettings != null )
            {
                if (commSettings is ICommunicationSettingsWithStorageLocation)
                {
                    ICommunicationSettings settings = ((ICommunicationSettingsWithStorageLocation)commSettings).ProjectCommunicationSettings;
                    if (settings is ICommunicationSettings3)
                    {
                        return ((ICommunicationSettings3)settings).CommunicationSettingSorting;
                    }
                }
                else if (commSettings is ICommunicationSettings3)
                {
                    return ((ICommunicationSettings3)commSettings).CommunicationSettingSorting;
                }
            }
            return CommSettingSortingEnum.Insertion;
        }

        /// <summary>
        /// Writes only to settings implementing ICommunicationSettings3; other settings are left
        /// alone.
        /// </summary>
        private void SetCommSettingSorting(ICommunicationSettings commSettings, CommSettingSortingEnum sorting)
        {
            if (commSettings != null)
            {
                if (commSettings is ICommunicationSettings3)
                {
                    ((ICommunicationSettings3)commSettings).CommunicationSettingSorting = sorting;
                }
            }
        }
        
        /// <summary>
        /// Sorts each top-level node's subtree separately with a comparer chosen by the sort box:
        /// index 1 uses SystemAddressComparer, every other index NodeNameComparer.
        /// </summary>
        internal void SortNetworkModel()
        {
            IComparer	compare = null;
            switch(_cbSortingOrder.SelectedIndex)
            {
            default:
            case 0:
                compare = new NodeNameComparer();
                break;
            case 1:
                compare = new SystemAddressComparer();
                break;
            }
            
            // BT5062: sort every child on the first level separately
            for (int i = 0; i < _networkModel.Sentinel.ChildCount; i++)
            {
                ITreeTableNode childnode = _networkModel.Sentinel.GetChild(i);
                _networkModel.Sort(childnode, true, compare);
            }
        }

		/// <summary>
		/// Stores the sort order in the project settings behind a storage location, or in the
		/// settings themselves, saves the editor and resorts. Without write access nothing is
		/// stored, but the editor is still saved and the tree resorted.
		/// </summary>
		private void _cbSortingOrder_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!s_bInUpdate)
			{
				IDeviceObject comSettingsDev = _comEditor.GetDeviceObject(true);
				
				try
				{
					s_bInUpdate = true;
					if(comSettingsDev != null)
					{
                        if (comSettingsDev.CommunicationSettings is ICommunicationSettingsWithStorageLocation)
                        {
                            SetCommSettingSorting(((ICommunicationSettingsWithStorageLocation)comSettingsDev.CommunicationSettings).ProjectCommunicationSettings, this.CommSettingSorting);
                        }
                        else if (comSettingsDev.CommunicationSettings is ICommunicationSettings3)
                        {
                            SetCommSettingSorting(comSettingsDev.CommunicationSettings, this.CommSettingSorting);
                        }
					}
				}
				finally
				{
					s_bInUpdate = false;
					if (_comEditor.DeviceEditorFrame != null && _comEditor.DeviceEditorFrame.Editor != null)
					{
						_comEditor.DeviceEditorFrame.Editor.Save(true);	// Fix for CDS-8753: Setting Communication "Open in Online Mode only in safe state" not saved
					}
				}
				SortNetworkModel();
			}
		}
        
        /// <summary>
        /// Same lookup as GetCommSettingSorting, for the filter; None is the fallback.
        /// </summary>
        private CommSettingFilterEnum GetCommSettingFilter(ICommunicationSettings commSettings)
        {
            if (commSettings != null)
            {
                if (commSettings is ICommunicationSettingsWithStorageLocation)
                {
                    ICommunicationSettings settings = ((ICommunicationSettingsWithStorageLocation)commSettings).ProjectCommunicationSettings;
                    if (settings is ICommunicationSettings3)
                    {
                        return ((ICommunicationSettings3)settings).CommunicationSettingFilter;
                    }
                }
                else if (commSettings is ICommunicationSettings3)
                {
                    return ((ICommunicationSettings3)commSettings).CommunicationSettingFilter;
                }
            }
            return CommSettingFilterEnum.None;
        }
        
        private void SetCommSettingFilter(ICommunicationSettings commSettings, CommSettingFilterEnum filter)
        {
            if (commSettings != null)
            {
                if (commSettings is ICommunicationSettings3)
                {
                    ((ICommunicationSettings3)commSettings).CommunicationSettingFilter = filter;
                }
            }
        }
        
        /// <summary>
        /// Rebuilds the model with the chosen filter, keeping the active device. The type filter
        /// needs the device object's identification and skips the rebuild without a device object.
        /// Afterwards gateway placeholder nodes left without children are removed, walking
        /// backwards so that removals don't shift the indexes still to visit, and the first
        /// top-level node is selected.
        /// </summary>
        private void FilterNetworkModel()
        {
            IDeviceObject comSettingsDev = null;
            DeviceNetworkNode activeDevice = _networkModel.ActiveDeviceNode;
            switch(_cbFilterType.SelectedIndex)
            {
                default:
                case 0:
                    _networkModel.RebuildWithFilter(CommSettingFilterEnum.None, activeDevice, null);
                    break;
                case 1:
                    comSettingsDev = _comEditor.GetDeviceObject(false);
                    if (comSettingsDev != null)
                    {
                        _networkModel.RebuildWithFilter(CommSettingFilterEnum.Type, activeDevice, comSettingsDev.DeviceIdentification);
                    }
                    break;
            }
            if (_networkModel.Sentinel.ChildCount > 0)
            {
                for (int i = _networkModel.Sentinel.ChildCount - 1; i > -1; i--)
                {
                    CheckForOrphanedDummies(_networkModel.Sentinel.GetChild(i) as NetworkNode);
                }
                this.SelectedNetworkNode = _networkModel.Sentinel.GetChild(0) as NetworkNode;
            }
        }

        /// <summary>
        /// Depth-first: children are handled first, so a placeholder that loses its last child in
        /// the recursion is removed afterwards by the check on the parent itself. Example:
        /// placeholder P with only a childless placeholder C; C is removed in P's call, P then has
        /// 0 children and is removed as well.
        /// </summary>
        private void CheckForOrphanedDummies(NetworkNode parent)
        {
            for (int i = parent.ChildCount - 1; i > -1; i--)
            {
                DeviceNetworkNode devNodeToCheck = parent.GetChild(i) as DeviceNetworkNode;
                if (devNodeToCheck.ChildCount > 0)
                {
                    CheckForOrphanedDummies(devNodeToCheck);
                }
                else if (devNodeToCheck.ChildCount == 0 && devNodeToCheck.DeviceDescription != null && devNodeToCheck.DeviceDescription.TypeName == STRING_GATEWAY_IDENTIFIER)
                {
                    _networkModel.RemoveDevice(devNodeToCheck);
                }
            }
            if (parent is DeviceNetworkNode && parent.ChildCount == 0 && ((DeviceNetworkNode)parent).DeviceDescription != null && ((DeviceNetworkNode)parent).DeviceDescription.TypeName == STRING_GATEWAY_IDENTIFIER)
            {
                _networkModel.RemoveDevice((DeviceNetworkNode)parent);
            }
        }

		private void _cbFilterType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Stores the filter like the sort handler, saves the editor, then rebuilds the model
			// with the filter and resorts it.
			if (!s_bInUpdate)
			{
				NetworkNode selectedNode = this.SelectedNetworkNode;

				IDeviceObject comSettingsDev = _comEditor.GetDeviceObject(true);
				
				try
				{
					s_bInUpdate = true;
					if(comSettingsDev != null)
					{
                        if (comSettingsDev.CommunicationSettings is ICommunicationSettingsWithStorageLocation)
                        {
                            SetCommSettingFilter(((ICommunicationSettingsWithStorageLocation)comSettingsDev.CommunicationSettings).ProjectCommunicationSettings, this.CommSettingFilter);
                        }
                        else if (comSettingsDev.CommunicationSettings is ICommunicationSettings3)
                        {
                            SetCommSettingFilter(comSettingsDev.CommunicationSettings, this.CommSettingFilter);
                        }
					}
				}
				finally
				{
					s_bInUpdate = false;
					if (_comEditor.DeviceEditorFrame != null && _comEditor.DeviceEditorFrame.Editor != null)
					{
						_comEditor.DeviceEditorFrame.Editor.Save(true);	// Fix for CDS-8753: Setting Communication "Open in Online Mode only in safe state" not saved
					}
				}

				FilterNetworkModel();
				SortNetworkModel();
			}
		}

		/// <summary>
		/// A custom selector from the environment chooses the driver and name first; otherwise the
		/// driver named TCP/IP is used with the name Gateway-1. Returns null when neither exists,
		/// and selector errors fall through to the default search.
		/// </summary>
		private IGatewayDriver GetGatewayDriverToUse(out string stGatewayName)
		{
			stGatewayName = "Gateway-1";
			IGatewayDriver[] gwDrivers = APEnvironment.OnlineMgr.GetGatewayDrivers();
			
			ICustomGatewaySelector selector = APEnvironment.TryCreateFirstCustomGatewaySelector();
			if (selector != null)
			{
				try
				{
					string name = string.Empty;
					IGatewayDriver driver = selector.GetCustomGatewayDriver(gwDrivers, out name);
					if (driver != null)
					{
						if (name != null)
						{
							stGatewayName = name;
						}
						return driver;
					}
				}
				catch
				{
				}
			}

			foreach(IGatewayDriver gwDriver in gwDrivers)
			{
				if(gwDriver.Name == "TCP/IP")
				{
					return gwDriver;
				}
			}
			return null;
		}

		/// <summary>
		/// Sets the type filter while the flag is raised, so its handler neither stores it nor
		/// refilters the model. It then adds a default gateway when the model has no top-level
		/// node, and scans the first top-level gateway if it is idle. Errors are shown with a
		/// wizard prefix.
		/// </summary>
		public void TriggerActivePathWizard()
		{
			s_bInUpdate = true;
			this.CommSettingFilter = CommSettingFilterEnum.Type;
			s_bInUpdate = false;

			try
			{
				if(_networkModel.Sentinel.ChildCount == 0)
				{
					string stGwName;
					IGatewayDriver gwDriver = GetGatewayDriverToUse(out stGwName);
					GatewayDriverItem item = new GatewayDriverItem(gwDriver);
					item.Params = gwDriver.CreateParams();
					_networkModel.AddGateway(stGwName, item.Driver.DriverGuid, item.Params);
				}
                
				if (_networkModel.Sentinel.ChildCount > 0)
				{
                    GatewayNetworkNode node = _networkModel.Sentinel.GetChild(0) as GatewayNetworkNode;
                    if (node != null && node.NetworkScanInProgress == false)
					{
						ScanNetwork(node);
					}
				}
			}
			catch(Exception exc)
			{
				APEnvironment.MessageService.Error("Wizard " + Strings.Error + ": " + exc.Message, "Error_ActivePathWizardFailed");
			}
		}
        #region IStandardCommands Members
        public void Mark(long nPosition, int nLength, object tag)
        {
            // GUI Editor has nothing to mark
        }

        public void UnmarkAll(object tag)
        {
            // GUI Editor has nothing to unmark
        }

        public void Select(long nPosition, int nLength)
        {
           // GUI Editor has nothing to select
        }

        /// <summary>
        /// Only delete is offered, and not while the context menu from a right click is open.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (_bSuppressStandardCommands)
            {
                return false;
            }

            if (commandGuid == GUID_EDITDELETE)
            {
                return true;
            }

            return false;
        }
        
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Delete removes the selected gateway or device, asking first for a scanning gateway.
            if (commandGuid == GUID_EDITDELETE)
            {
                DeleteSelectedDevice();
            }
        }

        /// <summary>
        /// The page has no text selection, so every output is 0.
        /// </summary>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            lPosition = 0;
            sOffset = 0;
            nLength = 0;
        }
        #endregion
    }
}
