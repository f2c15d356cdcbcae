/*
 * Draws a symbol's access right as an icon centred in a tree-table cell, and reports a fixed
 * column width that fits the widest access icon. The cell value must be a SymbolAccessRightsData.
 * Any other value leaves the cell blank and gives an empty string, so the renderer can sit on
 * columns whose nodes sometimes return plain strings.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// Renderer using icons to display <see cref="SymbolAccess"/> right and
	/// resizing the column to the greatest possible width.
	/// </summary>
	public class AccessRightTreeTableViewRenderer : ITreeTableViewRenderer
	{
		/// <summary>
		/// The class holds no state, so one shared instance serves every column that uses it.
		/// </summary>
		internal static readonly AccessRightTreeTableViewRenderer Singleton = new AccessRightTreeTableViewRenderer();

		#region ICellRenderer Members

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			SymbolAccessRightsData access = node.CellValues[nColumnIndex] as SymbolAccessRightsData;
			if (access != null)
			{
				Rectangle rtCell = node.GetBounds(nColumnIndex, CellBoundsPortion.CellContentArea);
				Icon icon = CommonIcons.GetIcon(access.Access);
				if (icon != null)
				{
					// Centres the icon in the cell: for a 30-pixel-wide cell and a 16-pixel icon,
					// the left edge is the cell's left + (30 - 16) / 2 = 7. A cell narrower than
					// the icon gives a negative offset, and the icon spills over both sides.
					Rectangle rtOriginal = new Rectangle(
						rtCell.Left + ((rtCell.Width - icon.Width) / 2),
						rtCell.Top + ((rtCell.Height - icon.Height) / 2),
						icon.Width,
						icon.Height);
					g.DrawIcon(icon, rtOriginal);
				}
			}
		}

		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			if (node == null) throw new ArgumentNullException("node");
			return node.GetBounds(nColumnIndex, CellBoundsPortion.CellContentArea);
		}

		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			// Adds four pixels to the widest access icon, so centring leaves at least two pixels
			// on each side of any icon.
			return CommonIcons.SymbolAccessMaxIconWidth + 4;
		}

		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			SymbolAccessRightsData access = node.CellValues[nColumnIndex] as SymbolAccessRightsData;
			if (access != null)
			{
				// The text is the access value's own string form, matching the icon drawn for the
				// same value.
				return access.Access.ToString();
			}

			return string.Empty;
		}

		#endregion
	}
}
