using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.ItemSelectionEditor
{
	/// <summary>
	/// Defines how the additional column is *displayed* in the selection editor.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IItemAdditionalColumnRenderer
	{
		/// <summary>
		/// Draws the cell.
		/// </summary>
		/// <param name="item">The listview item to which the column belongs</param>
		/// <param name="columnValue">The value to display</param>
		/// <param name="rBounds">The bounds of the cell</param>
		/// <param name="g">The graphics object</param>
		void DrawCell(
			IItem item,
			object columnValue,
			Rectangle rBounds, 
			Graphics g);
		/// <summary>
		/// Returns the editable area.
		/// </summary>
		/// <param name="item">The value containing the item to which the column belongs</param>
		/// <param name="columnValue">The value to display</param>
		/// <param name="rBounds">The bounds of the cell</param>
		/// <param name="g">The graphics object</param>
		/// <returns>The editable area</returns>
		Rectangle GetEditableArea(
			IItem item,
			object columnValue,
			Rectangle rBounds, 
			Graphics g);
		/// <summary>
		/// Return the width that would be required for this cell.
		/// </summary>
		/// <param name="item">The listview item to which the column belongs</param>
		/// <param name="columnValue">The value to display</param>
		/// <param name="g">The graphics object</param>
		/// <returns>the preferred width of the cell</returns>
		int GetPreferredWidth(
			IItem item, 
			object columnValue,
			Graphics g);

		/// <summary>
		/// Returns the string representation of the cell value
		/// </summary>
		/// <param name="item">The listview item to which the column belongs</param>
		/// <param name="columnValue">The value to display</param>
		/// <returns>The string representation</returns>
		string GetStringRepresentation(
			IItem item,
			object columnValue);
	}
}
