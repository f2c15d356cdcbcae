/*
 * Command executors that the adapter exposes for sheet, page, pin and connection-mark commands,
 * each holding the adapter it was built with. Every executor answers Can, Is and OfflineOnly so
 * the caller can decide whether the command is enabled or checked. Its Do method either hands
 * undoable actions to the supplied callback or calls adapter methods directly. The adapter's
 * current selection is the shared state: most checks read it, and the pin commands widen it when
 * nothing is selected, then put the saved selection back at the end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal partial class GfxEdAdapter : ICFCViewModel, IDisposable
    {
        #region Nested types

        private partial class EditWorkingSheetExecutorImpl : ICommandExecutor<object[]>
{
	/// <summary>
	/// Expects data as [auto-size flag, canvas Size, origin Point]. A boxed value of the wrong type
	/// makes the unboxing casts throw.
	/// </summary>
	public void Do(object[] data, Action<IUndoableAction> action)
	{
		bool autoSizeCanvas = (bool)data[0];
		var canvasSize = (Size)data[1];
		var origin = (Point)data[2];

		_adapter.Control.AutoUpdateCanvasSize = autoSizeCanvas;

		// A fixed canvas size is given in grid units and is converted to pixels. In auto-size mode
		// the size entry is ignored.
		if (!autoSizeCanvas)
			_adapter.Control.CanvasSize = _adapter.GridToPixel(canvasSize);

		// A non-empty origin shifts every item by that offset in a single MoveAction. Selecting
		// all is how the item ids are gathered. Deselecting afterwards leaves nothing selected,
		// whatever was selected before.
		if (origin != Point.Empty) {
			_adapter.SelectAll();
			action(new MoveAction(_adapter.Host, _adapter.SelectedItems, origin));
			_adapter.DeselectAll();
		}
	}
}

private class EditPageSizeExecutorImpl : ICommandExecutor<int[]>
{
	private GfxEdAdapter _adapter;

	internal EditPageSizeExecutorImpl(GfxEdAdapter adapter)
	{
		if (adapter == null)
			throw new ArgumentNullException("adapter");
		_adapter = adapter;
	}

	/// <summary>
	/// The data is ignored. The command is available whenever the host reports a page selection,
	/// even one that is not about the current page.
	/// </summary>
	public bool Can(int[] data)
	{
		return _adapter.Host.SelectedPageIds != null;
	}

	public bool Is(int[] data)
	{
		return false;
	}

	public bool OfflineOnly
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Expects data as [width, height, right indent]. The same attributes are applied to every
	/// page, not only the selected ones.
	/// </summary>
	public void Do(int[] data, Action<IUndoableAction> action)
	{
		Size oldSize;
		int oldRightIndent;
		// The old size and indent are read before any action is recorded, because the shift of the
		// right-border elements is computed from the difference between old and new.
		_adapter.GetCurrentPageSize(out oldSize, out oldRightIndent);

		Size newSize = new Size(data[0], data[1]);
		int newRightIndent = data[2];

		foreach (var page in Common.GetPages(_adapter.Host.ImplementationObject))
			action(new SetPageAttributesAction(_adapter.Host, page.Id, newSize, newRightIndent));

		// move IO variables to the right borders of the pages
		Point delta = new Point(oldRightIndent - newRightIndent + newSize.Width - oldSize.Width, 0);

		// The delta above adds the indent change to the width change. Example: width 100→120 and
		// right indent 5→3 give (5-3)+(120-100) = 22 to the right. The visitor collects every
		// element whose PageArea is Right, so only those are moved.
		CollectItemsVisitor visitor = new CollectItemsVisitor(
			delegate(ICFCItem item)
			{
				ICFCElement2 element = item as ICFCElement2;
				return (element != null && element.PageArea == PageArea.Right);
			});
		_adapter.Host.ImplementationObject.Accept(visitor);

		// MoveAction takes ids, so the collected items are flattened to an array of their Ids.
		long[] array = Array.ConvertAll<ICFCItem, long>
			(
				new LList<ICFCItem>(visitor.Result).ToArray(),
				delegate(ICFCItem item) { return item.Id; }
			);
		action(new MoveAction(_adapter.Host, array, delta));

		// Routing paths are cleared directly on the routing object, not through an undoable
		// action.
		if (_adapter.Host.ImplementationObject is ICFCRoutingImplementationObject)
			((ICFCRoutingImplementationObject)_adapter.Host.ImplementationObject).RoutingPaths.Clear();

		// The repaint and validation run once, after all page and move actions have been recorded.
		_adapter.InvalidateAll();
		_adapter.Validate();
	}
}

private class ResetPinsExecutorImpl : ICommandExecutor
{
	private GfxEdAdapter _adapter;

	internal ResetPinsExecutorImpl(GfxEdAdapter adapter)
	{
		if (adapter == null)
			throw new ArgumentNullException("adapter");
		_adapter = adapter;
	}

	/// <summary>
	/// With a selection, the command is available only if at least one selected item is a box,
	/// composer or selector. With no selection it is always available, because Do then offers to
	/// act on every such item.
	/// </summary>
	public bool Can()
	{
		if (_adapter.SelectedItems.Length != 0) {
			foreach (long id in _adapter.SelectedItems) {
				ICFCItem item = _adapter.Host.ImplementationObject.Find(id);
				Debug.Assert(item != null);
				Guid typeId = TypeGuidAttribute.FromObject(item).Guid;
				if (typeId == APEnvironment.CFCBoxElementTypeGuid
					|| typeId == APEnvironment.CFCComposerElementTypeGuid
					|| typeId == APEnvironment.CFCSelectorElementTypeGuid)
				{
					return true;
				}
			}
			return false;
		}
		return true;
	}

	public bool Is()
	{
		return false;
	}

	public bool OfflineOnly
	{
		get
		{
			return true;
		}
	}

	public void Do(Action<IUndoableAction> action)
	{
		// The current selection array is kept so the same ids can be re-selected after the loop
		// below.
		long[] selectedItemsSave = _adapter.SelectedItems;

		// An empty selection turns into a Yes/No prompt. Yes adds every box, composer and selector
		// to the selection. No ends the command with nothing changed.
		if (_adapter.SelectedItems.Length == 0) {
			string message = Strings.ResetPinsForMultipleItems;
			if (APEnvironment.MessageService.Prompt(
					message,
					PromptChoice.YesNo,
					PromptResult.Yes,
					"CFCEditorPromptToResetPinsForMultipleItems",
					null) == PromptResult.Yes)
			{
				foreach (ICFCItem item in _adapter.Host.ImplementationObject.Items) {
					Guid typeId = TypeGuidAttribute.FromObject(item).Guid;
					if (typeId == APEnvironment.CFCBoxElementTypeGuid
						|| typeId == APEnvironment.CFCComposerElementTypeGuid
						|| typeId == APEnvironment.CFCSelectorElementTypeGuid)
					{
						_adapter.Select(item.Id, true);
					}
				}
			}
			else
				return;
		}

		// Each selected item is sent to the type-specific handler. Items that are no longer found,
		// or are of other types, are skipped.
		foreach (long id in _adapter.SelectedItems) {
			ICFCItem item = _adapter.Host.ImplementationObject.Find(id);
			if (item != null) {
				Guid typeId = TypeGuidAttribute.FromObject(item).Guid;
				if (typeId == APEnvironment.CFCBoxElementTypeGuid) {
					_adapter.HandleBoxTypeChanged(item.Id, true);
				} else if (typeId == APEnvironment.CFCComposerElementTypeGuid) {
					_adapter.HandleComposerTypeChanged(item.Id);
				} else if (typeId == APEnvironment.CFCSelectorElementTypeGuid) {
					_adapter.HandleSelectorTypeChanged(item.Id);
				}
			}
		}
		_adapter.Select(selectedItemsSave, true);
	}
}

private class RemoveUnusedPinsExecutorImpl : ICommandExecutor
{
	private GfxEdAdapter _adapter;

	internal RemoveUnusedPinsExecutorImpl(GfxEdAdapter adapter)
	{
		if (adapter == null)
			throw new ArgumentNullException("adapter");
		_adapter = adapter;
	}

	/// <summary>
	/// Same availability rule as the reset command: at least one selected box, composer or
	/// selector, or an empty selection.
	/// </summary>
	public bool Can()
	{
		if (_adapter.SelectedItems.Length != 0) {
			foreach (long id in _adapter.SelectedItems) {
				ICFCItem item = _adapter.Host.ImplementationObject.Find(id);
				Debug.Assert(item != null);
				Guid typeId = TypeGuidAttribute.FromObject(item).Guid;
				if (typeId == APEnvironment.CFCBoxElementTypeGuid
					|| typeId == APEnvironment.CFCComposerElementTypeGuid
					|| typeId == APEnvironment.CFCSelectorElementTypeGuid)
				{
					return true;
				}
			}
			return false;
		}
		return true;
	}

	public bool Is()
	{
		return false;
	}

	public bool OfflineOnly
	{
		get
		{
			return true;
		}
	}

	public void Do(Action<IUndoableAction> action)
	{
		long[] selectedItemsSave = _adapter.SelectedItems;

		// With no selection, the user is asked whether to extend the command to all boxes,
		// composers and selectors. Declining returns before anything is removed.
		if (_adapter.SelectedItems.Length == 0) {
			string message = Strings.RemoveUnusedPinsForMultipleItems;
			if (APEnvironment.MessageService.Prompt(
					message,
					PromptChoice.YesNo,
					PromptResult.Yes,
					"CFCEditorPrompToRemoveUnusedPinsForMultipleItems",
					null) == PromptResult.Yes)
			{
				foreach (ICFCItem item in _adapter.Host.ImplementationObject.Items) {
					Guid typeId = TypeGuidAttribute.FromObject(item).Guid;
					if (typeId == APEnvironment.CFCBoxElementTypeGuid
						|| typeId == APEnvironment.CFCComposerElementTypeGuid
						|| typeId == APEnvironment.CFCSelectorElementTypeGuid)
					{
						_adapter.Select(item.Id, true);
					}
				}
			}
			else
				return;
		}

		foreach (long id in _adapter.SelectedItems) {
			ICFCItem item = _adapter.Host.ImplementationObject.Find(id);
			if (item != null) {
				// Decides which sides may lose pins. A box depends on its kind of call:
				// StartConnection, FunctionBlock, Function, JMP and CAL prune both sides, RET and
				// RETC only outputs, and any other kind neither. A composer prunes inputs and a
				// selector prunes outputs.
				bool isComposer = false, isSelector = false;
				Guid typeId = TypeGuidAttribute.FromObject(item).Guid;
				if (typeId == APEnvironment.CFCBoxElementTypeGuid) {
					switch (((ICFCElement)item).KindOfCall) {
						case KindOfCall.StartConnection:
						case KindOfCall.FunctionBlock:
						case KindOfCall.Function:
						case KindOfCall.JMP:
						case KindOfCall.CAL:
							isComposer = true;
							isSelector = true;
							break;
						case KindOfCall.RET:
						case KindOfCall.RETC:
							isSelector = true;
							break;
					}
				} else if (typeId == APEnvironment.CFCComposerElementTypeGuid) {
					isComposer = true;
				} else if (typeId == APEnvironment.CFCSelectorElementTypeGuid) {
					isSelector = true;
				}
				ICFCElement element = item as ICFCElement;
				// check all inputs
				if (element != null) {
					if (isComposer) {
						// The loop walks backwards so that removing index i does not shift the
						// pins still to be visited. With EnEno set, index 0 is never examined.
						for (int i = element.Inputs.Count - 1; i >= (element.EnEno ? 1 : 0); i--) {
							if (!Common.IsConnected(_adapter.Host.ImplementationObject, (ICFCPin)element.Inputs[i])) {
								// A pin is removed only while the count is above the minimum, and
								// the loop then stops altogether. Example: MinInputPinCount 2 with
								// four unconnected inputs removes two, then breaks at count 2.
								if (element.Inputs.Count - 1 < element.MinInputPinCount)
									break;
								_adapter.RemoveInputFromComplexElement(element.Id, i, true);
							}
						}
					}
					// check all outputs
					if (isSelector) {
						// Outputs are pruned by the same backwards walk and the same minimum-count
						// stop, using MinOutputPinCount.
						for (int i = element.Outputs.Count - 1; i >= (element.EnEno ? 1 : 0); i--) {
							if (!Common.IsConnected(_adapter.Host.ImplementationObject, (ICFCPin)element.Outputs[i])) {
								if (element.Outputs.Count - 1 < element.MinOutputPinCount)
									break;
								_adapter.RemoveOutputFromComplexElement(element.Id, i, true);
							}
						}
					}
				}
			}
		}
		// Re-selects the ids saved at the start, so the pins removed here do not change which
		// items are selected.
		_adapter.Select(selectedItemsSave, true);
	}
}

private class ConnectionMarkExecutorImpl : ICommandExecutor
{
	private GfxEdAdapter _adapter;

	internal ConnectionMarkExecutorImpl(GfxEdAdapter adapter)
	{
		if (adapter == null)
			throw new ArgumentNullException("adapter");
		_adapter = adapter;
	}

	/// <summary>
	/// Disabled while pages are selected. Otherwise it is enabled if any selected pin has at least
	/// one connection, or any selected item is itself a source or sink mark.
	/// </summary>
	public bool Can()
	{
		if (_adapter.Host.SelectedPageIds != null)
			return false;

		foreach (long id in _adapter.SelectedItems) {
			ICFCItem item = _adapter.Host.ImplementationObject.Find(id);
			Debug.Assert(item != null);
			if (item is ICFCPin) {
				IList<ICFCConnection> connections = Common.GetAssociatedConnections(_adapter.Host.ImplementationObject, (ICFCPin)item);
				if (connections != null && connections.Count > 0)
					return true;
			} else if (item is ICFCElement) {
				if (TypeGuidAttribute.FromObject(item).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
					return true;
				if (TypeGuidAttribute.FromObject(item).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True if a selected mark is present, or if a selected pin's connection comes from a sink mark
	/// or feeds a source mark. Do uses this to choose between removing and adding marks.
	/// </summary>
	public bool Is()
	{
		foreach (long id in _adapter.SelectedItems) {
			ICFCItem item = _adapter.Host.ImplementationObject.Find(id);
			Debug.Assert(item != null);
			if (item is ICFCPin) {
				IList<ICFCConnection> connections = Common.GetAssociatedConnections(_adapter.Host.ImplementationObject, (ICFCPin)item);
				if (connections != null) {
					foreach (ICFCConnection connection in connections) {
						ICFCElement e1 = ((ICFCItem)connection.SourcePin).OwningList.Owner as ICFCElement;
						ICFCElement e2 = ((ICFCItem)connection.DestinationPin).OwningList.Owner as ICFCElement;
						if ((e1 != null && TypeGuidAttribute.FromObject(e1).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
							|| (e2 != null && TypeGuidAttribute.FromObject(e2).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid))
						{
							return true;
						}
					}
				}
			} else if (item is ICFCElement) {
				if (TypeGuidAttribute.FromObject(item).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
					return true;
				if (TypeGuidAttribute.FromObject(item).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
					return true;
			}
		}
		return false;
	}

	public bool OfflineOnly
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// The command toggles: if marks are already involved, all of them are removed for the
	/// selection; otherwise marks are added.
	/// </summary>
	public void Do(Action<IUndoableAction> action)
	{
		if (((ICommandExecutor)this).Is())
			RemoveConnectionMarks(action);
		else
			AddConnectionMarks(action);
	}

	/// <summary>
	/// For each selected pin this finds a driving pin and its fan-out. Every direct connection to a
	/// non-mark destination is removed. The driver keeps or gets one source mark, and each former
	/// destination gets a sink mark carrying the same name.
	/// </summary>
	private void AddConnectionMarks(Action<IUndoableAction> action)
	{
		foreach (long id in _adapter.SelectedItems) {
			ICFCPin selectedPin = _adapter.Host.ImplementationObject.Find(id) as ICFCPin;

			if (selectedPin != null) {

				//save Id of the ElementGroup, if the selected Pin is part of an Element of a Group 
				Guid? ElementGroupId = null;

				// For an Input-direction pin, the pin itself is used and the group comes from its
				// owner. For other directions, each connection's SourcePin whose owner is not a
				// sink mark becomes the pin, with the last match winning, and the group is taken
				// from a grouped owner.
				ICFCPin pin;
				IList<ICFCConnection> connections;

				// get the single source pin for the selected pin
				if (selectedPin.Direction == PinDirection.Input) {
					pin = (ICFCPin)selectedPin;

					ICFCElement owner = ((ICFCItem)pin).OwningList.Owner as ICFCElement;
					if (owner != null && owner is ICFCItem5 && ((ICFCItem5)owner).IsPartOfAGroup)
					{
						ElementGroupId = ((ICFCItem5)owner).ElementGroupId;
					}
				} else {
					pin = null;
					connections = Common.GetAssociatedConnections(_adapter.Host.ImplementationObject, selectedPin);
					if (connections != null) {
						foreach (ICFCConnection connection in connections) {
							ICFCElement destinationOwner = ((ICFCItem)connection.SourcePin).OwningList.Owner as ICFCElement;
							if (destinationOwner != null && destinationOwner is ICFCItem5 && ((ICFCItem5)destinationOwner).IsPartOfAGroup)
							{
								ElementGroupId = ((ICFCItem5)destinationOwner).ElementGroupId;
							}

							if (destinationOwner != null && TypeGuidAttribute.FromObject(destinationOwner).Guid != APEnvironment.CFCSinkConnectionMarkTypeGuid)
								pin = connection.SourcePin;
						}
					}
				}
				if (pin != null) {
					// check whether at our source pin there is already a source connection mark
					ICFCElement connectorMark;
					ICFCConnection connectorMarkConnection;
					LList<ICFCPin> fanOutPins;
					string name;

					connectorMark = null;
					connectorMarkConnection = null;
					fanOutPins = new LList<ICFCPin>();
					// The driver's connections are split into two sets: the one into an existing
					// source mark, if any, and the fan-out pins of every other destination
					// element.
					connections = Common.GetAssociatedConnections(_adapter.Host.ImplementationObject, pin);
					if (connections != null) {
						foreach (ICFCConnection connection in connections) {
							ICFCElement element = ((ICFCItem)connection.DestinationPin).OwningList.Owner as ICFCElement;
							if (element != null) {
								if (TypeGuidAttribute.FromObject(element).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid) {
									connectorMark = element;
									connectorMarkConnection = connection;
								} else {
									fanOutPins.Add(connection.DestinationPin);
								}
							}
						}
					}

					// Nothing changes unless the driver still feeds at least one non-mark
					// destination. When only a source mark remains, this pin is left as it is.
					if (fanOutPins.Count > 0) {
						// if yes, remove all connections but the connection to the source marker
						if (connections != null) {
							LList<long> deleteIDs = new LList<long>();
							foreach (ICFCConnection connection in connections) {
								if (connectorMarkConnection != connection)
									deleteIDs.Add(((ICFCItem)connection).Id);
							}
							// Every connection of the driver is deleted except the one into the
							// existing source mark, so that link and its name are kept.
							action(new RemoveAction(_adapter.Host, deleteIDs.ToArray(), false, false));
						}

						if (connectorMark != null) {
							Debug.Assert(connectorMark.Texts != null);
							Debug.Assert(connectorMark.Texts.Count > 0);
							// An existing source mark supplies the name from its first text, which
							// the asserts expect to exist.
							name = ((ICFCText)connectorMark.Texts[0]).Text;
						} else {
							name = null;
							// Passing a null name keeps the new mark's inserted default text and
							// writes that text back into name for the sink marks.
							connectorMark = CreateSourceConnectionMarkAtPin(pin, action, ref name, ElementGroupId);
						}

						if (name != null && connectorMark != null) {
							foreach (ICFCPin fanOutPin in fanOutPins) {
								// Each sink mark joins the group of the element that owns its
								// fan-out pin, or no group if that owner is not an ICFCItem5.
								ICFCItem5 item5 = ((ICFCItem)fanOutPin).OwningList.Owner as ICFCItem5;					
								CreateSinkConnectionMarkAtPin(fanOutPin, action, name, item5 != null ? item5.ElementGroupId : null);							
							}
						}
					}
				}
			}
		}
	}

	private void RemoveConnectionMarks(Action<IUndoableAction> action)
	{
		Common.RemoveConnectionMarks(action, _adapter.Host, _adapter.SelectedItems);
	}

	/// <summary>
	/// Inserts a source mark two grid steps to the right of the pin's cell, at the same top. It
	/// connects the pin to the mark's single input and records that connection as an AddAction.
	/// </summary>
	private ICFCElement CreateSourceConnectionMarkAtPin(ICFCPin pin, Action<IUndoableAction> action, ref string name, Guid? groupId)
	{
		Debug.Assert(pin != null);
		Debug.Assert(pin.Direction == PinDirection.Input);

		GfxCell cell = _adapter.GetCellForItem(((ICFCItem)pin).Id);
		Debug.Assert(cell != null);

		Point absLocation = new Point(
			cell.AbsoluteBounds.Right + 2 * _adapter.GridSize,
			cell.AbsoluteBounds.Top
		);
		Point localLocation = _adapter.Control.PointToControl(absLocation);
		ICFCText text;
		long? id = _adapter.InsertNewObject(ItemType.SourceConnectionMark, localLocation, out text, "???");
		ICFCElement element = null;

		if (id != null) {
			element = _adapter.Host.ImplementationObject.Find(id.Value) as ICFCElement;
			Debug.Assert(element != null);
			Debug.Assert(element.Inputs.Count == 1);
			ICFCPin elementPin = element.Inputs[0] as ICFCPin;
			Debug.Assert(elementPin != null);

			ICFCConnection newConnection = APEnvironment.CreateCFCConnection();
			Debug.Assert(newConnection != null);
			newConnection.SourcePin = pin;
			newConnection.DestinationPin = elementPin;


			// The group id is assigned before the connection is added. Without a group id, the
			// mark keeps whatever group it was created with.
			if (element is ICFCItem5 && groupId != null) {
				((ICFCItem5)element).ElementGroupId = groupId.Value;
			}

			action(new AddAction(_adapter.Host, newConnection, -1, false, true,
				_adapter.Host.RoutingImplementationObject != null ? _adapter.Host.RoutingImplementationObject.RoutingPaths : null));
		}

		// A name from the caller overwrites the inserted text. A null name is instead filled from
		// that text, which is how the caller learns the generated name.
		if (name != null && text != null)
			action(new ChangeTextAction(_adapter.Host, ((ICFCItem)text).Id, name, true));
		if (name == null && text != null)
			name = text.Text;

		return element;
	}

	/// <summary>
	/// Inserts a sink mark three grid steps to the left of the pin's cell. It connects the mark's
	/// single output to the pin and always sets the mark's text to the given name.
	/// </summary>
	private ICFCElement CreateSinkConnectionMarkAtPin(ICFCPin pin, Action<IUndoableAction> action, string name, Guid? groupId)
	{
		Debug.Assert(pin != null);
		Debug.Assert(pin.Direction != PinDirection.Input);

		GfxCell cell = _adapter.GetCellForItem(((ICFCItem)pin).Id);
		Debug.Assert(cell != null);

		Point absLocation = new Point(
			cell.AbsoluteBounds.Left - 3 * _adapter.GridSize,
			cell.AbsoluteBounds.Top
		);
		Point localLocation = _adapter.Control.PointToControl(absLocation);
		ICFCText text;
		long? id = _adapter.InsertNewObject(ItemType.SinkConnectionMark, localLocation, out text, "???");
		ICFCElement element = null;

		if (id != null) {
			element = _adapter.Host.ImplementationObject.Find(id.Value) as ICFCElement;
			Debug.Assert(element != null);
			Debug.Assert(element.Outputs.Count == 1);
			ICFCPin elementPin = element.Outputs[0] as ICFCPin;
			Debug.Assert(elementPin != null);

			ICFCConnection newConnection = APEnvironment.CreateCFCConnection();
			Debug.Assert(newConnection != null);
			newConnection.SourcePin = elementPin;
			newConnection.DestinationPin = pin;

			var item5 = element as ICFCItem5;
			if (item5 != null && groupId != null)
				item5.ElementGroupId = groupId.Value;

			action(new AddAction(_adapter.Host, newConnection, -1, false, true,
				_adapter.Host.RoutingImplementationObject != null ? _adapter.Host.RoutingImplementationObject.RoutingPaths : null));
		}

		if (text != null)
			action(new ChangeTextAction(_adapter.Host, ((ICFCItem)text).Id, name, true));

		// Shifts the mark left by its text width in grid steps, plus one step. Example: a 47 px
		// name with grid size 10 gives (47+10)/10 = 5 steps, using integer division after
		// truncating the measured width.
		if (element != null) {
			using (Graphics graphics = _adapter.Control.CreateGraphics()) {
				int width = (int)graphics.MeasureString(name, _adapter.Control.Font).Width + _adapter.GridSize;
				width = width / _adapter.GridSize;
				action(new MoveAction(_adapter.Host, new long[]{element.Id}, new Point(-width, 0)));
			}
		}

		return element;
	}
}

private class SelectConnectedPinsExecutorImpl : ICommandExecutor
{
	private GfxEdAdapter _adapter;

	internal SelectConnectedPinsExecutorImpl(GfxEdAdapter adapter)
	{
		if (adapter == null)
			throw new ArgumentNullException("adapter");
		_adapter = adapter;
	}

	/// <summary>
	/// Enabled only for exactly one selected item that is either a pin or a source or sink mark.
	/// </summary>
	public bool Can()
	{
		if (_adapter.SelectedItems.Length != 1)
			return false;

		ICFCItem item = _adapter.Host.ImplementationObject.Find(_adapter.SelectedItems[0]);
		bool isPin = item is ICFCPin;
		bool isConnectionMark = false;
		Guid typeId = TypeGuidAttribute.FromObject(item).Guid;
		if (typeId == APEnvironment.CFCSourceConnectionMarkTypeGuid
			|| typeId == APEnvironment.CFCSinkConnectionMarkTypeGuid)
		{
			isConnectionMark = true;
		}

		return isPin || isConnectionMark;
	}

	public bool Is()
	{
		return false;
	}

	public bool OfflineOnly
	{
		get
		{
			// Selection only changes what is selected and records no action, so this command is
			// allowed online as well.
			return false;
		}
	}

	public void Do(Action<IUndoableAction> action)
	{
		if (_adapter.SelectedItems.Length != 1)
			return;

		// Output and InOut pins use one adapter selection routine and Input pins another. Marks
		// use their own variants, and other item types do nothing.
		ICFCItem item = _adapter.Host.ImplementationObject.Find(_adapter.SelectedItems[0]);
		if (item is ICFCPin) {
			ICFCPin pin = item as ICFCPin;
			if (pin == null)
				return;
			switch (pin.Direction) {
				case PinDirection.Output:
				case PinDirection.InOut:
					_adapter.SelectConnectedOutputPins();
					break;
				case PinDirection.Input:
					_adapter.SelectConnectedInputPins();
					break;
			}
		} else {
			Guid typeId = TypeGuidAttribute.FromObject(item).Guid;
			if (typeId == APEnvironment.CFCSourceConnectionMarkTypeGuid) {
				_adapter.SelectConnectedInputPinsSourceConnectionMark();
			} else if (typeId == APEnvironment.CFCSinkConnectionMarkTypeGuid) {
				_adapter.SelectConnectedOutputPinSinkConnectionMark();
			}
		}
	}
}

private partial class AddInputPinToComplexElementExecutorImpl : ICommandExecutor
{
	private GfxEdAdapter _adapter;

	internal AddInputPinToComplexElementExecutorImpl(GfxEdAdapter adapter)
	{
		if (adapter == null)
			throw new ArgumentNullException("adapter");
		_adapter = adapter;
	}

	public bool Can()
	{
		// Enabled only for exactly one selected element that can take one more input. Example:
		// MaxInputPinCount 4 allows it at 3 inputs (3+1 ≤ 4) but not at 4.
		if (_adapter.SelectedItems == null)
			return false;

		if (_adapter.SelectedItems.Length == 1) {
			long selectedItems = _adapter.SelectedItems[0];
			ICFCElement element = _adapter.Host.ImplementationObject.Find(selectedItems) as ICFCElement;

			if (element != null
				&& element.Inputs.Count + 1 <= element.MaxInputPinCount)
			{
				return true;
			}
			return false;
		}
		return false;
	}

	public bool Is()
	{
		return false;
	}

	public bool OfflineOnly
	{
		get
		{
			return true;
		}
	}
}
        #endregion
    }
}
