/*
 * Runs a device scan below a root device and lets the user copy the found devices into the
 * project. The host sets RootDevice, ScanFactory, ExplicitCon and Type before the form is shown.
 * On Shown these values are pushed into the embedded ScanControl and a scan runs through the
 * shared ScanDeviceFromTarget singleton, whose Factory is set again before each call. Selection
 * changes and repaints of the parameter tree set the copy button's text, enabled state and
 * tooltip, and pass the selection to the view model. Closing disposes the factory if it is
 * disposable and disconnects the singleton.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineUI;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.DeviceScan
{
	#region class GuidList

    /// <summary>
    /// Pairs an object Guid with an adapter; both values are fixed by the constructor and are
    /// read-only afterwards.
    /// </summary>
    internal class GuidList
    {
		#region declaration

		private Guid _objectGuid;
		public Guid ObjectGuid { get { return this._objectGuid; } }
		
		private IAdapter _adapter;
		public IAdapter Adapter { get { return this._adapter; } }

		#endregion

		#region constructor

		public GuidList(Guid objectGuid, IAdapter adapter)
		{
			this._objectGuid = objectGuid;
			this._adapter = adapter;
		}

		#endregion
    }

	#endregion

	#region class DeviceScanForm

	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_scan_for_devices.htm")]
	[AssociatedOnlineHelpTopic("core.DeviceScan.Devices.chm::/Scan_devices.htm")]
	public class DeviceScanForm : Form, IScanDialogService2
	{
		#region declaration

		private IDeviceScannerFactory _factory = null;
		private ScanDialogModel _viewModel = new ScanDialogModel();
		private IDeviceObject _rootdevice = null;

		/// <summary>
		/// Passed unchanged as the last argument to every ScanDevices and IdentifyNominateDevice
		/// call, and copied into ScanControl.ModuleType.
		/// </summary>
		private int _iType = 0;
		private IExplicitConnector _excon;

		/// <summary>
		/// Records that the last UpdateCopyButton ran in difference view, so that leaving that view
		/// can reload the actual configuration once.
		/// </summary>
		private bool _bShowDifferencesActive = false;
		/// <summary>
		/// Re-entry guard for _parametersTree_SelectionChanged, which also runs on tree repaints
		/// that its own list refresh can cause.
		/// </summary>
		private bool _bRepaintActive = false;

		private IContainer components;
		private Button _btCopyProject;
		private Button _btScan;
		private Button _btClose;
		private ScanControl scanControl1;
		private ToolTip toolTip;

		#endregion

		#region constructor

		public DeviceScanForm()
		{
			this.InitializeComponent();
			this.scanControl1._parametersTree.SelectionChanged += new System.EventHandler(this._parametersTree_SelectionChanged);
			// The same handler serves Paint, so the copy button is re-evaluated on every repaint
			// of the parameter tree.
			this.scanControl1._parametersTree.Paint += new PaintEventHandler(this._parametersTree_SelectionChanged);
			this.scanControl1._treeConfiguredDevices.Paint += new PaintEventHandler(this._treeConfiguredDevices_Paint);
			// InitializeComponent gives the control a separate ScanDialogModel; this replaces it
			// with the form's own model, so ViewModel returns the instance the control uses.
			this.scanControl1.ViewModel = this._viewModel;
		}

		#endregion

		#region override Methods

		public IScanViewModel ViewModel
		{
			get { return _viewModel; }
		}

		public IDeviceScannerFactory ScanFactory
		{
			get {return _factory;}
			set {_factory = value;}
		}

		public void NominateDevice(ScannerDeviceItem scanDevice)
		{
			// The singleton is shared, so its factory is set again before every call in case it
			// was changed elsewhere.
			ScanDeviceFromTarget.Instance.Factory = this._factory;
			// Same call as IdentifyDevice, but with the first flag false and identifyOn passed as
			// false.
			ScanDeviceFromTarget.Instance.IdentifyNominateDevice(false, this._rootdevice, scanDevice, false, this._iType);
		}

		public void IdentifyDevice(bool identifyOn, ScannerDeviceItem scanDevice)
		{
			ScanDeviceFromTarget.Instance.Factory = this._factory;
			ScanDeviceFromTarget.Instance.IdentifyNominateDevice(true, this._rootdevice, scanDevice, identifyOn, this._iType);
		}

		/// <summary>
		/// Unlike the Shown handler, Scan neither pushes the root device and factory into the
		/// control nor calls GetActualDeviceConfig, so it depends on Shown having run first. If the
		/// scan throws, the finally block re-enables Scan and the control, but the copy button
		/// stays disabled.
		/// </summary>
		public void Scan()
		{
			this._btScan.Enabled = false;
			scanControl1.Enabled = false;
			this._btCopyProject.Enabled=false;
			try
			{
				this.Cursor = Cursors.WaitCursor;
				ScanDeviceFromTarget.Instance.Factory = this._factory;
				this.scanControl1.ScannedDevices = ScanDeviceFromTarget.Instance.ScanDevices(this._rootdevice, this._iType);
				this.scanControl1.CheckForMultipleDevices();
				this.scanControl1.RefreshDeviceList();

				this._btCopyProject.Enabled = !scanControl1.ConfigIsEqual;
			}
			finally 
			{
				this._btScan.Enabled = true;
				scanControl1.Enabled = true;
				this.Cursor = Cursors.Default;
			}
		}

		public IDeviceObject RootDevice
		{
			set { this._rootdevice = value; }
			get { return this._rootdevice; }
		}

		public int Type
		{
			set { this._iType = value; }
			get { return this._iType; }
		}

		#endregion

		public IExplicitConnector ExplicitCon
		{
			set { this._excon = value; }
			get { return this._excon; }
		}

		/// <summary>
		/// Runs the same scan as the Shown handler without displaying anything, so no device list
		/// refresh is done. Any exception is swallowed and reported as DialogResult.Cancel.
		/// </summary>
		public DialogResult ExecuteScanNonInteractive()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				scanControl1.RootDevice = this._rootdevice;
				scanControl1.ScanFactory = this._factory;
				scanControl1.ExplicitCon = this._excon;
				scanControl1.ModuleType = this._iType;

				ScanDeviceFromTarget.Instance.Factory = this._factory;
				scanControl1.ScannedDevices = ScanDeviceFromTarget.Instance.ScanDevices(this._rootdevice, this._iType);
				scanControl1.GetActualDeviceConfig();
				scanControl1.CheckForMultipleDevices();
			}
			catch
			{
				return DialogResult.Cancel;
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}

			return DialogResult.OK;
		}

		#region private Methods

		private void DeviceScanForm_Shown(object sender, EventArgs e)
		{
			scanControl1.RootDevice = this._rootdevice;
			scanControl1.ScanFactory = this._factory;
			scanControl1.ExplicitCon = this._excon;
			scanControl1.ModuleType = this._iType;

			this._btScan.Enabled = false;
			try
			{
				this.Cursor = Cursors.WaitCursor;
				ScanDeviceFromTarget.Instance.Factory = this._factory;
				this.scanControl1.ScannedDevices = ScanDeviceFromTarget.Instance.ScanDevices(this._rootdevice, this._iType);
				this.scanControl1.GetActualDeviceConfig();
				this.scanControl1.CheckForMultipleDevices();
				this.scanControl1.RefreshDeviceList();

				scanControl1.CheckNotInProject.CheckedChanged += new EventHandler(this._parametersTree_SelectionChanged);
				
				UpdateCopyButton();
			}
			finally 
			{
				this._btScan.Enabled = true;
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// In difference view the buttons act as OK and Cancel, and OK needs at least one
		/// configured device. Otherwise the copy button is enabled only when the configurations
		/// differ. It copies all scanned devices when nothing is selected, else only the selection.
		/// Example: nothing selected, three scanned devices, one without devsdesc: the button is
		/// enabled with text CopyAllDevices and a warning tooltip. With a single device that has no
		/// devsdesc, the button is disabled.
		/// </summary>
		private void UpdateCopyButton()
		{
			if(this.scanControl1.ShowDifferencesActive)
			{
				this._btCopyProject.Text = strings.ButtonTextOK;
				this._btClose.Text = strings.ButtonTextCancel;
				this._btCopyProject.Enabled = scanControl1.ConfigDevices.Count>0;
				this._bShowDifferencesActive = true;
				toolTip.SetToolTip(this._btCopyProject, string.Empty);
			}
			else
			{
				this._btCopyProject.Enabled = !scanControl1.ConfigIsEqual;
				this._btClose.Text = strings.ButtonTextClose;
				if(scanControl1.NumberSelected == 0)
				{
					this._btCopyProject.Text = strings.CopyAllDevices;
				}
				else
				{
					this._btCopyProject.Text = strings.CopyDevices;				
				}

				if(!scanControl1.ConfigIsEqual)
				{
					LList<ScannedDevice> devices = null;
					if(scanControl1.NumberSelected == 0)
					{
						devices = scanControl1.ScannedDevices;
					}
					else
					{
						devices = scanControl1.GetSelectedDevices();
					}

					bool devsdesc = true;
					// devsdesc ends up false if any device in the chosen list lacks a description.
					foreach(ScannedDevice child in devices)
					{
						if(child.devsdesc == null)
						{
							devsdesc = false;
						}
					}

					if(devices.Count == 1 && !devsdesc)
					{
						this._btCopyProject.Enabled = false;
					}
					else
					{
						this._btCopyProject.Enabled = true;
						string sToolTip = string.Empty;
						if(devices.Count>1 || scanControl1.NumberSelected == 0)
						{
							if(!devsdesc)
							{
								sToolTip = "Some device descriptions are missing !\nDevices will be skipped.";
							}
						}
						toolTip.SetToolTip(this._btCopyProject, sToolTip);

					}
				}
			}
		}
		
		public bool ShowDifferencesActive
		{
			get {return this.scanControl1.ShowDifferencesActive;}
		}

		/// <summary>
		/// In difference view the items are renumbered before they are returned. Parents get
		/// 0..n-1, and each parent's children restart at 0. Example: two parents with 2 and 1
		/// children get 0 and 1, and their children get 0,1 and 0.
		/// </summary>
		public LList<ScannedDevice> Devices
		{
			get
			{
				if(this.scanControl1.ShowDifferencesActive)
				{
					int iIndex = 0;
					foreach(ScannedDevice parent in this.scanControl1.ConfigDevices)
					{
						parent.iIndex = iIndex++;
						int iSubIndex = 0;
						foreach(ScannedDevice child in parent.subDevices)
						{
							child.iIndex = iSubIndex++;
						}
					}
					return this.scanControl1.ConfigDevices;
				}
				return this.scanControl1.Devices;					
			}
		}

		void _btScan_Click(object sender, System.EventArgs e)
		{
			this.Scan();
		}

		#endregion

		public LList<ScannedDevice> SelectedDevices
		{
			get {return this.scanControl1.SelectedDevices;}
		}

		/// <summary>
		/// Only the copy button's enabled state is kept in step here; its text and tooltip are left
		/// to UpdateCopyButton.
		/// </summary>
		void _treeConfiguredDevices_Paint(object sender, EventArgs e)
		{
			if(this.scanControl1.ShowDifferencesActive)
			{
				this._btCopyProject.Enabled = this.scanControl1.ConfigDevices.Count>0;
			}
		}

		private void _parametersTree_SelectionChanged(object sender, EventArgs e)
		{
			if(this._bRepaintActive) return;

			try 
			{
				this._bRepaintActive = true;
			
				// Runs when difference view was switched off since the last update, so the device
				// list reloads the actual configuration once.
				if(!scanControl1.ShowDifferencesActive && this._bShowDifferencesActive)
				{
					this.scanControl1.GetActualDeviceConfig();
					this.scanControl1.RefreshDeviceList();
					this._bShowDifferencesActive = false;
				}
				
				this.UpdateCopyButton();
			}
			finally
			{
				this._bRepaintActive = false;
			}
			// Runs after the guard is released, so every handled selection change or repaint
			// passes the current selection to the view model.
			this._viewModel.SelectedScannedDevicesInternal = ScanDialogModel.CreateScannerItemList(this.scanControl1.GetSelectedDevices());
		}

		/// <summary>
		/// Disconnect is called on the singleton, so any later scan will go through a disconnected
		/// ScanDeviceFromTarget.
		/// </summary>
		private void DeviceScanForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			if(this._factory is IDisposable) (this._factory as IDisposable).Dispose();
			ScanDeviceFromTarget.Instance.Disconnect();
		}

		#region designer

		protected override void Dispose(bool disposing)
		{
			if(disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DeviceScanForm));
			ScanDialogModel scanDialogModel = new ScanDialogModel();
			this._btCopyProject = new Button();
			this._btScan = new Button();
			this._btClose = new Button();
			this.scanControl1 = new ScanControl();
			this.toolTip = new ToolTip(this.components);
			this.SuspendLayout();
			// 
			// _btCopyProject
			// 
			resources.ApplyResources(this._btCopyProject, "_btCopyProject");
			this._btCopyProject.DialogResult = DialogResult.OK;
			this._btCopyProject.Name = "_btCopyProject";
			this._btCopyProject.UseVisualStyleBackColor = true;
			// 
			// _btScan
			// 
			resources.ApplyResources(this._btScan, "_btScan");
			this._btScan.Name = "_btScan";
			this._btScan.UseVisualStyleBackColor = true;
			this._btScan.Click += new EventHandler(this._btScan_Click);
			// 
			// _btClose
			// 
			resources.ApplyResources(this._btClose, "_btClose");
			this._btClose.DialogResult = DialogResult.Cancel;
			this._btClose.Name = "_btClose";
			this._btClose.UseVisualStyleBackColor = true;
			// 
			// scanControl1
			// 
			resources.ApplyResources(this.scanControl1, "scanControl1");
			this.scanControl1.MultiSelect = true;
			this.scanControl1.Name = "scanControl1";
			this.scanControl1.RootDevice = null;
			this.scanControl1.ViewModel = scanDialogModel;
			// 
			// DeviceScanForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.scanControl1);
			this.Controls.Add(this._btClose);
			this.Controls.Add(this._btScan);
			this.Controls.Add(this._btCopyProject);
			this.MinimizeBox = false;
			this.Name = "DeviceScanForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.FormClosed += new FormClosedEventHandler(this.DeviceScanForm_FormClosed);
			this.Shown += new EventHandler(this.DeviceScanForm_Shown);
			this.ResumeLayout(false);
		}

		#endregion
	}
	#endregion
}
