/*
 * Supplies a property-view renderer for values that pair a variable with a conversion. The factory
 * builds one renderer up front and returns that same instance for every guid, so the renderer must
 * hold no per-cell state. Drawing shows the conversion text inside the cell bounds, while the
 * string form reported for the cell is the variable name, or the value itself when it is a string.
 */
using System;
using PELTELOR.ElreVia.PropertyView;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    internal sealed class ConversionOfVariableRendererFactory : IPropertyViewRendererFactory
    {
        /// <summary>
        /// Reference on <see cref="ConversionOfVariableRenderer"/> 
        /// </summary>
        private ConversionOfVariableRenderer _renderer = null;

        /// <summary>
        /// Constructor, create instance of <see cref="ConversionOfVariableRenderer"/> 
        /// </summary>
        internal ConversionOfVariableRendererFactory()
        {
            _renderer = new ConversionOfVariableRenderer();
        }

        #region IPropertyViewRendererFactory Member

        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            return _renderer;
        }

        #endregion
    }

    #region Renderer

    /// <summary>
	/// Draws the conversion of a variable
	/// </summary>
	public class ConversionOfVariableRenderer : IPropertyViewRenderer
	{
        /// <summary>
        /// Constructor
        /// </summary>
        public ConversionOfVariableRenderer()
		{
		}

		public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			if (nodeDescription == null)  throw new ArgumentNullException("nodeDescription");
			// A null value draws nothing, and in that case the graphics argument is never checked.
			if (nodeDescription.Value != null)
			{
                if (g == null) throw new ArgumentNullException("g");

                IVariableWithConversion variableWithConversion = null;
                // Stays empty unless the value is an IVariableWithConversion, so a plain string
                // value is drawn as blank text.
                string conversion = string.Empty;

                if (nodeDescription.Value is IVariableWithConversion)
                {
                    variableWithConversion = nodeDescription.Value as IVariableWithConversion;
                    if (variableWithConversion != null)
                    {
                        conversion = variableWithConversion.Conversion;
                    }
                }

                // Text
                Rectangle rectangle = nodeDescription.Bounds;
                // The brush is disposed right after the single DrawString call; the text is laid
                // out and clipped inside the node bounds.
                using (SolidBrush brush = new SolidBrush(nodeDescription.ForeColor))
                    g.DrawString(conversion, nodeDescription.Font, brush, rectangle);
			}
		}

		/// <summary>
		/// Editing is offered over the whole cell.
		/// </summary>
		public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			return nodeDescription.Bounds;
		}

		/// <summary>
		/// Reports the current bounds width, so the column never asks for more room than it already
		/// has.
		/// </summary>
		public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			return nodeDescription.Bounds.Width;
		}

		/// <summary>
		/// Returns the variable name rather than the conversion that DrawCell shows; strings pass
		/// through unchanged and any other value gives an empty string.
		/// </summary>
		public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
            if (nodeDescription.Value == null)
            {
                return string.Empty;
            }
            else if (nodeDescription.Value is IVariableWithConversion)
                {

                    IVariableWithConversion variableWithConversion = nodeDescription.Value as IVariableWithConversion;
                    if (variableWithConversion != null)
                    {
                        return variableWithConversion.Variable;
                    }
                }
                else if (nodeDescription.Value is string)
                    return nodeDescription.Value.ToString();
            
            return string.Empty; 
		}
	}
    #endregion
}
