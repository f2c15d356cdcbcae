using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
	/// <summary>
	/// Adds or edits a connection of an EtherNet/IP remote adapter. A new connection is chosen from
	/// the connections of the device's EDS file (the generic connection for a generic device);
	/// an edited one keeps its kind and takes the RPI. Online, nothing can be changed.
	/// </summary>
	public class EthernetIPConnectionForm : Form
	{
		private readonly ComboBox _cmbConnection = new ComboBox { Left = 12, Top = 12, Width = 300, DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly NumericUpDown _numRPI = new NumericUpDown { Left = 12, Top = 42, Maximum = EthernetIPConnection.MAXRPI, Minimum = 1 };
		private readonly Button _btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 12, Top = 78 };
		private readonly List<EthernetIPConnection> _choices = new List<EthernetIPConnection>();
		private EthernetIPConnection _original;

		public EthernetIPConnectionForm()
		{
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 100, Top = 78 };
			Controls.AddRange(new Control[] { _cmbConnection, _numRPI, _btnOk, cancel });
			AcceptButton = _btnOk;
			CancelButton = cancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
		}

		public bool IsOnline { get; set; }

		public void SetForm(object itemData, CIPTargetEditorBase editor, List<EthernetIPConnection> connections)
		{
			_original = itemData as EthernetIPConnection;
			_choices.Clear();
			_cmbConnection.Items.Clear();
			if (_original != null)
			{
				_choices.Add(_original);
			}
			else if (editor.device.IsGenericDevice || editor.device.EDSFile.ConnectionManager == null)
			{
				EthernetIPConnection generic = new EthernetIPConnection();
				generic.GenericConnection();
				_choices.Add(generic);
			}
			else
			{
				_choices.AddRange(editor.device.EDSFile.ConnectionManager.GetAllConnections);
			}
			foreach (EthernetIPConnection connection in _choices)
				_cmbConnection.Items.Add(connection.stConnectionName);
			if (_choices.Count > 0)
			{
				_cmbConnection.SelectedIndex = 0;
				_numRPI.Value = Math.Max(_numRPI.Minimum, Math.Min(_numRPI.Maximum, _choices[0].uiRPI));
			}
			_cmbConnection.Enabled = _original == null && !IsOnline;
			_numRPI.Enabled = !IsOnline;
			_btnOk.Enabled = _choices.Count > 0 && !IsOnline;
		}

		/// <summary>
		/// A new connection made of the chosen one with the RPI set, or null when there is none.
		/// </summary>
		public EthernetIPConnection GetForm()
		{
			if (_cmbConnection.SelectedIndex < 0)
				return null;
			EthernetIPConnection connection = new EthernetIPConnection();
			connection.Clone(_choices[_cmbConnection.SelectedIndex]);
			connection.uiRPI = (uint)_numRPI.Value;
			return connection;
		}
	}
}
