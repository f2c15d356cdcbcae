using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// A cell of the device repository tree: icon, name, the tooltip and an additional image (a
	/// warning) drawn after the name.
	/// </summary>
	internal class RepositoryIconLabelTreeTableViewCellData : IconLabelTreeTableViewCellData
	{
		internal RepositoryIconLabelTreeTableViewCellData(Image image, string stLabel, string stToolTip)
			: base(image, stLabel)
		{
			ToolTip = stToolTip;
		}

		internal string ToolTip { get; private set; }

		internal Image AdditionalImage { get; set; }
	}

	/// <summary>
	/// Draws a RepositoryIconLabelTreeTableViewCellData; the text searched for (given by the
	/// function) is drawn in bold.
	/// </summary>
	internal class RepositoryIconLabelTreeTableViewRenderer : IconLabelTreeTableViewRenderer
	{
		private readonly Func<string> _searchText;

		internal RepositoryIconLabelTreeTableViewRenderer(Func<string> searchText, bool bPathEllipses)
			: base(bPathEllipses)
		{
			_searchText = searchText;
		}

		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			base.DrawCell(node, nColumnIndex, g);
			RepositoryIconLabelTreeTableViewCellData data = node.CellValues[nColumnIndex] as RepositoryIconLabelTreeTableViewCellData;
			if (data != null && data.AdditionalImage != null)
			{
				Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
				Size size = SystemInformation.SmallIconSize;
				g.DrawImage(data.AdditionalImage, new Rectangle(rect.Right - size.Width - 1, rect.Top + (rect.Height - size.Height) / 2, size.Width, size.Height));
			}
		}

		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			return SearchTextRenderer.GetFontStyle(base.GetFontStyle(node, nColumnIndex), _searchText, GetStringRepresentation(node, nColumnIndex));
		}
	}

	/// <summary>
	/// A text cell of the device repository tree; the text searched for (given by the function) is
	/// drawn in bold.
	/// </summary>
	internal class MyLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		private readonly Func<string> _searchText;

		internal MyLabelTreeTableViewRenderer(Func<string> searchText, bool bPathEllipses)
			: base(bPathEllipses)
		{
			_searchText = searchText;
		}

		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			return SearchTextRenderer.GetFontStyle(base.GetFontStyle(node, nColumnIndex), _searchText, GetStringRepresentation(node, nColumnIndex));
		}
	}

	internal static class SearchTextRenderer
	{
		internal static FontStyle GetFontStyle(FontStyle style, Func<string> searchText, string stText)
		{
			string stSearch = searchText != null ? searchText() : null;
			if (!string.IsNullOrEmpty(stSearch) && stText != null && stText.IndexOf(stSearch, StringComparison.OrdinalIgnoreCase) >= 0)
				return style | FontStyle.Bold;
			return style;
		}
	}
}
