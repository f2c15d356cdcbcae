using System.Collections;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Orders the nodes of the network tree by their addresses, component by component (each a
	/// hexadecimal number, as "0000.0001"); a component that is no number compares as text.
	/// </summary>
	internal class SystemAddressComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			string[] partsX = Address(x).Split('.');
			string[] partsY = Address(y).Split('.');
			for (int i = 0; i < partsX.Length && i < partsY.Length; i++)
			{
				long lX, lY;
				int nResult;
				if (long.TryParse(partsX[i], System.Globalization.NumberStyles.HexNumber, null, out lX) &&
					long.TryParse(partsY[i], System.Globalization.NumberStyles.HexNumber, null, out lY))
					nResult = lX.CompareTo(lY);
				else
					nResult = string.CompareOrdinal(partsX[i], partsY[i]);
				if (nResult != 0)
					return nResult;
			}
			return partsX.Length.CompareTo(partsY.Length);
		}

		private static string Address(object node)
		{
			NetworkNode networkNode = node as NetworkNode;
			return networkNode == null ? string.Empty : networkNode.GetNodeAddress() ?? string.Empty;
		}
	}
}
