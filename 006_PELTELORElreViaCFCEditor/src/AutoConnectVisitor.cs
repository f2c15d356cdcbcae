using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Finds the connections to make after a move: a selected pin whose cell touches the cell of an
	/// unconnected pin of the other direction on another element gets connected to it (output to
	/// input).
	/// </summary>
	internal class AutoConnectVisitor : AbstractAutoConnectVisitor
	{
		public AutoConnectVisitor(GfxEdAdapter adapter)
		{
			_adapter = adapter;
		}

		public ICFCConnection[] AutoConnections
		{
			get
			{
				List<ICFCConnection> connections = new List<ICFCConnection>();
				foreach (ICFCPin pin in _selectedPins)
				{
					GfxCell cell = _adapter.GetCellForItem(pin.Id);
					if (cell == null)
						continue;
					foreach (ICFCPin other in _allPins)
					{
						if (other == pin || IsInput(other) == IsInput(pin) || _selectedPins.Contains(other))
							continue;
						GfxCell otherCell = _adapter.GetCellForItem(other.Id);
						if (otherCell == null || otherCell.Parent == cell.Parent || !otherCell.AbsoluteBounds.IntersectsWith(cell.AbsoluteBounds))
							continue;
						ICFCPin source = IsInput(pin) ? other : pin;
						ICFCPin destination = IsInput(pin) ? pin : other;
						if (_connectedInputPins.ContainsKey(destination))
							continue;
						ICFCConnection connection = APEnvironment.CreateCFCConnection();
						connection.SourcePin = source;
						connection.DestinationPin = destination;
						connections.Add(connection);
						_connectedInputPins[destination] = null;
					}
				}
				return connections.ToArray();
			}
		}

		private static bool IsInput(ICFCPin pin)
		{
			return pin.Direction != PinDirection.Output;
		}
	}
}
