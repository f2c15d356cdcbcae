/*
 * Draws boolean cells as a checked or unchecked image centred in the cell's content area. When the
 * view or the row's SDONode is read-only, it also dims the image. Cells whose value is not a bool
 * are left undrawn. One shared instance is exposed through CheckBox, which the SDO model uses for
 * its abort and jump columns.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Ethercat
{
    class MyCheckBoxTreeTableViewRenderer : CheckBoxTreeTableViewRenderer
    {
        /// <summary>
        /// Both images are loaded once for the type and shared by every cell it draws.
        /// </summary>
        private static Image s_checkedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Checked.bmp", Point.Empty);
        private static Image s_uncheckedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Unchecked.bmp", Point.Empty);
        private static ITreeTableViewRenderer s_checkBox = new MyCheckBoxTreeTableViewRenderer();

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            object val = node.CellValues[nColumnIndex];
            Rectangle cellRect = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);

            if (val is bool)
            {
                Image image = (bool)val ? s_checkedImage : s_uncheckedImage;
                // Centres the image with integer division: for a 40x20 cell and a 13x13 image it
                // lands 13 pixels right of and 3 pixels below the cell's top-left corner.
                g.DrawImageUnscaled(image, cellRect.Left + (cellRect.Width - image.Width) / 2, cellRect.Top + (cellRect.Height - image.Height) / 2, image.Width, image.Height);
                SDONode n = node.View.GetModelNode(node) as SDONode;
                if (node.View.ReadOnly || (n != null && n.ReadOnly))
                {
                    // Paints the background colour at alpha 160 of 255 over the image, so it looks
                    // greyed while staying visible.
                    using (Brush greyed = new SolidBrush(System.Drawing.Color.FromArgb(160, node.View.BackColor)))
                    {
                        g.FillRectangle(greyed, cellRect.Left + (cellRect.Width - image.Width) / 2, cellRect.Top + (cellRect.Height - image.Height) / 2, image.Width, image.Height);
                    }
                }


            }
        }

        /// <summary>
        /// a singleton of the renderer for checkbox style cells.
        /// </summary>
        public static ITreeTableViewRenderer CheckBox
        {
            get { return s_checkBox; }
        }
    }
}
