/*
 * A shared label renderer that makes a row bold when its model node is a PlaceholderNode2 with a
 * current redirection; any other row stays regular.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Renders bold the library of <c>PlaceholderNode2</c>s that are redirected.
	/// (Second version of PlaceholderNodeRenderer.)
	/// </summary>
	internal class PlaceholderNode2Renderer : LabelTreeTableViewRenderer
	{
		private PlaceholderNode2Renderer()
			: base(false)
		{
		}

		internal static readonly PlaceholderNode2Renderer Singleton = new PlaceholderNode2Renderer();

		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (node.View == null)
				throw new ArgumentNullException("node.View");

			// Any other kind of model node, or one with no redirection, renders regular.
			PlaceholderNode2 modelNode = node.View.GetModelNode(node) as PlaceholderNode2;
			return modelNode != null && modelNode.CurrentRedirection != null ? FontStyle.Bold : FontStyle.Regular;
		}
	}
}
