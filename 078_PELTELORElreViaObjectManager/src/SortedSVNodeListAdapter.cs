using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// The nodes in the order a structured view shows them: by index where the parent orders its
	/// children, else folders first, then by name.
	/// </summary>
	class SortedSVNodeListAdapter
	{
		private readonly ISVNode[] _nodes;

		public SortedSVNodeListAdapter(IEnumerable<ISVNode> nodes)
		{
			if (null == nodes)
				throw new ArgumentNullException("nodes");
			_nodes = nodes
				.OrderBy(n => n.Index)
				.ThenBy(n => n.IsFolder ? 0 : 1)
				.ThenBy(n => n.Name, StringComparer.OrdinalIgnoreCase)
				.ThenBy(n => n.ObjectGuid)
				.ToArray();
		}

		public int Count
		{
			get { return _nodes.Length; }
		}

		public ISVNode this[int nIndex]
		{
			get { return _nodes[nIndex]; }
		}
	}
}
