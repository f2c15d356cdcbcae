using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Finds the pins whose cells lie on a pin cell of another element: such a pin is drawn as
	/// connected. ResetPins are the pins that lie on none.
	/// </summary>
	class OverlappingPinVisitor : AbstractCFCItemVisitor
	{
		private readonly GfxEdAdapter _adapter;
		private readonly List<CFCPinCell> _pinCells = new List<CFCPinCell>();

		public OverlappingPinVisitor(GfxEdAdapter adapter)
		{
			_adapter = adapter;
		}

		protected override void DoAction(ICFCPin item)
		{
			CFCPinCell cell = _adapter.GetCellForItem(item.Id) as CFCPinCell;
			if (cell != null)
				_pinCells.Add(cell);
		}

		private bool Overlaps(CFCPinCell cell)
		{
			Rectangle bounds = cell.AbsoluteBounds;
			return _pinCells.Any(other => other != cell && other.Parent != cell.Parent && other.AbsoluteBounds.IntersectsWith(bounds));
		}

		private ICFCPin[] Pins(bool bOverlapping)
		{
			return _pinCells.Where(c => Overlaps(c) == bOverlapping)
				.Select(c => _adapter.Host.ImplementationObject.Find(c.ItemId) as ICFCPin)
				.Where(p => p != null).ToArray();
		}

		public ICFCPin[] OverlappingPins
		{
			get { return Pins(true); }
		}

		public ICFCPin[] ResetPins
		{
			get { return Pins(false); }
		}
	}

	/// <summary>
	/// Finds the pins whose cells lie on no pin cell of another element (see OverlappingPinVisitor).
	/// </summary>
	class ResetOverlappingPinVisitor : OverlappingPinVisitor
	{
		public ResetOverlappingPinVisitor(GfxEdAdapter adapter)
			: base(adapter)
		{
		}
	}
}
