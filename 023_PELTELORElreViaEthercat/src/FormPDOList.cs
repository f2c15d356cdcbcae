/*
 * Dialog that edits one PDO entry. SetPDOForm must run first: it takes the entry at the given
 * index of the list and loads its fields into the controls. getPDOForm, called after the dialog
 * closes, copies the controls back into that same entry. The two-column layout fills its cells in
 * the order the controls are added, so each label sits beside its field.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Edits one PDO of the process data list: its name, index, direction and flags. The edited
	/// PDO is the list's own entry; getPDOForm writes the fields back into it and returns it.
	/// </summary>
	public class FormPDOList : Form
	{
		private readonly TextBox _tbName = new TextBox();
		private readonly TextBox _tbIndex = new TextBox();
		private readonly ComboBox _cbType = new ComboBox();
		private readonly CheckBox _ckFixed = new CheckBox();
		private readonly CheckBox _ckMandatory = new CheckBox();
		private readonly CheckBox _ckVirtual = new CheckBox();
		private PDOITEM _item;

		public FormPDOList()
		{
			Text = "PDO";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			TableLayoutPanel panel = new TableLayoutPanel();
			panel.Dock = DockStyle.Fill;
			panel.ColumnCount = 2;
			_cbType.DropDownStyle = ComboBoxStyle.DropDownList;
			_cbType.Items.AddRange(new object[] { PDOTYPE.RX, PDOTYPE.TX });
			_ckFixed.Text = "Fixed";
			_ckMandatory.Text = "Mandatory";
			_ckVirtual.Text = "Virtual";
			panel.Controls.Add(new Label() { Text = "Name" });
			panel.Controls.Add(_tbName);
			panel.Controls.Add(new Label() { Text = "Index (hex)" });
			panel.Controls.Add(_tbIndex);
			panel.Controls.Add(new Label() { Text = "Type" });
			panel.Controls.Add(_cbType);
			panel.Controls.Add(_ckFixed);
			panel.Controls.Add(_ckMandatory);
			panel.Controls.Add(_ckVirtual);
			Button btOk = new Button() { Text = "OK", DialogResult = DialogResult.OK };
			Button btCancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel };
			panel.Controls.Add(btOk);
			panel.Controls.Add(btCancel);
			// OK and Cancel also answer Enter and Escape, and each closes the dialog with its own
			// DialogResult.
			AcceptButton = btOk;
			CancelButton = btCancel;
			Controls.Add(panel);
		}

		public void SetPDOForm(int iIndex, ArrayList PDOItems, bool bIsSercos)
		{
			_item = (PDOITEM)PDOItems[iIndex];
			_tbName.Text = _item.sName;
			// The index is shown in hexadecimal without a prefix, so 0x1600 appears as "1600",
			// which is the form getPDOForm parses back.
			_tbIndex.Text = _item.uiIndex.ToString("X");
			_cbType.SelectedItem = _item.Type;
			_ckFixed.Checked = _item.bFixed;
			_ckMandatory.Checked = _item.bMandatory;
			_ckVirtual.Checked = _item.bVirtual;
		}

		/// <summary>An index that does not read as hexadecimal keeps the PDO's index.</summary>
		public PDOITEM getPDOForm()
		{
			_item.sName = _tbName.Text;
			uint uiIndex;
			// HexNumber accepts no "0x" prefix, so "0x1600" is refused and the old index stays,
			// while "1600" gives 5632.
			if (uint.TryParse(_tbIndex.Text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uiIndex))
				_item.uiIndex = uiIndex;
			// With nothing selected, the PDO's direction is left unchanged.
			if (_cbType.SelectedItem is PDOTYPE)
				_item.Type = (PDOTYPE)_cbType.SelectedItem;
			_item.bFixed = _ckFixed.Checked;
			_item.bMandatory = _ckMandatory.Checked;
			_item.bVirtual = _ckVirtual.Checked;
			return _item;
		}
	}
}
