/*
 * Draws a set of straight connector lines on a panel, each styled by its flags. Callers fill the
 * Lines list with MappingLines, and the panel paints every entry on each repaint. Changing the
 * list does not trigger a repaint by itself.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer.Dialogs
{
	public class MappingControl : Panel
	{
		private List<MappingLines> _liLines = new List<MappingLines>();

		public MappingControl()
		{
			// Together these three styles make painting double-buffered and fully owner-drawn, so
			// redrawing many lines does not flicker.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, true);
		}

		public List<MappingLines> Lines
		{ get { return _liLines; } }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Graphics g = e.Graphics;

			Color color;
			foreach (MappingLines line in _liLines)
			{
				// Later checks override earlier ones: a line flagged as both input and output is
				// red, and any line crossing the app boundary is blue-violet and dashed.
				color = Color.Black;
				if (line.bIsInput)
				{
					color = Color.LightGreen;
				}
				if(line.bIsOutput)
				{
					color = Color.Red;
				}
				if(line.bCrossesAppBoundary)
				{
					color = Color.BlueViolet;
				}

				Brush b = new SolidBrush(color);

				Pen p;
				if (line.bSelected)
					p = new Pen(b, 3);
				else
					p = new Pen(b);

				if(line.bCrossesAppBoundary)
					p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				else
					p.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

				p.StartCap = System.Drawing.Drawing2D.LineCap.Round;
				p.EndCap = System.Drawing.Drawing2D.LineCap.Round;

				g.DrawLine(p, line.StartPoint, line.EndPoint);

				p.Dispose();
				b.Dispose();
			}
		}
	}

	public class MappingLines
	{
		public bool bSelected = false;
		public bool bIsInput = false;
		public bool bIsOutput = false;
		public bool bCrossesAppBoundary = false;
		public Point StartPoint = new Point(0, 0);
		public Point EndPoint = new Point(0, 0);

		public MappingLines()
		{ }
	}
}
