/*
 * Edits the acknowledged flag, acknowledge timeout and inhibit time of a DeviceNet connection in a
 * fixed dialog with OK and Cancel. SetForm keeps the settings object and copies its values into
 * the controls. GetForm writes the control values back into it and returns it, so SetForm must
 * come first.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
	/// <summary>
	/// The advanced settings of a change-of-state or cyclic DeviceNet connection: acknowledged,
	/// acknowledge timeout and inhibit time (ms). They apply to a COS or cyclic connection only.
	/// </summary>
	public class AdvancedSettingsDialog : Form
	{
		private readonly CheckBox _ckAcknowledged = new CheckBox { Text = "Acknowledged", Left = 12, Top = 12, Width = 200 };
		/// <summary>
		/// Both spin boxes run from 0 to ushort.MaxValue, so the casts back to ushort in GetForm
		/// cannot overflow.
		/// </summary>
		private readonly NumericUpDown _numTimeout = new NumericUpDown { Left = 12, Top = 42, Maximum = ushort.MaxValue };
		private readonly NumericUpDown _numInhibitTime = new NumericUpDown { Left = 12, Top = 72, Maximum = ushort.MaxValue };
		private DeviceNetConnection.COSCyclicSettings _settings;

		public AdvancedSettingsDialog()
		{
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 12, Top = 108 };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 100, Top = 108 };
			Controls.AddRange(new Control[] { _ckAcknowledged, _numTimeout, _numInhibitTime, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
		}

		public void SetForm(uint uiRPI, DeviceNetConnection.ConnectionType type, DeviceNetConnection.COSCyclicSettings settings)
		{
			_settings = settings;
			// Bitwise test of the connection type flags: the fields stay editable when either COS
			// or CYCLIC is set, and are disabled otherwise while still showing the stored values.
			bool bCosCyclic = (type & (DeviceNetConnection.ConnectionType.COS | DeviceNetConnection.ConnectionType.CYCLIC)) != 0;
			_ckAcknowledged.Checked = settings.bAcknowledgedConnection;
			_numTimeout.Value = settings.usTimeout;
			_numInhibitTime.Value = settings.usInhibitTime;
			_ckAcknowledged.Enabled = _numTimeout.Enabled = _numInhibitTime.Enabled = bCosCyclic;
		}

		public DeviceNetConnection.COSCyclicSettings GetForm()
		{
			_settings.bAcknowledgedConnection = _ckAcknowledged.Checked;
			_settings.usTimeout = (ushort)_numTimeout.Value;
			_settings.usInhibitTime = (ushort)_numInhibitTime.Value;
			return _settings;
		}
	}
}
