using System;
using System.Drawing;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// A connection that the routing found no way for: drawn straight from start to end.
	/// </summary>
	internal class UnroutableConnection : IUnroutableConnection
	{
		public UnroutableConnection(Point startPoint, Point endPoint, long nConnectionId)
		{
			StartPoint = startPoint;
			EndPoint = endPoint;
			ConnectionId = nConnectionId;
		}

		public Point StartPoint { get; private set; }

		public Point EndPoint { get; private set; }

		public long ConnectionId { get; private set; }
	}
}
