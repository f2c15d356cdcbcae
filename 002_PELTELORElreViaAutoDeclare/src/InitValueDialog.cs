/*
 * Shows one variable with its type and lets the user edit its initial value. OK and Cancel close
 * the dialog directly through their DialogResult, without checking the entry. After the dialog
 * returns, the caller reads the result through GetInitValue.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// The dialog that edits the initial value of a variable of a type; it shows the variable and
	/// its type and hands back the value entered.
	/// </summary>
	internal class InitValueDialog : Form
	{
		private readonly Label _variable = new Label { AutoSize = true };
		private readonly TextBox _initValue = new TextBox { Width = 300 };

		public InitValueDialog()
		{
			Text = "Initial Value";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			var layout = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(8) };
			layout.Controls.Add(_variable);
			layout.Controls.Add(_initValue);
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			Controls.Add(layout);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
		}

		/// <summary>
		/// Shown as "x : INT" for a variable x of type INT; a null value starts as an empty box.
		/// </summary>
		public void Initialize(string stVariable, string stType, string stInitValue, IMetaObjectStub invokedBy)
		{
			_variable.Text = stVariable + " : " + stType;
			_initValue.Text = stInitValue ?? string.Empty;
		}

		public string GetInitValue()
		{
			// Trimmed, so a value of only spaces comes back empty.
			return _initValue.Text.Trim();
		}
	}
}
