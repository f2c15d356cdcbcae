/*
 * Shows and edits the electronic keying of a CIP target connector: which identity fields (vendor
 * code, device type, product code, major and minor revision) are checked, and their values.
 * Depending on the connector's module type, an address control group and a boot-protocol control
 * group are also added at runtime. Reload copies values from the connector's host parameter set
 * into the controls while _bReloadActive keeps change tracking off. User edits go through
 * SetProjectChange, which sets _bChanged, and Save writes back only when committing with _bChanged
 * set. Parameter changes raised by the frame only set _bReload, and the reload waits until
 * IsHidden becomes false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.EthernetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCIP {
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic(@"core_EthernetIP_Configuration_Editor.chm::/_enic_edt_target_settings.htm")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic(@"core_EthernetIP_Configuration_Editor.chm::/EtherNet/IP_target.htm")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic(@"elrevia.chm::/ethernetip_target.htm")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic(@"core.DeviceEditorEthernetIP.Editor.chm::/ethernetip_target.htm")]
	public partial class TargetEditorPage : UserControl, IEditorPage, IVisibleEditor, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance {
		/// <summary>
		/// Starts true, so the page counts as not shown until the host sets IsHidden to false.
		/// </summary>
		private bool hidden = true;
		public TargetEditorPage() {
			InitializeComponent();
		}

		/// <summary>
		/// Both sub-control handlers feed edits made in the added control groups into the same
		/// change tracking as the page's own controls.
		/// </summary>
		void _adressctrl_OnSettingsChanged(object sender, System.EventArgs e) {
			SetProjectChange();
		}
		void _bootpctrl_OnSettingsChanged(object sender, System.EventArgs e) {
			SetProjectChange();
		}

		#region EditorPage

		public Control Control {
			get { return this; }
		}
		public Icon Icon {
			get { return null; }
		}
		public string PageName {
			get { return Strings.TargetPageName; }
		}
		/// <summary>
		/// Reload and the checkbox and text handlers read _editor.device.IsGenericDevice without a
		/// null check, so Editor must be set before any of them runs.
		/// </summary>
		private CIPTargetEditorBase _editor;
		public CIPTargetEditorBase Editor {
			get { return _editor; }
			set { _editor = value; }
		}

		/// <summary>
		/// Assigning null detaches the ParameterChanged handler but keeps _ParentFrame, so the
		/// getter still returns the old frame. A non-null value is stored and subscribed, and it
		/// must also implement IParameterSetEditorFrame or the cast throws InvalidCastException.
		/// </summary>
		IConnectorEditorFrame _ParentFrame;
		public IConnectorEditorFrame ConnectorEditorFrame {
			get { return _ParentFrame; }
			set {
				if (value == null && _ParentFrame != null) {
					((IParameterSetEditorFrame)_ParentFrame).ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
					return;
				}
				if (value == null)
					return;
				_ParentFrame = value;
				((IParameterSetEditorFrame)_ParentFrame).ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
			}
		}

		/// <summary>
		/// Passed to every GetConnector call on the frame, so it must identify this page's
		/// connector before Reload or Save.
		/// </summary>
		private int _ConnectorId;
		public int ConnectorId {
			get { return _ConnectorId; }
			set { _ConnectorId = value; }
		}

		/// <summary>
		/// Does nothing while Reload fills the controls, because their Checked and Text assignments
		/// fire the same handlers as user edits. Otherwise it requests the connector with the
		/// second argument true, as Save and the default-values button do (Reload passes false),
		/// and sets _bChanged so the next committing Save writes back.
		/// </summary>
		void SetProjectChange() {
			if (!_bReloadActive) {
				ConnectorEditorFrame.GetConnector(ConnectorId, true);
				_bChanged = true;
			}
		}

		/// <summary>
		/// Both groups are created on the first Reload whose module type matches and are then kept,
		/// so later Reloads only reload their values.
		/// </summary>
		IControlGroup _addressctrl, _bootpctrl;

		public void Reload() {
			// Set first so that every Checked and Text assignment below, which raises
			// CheckedChanged or TextChanged, does not mark the page as changed.
			_bReloadActive = true;
			// --- Get Connector for Device
			IConnector conn = ConnectorEditorFrame.GetConnector(ConnectorId, false);
			// The flag is cleared before leaving, otherwise every later user edit would be ignored
			// by SetProjectChange.
			if (conn == null) {
				_bReloadActive = false;
				return;
			}

			// --- Create Reload Target UIParameter
			if (_bootpctrl == null) {
				// The boot control exists only for an EtherNet/IP remote adapter whose assigned
				// scanner fails the IsELREVIAScanner check.
				ControlGroupBase ctrl = null;
				// The boot protocol control is created only when the assigned scanner is not one
				// for which IsELREVIAScanner returns true.
				if (conn.ModuleType == CIPTargetEditorBase.ENIP_REMOTE_ADAPTER) {
					if (!EtherNetIPHelper.IsELREVIAScanner((IConnector)EtherNetIPHelper.GetAssignedScanner(conn.GetDeviceObject()))) {
						ctrl = new EthernetIPTargetBootPCtrl();
					}
				} 

				if (ctrl != null) {
					// Inserting at child index 0 puts the new group ahead of the keying group in
					// the flow panel. The address block below runs after this one, so when both
					// groups are created the address control ends at index 0, the boot control at
					// 1, and _panKeying.TabIndex ends as 1.
					_pnTarget.SetFlowBreak(_grpKeying, true);
					_pnTarget.Controls.Add(ctrl);
					_pnTarget.Controls.SetChildIndex(ctrl, 0);  // show before keying
					ctrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;  // Flow layout options
					ctrl.TabIndex = 1;  // set tab controls
					_panKeying.TabIndex = 2;
					ctrl.OnSettingsChanged += new ControlGroupBase.SettingsChangedEvent(_bootpctrl_OnSettingsChanged);

					_bootpctrl = ctrl as IControlGroup;
				}
			}

			// --- Create UIParameter
			if (_addressctrl == null) {

				// Only EtherNet/IP remote adapters and DeviceNet slaves get an address control;
				// for any other module type the page shows just the keying group.
				ControlGroupBase optctrl = null;
				if (conn.ModuleType == CIPTargetEditorBase.ENIP_REMOTE_ADAPTER) {
					optctrl = new EthernetIPTargetAddressCtrl();    // EIP
				} else if (conn.ModuleType == CIPTargetEditorBase.DEVICENET_SLAVE) {
					optctrl = new DeviceNetTargetAddressCtrl(); // DnV2
				}
				if (optctrl != null) {
					_pnTarget.SetFlowBreak(_grpKeying, true);
					_pnTarget.Controls.Add(optctrl);
					_pnTarget.Controls.SetChildIndex(optctrl, 0);  // show before keying
					optctrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;  // Flow layout options
					optctrl.TabIndex = 0;  // tab controls
					_panKeying.TabIndex = 1;
					optctrl.OnSettingsChanged += new ControlGroupBase.SettingsChangedEvent(_adressctrl_OnSettingsChanged);

					_addressctrl = optctrl as IControlGroup;
				}
			}

			// --- Init UIParameter
			if (conn != null) {
				if (_addressctrl != null) {
					_addressctrl.LoadParameter(conn);
				}

				if (_bootpctrl != null) {
					_bootpctrl.LoadParameter(conn);
				}

				IParameter phost;
				string sVal;
				// A keying flag is loaded only if its sub-element exists, otherwise the checkbox
				// keeps its current state. The comparison ignores case, so "TRUE" or "True" checks
				// the box and any other text clears it; Save writes "TRUE"/"FALSE", which reads
				// back the same way.
				if (conn.HostParameterSet.Contains(CIPConstants.ETHERNETIP_KEYING)) {
					IParameter keying = conn.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_KEYING);
					if (keying.SubElements.Contains("CheckDeviceType"))
						_ckbDeviceType.Checked = keying["CheckDeviceType"].Value.ToLowerInvariant().Equals("true");
					if (keying.SubElements.Contains("CheckVendorCode"))
						_ckbVendorCode.Checked = keying["CheckVendorCode"].Value.ToLowerInvariant().Equals("true");
					if (keying.SubElements.Contains("CheckProductCode"))
						_ckbProductCode.Checked = keying["CheckProductCode"].Value.ToLowerInvariant().Equals("true");
					if (keying.SubElements.Contains("CheckMajorRevision"))
						_ckbMajorRev.Checked = keying["CheckMajorRevision"].Value.ToLowerInvariant().Equals("true");
					if (keying.SubElements.Contains("CheckMinorRevision"))
						_ckbMinorRev.Checked = keying["CheckMinorRevision"].Value.ToLowerInvariant().Equals("true");
					// The compatibility radio group is offered only for EtherNet/IP adapters. If
					// the stored value is neither "true" nor "false", ignoring case, both radios
					// are set unchecked.
					if (keying.SubElements.Contains("CompatibilityBit") && (conn.ModuleType == CIPTargetEditorBase.ENIP_REMOTE_ADAPTER)) {
						_gBKeyingOptions.Enabled = true;
						_rBCompatibilityCheck.Checked = keying["CompatibilityBit"].Value.ToLowerInvariant().Equals("true");
						_rBStrictVersionCheck.Checked = keying["CompatibilityBit"].Value.ToLowerInvariant().Equals("false");
					} else {
						_gBKeyingOptions.Enabled = false;
					}
				}

				// Default identity values can be reloaded only for generic devices.
				_btnLoadDefaultIdValues.Enabled = _editor.device.IsGenericDevice;

				// The same pattern repeats for all five identity parameters. If the parameter is
				// present, its checkbox is enabled. For a generic device the text box's ReadOnly
				// follows the parameter's access right, but only while the checkbox is checked;
				// otherwise ReadOnly keeps its previous value. A null or empty value leaves the
				// current text in place.
				if (conn.HostParameterSet.Contains(CIPConstants.ETHERNETIP_VENDCODE)) {
					phost = conn.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_VENDCODE);
					_ckbVendorCode.Enabled = true;
					if (_editor.device.IsGenericDevice) {
						if (_ckbVendorCode.Checked) {
							_tbVendorCode.ReadOnly = (phost.GetAccessRight(false) == AccessRight.Read) ? true : false;
						}
					} else {
						// data comes from device => not editable
						_tbVendorCode.Enabled = true;
						_tbVendorCode.ReadOnly = true;
					}
					sVal = phost.Value;
					if (sVal != null && sVal != string.Empty) {
						_tbVendorCode.Text = sVal;
					}
				} else {
					// If the parameter is absent, the check is cleared and both controls are
					// disabled, so Save writes nothing for this field.
					_ckbVendorCode.Checked = false;
					_ckbVendorCode.Enabled = false;
					_tbVendorCode.Text = "";
					_tbVendorCode.Enabled = false;
				}
				// Product code follows the vendor code pattern.
				if (conn.HostParameterSet.Contains(CIPConstants.ETHERNETIP_PRODCODE)) {
					phost = conn.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_PRODCODE);
					_ckbProductCode.Enabled = true;
					if (_editor.device.IsGenericDevice) {
						if (_ckbProductCode.Checked) {
							_tbProductCode.ReadOnly = (phost.GetAccessRight(false) == AccessRight.Read) ? true : false;
						}
					} else {
						// data comes from device => not editable
						_tbProductCode.Enabled = true;
						_tbProductCode.ReadOnly = true;
					}
					sVal = phost.Value;
					if (sVal != null && sVal != string.Empty) {
						_tbProductCode.Text = sVal;
					}
				} else {
					_ckbProductCode.Checked = false;
					_ckbProductCode.Enabled = false;
					_tbProductCode.Text = "";
					_tbProductCode.Enabled = false;
				}
				if (conn.HostParameterSet.Contains(CIPConstants.ETHERNETIP_PRODTYPE)) {
					phost = conn.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_PRODTYPE);
					_ckbDeviceType.Enabled = true;
					if (_editor.device.IsGenericDevice) {
						if (_ckbDeviceType.Checked) {
							_tbDeviceType.ReadOnly = (phost.GetAccessRight(false) == AccessRight.Read) ? true : false;
						}
					} else {
						// data comes from device => not editable
						_tbDeviceType.Enabled = true;
						_tbDeviceType.ReadOnly = true;
					}
					sVal = phost.Value;
					if (sVal != null && sVal != string.Empty) {
						_tbDeviceType.Text = sVal;
					}
				} else {
					_ckbDeviceType.Checked = false;
					_ckbDeviceType.Enabled = false;
					_tbDeviceType.Text = "";
					_tbDeviceType.Enabled = false;
				}
				// Major revision follows the same pattern. Its text box is also enabled or
				// disabled by its checkbox handler for generic devices.
				if (conn.HostParameterSet.Contains(CIPConstants.ETHERNETIP_MAJREV)) {
					phost = conn.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_MAJREV);
					_ckbMajorRev.Enabled = true;
					if (_editor.device.IsGenericDevice) {
						if (_ckbMajorRev.Checked) {
							_tbMajorRevision.ReadOnly = (phost.GetAccessRight(false) == AccessRight.Read) ? true : false;
						}
					} else {
						// data comes from device => not editable
						_tbMajorRevision.Enabled = true;
						_tbMajorRevision.ReadOnly = true;
					}
					sVal = phost.Value;
					if (sVal != null && sVal != string.Empty) {
						_tbMajorRevision.Text = sVal;
					}
				} else {
					_ckbMajorRev.Checked = false;
					_ckbMajorRev.Enabled = false;
					_tbMajorRevision.Text = "";
					_tbMajorRevision.Enabled = false;
				}
				if (conn.HostParameterSet.Contains(CIPConstants.ETHERNETIP_MINREV)) {
					phost = conn.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_MINREV);
					_ckbMinorRev.Enabled = true;
					if (_editor.device.IsGenericDevice) {
						if (_ckbMinorRev.Checked) {
							_tbMinorRevision.ReadOnly = (phost.GetAccessRight(false) == AccessRight.Read) ? true : false;
						}
					} else {
						// data comes from device => not editable
						_tbMinorRevision.Enabled = true;
						_tbMinorRevision.ReadOnly = true;
					}
					sVal = phost.Value;
					if (sVal != null && sVal != string.Empty) {
						_tbMinorRevision.Text = sVal;
					}
				} else {
					_ckbMinorRev.Checked = false;
					_ckbMinorRev.Enabled = false;
					_tbMinorRevision.Text = "";
					_tbMinorRevision.Enabled = false;
				}
			}
			_bReloadActive = false;
		}
		/// <summary>
		/// _bReload marks a pending reload requested by the frame, _bReloadActive suppresses change
		/// tracking during Reload, and _bChanged marks unsaved user edits.
		/// </summary>
		bool _bReload = false, _bReloadActive = false, _bChanged = false;
		public void Save(bool bCommit) {
			// _bChanged is cleared before the connector is fetched, so if GetConnector returns
			// null the pending edits are dropped rather than retried.
			if (bCommit && _bChanged) {
				_bChanged = false;
				IConnector conn = ConnectorEditorFrame.GetConnector(ConnectorId, true);
				if (conn == null) {
					return;
				}

				if (_addressctrl != null) {
					_addressctrl.SaveParameter(conn);
				}

				if (_bootpctrl != null) {
					_bootpctrl.SaveParameter(conn);
				}
				if (conn != null) {
					// The sub-control groups are saved first, then the keying flags as
					// "TRUE"/"FALSE". CompatibilityBit is written from the compatibility radio
					// even when the group was disabled, so with the designer default (strict
					// checked) it becomes "FALSE".
					if (conn.HostParameterSet.Contains(CIPConstants.ETHERNETIP_KEYING)) {
						IParameter keying = conn.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_KEYING);
						if (keying.SubElements.Contains("CheckDeviceType"))
							keying["CheckDeviceType"].Value = _ckbDeviceType.Checked ? "TRUE" : "FALSE";
						if (keying.SubElements.Contains("CheckVendorCode"))
							keying["CheckVendorCode"].Value = _ckbVendorCode.Checked ? "TRUE" : "FALSE";
						if (keying.SubElements.Contains("CheckProductCode"))
							keying["CheckProductCode"].Value = _ckbProductCode.Checked ? "TRUE" : "FALSE";
						if (keying.SubElements.Contains("CheckMajorRevision"))
							keying["CheckMajorRevision"].Value = _ckbMajorRev.Checked ? "TRUE" : "FALSE";
						if (keying.SubElements.Contains("CheckMinorRevision"))
							keying["CheckMinorRevision"].Value = _ckbMinorRev.Checked ? "TRUE" : "FALSE";
						if (keying.SubElements.Contains("CompatibilityBit")) {
							keying["CompatibilityBit"].Value = _rBCompatibilityCheck.Checked ? "TRUE" : "FALSE";
						}
					}
					// Text box contents are written verbatim. Errors shown by errorProvider1 do
					// not block the save.
					if (conn.HostParameterSet.Contains(CIPConstants.ETHERNETIP_VENDCODE)) {
						conn.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_VENDCODE).Value = _tbVendorCode.Text;
					}
					if (conn.HostParameterSet.Contains(CIPConstants.ETHERNETIP_VENDCODE)) {
						conn.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_VENDCODE).Value = _tbVendorCode.Text;
					}
					if (conn.HostParameterSet.Contains(CIPConstants.ETHERNETIP_PRODCODE)) {
						conn.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_PRODCODE).Value = _tbProductCode.Text;
					}
					if (conn.HostParameterSet.Contains(CIPConstants.ETHERNETIP_PRODTYPE)) {
						conn.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_PRODTYPE).Value = _tbDeviceType.Text;
					}
					if (conn.HostParameterSet.Contains(CIPConstants.ETHERNETIP_MAJREV)) {
						conn.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_MAJREV).Value = _tbMajorRevision.Text;
					}
					if (conn.HostParameterSet.Contains(CIPConstants.ETHERNETIP_MINREV)) {
						conn.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_MINREV).Value = _tbMinorRevision.Text;
					}
				}
			}
		}

		/// <summary>
		/// Only one fixed position selects this page, and nLength plays no part.
		/// </summary>
		public bool TrySelect(long nPosition, int nLength) {
			bool bRet = false;
			if (nPosition == 922746881L) {
				bRet = true;
			}
			return bRet;
		}

		/// <summary>
		/// The reload is only flagged here. It runs when the page is next shown through IsHidden.
		/// </summary>
		void _ehParameterChanged(object sender, ParameterChangedEventArgs e) {
			_bReload = true;
		}

		/// <summary>
		/// Validates only when not reloading. Text that fails uint.TryParse ("" or "4294967296",
		/// for example) and the value "0" both get the error text, while "12" clears it. A sender
		/// that is not a TextBox skips validation but still marks the page changed.
		/// </summary>
		private void _tb_TextChanged(object sender , EventArgs e) {
			if (!_bReloadActive) {
				if (typeof(TextBox).IsAssignableFrom(sender.GetType())) {
					TextBox tb = sender as TextBox;
					uint uiTest = 0;
					if (!uint.TryParse(tb.Text, out uiTest))
						errorProvider1.SetError(tb, Strings.ValueOutsideLimits);
					else if (uiTest.Equals(0))
						errorProvider1.SetError(tb, Strings.ValueOutsideLimits);
					else
						errorProvider1.SetError(tb, null);
				}
				SetProjectChange();
			}
		}

		void _tbVendorName_TextChanged(object sender, EventArgs e) {
			SetProjectChange();
		}

		/// <summary>
		/// Copies each present parameter's DefaultValue into its text box. This fires TextChanged,
		/// so each field is validated, and the values reach the connector only at the next
		/// committing Save.
		/// </summary>
		void _btnLoadDefaultIdValues_Click(object sender, EventArgs e) {
			IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
			if (con == null) {
				return;
			}

			if (con.HostParameterSet.Contains(CIPConstants.ETHERNETIP_VENDCODE)) {
				_tbVendorCode.Text = con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_VENDCODE).DefaultValue;
			}
			if (con.HostParameterSet.Contains(CIPConstants.ETHERNETIP_PRODCODE)) {
				_tbProductCode.Text = con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_PRODCODE).DefaultValue;
			}
			if (con.HostParameterSet.Contains(CIPConstants.ETHERNETIP_PRODTYPE)) {
				_tbDeviceType.Text = con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_PRODTYPE).DefaultValue;
			}
			if (con.HostParameterSet.Contains(CIPConstants.ETHERNETIP_MAJREV)) {
				_tbMajorRevision.Text = con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_MAJREV).DefaultValue;
			}
			if (con.HostParameterSet.Contains(CIPConstants.ETHERNETIP_MINREV)) {
				_tbMinorRevision.Text = con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_MINREV).DefaultValue;
			}
			SetProjectChange();
		}

		/// <summary>
		/// For generic devices, each text box is enabled only while its check is on. For other
		/// devices the handler leaves the text box as Reload set it, enabled but read-only.
		/// </summary>
		void _ckbDeviceType_CheckedChanged(object sender, EventArgs e) {
			if (_editor.device.IsGenericDevice) {
				_tbDeviceType.Enabled = _ckbDeviceType.Checked;
			}
			SetProjectChange();
		}
		void _ckbVendorCode_CheckedChanged(object sender, EventArgs e) {
			if (_editor.device.IsGenericDevice) {
				_tbVendorCode.Enabled = _ckbVendorCode.Checked;
			}
			SetProjectChange();
		}
		void _ckbProductCode_CheckedChanged(object sender, EventArgs e) {
			if (_editor.device.IsGenericDevice) {
				_tbProductCode.Enabled = _ckbProductCode.Checked;
			}
			SetProjectChange();
		}
		void _ckbMajorRev_CheckedChanged(object sender, EventArgs e) {
			if (_editor.device.IsGenericDevice) {
				_tbMajorRevision.Enabled = _ckbMajorRev.Checked;
			}
			SetProjectChange();
		}
		void _ckbMinorRev_CheckedChanged(object sender, EventArgs e) {
			if (_editor.device.IsGenericDevice) {
				_tbMinorRevision.Enabled = _ckbMinorRev.Checked;
			}
			SetProjectChange();
		}

		/// <summary>
		/// For non-generic devices, typing neither validates nor marks the page changed.
		/// </summary>
		void _tbKeying_TextChanged(object sender, EventArgs e) {
			if (_editor.device.IsGenericDevice) {
				_tb_TextChanged(sender, e);
				SetProjectChange();
			}
		}

		/// <summary>
		/// Only digits and control characters such as Backspace get through, and any other key is
		/// swallowed by setting Handled. Pasted text is not filtered here, which is one reason
		/// _tb_TextChanged validates again.
		/// </summary>
		void _Decimal_KeyPress(object sender, KeyPressEventArgs e) {
			if (!Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar)) {
				e.Handled = true;
			}
		}

		void _rBCompatibilityCheck_CheckedChanged(object sender, EventArgs e) {
			EnableRevisionControls(true);
			SetProjectChange();
		}

		void _rBStrictVersionCheck_CheckedChanged(object sender, EventArgs e) {
			EnableRevisionControls(false);
			SetProjectChange();
		}

		/// <summary>
		/// Compatibility mode forces the vendor, product, major and minor checks on and locks them,
		/// while device type stays free. Strict mode unlocks the four but keeps their checked
		/// state. Each forced Checked change runs that checkbox's handler, which enables the
		/// matching text box for generic devices.
		/// </summary>
		private void EnableRevisionControls(bool bCompatibilityCheck) {
			if (bCompatibilityCheck) {
				_ckbVendorCode.Checked = true;
				_ckbVendorCode.Enabled = false;
				_ckbProductCode.Checked = true;
				_ckbProductCode.Enabled = false;
				_ckbMajorRev.Checked = true;
				_ckbMajorRev.Enabled = false;
				_ckbMinorRev.Checked = true;
				_ckbMinorRev.Enabled = false;
			} else {
				_ckbVendorCode.Enabled = true;
				_ckbProductCode.Enabled = true;
				_ckbMajorRev.Enabled = true;
				_ckbMinorRev.Enabled = true;
			}
		}

		#endregion // EditorPage

		#region VisibleEditor

		/// <summary>
		/// Showing the page while a reload is pending runs Reload and then clears the flag; hiding
		/// it only records the state.
		/// </summary>
		public bool IsHidden {
			get { return hidden; }
			set {
				hidden = value;
				if (!hidden && _bReload) {
					Reload();
					_bReload = false;
				}
			}
		}

		#endregion // VisibleEditor
		#region IEditorPageAppearance Members

		public System.Collections.Generic.IList<Control> OnlineModeExcludeList {
			get { return null; }
		}

		bool _isOnline = false;
		public bool IsOnline {
			set { _isOnline = value; }
		}

		/// <summary>
		/// The page reports no online mode, so it returns no exclude list and IsOnline only stores
		/// the value.
		/// </summary>
		public bool HasOnlineMode {
			get { return false; }
		}

		#endregion

		#region IEditorPageAppearance2 Members

		/// <summary>
		/// A fixed identifier, the same for every connector this page edits.
		/// </summary>
		public string PageIdentifier { get { return "TargetEditorPage"; } }

		#endregion
	}
}
