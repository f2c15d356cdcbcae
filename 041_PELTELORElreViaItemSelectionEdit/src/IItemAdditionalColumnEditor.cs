using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ItemSelectionEditor
{
	/// <summary>
	/// Defines how the additional column is *edited* in the selection editor.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IItemAdditionalColumnEditor
	{
		/// <summary>
		/// Creates a control which is displayed at the cell when the don't use the DrawCell 
		/// Method and the edit action is active.
		/// </summary>
		/// <param name="item">The item belonging to the cell</param>
		/// <param name="cImmediate">The first character to use for editing</param>
		/// <param name="columnValue">The current column value</param>
		/// <param name="bEditComplete">
		/// Return true if editing has been completed. Then the edit control will not be visible and 
		/// the AcceptEdit method will be called directly.
		/// </param>
		/// <returns>The control to be used for editing</returns>
		Control BeginEdit(IItem item, char cImmediate, object columnValue, ref bool bEditComplete);

		/// <summary>
		/// Gets the result of editing.
		/// </summary>
		/// <param name="item">The item belonging to the cell</param>
		/// <param name="control">The result of the edit control</param>
		/// <returns>The result to be used as the values of the cell</returns>
		object AcceptEdit(IItem item, Control control);

		/// <summary>
		/// Single click enables editing.
		/// </summary>
		/// <returns>True if editing is available</returns>
		bool OneClickEdit(IItem item, object columnValue);
	}
}
