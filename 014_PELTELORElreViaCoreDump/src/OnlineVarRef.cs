/*
 * Wraps one OnlineVariable for a caller. Reads pass through to the variable, while the reference
 * keeps its own suspended flag and tells the variable when it starts or stops monitoring. Suspend
 * and Resume act only when the flag changes, so repeated calls never register or unregister twice.
 * After Release the link is cleared, and PreparedValue, Reached and FlowControl check for that.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
	/// <summary>
	/// A reference onto an online variable of the core dump: its state, value and raw bytes are
	/// the variable's; a suspended reference reports Suspended and does not keep the variable
	/// monitored.
	/// </summary>
	internal class OnlineVarRef : IOnlineVarRef2
	{
		private OnlineVariable _var;
		private bool _bSuspended;

		/// <summary>
		/// The prepared-value change event keeps no handlers: adding or removing one does nothing.
		/// </summary>
		public event OnChangingPreparedValuesEventHandler OnChangingPreparedValues { add { } remove { } }

		public event OnlineVarRefEventHandler Changed;

		internal OnlineVarRef(OnlineVariable ov)
		{
			_var = ov;
			// Starts suspended; ResumeMonitoring registers the reference with the variable.
			_bSuspended = true;
			ResumeMonitoring();
		}

		public DateTime Timestamp
		{
			get { return _var.Timestamp; }
		}

		public VarRefState State
		{
			get { return _bSuspended ? VarRefState.Suspended : _var.State; }
			// Setting writes the variable's state even while this reference is suspended, so the
			// getter may still report Suspended.
			set { _var.State = value; }
		}

		public bool Forced
		{
			get { return _var.Forced; }
		}

		public object PreparedValue
		{
			get { return _var == null ? null : _var.PreparedValue; }
			set { _var.PreparedValue = value; }
		}

		public object Value
		{
			get { return _var.Value; }
		}

		public byte[] RawValue
		{
			get { return _var.RawValue; }
		}

		public byte[] PreparedRawValue
		{
			get { return _var.PreparedRawValue; }
		}

		public IExpression Expression
		{
			get { return _var.Expression; }
		}

		public bool Reached
		{
			get { return _var != null && _var.VarRef is IFlowVarRef && _var.Reached; }
		}

		public bool FlowControl
		{
			get { return _var != null && _var.VarRef is IFlowVarRef; }
		}

		public void SuspendMonitoring()
		{
			if (!_bSuspended)
			{
				_bSuspended = true;
				_var.SuspendMonitoring(this);
			}
		}

		public void ResumeMonitoring()
		{
			if (_bSuspended)
			{
				_bSuspended = false;
				_var.ResumeMonitoring(this);
				// Raised after registering, so handlers read values from a monitored variable.
				RaiseChanged();
			}
		}

		public string GetStateMessage()
		{
			return _var.GetStateMessage();
		}

		public void Release()
		{
			if (_var == null)
				throw new ObjectDisposedException("Attempt to release an OnlineVarRef more than once.");
			_var.ReleaseVarRef(this);
			// Clearing the link makes a second Release throw instead of releasing the variable
			// twice.
			_var = null;
		}

		internal void RaiseChanged()
		{
			if (Changed != null)
				Changed(this);
		}
	}
}
