/*
 * Minimal monitoring expression that an online application fills with a raw value for one variable
 * reference. The handles it hands out are tracked by weak references, and each state, reached or
 * value change notifies every live handle through RaiseChanged. A separate weak list of monitoring
 * handles decides whether monitoring is suspended. When that list is empty or the expression was
 * invalidated, state writes are forced to Suspended first and value writes are ignored. Releasing
 * handles until none are left raises NoMoreOnlineVarRefs.
 */
using System.Collections.Generic;
using System;
using IEC = PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CoreDump
{
	internal class OnlineVariable : IMonitoringExpression3
	{
		#region members
		/// <summary>
		/// Handles that called ResumeMonitoring; when this list is empty, monitoring counts as
		/// suspended.
		/// </summary>
		private LList<WeakReference> _monitoringRefs = new LList<WeakReference>(2);
		/// <summary>
		/// Every handle made by CreateOnlineVarRef, held weakly so that handles can be collected
		/// without ReleaseVarRef.
		/// </summary>
		private LList<WeakReference> _onlineVarRefs = new LList<WeakReference>(2);
		private IVarRef _varRef;
		private VarRefState _state;
		private DateTime _timeStamp = new DateTime();
		private bool _bReached;
		private IAddressInfo _addressInfo;
		private byte[] _byRaw;
		/// <summary>
		/// Tag storage, created lazily on the first SetMonitoringExpressionTag.
		/// </summary>
		private LDictionary<Object, Object> _dicSomething;
		private bool _bInvalidated;
		#endregion
		#region methods
		internal OnlineVariable( IVarRef varRef, IAddressInfo addressInfo )
		{
			_varRef = varRef;
			_state = VarRefState.Executing;
			_timeStamp = DateTime.Now;
			_addressInfo = addressInfo;
		}

		/// <summary>
		/// The flag is never cleared, so afterwards State reads Unknown, MonitoringSuspended is
		/// true and ResumeMonitoring is ignored.
		/// </summary>
		internal void Invalidate()
		{
			_bInvalidated = true;
			State = VarRefState.Unknown;
		}

		internal string GetStateMessage()
		{
			if ( _bInvalidated )
			{
				string stateMessage = "Invalid ref";
				return stateMessage;
			}
			return _state.ToString();
		}

		internal IAddressInfo AddressInfo 
		{
			get
			{ 
				return _addressInfo;
			}
		}

		/// <summary>
		/// Walks backwards so that RemoveAt does not skip the next entry.
		/// </summary>
		protected void CleanWeakReferenceList(System.Collections.IList list)
		{
			for ( int i = list.Count - 1; i >= 0; i-- )
			{
				if (((WeakReference)list[i]).Target == null)
				{
					list.RemoveAt( i );
				}
			}
		}

		/// <summary>
		/// Notifies each live handle and prunes collected ones in the same backward pass.
		/// </summary>
		protected void OnStateChanged()
		{
			// Cleanup weak references
			for ( int i = _onlineVarRefs.Count - 1; i >= 0; i-- )
			{
				OnlineVarRef varRef = (OnlineVarRef)_onlineVarRefs[i].Target;
				if ( varRef == null )
				{
					_onlineVarRefs.RemoveAt( i );
				}
				else
				{
					varRef.RaiseChanged();
				}
			}
		}

		// Event to notify OnlineApplication when the last OnlineVarRef is disposed 
		protected void RaiseNoMoreOnlineVarRefs()
		{
			if (NoMoreOnlineVarRefs != null)
				NoMoreOnlineVarRefs(this, new EventArgs());
		}

		internal event EventHandler NoMoreOnlineVarRefs;
		#endregion

		private void TestCreateDictionary()
		{
			if (_dicSomething == null)
				_dicSomething = new LDictionary<object,object>();
		}

		public bool HasMonitoringExpressionTag(object key)
		{
			if (_dicSomething == null)
				return false;
			return _dicSomething.ContainsKey(key);
		}
		public object GetMonitoringExpressionTag(object key)
		{
			if ((_dicSomething == null) || (!_dicSomething.ContainsKey(key)))
				return null;
			return _dicSomething[key];
		}
		public void SetMonitoringExpressionTag(object key, object value)
		{
			TestCreateDictionary();
			_dicSomething[key] = value;
		}

		#region IMonitoringExpression Members

		public DateTime Timestamp
		{
			get { return _timeStamp; }
		}

		/// <summary>
		/// Invalidation wins first; a reference with a constant value always reads Ok; otherwise
		/// the stored state is returned.
		/// </summary>
		public VarRefState State
		{
			get
			{
				if ( _bInvalidated )
				{
					return VarRefState.Unknown;
				}
				if ( _varRef.ConstantValue != null )
				{
					return VarRefState.Ok;
				}
				return _state;
			}
			set
			{
				_timeStamp = DateTime.Now;

				// Writing Suspended while suspended finds no difference below, so no change event
				// is raised; any other value replaces the forced Suspended.
				if ( MonitoringSuspended )
				{
					// State immer auf Suspendet setzen
					_state = VarRefState.Suspended;
				}

				if ( _state != value )
				{
					_state = value;
					OnStateChanged();
				}
			}
		}

		public bool Forced
		{
			get { return false; }
			set { }
		}

		public object PreparedValue
		{
			get { return null; }
			set
			{
			}
		}

		public object Value
		{
			get { return 0; }
		}

		public void ResumeMonitoring( IOnlineVarRef varRef )
		{
			if (_bInvalidated == false)
			{
				_monitoringRefs.Add( new WeakReference( varRef ) );
				// Resuming a suspended expression moves it back to Executing.
				if (State == VarRefState.Suspended)
				{
					State = VarRefState.Executing;
				}
			}
		}

		public void SuspendMonitoring( IOnlineVarRef varRef )
		{
			for ( int i = 0; i < _monitoringRefs.Count; i++ )
			{
				WeakReference entry = _monitoringRefs[i];
				// Only the first matching entry is removed, so a handle that resumed twice stays
				// registered once.
				if ( object.ReferenceEquals( entry.Target, varRef ) )
				{
					_monitoringRefs.RemoveAt( i );
					break;
				}
			}

			if ( MonitoringSuspended )
			{
				State = VarRefState.Suspended;
			}
		}

		public bool MonitoringSuspended
		{
			get
			{
				// If the expression has been invalidated then all monitored objects have
				// to be informed that the monitoring has been suspended. Therefore return
				// true to indicate that the treatment independet whether MonitoringSuspended
				// is called befor or after a patch file has been updated:
				if ( _bInvalidated )
				{
					return true;
				}

				// Removed dead references:
				while ( _monitoringRefs.Count > 0 && _monitoringRefs[0].Target == null)
				{
					_monitoringRefs.RemoveAt(0);
				}
				return _monitoringRefs.Count == 0;
			}
		}

		public IOnlineVarRef CreateOnlineVarRef()
		{
			OnlineVarRef varRef = new OnlineVarRef(this);
			_onlineVarRefs.Add( new WeakReference( varRef ) );
			return varRef;
		}

		public void ReleaseVarRef( IOnlineVarRef onlineVarRef )
		{
			SuspendMonitoring(onlineVarRef);

			// The target is read inside try because an InvalidOperationException is treated like a
			// collected target.
			for ( int i = _onlineVarRefs.Count - 1; i >= 0; i-- )
			{
				object target = null;
				try
				{
					target = _onlineVarRefs[i].Target;
				}
				catch ( InvalidOperationException )
				{
					target = null;
				}
				if ( target == null )
				{
					_onlineVarRefs.RemoveAt( i );
				}
				else if ( object.ReferenceEquals( target, onlineVarRef ) )
				{
					_onlineVarRefs.RemoveAt( i );
				}
			}
			// The event also fires when the list was already empty before this call.
			if ( _onlineVarRefs.Count == 0 )
			{
				RaiseNoMoreOnlineVarRefs();
			}
		}

		public OnlineVarRef[] GetOnlineVarRefs()
		{
			CleanWeakReferenceList( _onlineVarRefs );

			OnlineVarRef[] result = new OnlineVarRef[ _onlineVarRefs.Count ];
			for ( int i = 0; i < _onlineVarRefs.Count; i++ )
			{
				result[i] = (OnlineVarRef)_onlineVarRefs[i].Target;
			}
			return result;
		}

		public bool Reached
		{
			get
			{ 
				return _bReached;
			}
			set 
			{
				if ( MonitoringSuspended == false )
				{
					_timeStamp = DateTime.Now;
					if ( _bReached != value )
					{
						_bReached = value;
						OnStateChanged();
					}
				}
			}
		}

		/// <summary>
		/// The getter checks the stored state rather than State, so a constant reference without a
		/// loaded value still throws.
		/// </summary>
		public byte[] RawValue
		{
			get
			{
				if ( _state != VarRefState.Ok )
				{
					throw new NoMonitoringValueException( GetStateMessage() );
				}
				return _byRaw;
			}
			set
			{
				// While suspended, writes are ignored. Otherwise the value is stored, the state is
				// forced to Ok, and handles are notified when the state or the bytes changed.
				// Example: identical bytes while already Ok only refresh the timestamp.
				if ( MonitoringSuspended == false )
				{
					_timeStamp = DateTime.Now;
					bool bValueChanged = !ArraysEqual(value, _byRaw);
					if( (_state != VarRefState.Ok) || bValueChanged )
					{
						_byRaw = value;
						VarRefState oldState = _state;
						_state = VarRefState.Ok;
						if( (oldState != _state) || bValueChanged )
						{
							OnStateChanged();
						}
					}
				}
			}
		}

		/// <summary>
		/// The same reference or two nulls compare equal; null against an array compares unequal;
		/// otherwise lengths and then each byte are compared.
		/// </summary>
		public bool ArraysEqual(byte[] a, byte[] b)
		{
			if (a == b)
				return true;

			if (a == null || b == null)
				return false;

			if(a.Length != b.Length)
				return false;

			for(int i=0;i<a.Length;i++)
				if(a[i] != b[i])
					return false;

			return true;
		}

		public byte[] PreparedRawValue
		{
			get { return new byte[0]; }
			set
			{ 
			}
		}

		public IExpression Expression
		{
			get
			{
				return _varRef.WatchExpression;
			}
		}

		/// <summary>
		/// The setter takes the address info from the new reference and resets the state to
		/// Executing, notifying handles if the state changed.
		/// </summary>
		public IVarRef VarRef
		{
			get
			{
				return _varRef;
			}
			set
			{
				_varRef = value;
				_addressInfo = _varRef.AddressInfo;
				State = VarRefState.Executing;
			}
		}
		#endregion
	}
}
