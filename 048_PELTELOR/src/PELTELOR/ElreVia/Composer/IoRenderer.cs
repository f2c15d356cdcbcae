/*
 * Draws I/O cells in gray when the node's mapping is automatic and in the default colour
 * otherwise. IoConnectionRenderer reuses GetForeColor so that both columns agree.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.Composer
{
	internal class IoRenderer : LabelTreeTableViewRenderer
	{
		public static IoRenderer Singleton = new IoRenderer();

		public IoRenderer() : base(false)
		{
		}

		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			return this.GetForeColor(node, nColumnIndex);
		}
		
		public Brush GetForeColor(TreeTableViewNode node, int nColumnIndex)
		{
			IoNode nd = (IoNode)node.View.GetModelNode(node);
			// gray --> only automatic mappings
			if (nd.Mapping is IoAutoMapping)
				return new SolidBrush(Color.Gray);

			return base.GetForeColorBrush(node, nColumnIndex);
		}
	}
}
