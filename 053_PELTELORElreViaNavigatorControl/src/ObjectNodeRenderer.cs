/*
 * Lays out one cell left to right: optional check box, icon, then text with its own back color,
 * then decorating icons. Action button icons are stacked leftward from the cell's right edge. A
 * cell value that is not an ObjectNodeData gives the empty answer (0, empty string, -1) or draws
 * nothing. GetPreferredWidth, GetEditableArea and DrawCell share LeadingWidth and CreateFont for
 * the part before the text. GetActionButtonAt retraces DrawCell's placement of the buttons, so the
 * two must change together.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// Draws the one column of the navigator: check box when checkable, object icon, text in the
	/// node's colors and font style, decorating icons after the text and action buttons at the
	/// right end of the cell.
	/// </summary>
	internal class ObjectNodeRenderer : ITreeTableViewRenderer
	{
		/// <summary>
		/// Pixels after every part of the cell, the last action button included, both when
		/// measuring and when drawing.
		/// </summary>
		private const int GAP = 3;

		private INavigatorControlObjectNodeRenderer _extensionRenderer;
		private object _renderingCallbackData;
		private TreeTableModel _model;

		/// <summary>
		/// Only the model is checked; the extension renderer and callback data are stored as given,
		/// null included.
		/// </summary>
		public ObjectNodeRenderer(INavigatorControlObjectNodeRenderer extensionRenderer, object renderingCallbackData, TreeTableModel model)
		{
			if (model == null)
				throw new ArgumentNullException("model");
			_extensionRenderer = extensionRenderer;
			_renderingCallbackData = renderingCallbackData;
			_model = model;
		}

		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			ObjectNodeData data = GetData(node, nColumnIndex);
			return data != null ? data.Text : string.Empty;
		}

		/// <summary>
		/// Sums the leading part, the measured text and each icon plus GAP; e.g. checkable, a
		/// 16-pixel icon, 50-pixel text, one decorating and two action icons of 16: 35 + 50 + 19 +
		/// 38 = 142.
		/// </summary>
		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			ObjectNodeData data = GetData(node, nColumnIndex);
			if (data == null)
				return 0;
			using (Font font = CreateFont(node, data))
			{
				int nWidth = LeadingWidth(data) + TextRenderer.MeasureText(g, data.Text, font).Width;
				foreach (Icon icon in data.DecoratingIcons)
					nWidth += icon.Width + GAP;
				foreach (Icon icon in data.ActionButtonIcons)
					nWidth += icon.Width + GAP;
				return nWidth;
			}
		}

		/// <summary>
		/// Cuts the check box and icon area from the left of the content bounds; with no
		/// ObjectNodeData the whole content area comes back.
		/// </summary>
		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
			ObjectNodeData data = GetData(node, nColumnIndex);
			if (data != null)
			{
				int nLeading = LeadingWidth(data);
				bounds.X += nLeading;
				bounds.Width -= nLeading;
			}
			return bounds;
		}

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			ObjectNodeData data = GetData(node, nColumnIndex);
			if (data == null)
				return;
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
			int x = bounds.Left;
			if (data.Checkable)
			{
				Size size = CheckBoxRenderer.GetGlyphSize(g, System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
				ControlPaint.DrawCheckBox(g, new Rectangle(x, bounds.Top + (bounds.Height - size.Height) / 2, size.Width, size.Height), data.Checked ? ButtonState.Checked : ButtonState.Normal);
				x += size.Width + GAP;
			}
			if (data.Icon != null)
			{
				g.DrawImage(data.Icon, new Rectangle(x, bounds.Top + (bounds.Height - data.Icon.Height) / 2, data.Icon.Width, data.Icon.Height));
				x += data.Icon.Width + GAP;
			}
			using (Font font = CreateFont(node, data))
			{
				Size textSize = TextRenderer.MeasureText(g, data.Text, font);
				// Only the measured text width gets the back color, not the rest of the cell;
				// Transparent means no fill at all.
				Rectangle textRect = new Rectangle(x, bounds.Top, textSize.Width, bounds.Height);
				if (data.BackColor != Color.Transparent)
				{
					using (Brush brush = new SolidBrush(data.BackColor))
						g.FillRectangle(brush, textRect);
				}
				// A selected node in a focused view switches to the highlight text color; in an
				// unfocused view the node keeps its own color.
				Color foreColor = node.Selected && node.View != null && node.View.Focused ? SystemColors.HighlightText : data.ForeColor;
				// NoPrefix draws an ampersand in the text literally instead of as a mnemonic
				// underline.
				TextRenderer.DrawText(g, data.Text, font, textRect, foreColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPrefix);
				x += textSize.Width + GAP;
			}
			foreach (Icon icon in data.DecoratingIcons)
			{
				g.DrawIcon(icon, new Rectangle(x, bounds.Top + (bounds.Height - icon.Height) / 2, icon.Width, icon.Height));
				x += icon.Width + GAP;
			}
			int right = bounds.Right;
			// Walks from the last icon backwards so the last lands at the right edge; with Right
			// 200 and 16-pixel icons, icon 1 spans 184 to 199 and icon 0 spans 165 to 180.
			for (int i = data.ActionButtonIcons.Length - 1; i >= 0; i--)
			{
				Icon icon = data.ActionButtonIcons[i];
				right -= icon.Width;
				g.DrawIcon(icon, new Rectangle(right, bounds.Top + (bounds.Height - icon.Height) / 2, icon.Width, icon.Height));
				right -= GAP;
			}
		}

		/// <summary>
		/// The action button of the cell at the point (client coordinates of the view), or -1.
		/// </summary>
		internal int GetActionButtonAt(TreeTableViewNode node, int nColumnIndex, Point pt)
		{
			ObjectNodeData data = GetData(node, nColumnIndex);
			if (data == null)
				return -1;
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
			int right = bounds.Right;
			// Same walk as in DrawCell; a point in the GAP between buttons matches none, and a hit
			// counts only when a callback exists at that index.
			for (int i = data.ActionButtonIcons.Length - 1; i >= 0; i--)
			{
				int nWidth = data.ActionButtonIcons[i].Width;
				if (pt.X >= right - nWidth && pt.X < right && pt.Y >= bounds.Top && pt.Y < bounds.Bottom)
					return i < data.ActionButtonExecuteCallbacks.Length ? i : -1;
				right -= nWidth + GAP;
			}
			return -1;
		}

		/// <summary>
		/// A checkable cell reserves a fixed 13 plus GAP, an icon its width plus GAP; both, with a
		/// 16-pixel icon, give 16 + 19 = 35.
		/// </summary>
		private static int LeadingWidth(ObjectNodeData data)
		{
			int nWidth = 0;
			if (data.Checkable)
				nWidth += 13 + GAP;
			if (data.Icon != null)
				nWidth += data.Icon.Width + GAP;
			return nWidth;
		}

		/// <summary>
		/// Returns a new Font on every call, which callers dispose through using; falls back to
		/// Control.DefaultFont when the node has no view.
		/// </summary>
		private static Font CreateFont(TreeTableViewNode node, ObjectNodeData data)
		{
			Font baseFont = node.View != null ? node.View.Font : Control.DefaultFont;
			return new Font(baseFont, data.FontStyle);
		}

		/// <summary>
		/// Throws on a null node; any cell value that is not ObjectNodeData yields null.
		/// </summary>
		private static ObjectNodeData GetData(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			return node.CellValues[nColumnIndex] as ObjectNodeData;
		}
	}
}
