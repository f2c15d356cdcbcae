using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Trace.Configuration.TableModel
{
	/// <summary>
	/// Handles the changing of the text in the leading column of trace tree table.
	/// If the current text of the associated control is edited (name change), the new data is created
	/// and returned.
	/// </summary>
	internal sealed class TraceNodeTreeTableViewEditor : TextBoxTreeTableViewEditor
	{

		// transfers information between BeginEdit and AcceptEdit
		private TraceTreeData _traceTreeData;

		/// <summary>
		/// Begin an edit. Actually, only forwards to the implementation of the base class.
		/// However, it stores the old cell value. Checks, whether the changed value was actually
		/// changed (again).
		/// </summary>
		/// <param name="node">The affected view node.</param>
		/// <param name="nColumnIndex">The index of the affected cell.</param>
		/// <param name="cImmediate">Within base class not relevant.</param>
		/// <param name="bEditComplete">On exit, whether entering is complete.</param>
		/// <returns>The control for editing a cell or <see cref="T:System.DBNull">SystemDBNull</see> if entering is complete (on exit <paramref name="bEditComplete"/> is true).</returns>
		public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			Control cont = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
			// The cell value is kept so AcceptEdit can tell whether this cell held trace data at
			// all.
			_traceTreeData = node.CellValues[nColumnIndex] as TraceTreeData;

			if (cont is TextBox && _traceTreeData != null)
			{
				TextBox tb = (TextBox)cont;

				tb.Text = _traceTreeData.Text;
				// A null name is shown as an empty box rather than left to the base editor's text.
				if (_traceTreeData.Text == null)
				{
					tb.Text = string.Empty;
				}
			}

			return cont;
		}

		/// <summary>
		/// Accepts the editing the cell described by <paramref name="node"/>.
		/// If the current text of the associated control is edited (name change), the new data is created
		/// and returned.
		/// </summary>
		/// <param name="node">The affected view node.</param>
		/// <param name="control">The object returned from BeginEdit.</param>
		/// <returns>
		/// The data for the cell the node describes. <see cref="T:System.DBNull"> or null</see>, if
		/// there are no data. The object returned will be used to update the underlying cell.
		/// </returns>
		public override object AcceptEdit(TreeTableViewNode node, Control control)
		{
			// A control that is not a text box yields an empty name, not a null one.
			string text = string.Empty;

			if (control is TextBox)
			{
				text = ((TextBox)control).Text;
			}
			// New data is returned only when BeginEdit saw a TraceTreeData cell; otherwise null is
			// returned and there is nothing to update.
			if (_traceTreeData != null)
			{
				return new TraceTreeData(text);
			}

			return null;
		}
	}
}
