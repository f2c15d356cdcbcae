/*
 * Wraps one IOnlineVarRef and forwards value, expression, state, suspend, resume and release to
 * it. It also keeps a separate IVarRef, which VarRef returns and which FlowControl and Reached
 * query. Changed events from the wrapped reference are raised again with this wrapper as sender,
 * so subscribers only ever see the wrapper. Writing is not supported: Writeable and Forced report
 * false, raw and prepared values read as null, and their setters discard what they are given.
 */
using System;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.OnlineManager {

	/// <summary>
	/// Dieses Objekt hält einen IOnlineVarRef und reicht alle Anfragen durch
	/// Damit werden ComplexOnlineVarRefs ermöglicht, die aus verschiedenen echten bestehen
	/// </summary>
	internal class ComplexOnlineVarRef : IOnlineVarRef5, IMonitoringExpression {

		private IOnlineVarRef _varref;
		private object _tag;
		private IVarRef _vvarref;	// Variablenreferenz des urspruenglichen Aufrufes

		/// <summary>
		/// The handler is attached here, so varref must not be null. Release only forwards to the
		/// wrapped reference and does not detach this handler.
		/// </summary>
		internal ComplexOnlineVarRef(IOnlineVarRef varref, IVarRef varref2) {
			this._varref = varref;
			this._varref.Changed += new OnlineVarRefEventHandler(_varref_Changed);
			this._vvarref = varref2;
		}

		void _varref_Changed(IOnlineVarRef varRef) {
			if (Changed != null)
				Changed(this);
		}

		/// <summary>
		/// byRaw is ignored; only OnChangingPreparedValues is raised, with null in place of a
		/// variable reference.
		/// </summary>
		public void SetPreparedRawValue(byte[] byRaw) {
			if (OnChangingPreparedValues != null) {
				OnChangingPreparedValues(this, null);
			}
		}

		public bool Writeable {
			get { return false; }
		}

		public event OnChangingPreparedValuesEventHandler OnChangingPreparedValues;


		public object Tag {
			get { return _tag; }
			set { _tag = value; }
		}

		public IExpression Expression {
			get { return _varref.Expression;  }
		}


		/// <summary>
		/// Nothing in the class assigns this field, so Timestamp always reads DateTime.MinValue.
		/// </summary>
		private DateTime _timeStamp = DateTime.MinValue;
		public DateTime Timestamp {
			get { return this._timeStamp; }
		}


		public VarRefState State {
			get {
				return _varref.State;
			}
			// Assigned states are discarded; reads always come from the wrapped reference.
			set {
			}
		}

		protected void OnStateChanged() {
			RaiseChanged();
		}

		internal void RaiseChanged() {
			if (Changed != null)
				Changed(this);
		}


		public bool Forced {
			get { return false; }
		}

		public object Value {
			get { return _varref.Value; }
		}

		public byte[] RawValue {
			get { return null; }
		}
		public object PreparedValue {
			get { return null; }
			set { }
		}
		public byte[] PreparedRawValue {
			get { return null; }
		}

		public void SuspendMonitoring() {
			_varref.SuspendMonitoring();
		}

		public void ResumeMonitoring() {
			_varref.ResumeMonitoring();
		}

		public string GetStateMessage() {
			return "";
		}

		public void Release() {
			_varref.Release();
		}

		public event OnlineVarRefEventHandler Changed;

		bool IMonitoringExpression.Forced {
			get {
				return false;
 			}
			set {
           	}
		}

		public bool MonitoringSuspended {
			// Suspension is not tracked here; it is true only while the wrapped reference reports
			// VarRefState.Suspended.
			get { return _varref.State == VarRefState.Suspended;}
		}

		byte[] IMonitoringExpression.RawValue {
			get { return null; }
			set { }
		}

		public IVarRef VarRef {
			get { return _vvarref; }
		}

		public bool FlowControl {
			get { return _vvarref is IFlowVarRef; }
		}

		public bool Reached {
			get {
				// Reached is false for any reference that is not an IFlowVarRef, and otherwise
				// mirrors that flow reference's own Reached value.
				if (!(_vvarref is IFlowVarRef)){
					return false;
				}
				return (_vvarref as IFlowVarRef).Reached;
			}
		}

		private String _stWatchExpression = String.Empty;
		public String WatchListExpression
		{
			get { return _stWatchExpression; }
			set { _stWatchExpression = value; }
		}
	}

}
