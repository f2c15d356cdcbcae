using System;
using System.Drawing;

using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SFCEditor
{
	class EmbeddedObjectPropertyViewRendererFactory : IPropertyViewRendererFactory
	{
		EmbeddedObjectPropertyViewRenderer _renderer;

		internal EmbeddedObjectPropertyViewRendererFactory()
		{
			// One renderer is shared by all cells; this works because the renderer keeps no state
			// per cell.
			_renderer = new EmbeddedObjectPropertyViewRenderer();
		}

		#region IPropertyViewRendererFactory Members

		public IPropertyViewRenderer CreatePropertyViewRenderer(System.Guid guid)
		{
			// The guid argument is ignored; every request gets the same renderer.
			return _renderer;
		}

		#endregion
	}

    /// <summary>
    /// Protperty view render for the embedded object.
    /// </summary>
	[TypeGuid("{2C301AAC-6D85-4F40-84E4-F7EDC255B63D}")]
	public class EmbeddedObjectPropertyViewRenderer : IPropertyViewRenderer
	{
		#region Members

		internal EmbeddedObjectPropertyViewRenderer()
		{
		}

		public static Guid Guid
		{
			get
			{
				// Reads the guid from the TypeGuid attribute above, so the attribute must stay on
				// the class or this indexing throws.
				TypeGuidAttribute[] attr = (TypeGuidAttribute[])typeof(EmbeddedObjectPropertyViewRenderer).GetCustomAttributes(typeof(TypeGuidAttribute), false);
				return attr[0].Guid;
			}
		}

		#endregion

		#region IPropertyViewRenderer Members

		/// <summary>
		/// Draws the specified value within the node.
		/// </summary>
		/// <param name="nodeDescription">The nodeDescription.</param>
		/// <param name="nColumnIndex">The zero based column</param>
		/// <param name="g">The Graphics context.</param>
		public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			if (nodeDescription == null)
				throw new System.ArgumentNullException("node");
			if (g == null)
				throw new System.ArgumentNullException("g");

			if (nodeDescription.Value != null)
			{
				string sValueAsString = GetStringRepresentation(nodeDescription, nColumnIndex);
				if (sValueAsString != null)
				{
					// Replace some characters that would bre the layout
					sValueAsString = sValueAsString.Replace("\r\n", "  ");
					sValueAsString = sValueAsString.Replace("\r", "  ");
					sValueAsString = sValueAsString.Replace("\n", "  ");

					Rectangle textArea = nodeDescription.Bounds;
					// A 2-pixel left inset. For bounds X=10, Width=100 the text goes at X=12,
					// Width=98, which keeps the right edge where it was.
					textArea.X += 2;
					textArea.Width -= 2;

					using (Brush b = new SolidBrush(Color.Transparent))
					{
						g.FillRectangle(b, textArea);
					}
					using (Brush b = new SolidBrush(Color.Gray))
					using (Font f = new Font(nodeDescription.Font, FontStyle.Italic))
					{						
                        System.Windows.Forms.TextFormatFlags flags = 
							System.Windows.Forms.TextFormatFlags.VerticalCenter | 
							System.Windows.Forms.TextFormatFlags.NoPrefix | 
							System.Windows.Forms.TextFormatFlags.SingleLine | 
							System.Windows.Forms.TextFormatFlags.EndEllipsis;
                        // Gray italic text marks the value as belonging to an embedded object.
                        // EndEllipsis cuts off long values with "..." inside the cell.
                        System.Windows.Forms.TextRenderer.DrawText(g, sValueAsString, f, textArea, ((SolidBrush)b).Color, Color.Transparent, flags);
					}
				}
			}
		}

		/// <summary>
		/// Gets the editable area within the node.
		/// </summary>
		/// <param name="nodeDescription">the node</param>
		/// <param name="nColumnIndex">the zero based column index</param>
		/// <param name="g">The Graphics context</param>
		/// <returns>the editable area as rectangle or <see cref="Rectangle.Empty"/> if not editable</returns>
		public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			// The whole cell is reported as editable, so no part of it is excluded from editing.
			return nodeDescription.Bounds;
		}

		/// <summary>
		/// Returns the prefered width for the cell in pixel
		/// </summary>
		/// <param name="nodeDescription">the node</param>
		/// <param name="nColumnIndex">the zero based column index</param>
		/// <param name="g">The Graphics context</param>
		/// <returns>the prefered width in pixel</returns>
		public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			return nodeDescription.Bounds.Width;
		}

		/// <summary>
		/// Returns the string representation for the node.
		/// </summary>
		/// <param name="nodeDescription">The nodeDescription.</param>
		/// <param name="nColumnIndex">the column index of the culumn that should be rendered</param>
		/// <returns>the string representation</returns>
		public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			if (nodeDescription.Value == null)
			{
				// A null value is shown as empty text, not as "null".
				return string.Empty;
			}
			return nodeDescription.Value.ToString();
		}

		#endregion
	}
}
