using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase.Extensions
{
	/// <summary>Extension methods for a psnode</summary>
	public static class PSNodeExtension
	{
		/// <summary>Transform the <see cref="IPSNode"/> to <see cref="IMetaObjectStub"/></summary>
		/// <param name="node">Set of references to certain properties in an object</param>
		/// <returns>Information about an object which does not need to be deserialized</returns>
		public static IMetaObjectStub ToMetaObjectStub(this IPSNode node)
		{
			// Returns a stub for the node's object without loading the full object.
			return SystemInstances.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
		}
	}
}
