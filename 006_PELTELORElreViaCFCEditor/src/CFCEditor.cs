using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// The CFC editor control: it shows the chart of its adapter and runs the editor commands on it.
	/// Each command asks the adapter's executor whether it can run and hands the actions it creates
	/// to the host, which records them for undo.
	/// </summary>
	internal class CFCEditor : UserControl
	{
		private GfxEdAdapter _adapter;
		private readonly MessageIndicationController _messageIndicationController = new MessageIndicationController();

		/// <summary>
		/// The adapter between the chart's implementation object and the graphical control.
		/// </summary>
		internal GfxEdAdapter Adapter
		{
			get { return _adapter; }
			set { _adapter = value; }
		}

		/// <summary>
		/// True while the edited object is excluded from the build.
		/// </summary>
		internal bool IsExcludedFromBuild { get; set; }

		internal MessageIndicationController MessageIndicationController
		{
			get { return _messageIndicationController; }
		}

		internal void UnlockConnections()
		{
			if (_adapter != null)
				_adapter.UnlockConnections(_adapter.SelectedConnections);
		}

		private bool Can(ICommandExecutor executor)
		{
			return _adapter != null && executor != null && executor.Can()
				&& !(executor.OfflineOnly && _adapter.Host.OnlineState.OnlineApplication != Guid.Empty);
		}

		private void Do(ICommandExecutor executor)
		{
			if (Can(executor))
				_adapter.Host.PerformActions(executor, true, false);
		}

		internal bool CanMoveUp { get { return Can(_adapter?.MoveUpExecutor); } }
		internal void MoveUp() { Do(_adapter?.MoveUpExecutor); }

		internal bool CanMoveDown { get { return Can(_adapter?.MoveDownExecutor); } }
		internal void MoveDown() { Do(_adapter?.MoveDownExecutor); }

		internal bool CanSendToFront { get { return Can(_adapter?.SendToFrontExecutor); } }
		internal void SendToFront() { Do(_adapter?.SendToFrontExecutor); }

		internal bool CanSendToBack { get { return Can(_adapter?.SendToBackExecutor); } }
		internal void SendToBack() { Do(_adapter?.SendToBackExecutor); }

		internal bool CanOrderByDataFlow { get { return Can(_adapter?.OrderByDataFlowExecutor); } }
		internal void OrderByDataFlow() { Do(_adapter?.OrderByDataFlowExecutor); }

		internal bool CanOrderByTopology { get { return Can(_adapter?.OrderByTopologyExecutor); } }
		internal void OrderByTopology() { Do(_adapter?.OrderByTopologyExecutor); }

		internal bool CanResetPins { get { return Can(_adapter?.ResetPinsExecutor); } }
		internal void ResetPins() { Do(_adapter?.ResetPinsExecutor); }

		internal bool CanRemoveUnusedPins { get { return Can(_adapter?.RemoveUnusedPinsExecutor); } }
		internal void RemoveUnusedPins() { Do(_adapter?.RemoveUnusedPinsExecutor); }

		internal bool CanEditParameters { get { return Can(_adapter?.EditParametersExecutor); } }
		internal void EditParameters() { Do(_adapter?.EditParametersExecutor); }

		internal bool CanSetResetRef(SetResetRef setResetRef)
		{
			return _adapter != null && _adapter.SetResetRefExecutor.Can(setResetRef);
		}

		internal bool IsSetResetRef(SetResetRef setResetRef)
		{
			return _adapter != null && _adapter.SetResetRefExecutor.Is(setResetRef);
		}

		internal void SetResetRef(SetResetRef setResetRef)
		{
			if (!CanSetResetRef(setResetRef))
				return;
			IHost host = _adapter.Host;
			host.BeginCompoundAction();
			try
			{
				_adapter.SetResetRefExecutor.Do(setResetRef, action => host.PerformAction(action, true, false));
			}
			finally
			{
				host.EndCompoundAction();
			}
		}
	}
}
