/*
 * Paints checked toggle buttons on a ToolStrip with a light-blue background and yellow text, and
 * leaves every other item, including unchecked or non-toggle buttons, to the standard professional
 * renderer.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
    internal class CustomToolStripRenderer : ToolStripProfessionalRenderer
    {
        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            ToolStripButton button = e.Item as ToolStripButton;

            // Behandelt ToggleButtons (CheckOnClick = true)
            if (button != null && button.CheckOnClick && button.Checked)
            {
                // The rectangle starts at the origin and spans the item's size, so it fills the
                // whole button. The base method is skipped for checked toggles, so they get no
                // stock background or highlight.
                Rectangle rect = new Rectangle(Point.Empty, e.Item.Size);
                e.Graphics.FillRectangle(Brushes.LightBlue, rect);
            }
            else
            {
                // Standard
                base.OnRenderButtonBackground(e);
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            ToolStripButton button = e.Item as ToolStripButton;

            if (button != null && button.CheckOnClick && button.Checked)
            {
                // Only the colour changes; the base call then draws the text in yellow.
                e.TextColor = Color.Yellow;
                base.OnRenderItemText(e);
                return;
            }

            base.OnRenderItemText(e);
        }

    }
}
