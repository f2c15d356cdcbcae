/*
 * Turns on anti-aliasing, high-quality compositing and bicubic interpolation before the
 * PictureBox's own painting, so scaled images draw smoothly.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
	class HighQualitySmoothPictureBox : PictureBox
	{
		protected override void OnPaint(PaintEventArgs pe)
		{
			pe.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			pe.Graphics.CompositingQuality = CompositingQuality.HighQuality;
			pe.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			base.OnPaint(pe);
		}
	}
}
