/*
 * Draws coloured straight line segments on a double-buffered panel, one for each MappingLines
 * record in its list. Callers fill the list through Lines. On each paint the panel picks a colour
 * from a record's flags, uses a thicker pen for selected records and dashes records that cross an
 * app boundary. MappingDialog places this panel between its two trees as the connection area.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
 	public class MappingControl : System.Windows.Forms.Panel
	{
        /// <summary>
        /// Changing this list does not repaint the panel; the next paint draws whatever the list
        /// holds then.
        /// </summary>
        private List<MappingLines> _liLines = new List<MappingLines>();

        public MappingControl()
		{
            // These three styles together make the control paint itself into an off-screen buffer
            // in WM_PAINT only, so the lines do not flicker when they are redrawn often.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
		}

        public List<MappingLines> Lines
        {
            get
            {
                return _liLines;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            System.Drawing.Graphics g = e.Graphics;

            System.Drawing.Brush aBrush;
            System.Drawing.Pen aPen;
            Color baseColor;

            // The colour rules apply in order of priority. A top-level pool line is gray.
            // Otherwise output beats input: a line with both flags set is Red. Crossing an app
            // boundary overrides all of these, so that line is BlueViolet and dashed.
            foreach (MappingLines line in _liLines)
            {
                baseColor = Color.Black;
                if (line.bTopLevelPouPool)
                {
                    baseColor = Color.LightGray;
                }
                else
                {
                    if (line.bIsInput)
                    {
                        baseColor = Color.LightGreen;
                    }
                    if (line.bIsOutput)
                    {
                        baseColor = Color.Red;
                    }
                }

                if (line.bCrossesAppBoundary)
                {
                    baseColor = Color.BlueViolet;
                }

                aBrush = new SolidBrush(baseColor);
                if (line.bSelected)
                {
                    // Selected lines are 3 pixels wide; the other lines use the default pen width
                    // of 1.
                    aPen = new Pen(aBrush, 3);
                }
                else
                {
                    aPen = new Pen(aBrush);
                }

                if (line.bCrossesAppBoundary)
                {
                    aPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                }
                else
                {
                    aPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                }
                aPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                aPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;

                g.DrawLine(aPen, line.StartPoint, line.EndPoint);


                aPen.Dispose();
                aBrush.Dispose();
            }
        }

	}

    public class MappingLines
    {
        public Point StartPoint = new Point(0, 0);
        public Point EndPoint = new Point(0, 0);
        public bool bSelected = false;
        public bool bIsInput = false;
        public bool bIsOutput = false;
        public bool bCrossesAppBoundary = false;
        public bool bTopLevelPouPool = false;
    }
}
