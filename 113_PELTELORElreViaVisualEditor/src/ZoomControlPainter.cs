/*
 * Paints a zoom button with an icon and, directly to its left, a box showing the zoom factor as a
 * percentage. Both bitmaps are built on the first draw from that call's font and bounds and reused
 * afterwards, so a later change in bounds size or font does not resize them. Dispose frees and
 * clears both bitmaps, and the next draw rebuilds them.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
    internal class ZoomControlPainter: IDisposable
    {
        private System.Drawing.Image _button;
        private System.Drawing.Image _valueBackground;
        private int _zoomValueWidth;

        public void DrawZoomControls(Graphics g, Font font, float zoomFactor, Rectangle bounds)
        {
            Debug.Assert(g != null, "g != null");
            Debug.Assert(font != null, "font != null");

            // Only the button bitmap is checked, since Initialize always creates both bitmaps
            // together.
            if (_button == null)
            {
                Initialize(font, bounds);
            }
            
            g.DrawImageUnscaled(_button,bounds.Location);

            Rectangle valueBounds = ZoomValueBounds(bounds);
            g.DrawImageUnscaled(_valueBackground,valueBounds.Location);
            // The factor is rounded to a whole percent; for example, 1.25 is shown as "125 %" and
            // 0.333 as "33 %".
            TextRenderer.DrawText(
                g, 
                String.Format("{0:d} %",(int)Math.Round(zoomFactor * 100f)),
                font, 
                valueBounds, 
                Color.Black, 
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        private void Initialize(Font font, Rectangle bounds)
        {
            _button = new Bitmap(bounds.Width,bounds.Height);
            using (Graphics gButton = Graphics.FromImage(_button))
            {
                ControlPaint.DrawButton(gButton, 0,0, bounds.Width, bounds.Height, ButtonState.Flat);
                // The icon is centered as a 16 x 16 image; for example, a 24-pixel-wide button
                // places it at x = 4.
                gButton.DrawIcon(Icons.Zoom, (bounds.Width - 16)/2, (bounds.Height - 16)/2);
            }

            // The box width is measured once from a four-digit sample, so values up to that length
            // fit the box for this font.
            _zoomValueWidth = TextRenderer.MeasureText("1000 %", font).Width;
            _valueBackground = new Bitmap(_zoomValueWidth,bounds.Height);
            using (Graphics gBackground = Graphics.FromImage(_valueBackground))
            {
                ControlPaint.DrawButton(gBackground, 0, 0, _zoomValueWidth, bounds.Height, ButtonState.Flat);
            }
        }

        private Rectangle ZoomValueBounds(Rectangle buttonBounds)
        {
            // The box sits right next to the button on its left, at the same height. For example,
            // a button at Left 200 with a box width of 60 puts the box at x = 140.
            return new Rectangle(buttonBounds.Left-_zoomValueWidth,buttonBounds.Top,
                _zoomValueWidth, buttonBounds.Height);
        }

        public void Dispose()
        {
            // Each bitmap is set to null after disposal, so Dispose can be called again and a
            // later draw creates new bitmaps.
            if (_button != null)
            {
                _button.Dispose();
                _button = null;
            }
            if (_valueBackground != null)
            {
                _valueBackground.Dispose();
                _valueBackground = null;
            }
        }
    }
}
