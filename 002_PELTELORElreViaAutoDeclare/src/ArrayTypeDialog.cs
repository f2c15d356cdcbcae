using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// The dialog that writes an array type: up to three dimensions (lower and upper bound) and the
	/// base type. It starts from the type handed in; Result is "ARRAY [l1..u1, l2..u2] OF T".
	/// </summary>
	internal class ArrayTypeDialog : Form
	{
		private static readonly Regex s_array = new Regex(@"^\s*ARRAY\s*\[(?<dims>[^\]]*)\]\s*OF\s+(?<type>.+?)\s*$", RegexOptions.IgnoreCase);

		private readonly TextBox[] _lower = { new TextBox(), new TextBox(), new TextBox() };
		private readonly TextBox[] _upper = { new TextBox(), new TextBox(), new TextBox() };
		private readonly TextBox _baseType = new TextBox { Width = 200 };

		public ArrayTypeDialog()
		{
			Text = "Array";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, AutoSize = true, Padding = new Padding(8) };
			for (int i = 0; i < _lower.Length; i++)
			{
				layout.Controls.Add(new Label { Text = "Dimension " + (i + 1), AutoSize = true, Anchor = AnchorStyles.Left });
				layout.Controls.Add(_lower[i]);
				layout.Controls.Add(_upper[i]);
			}
			layout.Controls.Add(new Label { Text = "Base type", AutoSize = true, Anchor = AnchorStyles.Left });
			layout.Controls.Add(_baseType);
			layout.SetColumnSpan(_baseType, 2);

			var ok = new Button { Text = "OK" };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			ok.Click += (sender, e) =>
			{
				string stError = Take();
				if (stError != null)
					MessageBox.Show(this, stError, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				else
					DialogResult = DialogResult.OK;
			};
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			Controls.Add(layout);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
		}

		/// <summary>The array type written; null until OK.</summary>
		public string Result { get; set; }

		/// <summary>Fills the dimensions and base type from an array type; any other type is the base type.</summary>
		public void Initialize(string stType, int nProjectHandle, Guid objectGuid)
		{
			Match match = s_array.Match(stType ?? string.Empty);
			if (!match.Success)
			{
				_baseType.Text = stType ?? string.Empty;
				return;
			}
			_baseType.Text = match.Groups["type"].Value;
			string[] dims = match.Groups["dims"].Value.Split(',');
			for (int i = 0; i < dims.Length && i < _lower.Length; i++)
			{
				int nDots = dims[i].IndexOf("..", StringComparison.Ordinal);
				if (nDots < 0)
					continue;
				_lower[i].Text = dims[i].Substring(0, nDots).Trim();
				_upper[i].Text = dims[i].Substring(nDots + 2).Trim();
			}
		}

		/// <summary>Writes Result from the entries; returns why it cannot, or null.</summary>
		internal string Take()
		{
			var dims = new List<string>();
			for (int i = 0; i < _lower.Length; i++)
			{
				string stLower = _lower[i].Text.Trim(), stUpper = _upper[i].Text.Trim();
				if (stLower.Length == 0 && stUpper.Length == 0)
					continue;
				if (stLower.Length == 0 || stUpper.Length == 0)
					return "Dimension " + (i + 1) + " needs a lower and an upper bound.";
				dims.Add(stLower + ".." + stUpper);
			}
			if (dims.Count == 0)
				return "An array needs at least one dimension.";
			if (_baseType.Text.Trim().Length == 0)
				return "An array needs a base type.";
			Result = "ARRAY [" + string.Join(", ", dims) + "] OF " + _baseType.Text.Trim();
			return null;
		}
	}
}
