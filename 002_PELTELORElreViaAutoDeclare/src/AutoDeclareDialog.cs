/*
 * Edits an AutoDeclare through a form of labelled fields. Initialize copies its values into the
 * controls and fills the scope and object lists. Changing the scope writes it back immediately and
 * refills the objects, because the available objects depend on the scope. OK runs Take, which
 * pushes all other entries into the AutoDeclare and collects its first error; only then does it
 * apply and close. Initialize must run before the dialog is shown.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// The dialog that declares a variable: scope, name, type, the object that takes the declaration,
	/// init value, address, comment and flags of an AutoDeclare. OK writes the entries into it and,
	/// unless ApplyOnOkButton is off, applies it; an entry the AutoDeclare rejects keeps the dialog
	/// open and shows why.
	/// </summary>
	internal class AutoDeclareDialog : Form
	{
		/// <summary>
		/// Set by Initialize and null until then, which the scope handler checks.
		/// </summary>
		private AutoDeclare _autoDeclare;
		private readonly ComboBox _scope = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly TextBox _name = new TextBox();
		private readonly TextBox _type = new TextBox();
		private readonly ComboBox _object = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly TextBox _initValue = new TextBox();
		private readonly TextBox _address = new TextBox();
		private readonly TextBox _comment = new TextBox { Multiline = true, Height = 40 };
		private readonly CheckBox _constant = new CheckBox { Text = "CONSTANT" };
		private readonly CheckBox _retain = new CheckBox { Text = "RETAIN" };
		private readonly CheckBox _persistent = new CheckBox { Text = "PERSISTENT" };

		public AutoDeclareDialog()
		{
			ApplyOnOkButton = true;
			Text = "Auto Declare";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;

			// Two columns, so each label and control pair added by AddRow fills one row.
			var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
			AddRow(layout, "Scope", _scope);
			AddRow(layout, "Name", _name);
			AddRow(layout, "Type", _type);
			AddRow(layout, "Object", _object);
			AddRow(layout, "Initialization", _initValue);
			AddRow(layout, "Address", _address);
			AddRow(layout, "Comment", _comment);
			var flags = new FlowLayoutPanel { AutoSize = true };
			flags.Controls.AddRange(new Control[] { _constant, _retain, _persistent });
			AddRow(layout, "Flags", flags);

			var ok = new Button { Text = "OK" };
			// Only Cancel has a DialogResult; OK closes the dialog solely through OnOk, after
			// validation.
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			ok.Click += OnOk;
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			// The buttons panel is added last, so it is docked first at the bottom and the filling
			// layout takes the remaining space.
			Controls.Add(layout);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;

			// The objects that can take the declaration depend on the scope.
			_scope.SelectedIndexChanged += (sender, e) =>
			{
				// Comparing with the current scope means that Initialize, or reselecting the same
				// scope, does not refill the object list a second time.
				if (_autoDeclare != null && _scope.SelectedItem != null && (VarDeclarationScope)_scope.SelectedItem != _autoDeclare.Scope)
				{
					_autoDeclare.Scope = (VarDeclarationScope)_scope.SelectedItem;
					FillObjects();
				}
			};
		}

		/// <summary>Whether OK applies the declaration (else the caller applies it).</summary>
		public bool ApplyOnOkButton { get; set; }

		public void Initialize(IAutoDeclare autoDeclare)
		{
			// The cast to the concrete AutoDeclare throws InvalidCastException for any other
			// IAutoDeclare implementation.
			_autoDeclare = (AutoDeclare)autoDeclare;
			foreach (VarDeclarationScope scope in new[] { VarDeclarationScope.Local, VarDeclarationScope.Input, VarDeclarationScope.Output,
				VarDeclarationScope.InOut, VarDeclarationScope.Global, VarDeclarationScope.External, VarDeclarationScope.ScopeTemp,
				VarDeclarationScope.ScopeStatic, VarDeclarationScope.VarConfig })
				_scope.Items.Add(scope);
			// A scope outside the fixed list is appended so that it can still be selected.
			if (!_scope.Items.Contains(_autoDeclare.Scope))
				_scope.Items.Add(_autoDeclare.Scope);
			_scope.SelectedItem = _autoDeclare.Scope;
			_name.Text = _autoDeclare.Name;
			_type.Text = _autoDeclare.Type;
			_initValue.Text = _autoDeclare.InitValue;
			_address.Text = _autoDeclare.Address;
			_comment.Text = _autoDeclare.Comment;
			_constant.Checked = _autoDeclare.Constant;
			_retain.Checked = _autoDeclare.Retain;
			_persistent.Checked = _autoDeclare.Persistent;
			FillObjects();
		}

		/// <summary>Writes the entries into the AutoDeclare; returns the first error it reports, or null.</summary>
		internal string Take()
		{
			// Name, type, init value and address are trimmed; the comment is kept as typed, line
			// breaks included.
			_autoDeclare.SetName(_name.Text.Trim());
			_autoDeclare.SetType(_type.Text.Trim());
			// With no object selected, the AutoDeclare keeps its previous object.
			if (_object.SelectedItem != null)
				_autoDeclare.SelectedObject = (IAutoDeclareObject)_object.SelectedItem;
			_autoDeclare.SetInitValue(_initValue.Text.Trim());
			_autoDeclare.SetAddress(_address.Text.Trim());
			_autoDeclare.SetComment(_comment.Text);
			_autoDeclare.SetFlags(_persistent.Checked, _retain.Checked, _constant.Checked);
			// Checks the items in the enum's declared order and stops at the first error, so only
			// one error shows even when several entries are wrong.
			foreach (AutoDeclareItems item in Enum.GetValues(typeof(AutoDeclareItems)))
			{
				string stError = _autoDeclare.GetItemError(item);
				if (!string.IsNullOrEmpty(stError))
					return stError;
			}
			return null;
		}

		private void OnOk(object sender, EventArgs e)
		{
			string stError = Take();
			if (stError != null)
			{
				// Returning without setting DialogResult keeps the dialog open for correction.
				MessageBox.Show(this, stError, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			if (ApplyOnOkButton)
			{
				try
				{
					_autoDeclare.Apply();
				}
				catch (Exception ex)
				{
					// A failed apply also keeps the dialog open and shows only the exception's
					// message.
					MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			DialogResult = DialogResult.OK;
		}

		private void FillObjects()
		{
			// Rebuilt from scratch for the current scope; the earlier choice is restored only from
			// the AutoDeclare's own SelectedObject.
			_object.Items.Clear();
			foreach (IAutoDeclareObject obj in _autoDeclare.ObjectList)
				_object.Items.Add(obj);
			if (_autoDeclare.SelectedObject != null)
				_object.SelectedItem = _autoDeclare.SelectedObject;
		}

		private static void AddRow(TableLayoutPanel layout, string stLabel, Control control)
		{
			control.Width = 260;
			layout.Controls.Add(new Label { Text = stLabel, AutoSize = true, Anchor = AnchorStyles.Left });
			layout.Controls.Add(control);
		}
	}
}
