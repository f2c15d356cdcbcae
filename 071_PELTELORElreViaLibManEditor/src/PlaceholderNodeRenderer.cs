using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Renders bold the text of <c>PlaceholderNode</c>s that were redirected,
	/// and italic the text of <c>PlaceholderGroupNode</c>s that feature at
	/// least one redirected <c>PlaceholderNode</c>.
	/// </summary>
	internal class PlaceholderNodeRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// Private so the shared Singleton is the only instance.
		/// </summary>
		private PlaceholderNodeRenderer()
			: base(false)
		{
		}

		internal static readonly PlaceholderNodeRenderer Singleton = new PlaceholderNodeRenderer();

		/// <summary>
		/// Override this member and return a <c>FontStyle</c>. This will be used
		/// when drawing the column's content.
		/// </summary>
		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (node.View == null)
				throw new ArgumentNullException("node.View");

			ITreeTableNode modelNode = node.View.GetModelNode(node);

			FontStyle style = FontStyle.Regular;

			// Group rows are always italic and also bold once any PlaceholderNode child has a
			// non-null resolution; children of other types are skipped.
			if (modelNode is PlaceholderGroupNode)
			{
				style |= FontStyle.Italic;
				for (int i = 0 ; i < modelNode.ChildCount ; ++i)
				{
					PlaceholderNode child = modelNode.GetChild(i) as PlaceholderNode;
					if (child == null)
						continue;
					if (child.Resolution != null)
						style |= FontStyle.Bold;
				}
			}
			else if (modelNode is PlaceholderNode && ((PlaceholderNode)modelNode).Resolution != null)
			{
				// A leaf is bold only when its resolution is non-null.
				style |= FontStyle.Bold;
			}
			return style;
		}
	}
}
