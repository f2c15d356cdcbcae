using System;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Orders the nodes of the device repository tree: group nodes before device nodes, the
	/// miscellaneous category after the other groups, and nodes of one kind by their own order.
	/// </summary>
	internal class DeviceRepositoryNodeComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			int nRank = Rank(x).CompareTo(Rank(y));
			if (nRank != 0)
				return nRank;
			if (x is IComparable && x.GetType() == y.GetType())
				return ((IComparable)x).CompareTo(y);
			return 0;
		}

		private static int Rank(object node)
		{
			if (node is MiscellaneousDeviceCategoryNode)
				return 1;
			if (node is AbstractDeviceGroupNode)
				return 0;
			return 2;
		}
	}
}
