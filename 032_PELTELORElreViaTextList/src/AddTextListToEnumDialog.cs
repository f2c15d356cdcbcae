/*
 * Asks the user which text list, if any, an enumeration should take its languages and texts from.
 * A drop-down holds an empty first entry and then the names of the given text lists. OK and Cancel
 * close the dialog with their result. After it closes, SelectedTextList maps the chosen name back
 * to its stub.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Asks which text list's languages and texts an enumeration takes over when it becomes a text
	/// list enumeration; the first entry takes none.
	/// </summary>
	internal class AddTextListToEnumDialog : Form
	{
		private ComboBox _cbTextLists;
		private Button _btnOK;
		private Button _btnCancel;
		private Dictionary<string, IMetaObjectStub> _dictTextLists;

		public AddTextListToEnumDialog(string stEnumName, Dictionary<string, IMetaObjectStub> dictTextLists)
		{
			// A null dictionary is treated as empty, so the list then holds only the empty entry
			// and the result is always null.
			_dictTextLists = dictTextLists ?? new Dictionary<string, IMetaObjectStub>();

			Text = string.Format(Strings.AddTextListToEnumDialogTitle_Text, stEnumName);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(320, 80);

			_cbTextLists = new ComboBox();
			_cbTextLists.DropDownStyle = ComboBoxStyle.DropDownList;
			_cbTextLists.SetBounds(12, 12, 296, 21);
			// The empty entry stands for "no text list". Selecting it by default means OK without
			// a choice yields null.
			_cbTextLists.Items.Add(string.Empty);
			foreach (string stName in _dictTextLists.Keys)
				_cbTextLists.Items.Add(stName);
			_cbTextLists.SelectedIndex = 0;

			_btnOK = new Button();
			_btnOK.Text = "OK";
			// DialogResult on the buttons closes the form with that result. AcceptButton and
			// CancelButton tie Enter and Esc to them.
			_btnOK.DialogResult = DialogResult.OK;
			_btnOK.SetBounds(152, 45, 75, 23);

			_btnCancel = new Button();
			_btnCancel.Text = "Cancel";
			_btnCancel.DialogResult = DialogResult.Cancel;
			_btnCancel.SetBounds(233, 45, 75, 23);

			Controls.AddRange(new Control[] { _cbTextLists, _btnOK, _btnCancel });
			AcceptButton = _btnOK;
			CancelButton = _btnCancel;
		}

		/// <summary>
		/// The chosen text list, null for none.
		/// </summary>
		public IMetaObjectStub SelectedTextList
		{
			get
			{
				IMetaObjectStub mos;
				// For example, choosing "Colors" returns the stub stored under "Colors". The empty
				// entry, or a name missing from the dictionary, returns null.
				string stName = _cbTextLists.SelectedItem as string;
				if (!string.IsNullOrEmpty(stName) && _dictTextLists.TryGetValue(stName, out mos))
					return mos;
				return null;
			}
		}
	}
}
