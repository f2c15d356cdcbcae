/*
 * Shows one library's title, version and company as read-only text and its namespace for editing;
 * Initialize fills the boxes and Namespace returns the edited value trimmed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// The properties of one library of the library manager: its title, version and company to
	/// read, and the namespace under which the project reaches it, to edit.
	/// </summary>
	internal class SimplePropertiesDialog : Form
	{
		private readonly TextBox _titleTextBox = new TextBox { ReadOnly = true };
		private readonly TextBox _versionTextBox = new TextBox { ReadOnly = true };
		private readonly TextBox _companyTextBox = new TextBox { ReadOnly = true };
		private readonly TextBox _namespaceTextBox = new TextBox();

		public SimplePropertiesDialog()
		{
			Text = Strings.Properties_Name;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(360, 170);
			AddRow(0, "Title:", _titleTextBox);
			AddRow(1, "Version:", _versionTextBox);
			AddRow(2, "Company:", _companyTextBox);
			AddRow(3, "Namespace:", _namespaceTextBox);
			Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(190, 135), Size = new Size(75, 23) };
			Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(275, 135), Size = new Size(75, 23) };
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			AcceptButton = okButton;
			CancelButton = cancelButton;
		}

		private void AddRow(int nRow, string stLabel, Control control)
		{
			// Rows are 30 pixels apart, with each label 3 pixels lower than its control.
			Controls.Add(new Label { Text = stLabel, Location = new Point(10, 13 + nRow * 30), Size = new Size(90, 20) });
			control.Location = new Point(100, 10 + nRow * 30);
			control.Size = new Size(250, 20);
			Controls.Add(control);
		}

		public void Initialize(string stTitle, Version version, string stCompany, string stNamespace)
		{
			_titleTextBox.Text = stTitle;
			// A null version shows as empty text.
			_versionTextBox.Text = version != null ? version.ToString() : string.Empty;
			_companyTextBox.Text = stCompany;
			_namespaceTextBox.Text = stNamespace;
		}

		public string Namespace
		{
			// Trimmed, so a namespace of only spaces comes back empty.
			get { return _namespaceTextBox.Text.Trim(); }
		}
	}
}
