/*
 * Gives a caller its own handle on a shared OnlineVariable. It passes value, state, force and
 * raw-value access through to that variable, while keeping a per-handle suspend flag, tag and
 * watch-list text. Construction marks the handle suspended and then resumes it, so the variable is
 * told to monitor for this handle. For STRING and WSTRING types, prepared values are converted
 * between control characters and IEC $-escapes in each direction. After Release the variable is
 * null; the PreparedValue getter, Reached, FlowControl and Writeable check for this and return
 * null or false.
 */
using System;
using System.Text;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.OnlineManager {
	/// <summary>
	/// Kapselt eine OnlineVariable, basierend auf einer LanguageModelVarRef
	/// </summary>
	class OnlineVarRef : IOnlineVarRef7
	{
		bool _bSuspended;
		OnlineVariable _var;
		object _tag;

		public event OnChangingPreparedValuesEventHandler OnChangingPreparedValues;

		#region IOnlineVarRef Members

		public DateTime Timestamp {
			get { return this._var.Timestamp; }
		}

		public VarRefState State {
			get {
				// The handle's own suspension takes precedence over whatever state the shared
				// variable reports.
				if (this._bSuspended)
					return VarRefState.Suspended;
				return _var.State;
			}
			set {
				_var.State = value;
			}
		}

		public bool Forced
		{
			get { return _var.Forced; }
			set { 
				_var.Forced = value; 
			}
		}

		/// <summary>
		/// Control characters are turned into IEC escapes, so "a\tb" becomes "a$Tb" and NUL becomes
		/// "$00". Vertical tab and every other character are copied unchanged, and bIsWString is
		/// not used.
		/// </summary>
		private string ConvertEscapeSequenceToIecString(string stRealWorldString, bool bIsWString)
		{
			if (stRealWorldString == null){
				return null;
			}
			LStringBuilder stb = new LStringBuilder();
			foreach (char ch in stRealWorldString){
				switch (ch)
				{
				case '\0':
					stb.Append("$00");
					continue;

				case '\t':
					stb.Append("$T");
					continue;

				case '\f':
					stb.Append("$P");
					continue;

				case '\n':
					stb.Append("$N");
					continue;

				case '\r':
					stb.Append("$R");
					continue;

				case '\v':
				default:
					stb.Append(ch);
					continue;
				}
			}
			return stb.ToString();
		}

		/// <summary>
		/// Only $R, $N, $P and $T are decoded, in either case, so "x$ny" becomes "x\ny". Any other
		/// sequence, including "$00", stays as literal text, and bIsWString is not used.
		/// </summary>
		private string ConvertEscapeSequenceFromIecString(string stIecString, bool bIsWString)
		{
			if (stIecString == null){
				return null;
			}
			StringBuilder stb = new StringBuilder(stIecString);
			stb.Replace("$R", "\r");
			stb.Replace("$r", "\r");
			stb.Replace("$N", "\n");
			stb.Replace("$n", "\n");
			stb.Replace("$P", "\f");
			stb.Replace("$p", "\f");
			stb.Replace("$T", "\t");
			stb.Replace("$t", "\t");
			return stb.ToString();
		}
		
		public object PreparedValue
		{
			get {
				if (_var == null) {
					return null; 
				}
				// The escape conversion applies only when full type information is available and
				// the type class is String or WString; every other value is returned as stored.
				if (_var.PreparedValue is string &&  _var.VarRef != null && _var.VarRef.WatchExpression != null && _var.VarRef.WatchExpression.Type != null) {
					if ( (_var.VarRef.WatchExpression.Type).Class == TypeClass.WString ||  (_var.VarRef.WatchExpression.Type).Class == TypeClass.String ) {
						return this.ConvertEscapeSequenceToIecString((string)_var.PreparedValue, ( (_var.VarRef.WatchExpression.Type).Class == TypeClass.WString));
					}
				}
				return _var.PreparedValue;
			}
			set {
				if (value is string &&  _var.VarRef != null && _var.VarRef.WatchExpression != null && _var.VarRef.WatchExpression.Type != null) {
					if ( (_var.VarRef.WatchExpression.Type).Class == TypeClass.WString ||  (_var.VarRef.WatchExpression.Type).Class == TypeClass.String ) {
						_var.PreparedValue = this.ConvertEscapeSequenceFromIecString((string)value, ( (_var.VarRef.WatchExpression.Type).Class == TypeClass.WString));
					}
					else	{
						_var.PreparedValue = value;
					}
				}
				else {
					_var.PreparedValue = value;
				}
				// The event is raised only after walking from the variable's application up
				// through the parent objects until a parent GUID is empty. If any object on that
				// path is of a hidden object type, or any hidden-object adorner says it should be
				// hidden, notification is skipped. Any exception during the walk also skips the
				// event silently, but the prepared value has already been stored.
				if ( OnChangingPreparedValues != null )
				{
					int nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
					try
					{
						Guid owner = _var.VarRef.ApplicationGuid;
						do
						{
							IMetaObjectStub mosOwner = APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, owner);
							if (typeof(IHiddenObject).IsAssignableFrom(mosOwner.ObjectType)) //we will skip empty hidden objects
							{
								return;
							}
							if (System.Linq.Enumerable.Any(APEnvironment.HiddenObjectAdorners, hoa => hoa.ShouldBeHidden(mosOwner)))
							{
								return;
							}
							owner = mosOwner.ParentObjectGuid;
						}
						while (owner!=Guid.Empty);
						OnChangingPreparedValues(this,_var.VarRef);
					}	
					catch
					{ 
					}
				}
			}
		}

		public object Value
		{
			get { return _var.Value; }
		}

		public void SuspendMonitoring()
		{
			// The flag makes repeated calls harmless, so the shared variable gets only one suspend
			// per handle until it is resumed.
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
				// Raising Changed after resuming lets subscribers pick up the value monitored
				// since the resume.
				RaiseChanged();
			}
		}

		public string GetStateMessage()
		{
			return _var.GetStateMessage();
		}

		public void Release()
		{
			// Release nulls _var, so a second call throws ObjectDisposedException; most other
			// members then fail because they use _var without a null check.
			if (_var == null)
			{
				throw new ObjectDisposedException("Attempt to release an OnlineVarRef more than once.");
			}

			_var.ReleaseVarRef(this);
			_var = null;
		}

		public bool Reached {
			get {
				if (_var == null){
					return false;
				}
				return ( (_var.VarRef) is IFlowVarRef) && _var.Reached;
			}
		}

		public bool FlowControl {
			get {
				if (_var == null){
					return false;
				}
				return ( (_var.VarRef) is IFlowVarRef);
			}
		}
		#endregion
		#region IOnlineVarRef2 Members
		
		public byte[] RawValue
		{
			get { return _var.RawValue; }
			set { _var.RawValue = value; }
		}

		public byte[] PreparedRawValue
		{
			get { return _var.PreparedRawValue; }
		}

		public IExpression Expression { 
			get { return _var.Expression;  }
		}
		
		#endregion
		#region IOnlineVarRef3 Members

		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		#endregion

		public event OnlineVarRefEventHandler Changed;

		private string _stWatchExpression = string.Empty;
		internal OnlineVarRef(OnlineVariable ov) { 
			this._var = ov;
			// The flag is set to true first so that ResumeMonitoring passes its guard and
			// registers this handle with the variable. Its Changed event fires while no subscriber
			// can be attached yet.
			this._bSuspended = true;
			ResumeMonitoring();
		}

		internal OnlineVariable Variable { 
			get{ return this._var; } 
		}


        
		internal void RaiseChanged()  {
			if (Changed != null)
				Changed(this);
		}


		#region IOnlineVarRef4 Members

		public bool Writeable
		{
			get {
				if (_var == null)
					return false;

			    // Checks run in order: a missing reference or address, or a constant, gives false.
			    // Property addresses are writable only when both accessor offsets are
			    // non-negative; for example, OffsetGet 4 with OffsetSet -1 gives false. Other
			    // addresses are writable only if they are one of the listed address kinds.
			    IVarRef varref = _var.VarRef;
				if (varref == null || varref.AddressInfo == null)
					return false;

				if (varref.GetFlag(VarRefFlag.Constant))
					return false;

				if (varref is IComplexAddressInfo)
					return false;

				if (varref.AddressInfo is IPropertyAddressInfo) {
					IPropertyAddressInfo info = varref.AddressInfo as IPropertyAddressInfo;
					return (info.OffsetGet >= 0) && !(info.OffsetSet<0);
				}
				else if (varref.AddressInfo is IPropertyAddressInfoExtended) {
					IPropertyAddressInfoExtended infoX = varref.AddressInfo as IPropertyAddressInfoExtended;
					return (infoX.VFTableOffsetGet >= 0) && !(infoX.VFTableOffsetSet < 0);
				}
				else
					return varref.AddressInfo is IAbsoluteAddressInfo || 
						varref.AddressInfo is IStackRelativeAddressInfo ||
						varref.AddressInfo is IPropertyAddressInfo	||
						varref.AddressInfo is IArrayAccessAddressInfo ||
						varref.AddressInfo is IDeRefAccessInfo ||
						varref.AddressInfo is IBitAddressInfo ||
						varref.AddressInfo is ICompoAddressInfo;
			}
		}

		public void SetPreparedRawValue(byte[] byRaw)
		{
			_var.PreparedRawValue = byRaw;
		}
        
		#endregion



		#region IOnlineVarRef5 Members

		public String WatchListExpression
		{
			get { return _stWatchExpression; }
			set { _stWatchExpression = value; }
		}

		#endregion

		#region IOnlineVarRef7 Members

		public IMonitoringExpression3 GetMonitoringExpression()
		{
			// Returns the shared variable itself, not a copy, so changes made through it affect
			// every handle on that variable.
			return _var;
		}

		#endregion

		public void ResetMonitoringValue()
		{
			_var.ResetMonitoringValue();
		}

	}
}
