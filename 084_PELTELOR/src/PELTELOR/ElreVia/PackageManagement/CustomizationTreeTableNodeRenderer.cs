/*
 * Paints cells of a tree-table view for customization nodes: the base renderer draws first, then
 * extra painting is added depending on the model node behind the view node. A toolbar-flagged
 * append node gets a full-cell gradient, a dotted grip and its text moved right of the icon
 * column. Other cells with icon-label data get a gradient strip behind the icon, the image and a
 * left border line. Separator nodes also get a horizontal line through the middle.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.ControlsContrib.Common;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PackageManagement {
	internal class CustomizationTreeTableNodeRenderer : IconLabelTreeTableViewRenderer {
		/// <summary>
		/// The constructor is private, so every user shares this one instance.
		/// </summary>
		internal static CustomizationTreeTableNodeRenderer Singleton = new CustomizationTreeTableNodeRenderer();

		private CustomizationTreeTableNodeRenderer()
			: base(false) {
		}

		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g) {
			//4----------- draw cell value ---------
			base.DrawCell(node, nColumnIndex, g);
			IconLabelTreeTableViewCellData label = node.CellValues[nColumnIndex] as IconLabelTreeTableViewCellData;
            Rectangle rcOuter = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);//Image & Content
			TreeTableView view = node.View;
			// With no view, nodeValue is null, so neither special case below applies.
			ITreeTableNode nodeValue = (view != null) ? view.GetModelNode(node) : null;
			if (nodeValue is EmptyForAppendTreeTableNode &&
				((EmptyForAppendTreeTableNode)nodeValue).Toolbar) {
                //4-1 --- Background ---
				Color c1 = Color.White;
				// The vertical gradient runs from white at the top to the selection colour or
				// light gray at the bottom, so a selected toolbar row stands out.
				Color c2 = node.Selected ? ColorHelper.GetVSNetSelectionColor() : Color.LightGray;
                using (LinearGradientBrush b = new LinearGradientBrush(new Point(0, rcOuter.Top), new Point(0, rcOuter.Bottom), c1, c2))
                {
                    g.FillRectangle(b, rcOuter);
                }
                g.DrawLine(Pens.DarkGray, rcOuter.Left, rcOuter.Top, rcOuter.Right, rcOuter.Top);

				// White 2x2 dots at X+10, 3 px apart, pair with dark gray dots one pixel up and
				// left to form an embossed grip; for height 20 the middle is Y+10, white dots sit
				// at Y+7, 10, 13, 16 and gray ones at Y+6, 9, 12, 15.
				g.FillRectangle(Brushes.White, rcOuter.X+10, rcOuter.Y+rcOuter.Height/2-3, 2, 2);
				g.FillRectangle(Brushes.White, rcOuter.X + 10, rcOuter.Y + rcOuter.Height / 2, 2, 2);
                g.FillRectangle(Brushes.White, rcOuter.X + 10, rcOuter.Y + rcOuter.Height / 2 + 3, 2, 2);
                g.FillRectangle(Brushes.White, rcOuter.X + 10, rcOuter.Y + rcOuter.Height / 2 + 6, 2, 2);

                g.FillRectangle(Brushes.DarkGray, rcOuter.X + 9, rcOuter.Y + rcOuter.Height / 2 - 4, 2, 2);
                g.FillRectangle(Brushes.DarkGray, rcOuter.X + 9, rcOuter.Y + rcOuter.Height / 2 - 1, 2, 2);
                g.FillRectangle(Brushes.DarkGray, rcOuter.X + 9, rcOuter.Y + rcOuter.Height / 2+2, 2, 2);
                g.FillRectangle(Brushes.DarkGray, rcOuter.X + 9, rcOuter.Y + rcOuter.Height / 2+5, 2, 2);


				//4-2 ------------ draw cell string value -------------
				string s = this.ConvertToString(label);
				// Text starts past the icon width plus 6 px so it clears the grip; with a 16 px
				// icon the text shifts 22 px.
				rcOuter.X = rcOuter.X + (SystemInformation.SmallIconSize.Width + 6);
				rcOuter.Width = rcOuter.Width - (SystemInformation.SmallIconSize.Width + 6);
				StringFormat format = this.GetStringFormat(view, nColumnIndex);
				g.DrawString(s, view.Font, Brushes.Black, rcOuter, format);
			} else
			//4- ----------label & image -----------
			if (label != null) {
				// The icon strip is drawn only when the cell is wider than the icon plus 4 px of
				// padding.
				if (rcOuter.Width > SystemInformation.SmallIconSize.Width + 4) {
					//4-1 --- Background ---
                    using (LinearGradientBrush b = new LinearGradientBrush(new Point(rcOuter.Left, 0), new Point(rcOuter.Left + SystemInformation.SmallIconSize.Width + 4), Color.White, Color.LightGray))
                    {
                        // The horizontal gradient covers just the icon column, icon width plus 4
                        // px.
                        g.FillRectangle(b, rcOuter.Left, rcOuter.Top, SystemInformation.SmallIconSize.Width + 4, rcOuter.Height);
                    }
					//4- Draw Image
					if (label.Image != null) {
						// The image sits 2 px from the left and is centred vertically; for height
						// 20 and a 16 px icon, its top is at Top+2.
						g.DrawImageUnscaled(
							label.Image, rcOuter.Left + 2,
							rcOuter.Top + (rcOuter.Height - SystemInformation.SmallIconSize.Height) / 2,
							SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);
					}
					g.DrawLine(Pens.DarkGray, rcOuter.Left, rcOuter.Top, rcOuter.Left, rcOuter.Bottom);

				}
			}
			// This check is separate from the branches above, so a separator row gets both the
			// icon strip and this line, which starts one pixel past the strip.
			if (nodeValue is SeparatorTreeTableNode) {
				g.DrawLine(Pens.DarkGray, 
					rcOuter.Left + SystemInformation.SmallIconSize.Width + 5, rcOuter.Top + rcOuter.Height / 2,
					rcOuter.Right - 1, rcOuter.Top + rcOuter.Height / 2);
			}
		}
	}
}
