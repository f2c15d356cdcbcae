/*
 * Supplies a property-view renderer that shows a value as one line of text. A variable with
 * conversion shows its variable name, and a text-list enumeration shows as Name<Type>. A string
 * shows as it is, and, for drawing only, any other value is converted through its TypeConverter
 * with the invariant culture. The factory builds one renderer and returns it for every guid.
 * GetStringRepresentation follows the same order but has no converter step, so values of other
 * types are drawn as text yet report an empty string.
 */
using System;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using System.ComponentModel;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Factory class for <see cref="ExtendedVariableRenderer"/>
    /// </summary>
    internal sealed class ExtendedVariableRendererFactory : IPropertyViewRendererFactory
    {
        /// <summary>
        /// Reference on <see cref="ExtendedVariableRenderer"/> 
        /// </summary>
        private ExtendedVariableRenderer _renderer = null;

        /// <summary>
        /// Constructor, create instance of <see cref="ExtendedVariableRenderer"/> 
        /// </summary>
        internal ExtendedVariableRendererFactory()
        {
            _renderer = new ExtendedVariableRenderer();
        }

        #region IPropertyViewRendererFactory Member

        /// <summary>
        /// The guid is ignored; every caller gets the instance created in the constructor.
        /// </summary>
        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            return _renderer;
        }

        #endregion
    }

    #region Renderer

    /// <summary>
	/// Draws the extended variable text
	/// </summary>
	public class ExtendedVariableRenderer : IPropertyViewRenderer
	{
        /// <summary>
        /// Constructor
        /// </summary>
        public ExtendedVariableRenderer()
		{
		}

		public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			if (nodeDescription == null)  throw new ArgumentNullException("nodeDescription");
			// A null value draws nothing, and in that case the graphics argument is never checked.
			if (nodeDescription.Value != null)
			{
                if (g == null) throw new ArgumentNullException("g");

                string str = null;

                IVariableWithConversion variableWithConversion;
                ITextListEnumerationInfo tlEnumInfo;

                // The casts are tried in this order, so a value implementing both interfaces shows
                // its variable name. For an enumeration named Colors, the result is Colors
                // followed by its Type text in angle brackets.
                if ((variableWithConversion = nodeDescription.Value as IVariableWithConversion) != null)
                    str = variableWithConversion.Variable;
                else if ((tlEnumInfo = nodeDescription.Value as ITextListEnumerationInfo) != null)
                    str = string.Format("{0}<{1}>", tlEnumInfo.Name, tlEnumInfo.Type.ToString());
                else
                {
                    str = nodeDescription.Value as string;
                    if (str == null)
                    {
                        // TypeDescriptor picks a converter for the runtime type. When no converter
                        // can produce a string, str stays null and is drawn as empty text.
                        TypeConverter tc = TypeDescriptor.GetConverter(nodeDescription.Value);
                        if (tc != null && tc.CanConvertTo(typeof(string)))
                            str = tc.ConvertToInvariantString(nodeDescription.Value);
                    }
                }

                // Text
                Rectangle rectangle = nodeDescription.Bounds;
                // The brush is disposed right after drawing, and the null-coalescing operator
                // keeps DrawString from receiving null.
                using (SolidBrush brush = new SolidBrush(nodeDescription.ForeColor))
                    g.DrawString(str ?? string.Empty, nodeDescription.Font, brush, rectangle);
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
		/// A null Value fails every cast below and ends as an empty string.
		/// </summary>
		public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
            string str = null;

            IVariableWithConversion variableWithConversion;
            if ((variableWithConversion = nodeDescription.Value as IVariableWithConversion) != null)
            {
                str = variableWithConversion.Variable;
            }
            else
            {
                ITextListEnumerationInfo tlEnumInfo;
                if ((tlEnumInfo = nodeDescription.Value as ITextListEnumerationInfo) != null)
                    str = string.Format("{0}<{1}>", tlEnumInfo.Name, tlEnumInfo.Type.ToString());
                else
                    str = nodeDescription.Value as string;
            }
            // Never returns null, which matches what DrawCell draws except for values that need a
            // TypeConverter.
            return str ?? string.Empty;
		}
	}
    #endregion
}
