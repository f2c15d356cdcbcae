/*
 * Draws diff-view cells from the LibManDiffNodeData a cell holds, and reports their width and
 * text. DrawCell paints the background, draws the image centred vertically at the left edge, then
 * writes the name to its right. GetPreferredWidth measures with the same shared StringFormat, so
 * measured and drawn text agree. NoopTreeTableViewEditor pairs with the renderer so that no cell
 * can be edited.
 */
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Controls.Controls;

using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Renderer of <see cref="LibManDiffNode"/> instances.
	/// </summary>
	internal class LibManDiffNodeRenderer : ITreeTableViewRenderer
	{
		/// <summary>
		/// The renderer has no instance fields, so one shared instance can serve every cell.
		/// </summary>
		internal static readonly LibManDiffNodeRenderer Singleton = new LibManDiffNodeRenderer();

		private static readonly StringFormat STRING_FORMAT;

		#region Static Construction

		/// <summary>
		/// The format is built once and shared by drawing and measuring. It keeps text on one line
		/// and centres it vertically. It cuts overlong names with an ellipsis.
		/// </summary>
		static LibManDiffNodeRenderer()
		{
			STRING_FORMAT = new StringFormat(StringFormat.GenericTypographic);
			STRING_FORMAT.Alignment = StringAlignment.Near;
			STRING_FORMAT.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			STRING_FORMAT.HotkeyPrefix = HotkeyPrefix.None;
			STRING_FORMAT.LineAlignment = StringAlignment.Center;
			STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;
		}

		#endregion

		#region Implementation of ITreeTableViewRenderer

		///<inheritdoc/>
		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null) {
				throw new System.ArgumentNullException("node");
			}
			if (g == null) {
				throw new System.ArgumentNullException("g");
			}

			TreeTableView view = node.View;
			if (view == null) {
				throw new System.ArgumentException("The node is not associated with a view.");
			}

			// The cast gives null when the cell holds something else, such as the null GetValue
			// returns for an unknown diff state. In that case nothing is painted, not even the
			// background.
			LibManDiffNodeData nodeData = node.CellValues[nColumnIndex] as LibManDiffNodeData;

			Rectangle rcArea = node.GetBounds(nColumnIndex, CellBoundsPortion.Entire);
			if (nodeData != null) {
				
				using (System.Drawing.Brush brush = new SolidBrush(nodeData.BackColor)) {
					g.FillRectangle(brush, rcArea);
				}

				// Centres the image vertically: a 20-pixel-high cell and a 16-pixel image put its
				// top 2 pixels below the cell top.
				Rectangle rcImage = new System.Drawing.Rectangle(rcArea.Left, rcArea.Top + (rcArea.Height - nodeData.Image.Height) / 2, nodeData.Image.Width, nodeData.Image.Height);
				g.DrawImage(nodeData.Image, rcImage);

				// Starts the text 6 pixels after the image: a 16-pixel image moves X right by 22
				// and shrinks the width by 22.
				rcArea.X += nodeData.Image.Width + (6);
				rcArea.Width -= nodeData.Image.Width + (6);

				using (System.Drawing.Brush brush = new SolidBrush(nodeData.ForeColor)) {
					// The cell font is the view's font with the node's style, such as bold for
					// differences. It is disposed as soon as the string is drawn.
					using (System.Drawing.Font theFont = new Font(view.Font, nodeData.FontStyle)) {
						g.DrawString(nodeData.Name, theFont, brush, rcArea, STRING_FORMAT);
					}
				}
			}
		}

		///<inheritdoc/>
		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null) {
				throw new System.ArgumentNullException("node");
			}

			LibManDiffNodeData nodeData = node.CellValues[nColumnIndex] as LibManDiffNodeData;
			Rectangle rcArea = node.GetBounds(nColumnIndex, CellBoundsPortion.Entire);

			// The editable area begins 4 pixels after the image.
			rcArea.X += nodeData.Image.Width + 4;
			rcArea.Width -= (nodeData.Image.Width + 4);

			return rcArea;
		}

		///<inheritdoc/>
		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null) {
				throw new System.ArgumentNullException("node");
			}
			if (g == null) {
				throw new System.ArgumentNullException("g");
			}

			Control control = (Control)node.View;
			if (control == null) {
				throw new System.ArgumentException("The node is not associated with a view.");
			}

			LibManDiffNodeData nodeData = node.CellValues[nColumnIndex] as LibManDiffNodeData;
			// The width is the image plus 4 pixels plus the measured text, truncated to an int.
			// For example, 16 + 4 + 57.8 gives 77.
			int nWidth = nodeData.Image.Width + 4;

			using (System.Drawing.Font theFont = new Font(control.Font, nodeData.FontStyle)) {
				nWidth += (int)((g.MeasureString(nodeData.Name, theFont, -1, STRING_FORMAT)).Width);
			}

			return nWidth;
		}

		/// <inheritdoc/>
		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null) {
				throw new System.ArgumentNullException("node");
			}

			LibManDiffNodeData nodeData = node.CellValues[nColumnIndex] as LibManDiffNodeData;
			// Cells without diff data report an empty string rather than null.
			if (nodeData == null) {
				return string.Empty;
			}
			return nodeData.Name;
		}

		#endregion
	}

	/// <summary>
	/// A no-op <see cref="ITreeTableViewEditor"/>.  It never allows in-place editing of any cell.
	/// </summary>
	internal class NoopTreeTableViewEditor : ITreeTableViewEditor
	{
		internal static readonly NoopTreeTableViewEditor Singleton = new NoopTreeTableViewEditor();

		/// <inheritdoc/>
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			return null;
		}

		/// <inheritdoc/>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			// Returning no control means an edit never starts.
			return null;
		}

		/// <inheritdoc/>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
	}

}
