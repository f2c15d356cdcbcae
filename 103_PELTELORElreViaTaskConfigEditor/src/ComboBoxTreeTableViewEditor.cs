using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	/// <summary>
	/// Editor for a combo box
	/// </summary>
	public class ComboBoxTreeTableViewEditor : ITreeTableViewEditor
	{
		#region --- ITreeTableViewEditor ---

		/// <summary>
		/// Called when edition mode should be started.
		/// </summary>
		/// <param name="node">Node that is being edited.</param>
		/// <param name="nColumnIndex">Index of the column that is edited.</param>
		/// <param name="cImmediate">Character with which the edition was triggered.</param>
		/// <param name="bEditComplete">Out Parameter: true if the cell is ready to edit in a normal way.</param>
		/// <returns>A combo box suitable for the edition.</returns>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			TreeTableView view = node.View;
			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");

			// The cell must hold an EditableComboBoxValue; any other value leaves eboxValue null
			// and the next check throws.
			EditableComboBoxValue eboxValue = node.CellValues[nColumnIndex] as EditableComboBoxValue;

			ComboBox comboBox = new ComboBox();

			// With an empty list the combo box is returned without bounds or items, and AcceptEdit
			// then gives null.
			if (eboxValue.Items != null && eboxValue.Items.Count > 0)
			{
				comboBox.BackColor = view.BackColor;
				comboBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
				// DropDownList allows only listed entries, so setting Text selects the item whose
				// display text matches.
				comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
				comboBox.Font = view.Font;
				comboBox.ForeColor = view.ForeColor;
				comboBox.IntegralHeight = true;
				// Sorting stays off so the order of Cores is kept.
				comboBox.Sorted = false;

				foreach (CoreItem name in eboxValue.Items)
					comboBox.Items.Add(name);

				if (eboxValue.Text != null)
					comboBox.Text = eboxValue.Text;
			}

			return comboBox;
		}

		/// <summary>
		/// Called when the edition of a cell is over, if the edition was accepted.
		/// </summary>
		/// <param name="node">Node that is being edited.</param>
		/// <param name="control">Editing control.</param>
		/// <returns>Edited value.</returns>
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			ComboBox eb = (ComboBox)control;
			// This returns the CoreItem object, which SetValue casts directly, or null when
			// nothing is selected.
			return eb.SelectedItem;
		}

		/// <summary>
		/// Returns true if this editor is a one-click edit, 
		/// that is, if a single left click on a cell should
		/// start editing it.	
		/// </summary>
		/// <param name="node">Edited node</param>
		/// <param name="nColumnIndex">Edited column</param>
		/// <returns>True for a one-click edit, false for a normal edit.</returns>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			// A double click or key press is needed to start editing.
			return false;
		}

		/// <summary>
		/// If overridden in derived classes, formats the specified object as text before suggesting it as a default
		/// value to the edition control. 
		/// </summary>
		/// <param name="value">Value to format.</param>
		/// <returns>Text matching the given value.</returns>
		protected virtual string ConvertToString(object value)
		{
			EditableComboBoxValue eboxValue = value as EditableComboBoxValue;
			if (eboxValue != null)
				return eboxValue.Text;

			return null;
		}

		/// <summary>
		/// If overridden in derived classes, parses the specified text and creates the relevant object out of it.
		/// </summary>
		/// <param name="stText">Text to parse.</param>
		/// <param name="type">Type of the object to parse.</param>
		/// <returns>The text if it is not null, null otherwise.</returns>
		protected virtual object ConvertFromString(string stText, Type type)
		{
			if (stText != null)
				return stText;

			return null;
		}
		#endregion
	}
}
