/*
 * Gathers pins and connections while CFC items are visited. Every pin goes into one list, and pins
 * whose cell or any ancestor cell is selected also go into a second. Connected destination pins
 * are kept for derived visitors.
 */
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal class AbstractAutoConnectVisitor : AbstractCFCItemVisitor
	{
		protected GfxEdAdapter _adapter;
		protected LList<ICFCPin> _allPins = new LList<ICFCPin>();
		protected LList<ICFCPin> _selectedPins = new LList<ICFCPin>();
		protected LDictionary<ICFCPin, object> _connectedInputPins = new LDictionary<ICFCPin, object>();

		protected override void DoAction(ICFCPin item)
		{
			_allPins.Add(item);
			if (IsSelected(item))
			{
				_selectedPins.Add(item);
			}
		}

		protected override void DoAction(ICFCConnection item)
		{
			if (!(item.DestinationPin is null))
			{
				// Indexer assignment, so a pin fed by several connections is stored only once.
				_connectedInputPins[item.DestinationPin] = null;
			}
		}

		private bool IsSelected(ICFCPin pin)
		{
			Debug.Assert(!(pin is null));
			var cell = _adapter.GetCellForItem(pin.Id);
			while (!(cell is null))
			{
				if (cell.Selected)
				{
					return true;
				}
				cell = cell.Parent;
			}
			return false;
		}
	}
}
