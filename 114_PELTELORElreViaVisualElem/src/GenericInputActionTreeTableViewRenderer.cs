using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Generic input action property view renderer.
	/// </summary>
	[TypeGuid("{107A5320-8231-4fc9-BD3E-4C34750BE843}")]
	public class GenericInputActionTreeTableViewRenderer : PELTELOR.ElreVia.PropertyView.IPropertyViewRenderer
	{
		/// <summary>
		/// Single shared renderer, created lazily on first use. The check-then-create has no lock,
		/// so first use is expected on one thread.
		/// </summary>
		private static IPropertyViewRenderer s_inputRenderer = null;

		/// <summary>
		/// The singleton editor object.
		/// </summary>
		public static PELTELOR.ElreVia.PropertyView.IPropertyViewRenderer GenericRenderer
		{
			get
			{
				AssureSingletonCreated();
				return s_inputRenderer;
			}
		}

		private static void AssureSingletonCreated()
		{
			if (s_inputRenderer == null)
			{
				s_inputRenderer = new GenericInputActionTreeTableViewRenderer();
				// The format is static and is made together with the singleton, so DrawCell and
				// GetPreferredWidth depend on GenericRenderer having been read first. Otherwise
				// _format is still null.
				_format = new StringFormat(StringFormat.GenericTypographic);
				_format.Alignment = StringAlignment.Near;		// horizontal
				_format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap; 
				_format.LineAlignment = StringAlignment.Center;	// vertikal
				_format.Trimming = StringTrimming.EllipsisCharacter;
			}
		}
	

		/// <summary>
		/// The guid of the input action renderer.
		/// </summary>
		public static Guid Guid
		{
			get
			{
				// Throws if the TypeGuid attribute is removed from the class, because index 0 is
				// read without a check.
				return ((TypeGuidAttribute) typeof(GenericInputActionTreeTableViewRenderer).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}
		
		/// <summary>
		/// Returns the foreground color (text color) of the given node.
		/// </summary>
		/// <param name="nodeDescription">The node description.</param>
		/// <param name="nColumnIndex">The column index.</param>
		/// <returns>The brush to draw with.</returns>
		private Brush GetForeColorBrush(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			// A new brush is created on every call; callers dispose it in a using block.
			return new SolidBrush(nodeDescription.ForeColor);
		}

		/// <summary>
		/// Returns the background color of the given column.
		/// </summary>
		/// <param name="nodeDescription">The node description.</param>
		/// <param name="nColumnIndex">The column index.</param>
		/// <returns>The brush to draw with.</returns>
		private Brush GetBackColorBrush(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			return new SolidBrush(Color.Transparent);
		}

		#region IPropertyViewRenderer Member

		/// <summary>
		/// Draws the content of the column cell.
		/// </summary>
		/// <param name="nodeDescription">The node description interface.</param>
		/// <param name="nColumnIndex">The column index to redraw.</param>
		/// <param name="g">The graphics area to draw on.</param>
		/// <remarks>
		/// Draws the cell, the graphics clipping is done outside of the renderer.
		/// That means, that the renderer has not to take care for the constraints
		/// of the drawing area.
		/// </remarks>
		/// <exception cref="ArgumentNullException">
		/// If the node description is <see langword="null"/>.
		/// If the graphics parameter is <see langword="null"/>.
		/// </exception>
		public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			if (nodeDescription == null) throw new ArgumentNullException("nodeDescription");
			if (g == null) throw new ArgumentNullException("g");

			// In generischen Input liegt als value immer unsere InputActionData Struktur
			InputActionData data = nodeDescription.Value as InputActionData;
			// Bounds is a struct copy, so shifting it below leaves the node's bounds unchanged.
			Rectangle rcCellBounds = nodeDescription.Bounds;
			
			// Cells whose value is not InputActionData are left blank instead of throwing.
			if (data != null) 
			{  
				//Icon
				Icon smallIcon =  GenericInputActionTreeTableViewEditor.GetActionSmallIcon(data.InputAction);
				if (smallIcon != null) 
				{
					using (Image image = smallIcon.ToBitmap())
					{
						// Centers the icon vertically. For example, a 20 pixel row with a 16 pixel
						// icon gives a top offset of 2.
						g.DrawImageUnscaled(image, rcCellBounds.Left + 2, rcCellBounds.Top + (rcCellBounds.Height - SystemInformation.SmallIconSize.Height)/2, SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);
					}
				}

				//Text
				string stInputActionResult = data.InputAction.ToString();
				// The text starts after the icon plus 6 pixels: 2 pixels of left margin and 4 of
				// gap. With a 16 pixel icon the text moves 22 pixels right.
				rcCellBounds.X = rcCellBounds.X + (SystemInformation.SmallIconSize.Width + 6);
				rcCellBounds.Width = rcCellBounds.Width - (SystemInformation.SmallIconSize.Width + 6);

				if(stInputActionResult != null)
				{
					using (Brush backBrush = this.GetBackColorBrush(nodeDescription, nColumnIndex))
					{
						g.FillRectangle(backBrush, rcCellBounds);
					}
					using (Brush foreBrush = this.GetForeColorBrush(nodeDescription, nColumnIndex))
					{
						g.DrawString(stInputActionResult, nodeDescription.Font, foreBrush, rcCellBounds, _format);
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the rectangle used to edit a cell.
		/// </summary>
		/// <param name="graphics">The graphics area to draw.</param>
		/// <param name="nodeDescription">The node description.</param>
		/// <param name="nColumnIndex">The column index.</param>
		/// <returns>The rectangle of the cell or an empty rectangle if it is not ediable.</returns>
		public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)	
		{
			Rectangle rect = nodeDescription.Bounds;
		
			// Uses an offset of icon plus 4, not the icon plus 6 used in DrawCell, so the edit
			// area begins 2 pixels left of the drawn text.
			rect.X = rect.X + (SystemInformation.SmallIconSize.Width + 4);
			rect.Width = rect.Width - (SystemInformation.SmallIconSize.Width + 4);

			return rect;
		}
		
		/// <summary>
		/// Get the preferred width of the given cell in Pixel.
		/// </summary>
		/// <param name="nodeDescription">The node description interface.</param>
		/// <param name="nColumnIndex">The column index to redraw.</param>
		/// <param name="g">The graphics area to draw on.</param>
		/// <returns>The preferred width of the given cell in Pixel.</returns>
		/// <exception cref="ArgumentNullException">
		/// If the node description is <see langword="null"/>.
		/// If the graphics parameter is <see langword="null"/>.
		/// </exception>
		public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			if (nodeDescription == null) throw new ArgumentNullException("nodeDescription");
			if (g == null) throw new ArgumentNullException("g");

            // Unlike DrawCell, a value that is not InputActionData leads to a
            // NullReferenceException on the next line.
            InputActionData data = nodeDescription.Value as InputActionData;
			string stInputActionResult = data.InputAction.ToString();
			
			int nPreferredTextWidth = 0;
			if (stInputActionResult != null)
			{
				// A width of -1 is passed as the layout width. Example: text measuring 50.4 gives
				// 51, then 53 after the 2 extra pixels, and 73 with a 16 pixel icon plus 4.
				nPreferredTextWidth = (int) g.MeasureString(stInputActionResult, nodeDescription.Font, -1, _format).Width + 1;	//+1 because it sometimes gets chopped off the end
                nPreferredTextWidth += 2;  //2 extra pixels to keep it away from the text
			}
			
			return nPreferredTextWidth + SystemInformation.SmallIconSize.Width + 4;
		}

		/// <summary>
		/// Returns the string representation of the given value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			if (nodeDescription == null) throw new ArgumentNullException("nodeDescription");
            
            InputActionData data = nodeDescription.Value as InputActionData;
			
			return data.InputAction.ToString();
		}
		#endregion 

		#region helper methods
		/// <summary>
		/// Holds the standard settings for drawing a font.
		/// </summary>
		private static StringFormat _format = null;
		#endregion


	}
}
