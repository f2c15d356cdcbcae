using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// The routing grid of the routing table: for each point that holds anything, its flags, its
	/// distance in the current search and the indices of the connections through it. A connection
	/// index encodes the grid point of the connection's end (x shifted left by 16, or y).
	/// </summary>
	internal class SparsePointArray
	{
		private const int SHL = 16;

		/// <summary>
		/// The flag of a point where lines join.
		/// </summary>
		public static readonly PointFlags FlagsOffset = PointFlags.IsJoint;

		private readonly Dictionary<Point, PointFlags> _flags = new Dictionary<Point, PointFlags>();
		private readonly Dictionary<Point, short> _distances = new Dictionary<Point, short>();
		private readonly Dictionary<Point, List<int>> _indices = new Dictionary<Point, List<int>>();

		/// <summary>
		/// The extent of the points that hold flags.
		/// </summary>
		public int Width
		{
			get { return _flags.Count == 0 ? 0 : _flags.Keys.Max(p => p.X) + 1; }
		}

		public int Height
		{
			get { return _flags.Count == 0 ? 0 : _flags.Keys.Max(p => p.Y) + 1; }
		}

		public Rectangle GetBoundingRectangle()
		{
			if (_flags.Count == 0)
				return Rectangle.Empty;
			int left = _flags.Keys.Min(p => p.X), top = _flags.Keys.Min(p => p.Y);
			return new Rectangle(left, top, Width - left, Height - top);
		}

		public PointFlags GetPointFlags(Point point)
		{
			PointFlags flags;
			return _flags.TryGetValue(point, out flags) ? flags : PointFlags.None;
		}

		public PointFlags GetPointFlags(int x, int y)
		{
			return GetPointFlags(new Point(x, y));
		}

		public void SetPointFlags(int x, int y, PointFlags flags)
		{
			_flags[new Point(x, y)] = flags;
		}

		/// <summary>
		/// Adds flags at a point and, for an index of 0 or more, notes the connection there.
		/// </summary>
		public void AddPointFlags(Point point, PointFlags flags, int connectionIndex)
		{
			_flags[point] = GetPointFlags(point) | flags;
			if (connectionIndex < 0)
				return;
			List<int> indices;
			if (!_indices.TryGetValue(point, out indices))
				_indices[point] = indices = new List<int>();
			if (!indices.Contains(connectionIndex))
				indices.Add(connectionIndex);
		}

		public void AddPointFlags(int x, int y, PointFlags flags, int connectionIndex)
		{
			AddPointFlags(new Point(x, y), flags, connectionIndex);
		}

		public void ClearPointFlags(Point point, PointFlags flags)
		{
			if (_flags.ContainsKey(point))
				_flags[point] &= ~flags;
		}

		public void ClearPointFlags(int x, int y, PointFlags flags)
		{
			ClearPointFlags(new Point(x, y), flags);
		}

		/// <summary>
		/// Clears flags at every point.
		/// </summary>
		public void ClearPointFlags(PointFlags flags)
		{
			foreach (Point point in _flags.Keys.ToList())
				_flags[point] &= ~flags;
		}

		/// <summary>
		/// Empties the grid.
		/// </summary>
		public void ClearPointFlags()
		{
			_flags.Clear();
			_indices.Clear();
			_distances.Clear();
		}

		public IEnumerable<int> GetPointConnectionIndices(Point point)
		{
			List<int> indices;
			return _indices.TryGetValue(point, out indices) ? indices.ToArray() : new int[0];
		}

		public IEnumerable<int> GetPointConnectionIndices(int x, int y)
		{
			return GetPointConnectionIndices(new Point(x, y));
		}

		public bool HasPointConnectionIndex(Point point, int connectionIndex)
		{
			List<int> indices;
			return _indices.TryGetValue(point, out indices) && indices.Contains(connectionIndex);
		}

		public bool HasPointConnectionIndex(int x, int y, int connectionIndex)
		{
			return HasPointConnectionIndex(new Point(x, y), connectionIndex);
		}

		/// <summary>
		/// Takes a connection off every point.
		/// </summary>
		public void ClearConnectionIndices(int connectionIndex)
		{
			foreach (List<int> indices in _indices.Values)
				indices.Remove(connectionIndex);
		}

		/// <summary>
		/// The grid point that a connection index encodes.
		/// </summary>
		public Point GetPoint(int connectionIndex)
		{
			return new Point(connectionIndex >> SHL, connectionIndex & ((1 << SHL) - 1));
		}

		/// <summary>
		/// The distance noted at a point in the current search, short.MaxValue where none is.
		/// </summary>
		public short GetDistance(Point point)
		{
			short distance;
			return _distances.TryGetValue(point, out distance) ? distance : short.MaxValue;
		}

		public short GetDistance(int x, int y)
		{
			return GetDistance(new Point(x, y));
		}

		public void SetDistance(Point point, int distance)
		{
			_distances[point] = (short)Math.Min(distance, short.MaxValue);
		}

		public void ClearDistances()
		{
			_distances.Clear();
		}

		/// <summary>
		/// The connections that meet others at the points to check (start points), other than at
		/// their own original end points.
		/// </summary>
		public IEnumerable<int> GetCollisionConnections(IList<Point> pointsToCheck, IList<Point> originalEndPoints)
		{
			HashSet<int> result = new HashSet<int>();
			foreach (Point point in pointsToCheck)
			{
				List<int> indices;
				if (!_indices.TryGetValue(point, out indices) || indices.Count < 2)
					continue;
				foreach (int index in indices)
				{
					if (originalEndPoints == null || !originalEndPoints.Contains(point) || GetPoint(index) != point)
						result.Add(index);
				}
			}
			return result;
		}

		/// <summary>
		/// The control points of the grid.
		/// </summary>
		public IEnumerable<Point> GetCeckpoints()
		{
			return _flags.Where(f => (f.Value & PointFlags.ControlPoint) != 0).Select(f => f.Key).ToArray();
		}
	}
}
