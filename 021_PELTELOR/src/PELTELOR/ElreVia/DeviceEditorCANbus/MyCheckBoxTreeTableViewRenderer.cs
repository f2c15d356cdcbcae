/*
 * Paints the boolean cells of the SDO table as a centered checked or unchecked bitmap. When the
 * row's SDONode is read-only, it dims the box with a translucent wash of the view's background
 * color. One shared instance is exposed through CheckBox for the model's checkbox columns.
 */
using System;

using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	internal class MyCheckBoxTreeTableViewRenderer : CheckBoxTreeTableViewRenderer
	{
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (null == node)
            {
                throw new ArgumentNullException("node");
            }

            object obj = node.CellValues[nColumnIndex];
            // Cells whose value is not a bool draw nothing here.
            if (obj is bool)
            {
                Image image = (bool)obj ? s_checkedImage : s_uncheckedImage;
                Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);

                // Centers the image in the value area; e.g. a 60-pixel-wide cell with a
                // 13-pixel-wide image starts drawing at rect.Left + 23.
                g.DrawImageUnscaled(image, rect.Left + (rect.Width - image.Width) / 2, rect.Top + (rect.Height - image.Height) / 2, image.Width, image.Height);

                SDONode itemNode = node.View.GetModelNode(node) as SDONode;

                if (null != itemNode)
                {
                    if (itemNode.ReadOnly)
                    {
                        // Alpha 160 of 255 lets the checkbox show faintly through the
                        // background-colored overlay, which covers exactly the image area.
                        using (Brush brush = new SolidBrush(Color.FromArgb(160, node.View.BackColor)))
                        {
                            g.FillRectangle(brush, rect.Left + (rect.Width - image.Width) / 2, rect.Top + (rect.Height - image.Height) / 2, image.Width, image.Height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both bitmaps are loaded once, when the class is first used, from the controls assembly's
        /// resources, and are shared by every draw.
        /// </summary>
        private static Image s_checkedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Checked.bmp", Point.Empty);
        private static Image s_uncheckedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Unchecked.bmp", Point.Empty);
        private static ITreeTableViewRenderer s_checkBox = new MyCheckBoxTreeTableViewRenderer();
        public static ITreeTableViewRenderer CheckBox
        {
            get
            {
                return s_checkBox;
            }
        }
    }
}
