using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.ObjectManager
{
	static class SVNodeArrayExtensions
	{
		/// <summary>
		/// Splits the nodes into groups that do not depend on each other: a node goes with the
		/// node among them that it sits below, so each group is one node with what lies below it.
		/// Groups keep the order of their first nodes.
		/// </summary>
		public static IEnumerable<SVNode[]> SeparateIndependent(this SVNode[] nodes)
		{
			Dictionary<Guid, SVNode> byGuid = nodes.ToDictionary(n => n.ObjectGuid);
			Func<SVNode, Guid> root = node =>
			{
				SVNode current = node;
				HashSet<Guid> seen = new HashSet<Guid>();
				SVNode parent;
				while (seen.Add(current.ObjectGuid) && byGuid.TryGetValue(current.ParentGuid, out parent))
					current = parent;
				return current.ObjectGuid;
			};
			return nodes.GroupBy(root).Select(g => g.ToArray());
		}
	}
}
