using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;
using PELTELOR.ElreVia.Core.Reporting;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Summary description for GradientControl.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{2760E4CB-FB2D-4487-924C-A24B641EE412}")]
	public class GradientControl : UserControl, IGradientControl2
	{
		private System.ComponentModel.IContainer components;
		private Brush gradientBrush;
		private Rectangle rect;
		private GradientView _gradient;

		/// <summary>
		/// Constructor
		/// </summary>
		public GradientControl()
		{
			InitializeComponent();

			//standard values
			rect.Y = 0;
			rect.X = 0;
			// Default paint area until SetSize changes it.
			rect.Width = 330;
			rect.Height = 160;
		}

		/// <summary>
		/// Method for initializing the Control with the given start values
		/// </summary>
		/// <param name="gradient">GradientView for initializing</param>
		public void Initialize(GradientView gradient)
		{
			// PaintGradient reads _gradient, so this or UpdateGradientData must be called before
			// the control paints outside design mode.
			_gradient = gradient;
		}

		/// <summary>
		/// Method for updating the Gradient Data
		/// </summary>
		/// <param name="gradient">GradientView</param>
		public void UpdateGradientData(GradientView gradient)
		{
			_gradient = gradient;
		}

		/// <summary>
		/// Method for setting the Size of the Rectangle
		/// </summary>
		/// <param name="rectSize">Size of the Rectangle</param>
		public void SetSize(Size rectSize)
		{
			// Only the size changes; the origin stays at rect.X and rect.Y.
			rect.Size = rectSize;
		}

		/// <summary>
		/// Clean up resources.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support -
		/// do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GradientControl));
			this.SuspendLayout();
			// 
			// GradientControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Name = "GradientControl";
			this.Paint += new System.Windows.Forms.PaintEventHandler(GradientControl_Paint);
			this.ResumeLayout(false);

		}
		#endregion


		private void GradientControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			PaintGradient();
		}


		/// <summary>
		/// Method for Drawing the Gradient with the given Datas
		/// </summary>
		public void PaintGradient()
		{
			// In the designer there is no gradient data to paint.
			if (this.DesignMode)
				return;

			// Enlarge the rectangle to paint to avoid missing the border in the case
			// that the rectangle's border gets empty during the draw operations.
			Rectangle enlargedRect = new Rectangle(rect.X - 1, rect.Y - 1, rect.Width + 2, rect.Height + 2);

			if (_gradient.GradientType.Equals(GradientLookType.Linear))
			{
				// A value of 0 takes Color_2 as the second colour; any other value takes
				// Color_Brightness. The Round and Taffite branches follow the same rule.
				if (_gradient.UseTwoColors == 0)
				{
					gradientBrush = new LinearGradientBrush(enlargedRect, Utilities.GetColorOrNamedColor(_gradient.Color_1), Utilities.GetColorOrNamedColor(_gradient.Color_2), (float)_gradient.Angle);
				}
				else
				{
					gradientBrush = new LinearGradientBrush(enlargedRect, Utilities.GetColorOrNamedColor(_gradient.Color_1), Utilities.GetColorOrNamedColor(_gradient.Color_Brightness), (float)_gradient.Angle);
				}
			}
			else if (_gradient.GradientType.Equals(GradientLookType.Round))
			{
				GraphicsPath path = new GraphicsPath();
				PointF ptCenter = new PointF();
				// Center is given in percent of the rectangle. Example: Center.X 50 with width 330
				// puts the centre at x = 165.
				ptCenter.X = rect.X + rect.Width / 100.0F * _gradient.Center.X;
				ptCenter.Y = rect.Y + rect.Height / 100.0F * _gradient.Center.Y;
				// The radius reaches the farthest corner, so the circle covers the whole rectangle
				// wherever the centre lies. Example: centre (165,80) in a 330x160 rectangle gives
				// sqrt(165² + 80²) ≈ 183.4.
				float radius = (float)GetLongestDistanceToCorner(rect, ptCenter);
				RectangleF pathRect = RectangleF.FromLTRB(ptCenter.X - radius, ptCenter.Y - radius, ptCenter.X + radius, ptCenter.Y + radius);
				path.AddEllipse(pathRect);
				PathGradientBrush pathBrush = new PathGradientBrush(path);
				pathBrush.CenterColor = Utilities.GetColorOrNamedColor(_gradient.Color_1);
				pathBrush.CenterPoint = ptCenter;

				// For a PathGradientBrush, blend position 0 is the path boundary and 1 is the
				// centre. So index 0 holds the outer colour and index 1 holds Color_1, matching
				// CenterColor.
				ColorBlend cb = new ColorBlend(2);
				if (_gradient.UseTwoColors == 0)
				{
					cb.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_2), 0);
					cb.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_1), 1);
				}
				else
				{
					cb.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_Brightness), 0);
					cb.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_1), 1);
				}
				cb.Positions.SetValue(0, 0);
				cb.Positions.SetValue(1.0F, 1);

				pathBrush.InterpolationColors = cb;
				gradientBrush = pathBrush;
			}
			else if (_gradient.GradientType.Equals(GradientLookType.Taffite))
			{
				// Color_1 sits at both edges and a flat band of the second colour lies between 45%
				// and 55% of the gradient length. Positions must start at 0, end at 1 and rise.
				ColorBlend cb = new ColorBlend(4);
				if (_gradient.UseTwoColors == 0)
				{
					cb.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_1), 0);
					cb.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_1), 3);
					cb.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_2), 1);
					cb.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_2), 2);
				}
				else
				{
					cb.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_1), 0);
					cb.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_1), 3);
					cb.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_Brightness), 1);
					cb.Colors.SetValue(Utilities.GetColorOrNamedColor(_gradient.Color_Brightness), 2);
				}
				cb.Positions.SetValue(0, 0);
				cb.Positions.SetValue(0.45F, 1);
				cb.Positions.SetValue(0.55F, 2);
				cb.Positions.SetValue(1.0F, 3);

				if (_gradient.UseTwoColors == 0)
				{
					// InterpolationColors replaces the two colours given to the constructor; the
					// constructor only fixes the area and the angle.
					LinearGradientBrush taffiteBrush = new LinearGradientBrush(enlargedRect, Utilities.GetColorOrNamedColor(_gradient.Color_1), Utilities.GetColorOrNamedColor(_gradient.Color_2), (float)_gradient.Angle);
					taffiteBrush.InterpolationColors = cb;
					gradientBrush = taffiteBrush;
				}
				else
				{
					LinearGradientBrush taffiteBrush = new LinearGradientBrush(enlargedRect, Utilities.GetColorOrNamedColor(_gradient.Color_1), Utilities.GetColorOrNamedColor(_gradient.Color_Brightness), (float)_gradient.Angle);
					taffiteBrush.InterpolationColors = cb;
					gradientBrush = taffiteBrush;
				}
			}

			// Draws on a Graphics of its own rather than the Paint event's, so it can also be
			// called directly after the data or size changes. The background image goes first so
			// transparent gradient colours let it show through.
			using (Graphics g = this.CreateGraphics())
			{
				g.DrawImage(this.BackgroundImage, rect);
				g.FillRectangle(gradientBrush, rect);
			}
		}
		/// <summary>
		/// Calculate the longest distance from center to a corner of the rectangle
		/// </summary>
		/// <param name="r">The rectangle</param>
		/// <param name="center">The center</param>
		/// <returns>The distance</returns>
		static double GetLongestDistanceToCorner(Rectangle r, PointF center)
		{
			double[] distm = new double[4];
			distm[0] = DistanceSquare(r.Location, center);
			distm[1] = DistanceSquare(new Point(r.Right, r.Top), center);
			distm[2] = DistanceSquare(new Point(r.Right, r.Bottom), center);
			distm[3] = DistanceSquare(new Point(r.Left, r.Bottom), center);
			// Squared distances are compared so that only one square root is taken.
			double dist = Math.Max(distm[0], Math.Max(distm[1], Math.Max(distm[2], distm[3])));
			dist = Math.Sqrt(dist);
			return dist;
		}
		/// <summary>
		/// Calculate the squared Distance between two Points
		/// </summary>
		/// <param name="pt1">The Start Point</param>
		/// <param name="pt2">The End Point</param>
		/// <returns>The squared Distance</returns>
		static double DistanceSquare(Point pt1, PointF pt2)
		{
			return (pt1.X - pt2.X) * (pt1.X - pt2.X) + (pt1.Y - pt2.Y) * (pt1.Y - pt2.Y);
		}
        
	}
}
