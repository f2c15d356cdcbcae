/*
 * Draws TreeTableView cells that hold an IconSupportingDescription as the icon followed by the
 * display name. The colour of a leaf row's text depends on a boolean selection column, and the
 * preferred width is fixed.
 */
namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common {
	using System;
	using System.Drawing;
	using System.Diagnostics.CodeAnalysis;

	using PELTELOR.ElreVia.Controls.Controls;

	
	/// <summary>
	/// Renders <see cref="IconSupportingDescription"/> elements within a <see cref="TreeTableView"/>.
	/// </summary>
	internal sealed class IconSupportingDescriptionTreeTableViewRenderer : LabelTreeTableViewRenderer {
		private int _iMinWidth;
		/// <summary>
		/// Index of the column whose cell value is the boolean that tells whether a leaf row is
		/// selected.
		/// </summary>
		private int _iColIndexSelected;
		
		internal IconSupportingDescriptionTreeTableViewRenderer(int iMinWidth, int iColIndexSelected) : base(true) {
			this._iMinWidth = iMinWidth;
			this._iColIndexSelected = iColIndexSelected;
		}
		
		#region ITreeTableViewCellRenderer Members
	
		/// <summary>
		/// The same fixed width is returned for every node and column, whatever the text length.
		/// </summary>
		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g) {
			return this._iMinWidth;
		}
		
		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex) {
			// Nodes that have children always use the base colour. Only leaf nodes consult the
			// selection column, whose cell value must be a boolean for the unboxing cast to
			// succeed.
			if(0 < node.GetNodeCount(true)) {
				return base.GetForeColorBrush(node, nColumnIndex);
			} else {
				if(!(bool) node.CellValues[this._iColIndexSelected]) {
					return new SolidBrush(Color.DarkGray);
				} else {
					return base.GetForeColorBrush(node, nColumnIndex);
				}
			}
		}

		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g) {
			if(null == node) {
				throw new ArgumentNullException("node");
			}
			if(null == g) {
				throw new ArgumentNullException("g");
			}
			TreeTableView view = node.View;
			if(null == view) {
				throw new ArgumentException("The node is not associated with a view.");
			}
			
			// Cells whose value is not an IconSupportingDescription are left blank.
			IconSupportingDescription desc = node.CellValues[nColumnIndex] as IconSupportingDescription;
			if(null != desc) {
				Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
				Icon icon = desc.Icon;
				Brush foreBrush = this.GetForeColorBrush(node, nColumnIndex);
				if(null == icon) {
					/* if there is no icon associated, we simply show the text */
					g.DrawString(desc.DisplayName, view.Font, foreBrush, rect.Left, rect.Top);
				} else {
					Size iconSize = icon.Size;
					g.DrawIcon(icon, rect.Left, rect.Top);
					// The text starts right after the icon's width, so the text does not overlap
					// the icon.
					g.DrawString(desc.DisplayName, view.Font, foreBrush, rect.Left + iconSize.Width, rect.Top);
				}
			}
		}
		
		#endregion
	}
}
