/*
 * Builds a fixed dialog with two drop-down lists and a text box, and preselects them from the
 * editor's symbol configuration object when that object offers ISymbolConfigObject10. The choices
 * are exposed as plain ints and a string through three read-only properties.
 * SetCommentAttributeConfigUndoOperation reads those properties when it is constructed from the
 * dialog.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// Asks which comments and attributes the symbol information carries: the comment filter, the
	/// attribute filter (every attribute, the ones named, none) and the names of the attributes.
	/// </summary>
	internal class CommentAttributeConfigDialog : Form
	{
		private readonly ComboBox _commentFilterComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
		private readonly ComboBox _attributeFilterComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
		private readonly TextBox _attributeFilterDataTextBox = new TextBox { Dock = DockStyle.Top };

		internal CommentAttributeConfigDialog(SymbolConfigEditor editor)
		{
			Text = Strings.CommentAttributeConfigCaption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;

			foreach (SymbolCommentFilterType type in Enum.GetValues(typeof(SymbolCommentFilterType)))
				_commentFilterComboBox.Items.Add(type);
			// The attribute filter list holds the raw ints 0, 1 and 2, so preselecting it with the
			// stored int matches by value.
			_attributeFilterComboBox.Items.AddRange(new object[] { 0, 1, 2 });

			// When the object lacks ISymbolConfigObject10, no list has a selection and the text
			// box stays empty.
			var symbolConfigObject = editor.GetSymbolConfigObject(false) as ISymbolConfigObject10;
			if (symbolConfigObject != null)
			{
				_commentFilterComboBox.SelectedItem = (SymbolCommentFilterType)symbolConfigObject.SymbolCommentFilterType;
				_attributeFilterComboBox.SelectedItem = symbolConfigObject.SymbolAttributeFilterType;
				_attributeFilterDataTextBox.Text = symbolConfigObject.SymbolAttributeFilterData;
			}

			var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
			AcceptButton = okButton;
			CancelButton = cancelButton;
			// WinForms docks the last added control first, so adding bottom-up puts each label
			// above its field, from the comment filter at the top down to the attribute data, with
			// OK at the very bottom.
			Controls.Add(_attributeFilterDataTextBox);
			Controls.Add(new Label { Text = Strings.AttributeFilterData, Dock = DockStyle.Top });
			Controls.Add(_attributeFilterComboBox);
			Controls.Add(new Label { Text = Strings.AttributeFilterType, Dock = DockStyle.Top });
			Controls.Add(_commentFilterComboBox);
			Controls.Add(new Label { Text = Strings.CommentFilterType, Dock = DockStyle.Top });
			Controls.Add(cancelButton);
			Controls.Add(okButton);
		}

		internal int CommentFilterType
		{
			// An empty selection reads as 0; otherwise the enum value is converted to its int.
			get { return _commentFilterComboBox.SelectedItem == null ? 0 : (int)(SymbolCommentFilterType)_commentFilterComboBox.SelectedItem; }
		}

		internal int AttributeFilterType
		{
			get { return _attributeFilterComboBox.SelectedItem == null ? 0 : (int)_attributeFilterComboBox.SelectedItem; }
		}

		internal string AttributeFilterData
		{
			get { return _attributeFilterDataTextBox.Text; }
		}
	}
}
