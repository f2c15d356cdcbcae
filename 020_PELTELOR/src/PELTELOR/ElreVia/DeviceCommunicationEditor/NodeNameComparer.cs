using System;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>Orders the nodes of the network tree by their names.</summary>
	internal class NodeNameComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			NetworkNode nodeX = x as NetworkNode;
			NetworkNode nodeY = y as NetworkNode;
			return string.Compare(nodeX == null ? null : nodeX.Name, nodeY == null ? null : nodeY.Name, StringComparison.CurrentCultureIgnoreCase);
		}
	}
}
