using System;
using System.Collections.Generic;
using Forms = System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Represents a cell containing a connection mark used for printing.
	/// </summary>
	internal class CFCPrintConnectionMarkCell : GfxCell, ICFCPrintConnectionMarkCell
	{
		/// <summary>
		/// One format is shared by every instance, so drawing and measuring the label use the same
		/// centring and no-wrap rules.
		/// </summary>
		private static readonly StringFormat s_stringFormat;

		#region construction

		/// <summary>
		/// Initializes the <see cref="CFCPrintConnectionMarkCell"/> class.
		/// </summary>
		static CFCPrintConnectionMarkCell()
		{
			s_stringFormat = new StringFormat(StringFormat.GenericDefault);
			s_stringFormat.Alignment = StringAlignment.Center;
			// NoWrap keeps the label on a single line, so the measured width fits the whole text.
			// NoClip lets glyphs that overhang the box still be drawn.
			s_stringFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
			// HotkeyPrefix.None draws an ampersand in a label as itself and does not turn it into
			// an underline marker.
			s_stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			s_stringFormat.LineAlignment = StringAlignment.Center;
			s_stringFormat.Trimming = StringTrimming.None;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CFCPrintConnectionMarkCell"/> class.
		/// </summary>
		public CFCPrintConnectionMarkCell()
		{
		}

		#endregion

		#region event handling

		/// <summary>
		/// Raises the <see cref="Control.PaintAboveCellLayer"/> event.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		protected override void OnPaintAboveCellLayer(Forms.PaintEventArgs e)
		{
			base.OnPaintAboveCellLayer(e);

			// The white fill goes down before the border and text, so the label box hides whatever
			// lies under it on the printed diagram.
			e.Graphics.FillRectangle(Brushes.White, AbsoluteBounds);
			e.Graphics.DrawRectangle(Pens.Black, AbsoluteBounds);
			using (Brush stringBrush = new SolidBrush(Color.Black))
			{
				e.Graphics.DrawString(Text, Font, stringBrush, AbsoluteBounds, s_stringFormat);
			}
		}

		#endregion

		#region properties

		/// <summary>
		/// Gets the preferred size of a GFX-cell.
		/// </summary>
		/// <value>The preferred size of a GFX-cell.</value>
		public override Size PreferredSize
		{
			get
			{
				// The control is read once into a local, so the null check and the later use see
				// the same value.
				GfxEdControl control = Control;
				if (control != null)
				{
					// Measuring needs a Graphics tied to the control. It is disposed at once, so
					// each read of this property creates a new one.
					using (Graphics measurementGraphics = control.CreateGraphics())
					{
						// A width of -1 is passed with the shared no-wrap format, so the text is
						// measured on one line at its full width.
						return measurementGraphics.MeasureString(Text, Font, -1, s_stringFormat).ToSize();
					}
				}

				// If the cell is not yet attached to a control, nothing can be measured and the
				// current size is used instead.
				return Size;
			}
		}

		#endregion

		#region methods

		/// <summary>
		/// Gets the preferred size of a cell for a given measurement graphics.
		/// </summary>
		/// <param name="measurementGraphics">the measurement graphics.</param>
		/// <returns>The preferred size of a cell for a given measurement graphics</returns>
		public override Size GetPreferredSize(Graphics measurementGraphics)
		{
			if (measurementGraphics == null)
				throw new ArgumentNullException("measurementGraphics");

			return measurementGraphics.MeasureString(Text, Font).ToSize();
		}

		#endregion

		#region Implementation of GfxCellCommonProps

		/// <summary>
		/// Gets a value indicating whether the cell can be moved by the user through GUI interaction.
		/// </summary>
		/// <value><c>true</c> if the user can move this cell through GUI interaction; otherwise, <c>false</c>.</value>
		public override bool UserCanMove
		{
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether the cell can be resized by the user through GUI interaction.
		/// </summary>
		/// <value><c>true</c> if the user can resize this cell through GUI interaction; otherwise, <c>false</c>.</value>
		public override bool UserCanResize
		{
			get { return false; }
		}

		/// <summary>
		/// See IGfxCellCommonProps for details.
		/// </summary>
		public override bool UserCanSelect
		{
			get { return false; }
		}

		//rectangle that determines what part of the cell is visible
		//=> does not include children that may exceed bounds
		public override Rectangle DisplayRectangle
		{
			get
			{
				// The origin is the cell's own top left corner, not its position in the parent.
				return new Rectangle(Point.Empty, Size);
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
					if(gfxcell != null)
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
			// A cell that is not a GfxCell can never be part of this tree, so the check answers
			// false without searching.
			if(cell is GfxCell)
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
