/*
 * Provides the property-view editor for the hotkey key node: a factory hands out editors that wrap
 * an input-help combo box filled with autocomplete entries. HotkeysPropertyEditor turns
 * property-view calls into calls on HotkeysInputHelpComboBoxTreeTableViewEditor and unpacks value,
 * bounds, colors and font from the node description. For the drop-down button it builds its own
 * popup list box, which writes the chosen index back into the combo box. On accept, the combo
 * editor runs non-empty text through a hotkeys name checker before returning it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Controls.Controls;
using System.ComponentModel;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// PropertyView-editor-factory for editors based on <c>InputHelpComboBoxTreeTableViewEditor</c>.
	/// </summary>
	public class HotkeysPropertyEditorFactory : IPropertyViewEditorFactory
	{
		/// <summary>
		/// Creates a new <c>HotkeysPropertyEditorFactory</c>.
		/// </summary>
		/// <param name="autoCompleteData">Autocomplete data for the combo box.</param>
		public HotkeysPropertyEditorFactory(IEnumerable<InputHelpComboBoxTreeTableViewEditorData> autoCompleteData)
		{
			// The enumerable is kept as given and shared by every editor this factory creates.
			_autoCompleteData = autoCompleteData;
		}



		/// <summary>
		/// Creates a new <see cref="IPropertyViewEditor"/>.
		/// </summary>
		/// <param name="guid">Guid (unused).</param>
		/// <returns><c>IPropertyViewEditor</c>.</returns>
		public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
		{
			// Every call returns a new editor; the guid is not used.
			return new HotkeysPropertyEditor(_autoCompleteData);
		}


		private IEnumerable<InputHelpComboBoxTreeTableViewEditorData> _autoCompleteData;
	}






	/// <summary>
	/// Impelementation of <see cref="IPropertyViewEditor"/> which based on <c>HotkeysInputHelpComboBoxTreeTableViewEditor</c>.
	/// </summary>
	/// <seealso cref="HotkeysInputHelpComboBoxTreeTableViewEditor"/>
	public class HotkeysPropertyEditor : IPropertyViewEditor3
	{
		/// <summary>
		/// Creates a new <c>HotkeysPropertyEditor</c>.
		/// </summary>
		/// <param name="autoCompleteData">Autocomplete data for the combo box.</param>
		public HotkeysPropertyEditor(IEnumerable<InputHelpComboBoxTreeTableViewEditorData> autoCompleteData)
		{
			// All editing is delegated to this combo box editor.
			_edBase = new HotkeysInputHelpComboBoxTreeTableViewEditor(autoCompleteData);
			_autoCompleteData = autoCompleteData;
		}


		/// <summary>
		/// Accepts the edit by delegating to the underlying combo box editor.
		/// </summary>
		/// <param name="nodeDescription">IPropertyViewNode-Description</param>
		/// <param name="control">Created GUI-Control</param>
		/// <returns>The edited value as returned by the underlying editor.</returns>
		public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
		{
			// The underlying editor receives a null node; only the control carries the edited
			// text.
			return _edBase.AcceptEdit(null, control);
		}

		/// <summary>
		/// Inital method for value editing via GUI (TextBox or ComboBox).
		/// <paramref name="cImmediate"/> contains an unhandled key press character to pre-fill in control (or '\0' if none).
		/// </summary>
		/// <param name="nodeDescription">Node description, to get configuration data from (e.g. bounds, parameters...).</param>
		/// <param name="nColumnIndex">Column index.</param>
		/// <param name="cImmediate">Char containing immediate edit char, or '\0'.</param>
		/// <param name="bEditComplete">Whether edit lock control must be kept responsible for further update.</param>
		/// <returns>Control to be shown in PropertyView GUI.</returns>
		public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (nodeDescription == null) throw new ArgumentNullException("nodeDescription");
			// The node description supplies the value and display settings that the underlying
			// editor expects as separate arguments.
			return _edBase.BeginEdit(nodeDescription.Value, nodeDescription.Bounds, nodeDescription.BackColor, nodeDescription.ForeColor, nodeDescription.Font, nColumnIndex, cImmediate, ref bEditComplete);
		}


		/// <inheritdoc/>
		public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			// As in AcceptEdit, a null node is passed and only the column index matters.
			return _edBase.OneClickEdit(null, nColumnIndex);
		}


		/// <summary>
		/// Called by the <see cref="PropertyView"/> to command creation of a new button control.
		/// Valid control parameter is a <see cref="ComboBox"/>. Returns a suitable <see cref="ListBox"/>.
		/// </summary>
		/// <param name="owner">Parent window.</param>
		/// <param name="control">Control for button functionality.</param>
		/// <returns>Control to display or null if no control to display.</returns>
		public Control PerformButtonClick(IWin32Window owner, Control control)
		{
			// Only combo boxes get a popup; any other control is returned unchanged.
			if (control is ComboBox) {
				ComboBox comboBox = (ComboBox)control;

				// Aufklappbares Popup-ListBox kreieren, entsprechend der ComboBox einstellen
				// und schließlich zurückliefern
				ListBox popupListBox = new ListBox();
				popupListBox.BackColor = comboBox.BackColor;
				// The popup sits one pixel below the combo box and is as wide and tall as its
				// drop-down; a combo at Left 10, Bottom 40 with a 150 by 100 drop-down gives a
				// list at (10, 41) of 150 by 100, which IntegralHeight then trims to whole items.
				popupListBox.Bounds = new Rectangle(comboBox.Left,
					comboBox.Bottom + 1,
					comboBox.DropDownWidth,
					comboBox.DropDownHeight);
				popupListBox.Font = comboBox.Font;
				popupListBox.ForeColor = comboBox.ForeColor;
				popupListBox.IntegralHeight = true;
				// Items are copied in order, so an index in the list box is the same index in the
				// combo box.
				foreach (object obj in comboBox.Items) {
					popupListBox.Items.Add(obj);
				}
				// The Tag links the popup back to its combo box for the selection handler.
				popupListBox.Tag = comboBox;
				popupListBox.SelectedValueChanged += new EventHandler(OnListBoxSelectedValueChanged);

				return popupListBox;
			}

			return control;
		}



		/// <summary>
		/// Event handler for value change events
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">Event arguments</param>
		void OnListBoxSelectedValueChanged(object sender, EventArgs e)
		{
			ListBox popupListBox = (ListBox)sender;
			ComboBox comboBox = (ComboBox)popupListBox.Tag;
			// Copying the index instead of the item relies on the identical item order; a cleared
			// list selection (-1) also clears the combo box selection.
			comboBox.SelectedIndex = popupListBox.SelectedIndex;
		}


		/// <summary>
		/// Determines whether the text of the control can be edited.
		/// </summary>
		/// <param name="control">Control to use.</param>
		/// <returns>True, if text of control can be edited, else false.</returns>
		public bool IsTextEditable(Control control)
		{
			return true;
		}


		/// <summary>
		/// Method to allow converting control's value to string.
		/// </summary>
		/// <param name="control">Control to use.</param>
		/// <returns>Converted value.</returns>
		public string ConvertToString(Control control)
		{
			// Text is read and written directly, so converting does not check the hotkey name;
			// that happens only in AcceptEdit.
			return control.Text;
		}


		/// <summary>
		/// Method to allow converting from a string to set control's value.
		/// </summary>
		/// <param name="stText">Converted value to set.</param>
		/// <param name="control">Control to update.</param>
		public void ConvertFromString(string stText, Control control)
		{
			control.Text = stText;
		}


		/// <summary>
		/// Method to set current caret position within the editor.
		/// </summary>
		/// <param name="lPositionOffset">Caret position consisting of line/column information (HIWORD and LOWORD).</param>
		/// <param name="control">Control to use.</param>
		public void SetPositionOffset(long lPositionOffset, Control control)
		{
		}


		/// <summary>
		/// Method to retrieve the current caret position from within the editor.
		/// </summary>
		/// <param name="control">Control to use.</param>
		/// <returns>Caret position consisting of line/column information (HIWORD and LOWORD), -1 if not applicable (e.g. combo box).</returns>
		public long GetPositionOffset(Control control)
		{
			// A combo box has no caret position, so -1 is returned and SetPositionOffset does
			// nothing.
			return -1;
		}


		private InputHelpComboBoxTreeTableViewEditor _edBase;
		private IEnumerable<InputHelpComboBoxTreeTableViewEditorData> _autoCompleteData;
	}



	/// <summary>
	/// Combo box editor that checks the entered hotkey name when the edit is accepted.
	/// </summary>
	internal class HotkeysInputHelpComboBoxTreeTableViewEditor : InputHelpComboBoxTreeTableViewEditor
	{
		public HotkeysInputHelpComboBoxTreeTableViewEditor(IEnumerable<InputHelpComboBoxTreeTableViewEditorData> autoCompleteData)
			: base(autoCompleteData)
		{
		}


		/// <summary>
		/// Performs the edit-accept logic.
		/// </summary>
		/// <param name="node">1st parameter, node containing the data.</param>
		/// <param name="control">2nd parameter, <c>Control</c> containing actual data.</param>
		/// <returns>Updated data, or <c>string.Empty</c>.</returns>
		public override object AcceptEdit(TreeTableViewNode node, Control control)
		{
			// A null or empty entry returns string.Empty without running the checker.
			string text = (string)base.AcceptEdit(node, control);
			if (string.IsNullOrEmpty(text)) return string.Empty;
			// Non-empty text goes to a new name checker with true as the second argument, and the
			// same text is then returned.
			IHotkeysNameChecker checker = APEnvironment.CreateHotkeysNameChecker();
			checker.Check(text, true);
			return text;
		}
	}
}
