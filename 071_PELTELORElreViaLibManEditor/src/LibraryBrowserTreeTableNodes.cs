/*
 * Draws and orders the rows of the library browser tree table. One shared renderer lays out the
 * primary cell left to right: icon, name in the node's font style, then italic gray detail text. A
 * yellow band marks the first case-insensitive match of HighlightText. The renderer also reports
 * preferred width, editable area, tooltip need and a plain-text form. A comparer sorts rows by
 * their text. Three node classes supply the cell data: categories that hold a child list, library
 * leaves under a category, and plain text rows for search output.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal class LibraryBrowserPrimaryNodeDataRenderer : ITreeTableViewRenderer2
	{

		internal static readonly LibraryBrowserPrimaryNodeDataRenderer Singleton = new LibraryBrowserPrimaryNodeDataRenderer();

		/// <summary>
		/// Used only by GetPreferredWidth. Measuring trailing spaces without wrapping keeps the
		/// measured width close to one drawn line.
		/// </summary>
		private static readonly StringFormat LEFT_FORMAT;

		static LibraryBrowserPrimaryNodeDataRenderer()
		{

			LEFT_FORMAT = new StringFormat(StringFormat.GenericTypographic);
			LEFT_FORMAT.Alignment = StringAlignment.Near;
			LEFT_FORMAT.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			LEFT_FORMAT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			LEFT_FORMAT.LineAlignment = StringAlignment.Center;
			LEFT_FORMAT.Trimming = StringTrimming.EllipsisCharacter;

		}

		/// <summary>
		/// Shared by every cell drawn through Singleton, so setting it changes highlighting for all
		/// rows. Null or empty turns highlighting off.
		/// </summary>
		internal String HighlightText
		{
			get;
			set;
		}

		public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
		{

			LibraryBrowserPrimaryNodeData data = node.CellValues[nColumnIndex] as LibraryBrowserPrimaryNodeData;
			// A tooltip is offered only when the tooltip text has visible characters.
			return data != null && !String.IsNullOrWhiteSpace(data.ToolTipText);

		}

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{

			LibraryBrowserPrimaryNodeData data = node.CellValues[nColumnIndex] as LibraryBrowserPrimaryNodeData;

			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);
			if (data != null)
			{

				if (data.Icon != null)
				{

					Rectangle iconBounds = new Rectangle(
						bounds.Left + 2,
						bounds.Top + (bounds.Height - SystemInformation.SmallIconSize.Height) / 2,
						SystemInformation.SmallIconSize.Width,
						SystemInformation.SmallIconSize.Height
					);

					g.DrawIcon(data.Icon, iconBounds);
				}

				// The icon slot is reserved even when Icon is null, so text in every row starts at
				// the same x. With a 16-pixel small icon, text begins 22 pixels into the cell.
				bounds.X += SystemInformation.SmallIconSize.Width + 6;
				bounds.Width -= SystemInformation.SmallIconSize.Width + 6;

				if (data.Text != null)
				{
					Int32 width = 0;
					using (Font font = new Font(node.View.Font, data.FontStyle))
					{

						// Only the first occurrence is located, by ordinal case-insensitive
						// search.
						Int32 index = !String.IsNullOrEmpty(HighlightText) ? data.Text.IndexOf(HighlightText, StringComparison.OrdinalIgnoreCase) : -1;
						if (index >= 0)
						{
							String left = data.Text.Substring(0, index);
							String middle = data.Text.Substring(index, HighlightText.Length);

							// the reference string "<>" is necessary to get precise results
							Int32 start = TextRenderer.MeasureText("<" + left + ">", font).Width - TextRenderer.MeasureText("<>", font).Width;
							// Despite its name, "end" is the width of the matched substring, not
							// an x position. Intersecting with the cell bounds keeps the yellow
							// band inside the cell when the match lies past the visible area.
							Int32 end = TextRenderer.MeasureText("<" + middle + ">", font).Width - TextRenderer.MeasureText("<>", font).Width;

							Rectangle rectangle = new Rectangle(bounds.X + start, bounds.Y, end, bounds.Height);
							rectangle.Intersect(bounds);

							g.FillRectangle(Brushes.Yellow, rectangle);
						}

						// Text is drawn after the fill so the highlight stays behind the glyphs.
						TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
						TextRenderer.DrawText(g, data.Text, font, bounds, Color.Black, flags);

						width = TextRenderer.MeasureText(data.Text, font).Width;

					}

					// The advance uses the full measured text width plus a 12-pixel gap, even when
					// the drawn text was shortened with an ellipsis.
					bounds.X += width + 12;
					bounds.Width -= width + 12;
				}

				if (data.DetailText != null)
				{
					Int32 width = 0;
					using (Font font = new Font(node.View.Font, FontStyle.Italic))
					{
						TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
						TextRenderer.DrawText(g, data.DetailText, font, bounds, Color.Gray, flags);
						width = TextRenderer.MeasureText(data.DetailText, font).Width;
					}

					bounds.X += width + 12;
					bounds.Width -= width + 12;
				}

			}

		}

		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{

			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);
			bounds.X += SystemInformation.SmallIconSize.Width + 4;
			bounds.Width -= SystemInformation.SmallIconSize.Width + 4;

			return bounds;

		}

		/// <summary>
		/// Follows DrawCell's layout: an icon slot plus 6, then each text plus 12. It measures with
		/// Graphics.MeasureString and LEFT_FORMAT rather than TextRenderer. With a 16-pixel icon,
		/// 80-pixel text and 40-pixel detail, the total is 22 + 92 + 52 = 166.
		/// </summary>
		public int GetPreferredWidth(TreeTableViewNode node, Int32 nColumnIndex, Graphics g)
		{

			LibraryBrowserPrimaryNodeData data = node.CellValues[nColumnIndex] as LibraryBrowserPrimaryNodeData;
			Int32 result = 0;

			if (data != null)
			{

				result += SystemInformation.SmallIconSize.Width + 6;

				if (data.Text != null)
				{
					Int32 width = 0;
					using (Font font = new Font(node.View.Font, data.FontStyle))
					{
						width = (Int32)g.MeasureString(data.Text, font, -1, LEFT_FORMAT).Width;
					}

					result += width + 12;
				}

				if (data.DetailText != null)
				{
					Int32 width = 0;
					using (Font font = new Font(node.View.Font, FontStyle.Italic))
					{
						width = (Int32)g.MeasureString(data.DetailText, font, -1, LEFT_FORMAT).Width;
					}

					result += width + 12;
				}

			}

			return result;

		}

		public String GetStringRepresentation(TreeTableViewNode node, Int32 nColumnIndex)
		{

			LibraryBrowserPrimaryNodeData data = node.CellValues[nColumnIndex] as LibraryBrowserPrimaryNodeData;
			if (data == null) return String.Empty;

			// Only the main text is returned; detail text and tooltip are left out.
			return data.Text ?? String.Empty;
		}

	}

	internal class LibraryBrowserNodeComparer : IComparer
	{
		public static readonly LibraryBrowserNodeComparer Singleton = new LibraryBrowserNodeComparer();

		public int Compare(Object x, Object y)
		{

			// Both arguments must derive from AbstractLibraryBrowserTreeTableNode, or the casts
			// throw.
			AbstractLibraryBrowserTreeTableNode pX = (AbstractLibraryBrowserTreeTableNode)x;
			AbstractLibraryBrowserTreeTableNode pY = (AbstractLibraryBrowserTreeTableNode)y;

			LibraryBrowserPrimaryNodeData pxPrimNodeData = pX.GetPrimaryNodeData();
			LibraryBrowserPrimaryNodeData pyPrimNodeData = pY.GetPrimaryNodeData();
			// Rows without main text, such as detail-only ones, are sorted by their detail text
			// instead.
			String strX = pxPrimNodeData.Text ?? pxPrimNodeData.DetailText;
			String strY = pyPrimNodeData.Text ?? pyPrimNodeData.DetailText;

			// "(unassigned)" entry is always at the end of the list
			strX = strX.StartsWith("(") ? "ZZZZ" + strX : strX;
			// Prefixing "ZZZZ" makes a name like "(unassigned)" compare as "ZZZZ(unassigned)", so
			// it sorts after ordinary names such as "Alpha".
			strY = strY.StartsWith("(") ? "ZZZZ" + strY : strY;

			// The third argument makes the comparison case-insensitive under the current culture.
			return String.Compare(strX, strY, true);
		}
	}

	internal class LibraryBrowserLibraryTreeTableNode : AbstractLibraryBrowserTreeTableNode
	{

		private static readonly Icon ICON_LIBRARY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryBrowserLibraryTreeTableNode), "PELTELOR.ElreVia.LibManEditor.Resources.ManagedLibrary.ico");

		private LibraryBrowserCategoryTreeTableNode _parent;

		/// <summary>
		/// Library rows carry Guid.Empty because they stand for a library, not an object inside it.
		/// </summary>
		internal LibraryBrowserLibraryTreeTableNode(LibraryBrowserCategoryTreeTableNode parent, String libraryTitle, Version libraryVersion, String libraryCompany)
			: base(libraryTitle, libraryVersion, libraryCompany, Guid.Empty)
		{
			_parent = parent;
		}

		internal override LibraryBrowserPrimaryNodeData GetPrimaryNodeData()
		{
			return new LibraryBrowserPrimaryNodeData(ICON_LIBRARY, LibraryTitle, null, null, FontStyle.Regular);
		}

		protected override string GetSecondaryNodeData()
		{
			return LibraryCompany;
		}

		internal override IList<AbstractLibraryBrowserTreeTableNode> Children
		{
			get
			{
				// Null marks a library row as a leaf with no children.
				return null;
			}
		}

		public override ITreeTableNode Parent
		{
			get
			{
				return _parent;
			}
		}

	}

	internal class LibraryBrowserCategoryTreeTableNode : AbstractLibraryBrowserTreeTableNode
	{

		private static readonly Icon ICON_CATEGORY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryBrowserCategoryTreeTableNode), "PELTELOR.ElreVia.LibManEditor.Resources.Category.ico");

		private LibraryBrowserCategoryTreeTableNode _parent;
		private String _name;

		/// <summary>
		/// Returned directly by Children, so whoever builds the tree adds entries to this list in
		/// place.
		/// </summary>
		private LList<AbstractLibraryBrowserTreeTableNode> _children = new LList<AbstractLibraryBrowserTreeTableNode>();

		internal LibraryBrowserCategoryTreeTableNode(LibraryBrowserCategoryTreeTableNode parent, String name)
			: base(null, null, null, Guid.Empty)
		{

			_parent = parent;
			_name = name;

		}

		internal override LibraryBrowserPrimaryNodeData GetPrimaryNodeData()
		{
			return new LibraryBrowserPrimaryNodeData(ICON_CATEGORY, _name, null, null, FontStyle.Bold);
		}

		protected override String GetSecondaryNodeData()
		{

			return String.Empty;

		}

		internal override IList<AbstractLibraryBrowserTreeTableNode> Children
		{
			get
			{
				return _children;
			}
		}

		public override ITreeTableNode Parent
		{
			get
			{
				return _parent;
			}
		}

	}

	internal class FullTextSearchTextTreeTableNode : AbstractFullTextSearchLibraryBrowserTreeTableNode
	{

		private String _text;
		private String _detailText;

		internal FullTextSearchTextTreeTableNode(String text, String detailText)
			: base(null, null, null, Guid.Empty, FullTextSearchMatchType.Comment)
		{

			_text = text;
			_detailText = detailText;

		}

		internal override LibraryBrowserPrimaryNodeData GetPrimaryNodeData()
		{
			return new LibraryBrowserPrimaryNodeData(
				null,
				_text,
				_detailText,
				null,
				FontStyle.Regular
			);
		}

		protected override String GetSecondaryNodeData()
		{

			return String.Empty;

		}

	}

}
