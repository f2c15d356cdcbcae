using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// The parents whose children changed their check state. Update takes the deepest first, so a
	/// parent is updated after all its changed children, and passes the change on upwards.
	/// </summary>
	internal class ChildFirstUpdateSet
	{
		private readonly HashSet<AbstractSymbolConfigPouContainerTreeTableNode> _nodes = new HashSet<AbstractSymbolConfigPouContainerTreeTableNode>(IdentityComparer<AbstractSymbolConfigPouContainerTreeTableNode>.Instance);

		internal void Add(AbstractSymbolConfigTreeTableNode node)
		{
			var container = node as AbstractSymbolConfigPouContainerTreeTableNode;
			if (container != null)
				_nodes.Add(container);
		}

		internal void Update()
		{
			while (_nodes.Count > 0)
			{
				var deepest = _nodes.OrderByDescending(n => n.Depth).First();
				_nodes.Remove(deepest);
				if (deepest.UpdateCheckStateFromChildren())
					Add(deepest.InternalParent);
			}
		}
	}
}
