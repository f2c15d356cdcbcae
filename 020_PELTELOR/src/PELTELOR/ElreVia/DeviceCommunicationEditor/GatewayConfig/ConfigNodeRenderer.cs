/*
 * Draws, measures and reports edit areas and text for the cells of a two-column configuration tree
 * table. Each method reads the row's ConfigNodeData and branches on its ConfigType and on the
 * column index. Network rows (main net and sub net) show an icon and their ID in the interface
 * column. Setting rows show plain text. Every text draw shares one static StringFormat, built once
 * by the static constructor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	public class ConfigNodeRenderer : ITreeTableViewRenderer
	{
		private const int CELL_MARGIN = 4;
		private const int CELL_ICON_MARGIN = 2;
		private const int ICON_TEXT_MARGIN = 6;
		/// <summary>
		/// Fixed interface-column width for main net and sub net rows, which is used instead of
		/// measuring their icon and text.
		/// </summary>
		private const int COLUMN_INTERFACE_WIDTH = 200;

		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			if (g == null)
			{
				throw new ArgumentNullException("g");
			}

			TreeTableView view = node.View;

			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}

			// The row's data is always taken from the interface column's cell, so both columns of
			// a row are measured from the same ConfigNodeData.
			ConfigNodeData nd = node.CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData;

			// For network rows only the interface column gets a width; their setting column falls
			// through to the final return of 0.
			if (nd.ConfigType == ConfigNodeType.MainNet || nd.ConfigType == ConfigNodeType.SubNet)
			{
				if (nColumnIndex == Helper.COLUMN_INTERFACE)
				{
					return COLUMN_INTERFACE_WIDTH;
				}
			}
			else
			{
				if (nColumnIndex == Helper.COLUMN_INTERFACE)
				{
					using (Font font = new Font(view.Font, FontStyle.Regular))
					{
						Size s = TextRenderer.MeasureText(nd.ID, font);
						// Adds the cell margin to the measured text, so text measured at 80 pixels
						// gives a preferred width of 84.
						return s.Width + CELL_MARGIN;
					}
				}
				else
				{
					using (Font font = new Font(view.Font, FontStyle.Regular))
					{
						Size s = TextRenderer.MeasureText(nd.Setting, font);
						return s.Width + CELL_MARGIN;
					}
				}
			}

			return 0; // can't measure it
		}

		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			// The interface column never reports an edit area here; the empty rectangle means no
			// editor region.
			if (nColumnIndex == Helper.COLUMN_INTERFACE)
			{
				return new Rectangle(0, 0, 0, 0);
			}

			ConfigNodeData nd = node.CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData;

			if (nd.ConfigType != ConfigNodeType.Setting)
			{
				// Setting is not in use
				return new Rectangle(0, 0, 0, 0);
			}

			// Otherwise return the edit area
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Value); 
			// Insets by the same margin that DrawCell applies before drawing setting text, so the
			// edit area lines up with the drawn value.
			bounds.X += CELL_MARGIN;
			bounds.Width -= CELL_MARGIN;
			return bounds;
		}

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			if (g == null)
			{
				throw new ArgumentNullException("g");
			}

			TreeTableView view = node.View;

			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}

			ConfigNodeData nd = node.CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData;
			// These bounds are shifted right past the icon or margin before text is drawn, so the
			// text starts after them.
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);

			if (nd != null)
			{
				if (nColumnIndex == Helper.COLUMN_INTERFACE)
				{
					if (nd.ConfigType != ConfigNodeType.Setting)
					{
						// Draw icon
						Rectangle iconBounds = new Rectangle(bounds.Left + CELL_ICON_MARGIN, bounds.Top + CELL_ICON_MARGIN, nd.NetworkIcon.Width, nd.NetworkIcon.Height);
						g.DrawIcon(nd.NetworkIcon, iconBounds);
						// With a 16-pixel-wide icon the text area moves right by 22 pixels (16 +
						// 6) and shrinks by the same amount.
						bounds.X += (nd.NetworkIcon.Width + ICON_TEXT_MARGIN);
						bounds.Width -= (nd.NetworkIcon.Width + ICON_TEXT_MARGIN);

						// Draw interface string
						if (!nd.IsDummy)
						{
							using (Brush brush = new SolidBrush(view.ForeColor))
							{
								using (Font font = new Font(view.Font, FontStyle.Bold))
								{
									// Non-dummy network rows draw their ID in bold with the view's
									// fore color; dummy rows draw it below in regular gray.
									g.DrawString(nd.ID, font, brush, bounds, ConfigNodeRenderer.STRING_FORMAT);
								}
							}
						}
						else
						{
							using (Brush brush = new SolidBrush(Color.Gray))
							{
								using (Font font = new Font(view.Font, FontStyle.Regular))
								{
									g.DrawString(nd.ID, font, brush, bounds, ConfigNodeRenderer.STRING_FORMAT);
								}
							}
						}
					}

					else
					{
						// Draw setting string
						bounds.X += CELL_MARGIN;
						bounds.Width -= CELL_MARGIN;

						using (Brush brush = new SolidBrush(view.ForeColor))
						{
							using (Font font = new Font(view.Font, FontStyle.Regular))
							{
								g.DrawString(nd.ID, font, brush, bounds, ConfigNodeRenderer.STRING_FORMAT);
							}
						}
					}
				}

				else
				{
					// Draw setting string
					bounds.X += CELL_MARGIN;
					bounds.Width -= CELL_MARGIN;

					using (Brush brush = new SolidBrush(view.ForeColor))
					{
						using (Font font = new Font(view.Font, FontStyle.Regular))
						{
							g.DrawString(nd.Setting, font, brush, bounds, ConfigNodeRenderer.STRING_FORMAT);
						}
					}
				}
			}
		}

		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			// Unlike the other methods, this reads the cell value of the requested column rather
			// than the interface column.
			ConfigNodeData nd = node.CellValues[nColumnIndex] as ConfigNodeData;
			if (nColumnIndex == Helper.COLUMN_INTERFACE)
			{
				return nd.ID;
			}

			return nd.Setting;
		}


		/// <summary>
		/// Shared by every DrawString call: a single line with no wrapping, trailing ellipsis when
		/// clipped, vertically centered, and no hotkey underline.
		/// </summary>
		static readonly System.Drawing.StringFormat STRING_FORMAT;

		static ConfigNodeRenderer()
		{
			ConfigNodeRenderer.STRING_FORMAT = new StringFormat(StringFormat.GenericTypographic);
			ConfigNodeRenderer.STRING_FORMAT.Alignment = StringAlignment.Near;
			ConfigNodeRenderer.STRING_FORMAT.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.MeasureTrailingSpaces; 
			ConfigNodeRenderer.STRING_FORMAT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			ConfigNodeRenderer.STRING_FORMAT.LineAlignment = System.Drawing.StringAlignment.Center;
			ConfigNodeRenderer.STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;
		}



	}
}
