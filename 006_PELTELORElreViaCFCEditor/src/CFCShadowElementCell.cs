using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Represents a cell containing an outline of the element that is 'hot' while drag-and-dropping or copy-pasting elements from the toolbox , editor or clipboard.
	/// </summary>
	class CFCShadowElementCell : GfxCell, ICFCShadowElementCell
	{
		#region construction

		/// <summary>
		/// Initializes a new instance of the <see cref="CFCShadowElementCell"/> class.
		/// </summary>
		public CFCShadowElementCell()
		{
		}									

		#endregion

		#region event handling

		/// <summary>
		/// Raises the <see cref="Control.PaintBelowCellLayer"/> event.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		protected override void OnPaintBelowCellLayer(System.Windows.Forms.PaintEventArgs e)
		{
			// The base paint runs first, so the grey outline is drawn on top of anything the base
			// draws in this layer.
			base.OnPaintBelowCellLayer(e);

			Rectangle bounds = AbsoluteBounds;
			// The very light fill plus the light grey border make the outline read as a
			// placeholder, not a real element. Both GDI objects are disposed after each paint.
			using (Brush BoxBrush = new SolidBrush(Color.FromArgb(247, 247, 247)))
			{
				using (Pen BoxPen = new Pen(Color.LightGray, 1f))
				{
					// The fill comes before the border so the border stays visible along the
					// edges.
					e.Graphics.FillRectangle(BoxBrush, bounds);
					e.Graphics.DrawRectangle(BoxPen, bounds);
				} 
			}
		}

		#endregion				

		#region properties

		/// <summary>
		/// Gets a rectangle that determines what part of the cell is visible.
		/// </summary>
		/// <value>
		/// The display rectangle.
		/// </value>
		/// <remarks>
		/// Does not include children that may exceed bounds.
		/// </remarks>
		public override Rectangle DisplayRectangle
		{
			get
			{
				// The display rectangle starts at the cell's own origin, so it covers only the
				// cell's own size and not any children that reach past it.
				return new Rectangle(Point.Empty, Size);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the user can select this instance.
		/// </summary>
		/// <value>
		/// <b>true</b> if the user can select this instance; otherwise, <b>false</b>.
		/// </value>
		public override bool UserCanSelect
		{
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether the user can resize this instance.
		/// </summary>
		/// <value>
		/// <b>true</b> if the user can resize this instance; otherwise, <b>false</b>.
		/// </value>
		public override bool UserCanResize
		{
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether the user can move this instance.
		/// </summary>
		/// <value>
		/// <b>true</b> if the user can move this instance; otherwise, <b>false</b>.
		/// </value>
		public override bool UserCanMove
		{
			get { return false; }
		}

		/// <summary>
		/// Gets the preferred size of a <see cref="CFCShadowElementCell"/>.
		/// </summary>
		/// <value>
		/// The preferred size of a <see cref="CFCShadowElementCell"/>.
		/// </value>
		public override Size PreferredSize
		{
			get
			{
				// An outline has no content to measure, so its preferred size is whatever size it
				// was given, the size of the element it stands for.
				return Size;
			}
		}

		#endregion

		#region Explicit Implementation of IGfxCell
		IEnumerable<IGfxCell> IGfxCell.Cells
		{
			get
			{
				// Only children that also implement IGfxCell are exposed through the interface.
				// Any other child is skipped silently.
				foreach (GfxCell cell in Cells)
				{
					IGfxCell gfxcell = cell as IGfxCell;
					if (gfxcell != null)
						yield return gfxcell;
				}
			}
		}

		IGfxCell IGfxCell.Parent
		{
			get { return Parent as IGfxCell; }
		}

		IGfxCell IGfxCell.GetChildAt(Point point)
		{
			return GetChildAt(point) as IGfxCell;
		}

		bool IGfxCell.Contains(IGfxCell cell, bool recursive)
		{
			// A cell that is not a GfxCell cannot be in this tree, so the answer is false without
			// searching.
			if (cell is GfxCell)
				return base.Contains(cell as GfxCell, recursive);
			return false;
		}

		Rectangle IGfxCell.Bounds
		{
			get { return Bounds; }
		}

		string IGfxCell.Text
		{
			get { return Text; }
		}

		bool IGfxCell.Enabled
		{
			get { return Enabled; }
		}

		bool IGfxCell.Visible
		{
			get { return Visible; }
		}

		void IGfxCell.Focus()
		{
			Focus();
		}
		#endregion
	}
}
