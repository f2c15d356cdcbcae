/*
 * Draws tree table labels, painting the rows of read-only Sercos parameters in a much lighter
 * shade of the view's foreground colour.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	/// <summary>
	/// Label renderer that draws the rows of read-only parameters in a lighter color.
	/// </summary>
	internal class MyLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// Shared instance without path ellipses, exposed through NormalString, which hides the
		/// base property of that name.
		/// </summary>
		static ITreeTableViewRenderer s_normalString = new MyLabelTreeTableViewRenderer(false);

		public MyLabelTreeTableViewRenderer(bool bPathEllipses)
			: base(bPathEllipses)
		{
		}

		protected override System.Drawing.Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			UsrPrmNode p = node.View.GetModelNode(node) as UsrPrmNode;
			if (p != null && p.SercosParam.bReadOnly)
				return new System.Drawing.SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
			return base.GetForeColorBrush(node, nColumnIndex);
		}

		public new static ITreeTableViewRenderer NormalString
		{
			get { return s_normalString; }
		}
	}
}
