/*
 * Draws tree table cells as labels whose background and text colors come from the model node when
 * that node implements IColorableTreeTableViewNode. For any other node, both brushes come from the
 * base renderer. The shared Singleton is the renderer that UpdateFrameParametersModel assigns to
 * its value column.
 */
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Behaves like a <see cref="LabelTreeTableViewRenderer"/>, but the
	/// cell value background color can be configured using the <see cref="IColorableTreeTableViewNode"/>
	/// interface
	/// </summary>
	public class ColorableLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		public static readonly ColorableLabelTreeTableViewRenderer Singleton	= new ColorableLabelTreeTableViewRenderer ();
		
		public ColorableLabelTreeTableViewRenderer () : base (false)
		{			
		}	

		protected override System.Drawing.Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			// The view maps the display node back to its model node, because only the model node
			// can carry the colors.
			IColorableTreeTableViewNode modelNodeAsColorable	= node.View.GetModelNode (node) as IColorableTreeTableViewNode;			
			
			if (null == modelNodeAsColorable) {
				return base.GetBackColorBrush (node, nColumnIndex);
			}
			
			// A new brush is built from the node's current BackColor on each call, so a changed
			// color shows at the next paint.
			return new System.Drawing.SolidBrush (modelNodeAsColorable.BackColor);
		}

		protected override System.Drawing.Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			IColorableTreeTableViewNode modelNodeAsColorable	= node.View.GetModelNode (node) as IColorableTreeTableViewNode;			
			
			if (null == modelNodeAsColorable) {
				return base.GetForeColorBrush (node, nColumnIndex);
			}
			
			// Same as the background: the model node's ForeColor is read on every call.
			return new System.Drawing.SolidBrush (modelNodeAsColorable.ForeColor);
		}
	}	
}
