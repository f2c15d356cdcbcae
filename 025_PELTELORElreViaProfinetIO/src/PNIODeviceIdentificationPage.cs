/*
 * Shows and edits PROFINET identification settings (station name, IP address, subnet mask,
 * gateway) and, for a master, a slave address range and a watchdog. One of the three register
 * overloads has to run before Reload, Save or unregister, since it picks the model, creates the
 * UpdateHandler and sets which groups are shown. When the user edits a control, its handler writes
 * the value into the model. A model PropertyChanged then calls DisplayModelValues, which copies
 * every value back into the controls and refreshes the ErrorProvider marks. The updateGui flag
 * keeps that copy from being written back into the model.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.Core.OnlineHelp;


namespace PELTELOR.ElreVia.ProfinetIO {
	[AssociatedOnlineHelpTopic("core.deviceeditorprofinetio.editor.chm::/pnio_master_parameters.htm")]	
	public partial class PNIODeviceIdentificationPage : UserControl, IEditorPage,  IEditorPageAppearance,	IVisibleEditor {

		private string _PageName = string.Empty;

		private IdentificationModel identModel;
		private SlaveModel slaveModel;
		private MasterModel masterModel;

		private bool updateGui = false;
		private UpdateHandler updateHandler;
		private PNIOMasterConfigConnectorEditorBase masterConfigEditor;

		private IPSuiteValidator ipSuiteValidator = null;

		public PNIODeviceIdentificationPage() {
			InitializeComponent();
		}

		internal void register(PNIOMasterConnectorEditor editor) {
			this.masterConfigEditor = editor;
			this._PageName = Strings.PNIOMasterParametersPage;

			// Replaces the designer range (10..655350) with 0..65535, so every value in the field
			// fits the ushort cast in InitMasterEvents.
			this._numWdTime.Minimum = 0;
			this._numWdTime.Maximum = 65535;
			this._numWdTime.Increment = 10;

			this._tbMACAdr.Visible = false;
			this._lblMACAddress.Visible = false;

			this._watchdogGroup.Visible = true;
			this._AddressGroup.Visible = true;

			// All three fields point to the same MasterModel instance. DisplayModelValues tells
			// the modes apart by whether masterModel is null.
			identModel = slaveModel = masterModel = new MasterModel();
			updateHandler = new UpdateHandler(editor, masterModel);
			// Any model property change refreshes all controls from the model and then
			// revalidates.
			masterModel.PropertyChanged += (e, i) => { DisplayModelValues(); ValidateInput(); };
			InitSlaveEvents();
			InitMasterEvents();
		}

		internal void register(PNIOSlaveConnectorEditor editor) {
			this.masterConfigEditor = editor;
			this._PageName = Strings.PNIOIdentificationPage_Name;

			this._tbMACAdr.Visible = true;
			this._lblMACAddress.Visible = true;

			this._watchdogGroup.Visible = false;
			this._AddressGroup.Visible = false;

			identModel = slaveModel = new SlaveModel();
			updateHandler = new UpdateHandler(editor, slaveModel);
			// In slave mode masterModel stays null, so DisplayModelValues fills the MAC text box
			// and leaves the master-only controls alone.
			slaveModel.PropertyChanged += (e, i) => { DisplayModelValues(); ValidateInput(); };
			InitSlaveEvents();
		}

		internal void register(PNIODeviceConnectorEditor editor) {
			// masterConfigEditor is not set here, so ValidateInput never builds an
			// IPSuiteValidator and no error marks appear in this mode.
			this._PageName = Strings.PNIOIdentificationPage_Name;

			this._tbMACAdr.Visible = false;
			this._lblMACAddress.Visible = false;

			this._watchdogGroup.Visible = false;
			this._AddressGroup.Visible = false;
						
			identModel = new IdentificationModel();
			updateHandler = new UpdateHandler(editor, identModel);
			identModel.PropertyChanged += (e, i) => { DisplayModelValues(); };
			InitSlaveEvents();
		}

		private void DisplayModelValues() {
			// Setting a control below raises its change event. This flag makes those handlers
			// ignore the event, so displayed values are not pushed back into the model.
			updateGui = true;
			{
				this._ipAdrCtrlAddress.AddressBytes = identModel.IPAddress;
				this._ipAdrCtrlSubnetMask.AddressBytes = identModel.SubnetMask;
				this._ipAdrCtrlGateway.AddressBytes = identModel.DefaultGateway;
				this._tbStationName.Text = identModel.StationName;

				if (masterModel == null && slaveModel != null) {
					this._tbMACAdr.Text = FormatUtil.CreateMac(slaveModel.Mac);
				}
				if (masterModel != null) {
					this._FirstIPAddressControl.AddressBytes = masterModel.FirstIPAddress;
					this._LastIPAddressControl.AddressBytes = masterModel.LastIPAddress;
					this._DefaultSubnetMaskControl.AddressBytes = masterModel.DefaultSlaveSubnetMask;
					this._DefaultGatewayControl.AddressBytes = masterModel.DefaultSlaveGateway;
					// NumericUpDown throws if the value lies outside the 0..65535 range set in
					// register.
					this._numWdTime.Value = masterModel.WatchdogInterval;
					this._numWdTime.Enabled = masterModel.WatchdogActive;
					this._ckbWdControl.Checked = masterModel.WatchdogActive;
					this._ckbWdControl.Enabled = masterModel.WatchdogEnabled;
				}
			}
			updateGui = false;
			ValidateInput();
		}

		private void ValidateInput() {
			if (this.masterConfigEditor != null) {
				// The validator is rebuilt from the current configuration on every call. If
				// GetPNConfig returns null, the last validator is reused.
				PNIOConfig config = this.masterConfigEditor.GetPNConfig();
				if (config != null) {
					this.ipSuiteValidator = new IPSuiteValidator(this.masterConfigEditor.objectGuid, config);	
				}
			}
			if (this.ipSuiteValidator != null) {
				List<ValidationResult> vResults = this.ipSuiteValidator.Validate(this.identModel);
				List<Control> validatedControls = new List<Control>();
				foreach (var vResult in vResults) {
					// Results whose position has no mapped control, such as a subnet mask
					// position, are skipped.
					Control control = GetControl((ValidationPos)vResult.position);
					if (control != null) {
						validatedControls.Add(control);
						// An error is set only when its message differs from the one already shown
						// on that control.
						if (this.errorProvider1.GetError(control) != vResult.message) {
							this.errorProvider1.SetError(control, vResult.message);
						}
					}
				}					
				//clear unchecked controls
				foreach (var control in new Control[] {this._ipAdrCtrlAddress, this._ipAdrCtrlGateway, this._tbStationName}) {
					// A control that got no result in this run has its error cleared by setting an
					// empty message.
					if (!validatedControls.Contains(control)) {
						errorProvider1.SetError(control, string.Empty);
					}
				}
			}				
		}

		internal void unregister(IConnectorEditor editor) {
			updateHandler.Dispose();
		}

		public void Reload() {
			// With events off, loading does not trigger a redisplay for each property. A single
			// DisplayModelValues call afterwards refreshes everything.
			identModel.EnableEvents = false;
			updateHandler.Reload();
			identModel.EnableEvents = true;
			DisplayModelValues();
		}

		private void InitSlaveEvents() {
			// These handlers run only for user edits. While DisplayModelValues fills the controls,
			// updateGui is true and they do nothing.
			this._tbStationName.TextChanged += (e, i) => { if (!updateGui) { identModel.StationName = this._tbStationName.Text; } };
			this._ipAdrCtrlAddress.FieldChangedEvent += (e, i) => { if (!updateGui) { identModel.IPAddress = this._ipAdrCtrlAddress.AddressBytes; } };
			this._ipAdrCtrlSubnetMask.FieldChangedEvent += (e, i) => { if (!updateGui) { identModel.SubnetMask = this._ipAdrCtrlSubnetMask.AddressBytes; } };
			this._ipAdrCtrlGateway.FieldChangedEvent += (e, i) => { if (!updateGui) { identModel.DefaultGateway = this._ipAdrCtrlGateway.AddressBytes; } };
		}

		private void InitMasterEvents() {
			this._FirstIPAddressControl.FieldChangedEvent += (e, i) => { if (!updateGui) { masterModel.FirstIPAddress = this._FirstIPAddressControl.AddressBytes; } };
			this._LastIPAddressControl.FieldChangedEvent += (e, i) => { if (!updateGui) { masterModel.LastIPAddress = this._LastIPAddressControl.AddressBytes; } };
			this._DefaultSubnetMaskControl.FieldChangedEvent += (e, i) => { if (!updateGui) { masterModel.DefaultSlaveSubnetMask = this._DefaultSubnetMaskControl.AddressBytes; } };
			this._DefaultGatewayControl.FieldChangedEvent += (e, i) => { if (!updateGui) { masterModel.DefaultSlaveGateway = this._DefaultGatewayControl.AddressBytes; } };
			// The cast cannot overflow, because the control's Maximum is 65535.
			this._numWdTime.ValueChanged += (e, i) => { if (!updateGui) { masterModel.WatchdogInterval = (ushort)this._numWdTime.Value; } };
		}

		public void Save(bool bCommit) {
			// The commit flag is passed unchanged to the UpdateHandler.
			updateHandler.Save(bCommit);
		}

		public Control Control {
			get { return this; }
		}

		public Icon Icon {
			get { return null; }
		}

		public string PageName {
			get { return _PageName; }
		}

		public string PageIdentifier {
			get { return "PNIODeviceIdentification"; }
		}

		/// <summary>
		/// The interval field is enabled only when WatchdogEnabled and WatchdogActive are both
		/// true. For example, enabled=false with the box checked leaves the field disabled.
		/// </summary>
		private void _ckbWdControl_CheckedChanged(object sender, EventArgs e) {
			if (!updateGui) {
				masterModel.WatchdogActive = this._ckbWdControl.Checked;
				this._numWdTime.Enabled = masterModel.WatchdogEnabled && masterModel.WatchdogActive;
			}
		}

		/// <summary>
		/// "a1-b" passes: a letter first, '1' and '-' in the middle, a letter last. "a-" fails on
		/// the last character. A single letter "a" skips the loop and passes. An empty name passes,
		/// and any name of 25 or more characters fails.
		/// </summary>
		private static bool CheckStationName(string name) {
			// if empty: ok
			if (name.Length == 0) {
				return true;
			}
			// length is 1...24
			if (name.Length > 24) {
				return false;
			}
			// first character has to be a letter
			if (!Char.IsLetter(name[0])) {
				return false;
			}
			// all middle characters have to be letters, digits, -, ., or _
			for (int i = 1; i < name.Length - 1; i++) {
				if (!Char.IsLetterOrDigit(name[i]) && name[i] != '-' && name[i] != '.' && name[i] != '_') {
					return false;
				}
			}
			// last character has to be a letter or digit
			char lastChar = name[name.Length - 1];
			if (!Char.IsLetterOrDigit(lastChar)) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Focuses the control for an IP, gateway or station-name position and returns true. Any
		/// other position, or no mapped control, returns false.
		/// </summary>
		internal bool TrySelect(long lPosition, int nLength) {
			ValidationPos pos = (ValidationPos)lPosition;
			switch (pos) {
				case ValidationPos.VP_PNDEVICE_IP:
				case ValidationPos.VP_PNDEVICE_GW:
				case ValidationPos.VP_PNDEVICE_NAME: {
						Control c = this.GetControl(pos);
						if (c != null) {
							c.Focus();
							return true;
						}
					}
					break;
				default:
					break;
			}
			return false;
		}

		/// <summary>
		/// Maps only three positions to controls and returns null for every other position.
		/// </summary>
		internal Control GetControl(ValidationPos position) {
			ValidationPos pos = (ValidationPos)position;
			switch (pos) {
				case ValidationPos.VP_PNDEVICE_IP:
					return this._ipAdrCtrlAddress;
				case ValidationPos.VP_PNDEVICE_NAME:
					return this._tbStationName;
				case ValidationPos.VP_PNDEVICE_GW:
					return this._ipAdrCtrlGateway;
			}
			return null;
		}

		private bool _IsHidden = false;
		public bool IsHidden {
			get {
				return this._IsHidden;
			}
			set {
				this._IsHidden = value;
				// When the page is shown again, validation reruns, so the error marks match the
				// current configuration.
				if (value == false) {
					this.ValidateInput();
				}
			}
		}
	}
}
