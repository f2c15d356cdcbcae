/*
 * Keeps one node per application path, creating it on first lookup. Paths are compared ignoring
 * case, so 'App' and 'APP' share a node.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
	using PELTELOR.ElreVia.Core.Objects;

	class ComGraph : IComGraph
	{
		Dictionary<string, ComNode> m_diGraph;

		public ComGraph()
		{
			StringComparer cmp = StringComparer.InvariantCultureIgnoreCase;
			m_diGraph = new Dictionary<string, ComNode>(cmp);
		}

		#region IComGraph Members

		public IComNode this[string stAppPath]
		{
			get { return GetNodeForAppW(stAppPath); }
		}

		#endregion

		public ComNode GetNodeForAppW(string stAppPath)
		{
			ComNode node;
			if (m_diGraph.TryGetValue(stAppPath, out node))
				return node;
			node = new ComNode(stAppPath);
			m_diGraph.Add(stAppPath, node);
			return node;
		}
	}
}
