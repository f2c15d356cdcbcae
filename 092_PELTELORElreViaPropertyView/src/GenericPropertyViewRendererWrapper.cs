#region Using Directives
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core;
#endregion

namespace PELTELOR.ElreVia.PropertyView
{
	#region GenericPropertyViewRendererWrapper
	/// <summary>
	/// An wrapper for the <see cref="ITreeTableViewRenderer"/> for wrapping <see cref="IPropertyViewRenderer"/> objects.
	/// </summary>
	public class GenericPropertyViewRendererWrapper : ITreeTableViewRenderer
	{
		#region Construction
		private IPropertyViewRenderer _renderer;

		/// <summary>
		/// Create a new instance of <see cref="GenericPropertyViewRendererWrapper"/>.
		/// </summary>
		/// <param name="renderer"><see cref="IPropertyViewRenderer"/> for which this wrapper class should be.</param>
		public GenericPropertyViewRendererWrapper(IPropertyViewRenderer renderer)
		{
			this._renderer = renderer;
		}
		#endregion

		#region ITreeTableViewRenderer Members
		/// <summary>
		/// ITreeTableViewRenderer functions for creating a <see cref="PropertyViewNode"/> before
		/// calling the appropriate IPropertyView renderer instance.
		/// </summary>
		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// A new description, and so a fresh snapshot of the node, is built on every call.
			IPropertyViewNodeDescription desc = new PropertyViewNodeDescription(node, nColumnIndex);
			this._renderer.DrawCell(desc, nColumnIndex, g);
		}

		/// <summary>
		/// GetEditableArea functions for creating a <see cref="PropertyViewNode"/> before
		/// calling the appropriate IPropertyView render instance.
		/// </summary>
		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
            // Uses the bounds without the check box so the editable area does not overlap it.
            IPropertyViewNodeDescription desc = new PropertyViewNodeDescription(
                node, 
                nColumnIndex,
                node.GetBounds(nColumnIndex, CellBoundsPortion.WithoutCheckBox) // adjust bound since called from cell editor KNumberSpinEditCellEditor
                ); 	
			return this._renderer.GetEditableArea(desc, nColumnIndex, g);
		}

		/// <summary>
		/// GetPreferredWidth functions for creating a <see cref="PropertyViewNode"/> before
		/// calling the appropriate IPropertyView render instance.
		/// </summary>
		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
            IPropertyViewNodeDescription desc = new PropertyViewNodeDescription(node, nColumnIndex);
			return this._renderer.GetPreferredWidth(desc, nColumnIndex, g);
		}

		/// <summary>
		/// GetStringRepresentation functions for creating a <see cref="PropertyViewNode"/> before
		/// calling the appropriate IPropertyView render instance.
		/// </summary>
		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
            IPropertyViewNodeDescription desc = new PropertyViewNodeDescription(node, nColumnIndex);
			return this._renderer.GetStringRepresentation(desc, nColumnIndex);
		}
		#endregion

	}
	#endregion

	#region GenericPropertyViewRendererWrapperConstantWithOptionalExpression
	/// <summary>
	/// An wrapper for the <see cref="ITreeTableViewRenderer"/> for wrapping <see cref="IPropertyViewRenderer"/> objects.
	/// Allows IConstantWithOptionalExpression constant to also contain replacement value for rendering.
	/// </summary>
	public class GenericPropertyViewRendererWrapperConstantWithOptionalExpression : ITreeTableViewRenderer
	{
		#region Construction
		private ITreeTableViewRenderer _renderer;
		private ConstantWithOptionalExpressionType _type;

		/// <summary>
		/// Create a new instance of <see cref="GenericPropertyViewRendererWrapperConstantWithOptionalExpression"/>.
		/// </summary>
		/// <param name="renderer"><see cref="ITreeTableViewRenderer"/> for which this wrapper class is.</param>
		/// <param name="type">Type of constant.
		/// <see cref="ConstantWithOptionalExpressionType"/></param>
		public GenericPropertyViewRendererWrapperConstantWithOptionalExpression(ITreeTableViewRenderer renderer, ConstantWithOptionalExpressionType type)
		{
			this._renderer = renderer;
			this._type = type;
		}
		#endregion

		#region ITreeTableViewRenderer Members

		/// <summary>
		/// DrawCell functions created to retrieve the replacement value.
		/// </summary>
		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
            // The replacement values exist only while the inner renderer runs and are reset to
            // null afterwards, so other renderers of this node never see them. If the inner call
            // throws, the reset is skipped.
            node.CellValues.ReplacementValues = Utilities.GetReplacementValues(node, this._type);
			this._renderer.DrawCell(node, nColumnIndex, g);
            node.CellValues.ReplacementValues = null;
		}

		/// <summary>
		/// GetEditableArea functions for creating a <see cref="PropertyViewNode"/> before
		/// calling the appropriate IPropertyView render instance.
		/// </summary>
		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// No replacement values are set for the editable area or the preferred width, so those
			// are measured from the plain cell value.
			return this._renderer.GetEditableArea(node, nColumnIndex, g);
		}

		/// <summary>
		/// GetPreferredWidth functions for creating a <see cref="PropertyViewNode"/> before
		/// calling the appropriate IPropertyView render instance.
		/// </summary>
		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return this._renderer.GetPreferredWidth(node, nColumnIndex, g);
		}

		/// <summary>
		/// GetStringRepresentation functions for creating a <see cref="PropertyViewNode"/> before
		/// calling the appropriate IPropertyView render instance.
		/// Retrieves the replacement value for the text representation.
		/// </summary>
		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
            // Same set, call and clear pattern as DrawCell, so the text matches what is drawn.
            node.CellValues.ReplacementValues = Utilities.GetReplacementValues(node, this._type);
			string result = this._renderer.GetStringRepresentation(node, nColumnIndex);
            node.CellValues.ReplacementValues = null;
			return result;
		}
		#endregion

	}
	#endregion
}
