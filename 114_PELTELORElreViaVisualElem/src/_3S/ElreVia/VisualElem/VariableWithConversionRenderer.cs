/*
 * Draws a property-view cell's value as text and supplies the matching string form. The factory
 * hands out one shared renderer for every Guid. The text is the Variable string of an
 * IVariableWithConversion value, or the value itself if it is a string; any other value gives
 * empty text. The node's bounds serve as the cell's drawing area, its editable area and its
 * preferred width.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Implementation of IPropertyViewRendererFactory for IVariableWithConversion
	/// </summary>
	internal sealed class VariableWithConversionRendererFactory : IPropertyViewRendererFactory
	{
		/// <summary>
		/// Created once in the constructor and returned for every request, so all callers share
		/// this one renderer, which holds no state.
		/// </summary>
		private VariableWithConversionRenderer _renderer;

		internal VariableWithConversionRendererFactory()
		{
			this._renderer = new VariableWithConversionRenderer();
		}

		#region IPropertyViewRendererFactory Members

		public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
		{
			// The guid is not used; every guid gets the same instance.
			return this._renderer;
		}

		#endregion
	}



	/// <summary>
	/// Implementation of IPropertyViewRenderer for IVariableWithConversion
	/// </summary>
	public class VariableWithConversionRenderer : IPropertyViewRenderer
	{
		public VariableWithConversionRenderer()
		{
		}

		#region IPropertyViewRenderer Members

		public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			if (nodeDescription == null)
				throw new ArgumentNullException("nodeDescription");
			// A null value draws nothing. This check runs before the one on g, so a null g with a
			// null value returns without throwing.
			if (nodeDescription.Value == null)
				return;
			if (g == null)
				throw new ArgumentNullException("g");

			IVariableWithConversion variablesValue = null;
			string text = string.Empty;
			// A value that is neither an IVariableWithConversion nor a string leaves text empty,
			// so the cell is drawn blank.
			if (nodeDescription.Value is IVariableWithConversion)
			{
				variablesValue = nodeDescription.Value as IVariableWithConversion;
				if (variablesValue != null)
					text = variablesValue.Variable;
			}
			else if (nodeDescription.Value is string)
				text = nodeDescription.Value as string;

			Rectangle cell = nodeDescription.Bounds;
			// The brush is disposed right after drawing, and the text is laid out inside the
			// node's bounds.
			using (SolidBrush brush = new SolidBrush(nodeDescription.ForeColor))
				g.DrawString(text, nodeDescription.Font, brush, cell);
		}

		
		public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			return nodeDescription.Bounds;
		}

		

		/// <summary>
		/// The preferred width is the current bounds width, so this renderer never asks for a wider
		/// column than the cell already has.
		/// </summary>
		public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			Rectangle r = nodeDescription.Bounds;
			return r.Width;
		}

		/// <summary>
		/// Returns the same text DrawCell would draw: Variable for an IVariableWithConversion, the
		/// string itself for a string, and empty for null or any other type.
		/// </summary>
		public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			if (nodeDescription.Value == null)
				return string.Empty;

			if (nodeDescription.Value is IVariableWithConversion)
			{
				IVariableWithConversion variablesValue = nodeDescription.Value as IVariableWithConversion;
				if (variablesValue != null)
					return variablesValue.Variable;
			}
			else if (nodeDescription.Value is string)
				return nodeDescription.Value.ToString();

			return string.Empty;
		}
		#endregion

	}

}
