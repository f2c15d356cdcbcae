using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	/// <summary>
	/// Editable combo box cells renderer.
	/// </summary>
	public class ComboBoxTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		#region --- constructors ---

		/// <summary>
		/// Constructor
		/// </summary>
		public ComboBoxTreeTableViewRenderer() : base(false)
		{
		}

		#endregion

		#region --- overrides ---

		/// <summary>
		/// Gives a string representation of the value in the cell.
		/// </summary>
		/// <param name="node">Node that holds the cell.</param>
		/// <param name="nColumnIndex">Index of the column the cell resides in.</param>
		/// <returns>A string representation of the value in the cell.</returns>
		public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			// The cell value is formatted by the override below, not by the base label formatting.
			return ConvertToString(node.CellValues[nColumnIndex]);
		}

		/// <summary>
		/// Formats the specified object as text before rendering it.
		/// </summary>
		/// <param name="value">Value to format.</param>
		/// <returns>Text matching the given value.</returns>
		protected override string ConvertToString(object value)
		{
			EditableComboBoxValue eboxValue = value as EditableComboBoxValue;
			// A cell with no combo value renders as empty instead of throwing.
			if (eboxValue == null)
				return string.Empty;

			return eboxValue.Text;
		}

		/// <summary>
		/// Returns the effective font style to use with the passed node and column.
		/// </summary>
		/// <param name="node">Node that is renderered.</param>
		/// <param name="nColumnIndex">Column index of the cell.</param>
		/// <returns>The font style to use.</returns>
		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			EditableComboBoxValue eboxValue = node.CellValues[nColumnIndex] as EditableComboBoxValue;
			if (eboxValue != null)
			{
				// Values not flagged as default are drawn in bold to stand out.
				if (eboxValue.IsDefaultValue == false)
					return FontStyle.Bold;
			}

			return FontStyle.Regular;
		}
		#endregion
	}
}
