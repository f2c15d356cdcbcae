/*
 * Keeps one registry that maps variable references to online variables, so repeated watch requests
 * for an equal reference share one monitored OnlineVariable and each call only hands out a new
 * handle. CreateWatch checks a language-model reference, looks it up, and on a miss creates the
 * variable and registers it with the owning online application. CreateParameterWatch builds a
 * device parameter reference and registers it with the online device instead. The remove and clear
 * methods take entries out of the registry and, except RemoveVarRef and the parameterless
 * ClearWatches, unregister them from the application. ParameterAddressInfo and ParameterVarRef
 * compare by value so they can serve as registry keys.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.OnlineManager
{
	internal class Monitoring
	{
		public Monitoring(OnlineManager om)
		{
			_onlineManager = om;
			_calculator = APEnvironment.TryCreateAddressCalculator();
		}
		
		/// <summary>
		/// Complex address infos skip validation and the registry, so each call gets a fresh proxy
		/// handle. Other references are validated, then reused or created, and a new handle is
		/// returned from the shared variable.
		/// </summary>
		public PELTELOR.ElreVia.Core.Online.IOnlineVarRef CreateWatch(IVarRef varRef)
		{
		    // EA 4718
		    if (varRef.AddressInfo is IComplexAddressInfo)
				return new ComplexOnlineVarRef((varRef.AddressInfo as IComplexAddressInfo).VarRefProxy, varRef);
			OnlineVariable v = null;
			if (!_bInitialized)
				Initialize();

			if (varRef.AddressInfo == null || varRef.GetFlag(VarRefFlag.Invalid)) 
			    throw new InvalidVarRefException(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Monitoring_InvalidExpression"));
			
			// Rejects any reference whose address info reports a Size above 32767.
			if (varRef.AddressInfo.Size > 32767)
    			throw new InvalidVarRefException(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Monitoring_ExpressionTooLarge"));
			
			// A property reference passes only if property monitoring or implicit monitoring is
			// active, and property-by-call is refused for user-defined types unless the address
			// info is IPropertyAddressInfoExtended.
			if (varRef.GetFlag(VarRefFlag.MustEvaluateProperty))
			{
			    // property or access (expression will be used to further evaluate address infor)
			    if (varRef.GetFlag(VarRefFlag.PropertyMonitoringActive))
			    {
			        // property by call
			        if (!(varRef.AddressInfo is IPropertyAddressInfoExtended) &&
			            varRef.WatchExpression.Type != null && varRef.WatchExpression.Type.Class == TypeClass.UserDefined)
			        {
			            throw new InvalidVarRefException(Strings.Monitoring_PropertyByCallNotForUserdef);
			        }
			    }
			    else if (!varRef.GetFlag(VarRefFlag.ImplicitMonitoringActive))
			    {
  			        throw new InvalidVarRefException(Strings.Monitoring_PropertyMonitoringNotActivated);
			    }
			}
			else if (_calculator != null && varRef.WatchExpression is IAddressExpression)
			{
			    // completed in e.g. SG4: recalculate address for direct variables (detects not existing local variables in POUs running in other threads)
			    ICompileContext context = (APEnvironment.LanguageModelMgr as PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager5).GetCompileContext(varRef.ApplicationGuid);
                // Without a compile context for the application, no recalculation is done and the
                // watch goes ahead.
                if (context != null)
                {
                    IMessage msg = null;
                    bool error = false;
                    bool noContext = false;
                    string errmsg = string.Empty;
                    // Only the noContext outcome turns the calculator message into a rejection;
                    // the error flag alone does not. Any exception thrown by the calculation
                    // rejects the watch with its message.
                    try
		            {
			            _calculator.CalculateAddress(ref msg, ref error, ref noContext, varRef.Position, context, ((IAddressExpression)varRef.WatchExpression).DirectAddress, null);
			            if (noContext)
                            errmsg = msg.Text;
		            }
		            catch (Exception ex)
		            {
                        errmsg = ex.Message;
		            }
		            if (!string.IsNullOrEmpty(errmsg))
		                throw new InvalidVarRefException(errmsg);
                }
			}
			
			// On a hit the existing variable is kept and is not registered with the application
			// again.
			_ldictVarRefToOnlineVariable.TryGetValue(varRef, out v);
			
			if (v == null)
			{
			    v = new OnlineVariable(varRef, this, varRef.AddressInfo);
				// If the application is not online, the new variable is still stored in the
				// registry but nothing monitors it yet.
				IOnlineApplication app = _onlineManager.GetApplication(varRef.ApplicationGuid);
				if (app != null)
				{
				    // Flow references go to the flow list of an IOnlineApplication13. An
				    // application without that interface leaves the flow variable stored but not
				    // registered.
				    if (varRef is IFlowVarRef) // #3747
				    {
				        if (app is IOnlineApplication13)
				            (app as IOnlineApplication13).AddFlowExpression(v);
				    }
				    else
					    app.AddMonitoringExpression(v);
				}
			}
			else
			{
				// Removing and adding again stores the reference passed now as the key, since an
				// equal key may be a different object.
				_ldictVarRefToOnlineVariable.Remove(varRef);
			}
			
			_ldictVarRefToOnlineVariable.Add(varRef, v);
			return v.CreateOnlineVarRef();
		}
		
		public PELTELOR.ElreVia.Core.Online.IOnlineVarRef CreateParameterWatch(Guid guidDevice, int nModuleId, long lParameterId, int nBitOffset, string stType)
		{
		    throw new NotSupportedException("This method is not supported any more. Please use CreateParameterWatch defined in IOnlineManager3 instead");
		}

        // #4418
		public PELTELOR.ElreVia.Core.Online.IOnlineVarRef2 CreateParameterWatch(Guid guidDevice, int nModuleType, int nInstance, long lParameterId, int nBitOffset, string stType, bool bClientControlled)
		{
			IParameterAddressInfo addrInfo = new ParameterAddressInfo(nModuleType, nInstance, lParameterId, nBitOffset, stType);
			ParameterVarRef varRef = new ParameterVarRef(guidDevice, addrInfo);
            OnlineVariable v = null;

            if (!_bInitialized)
                Initialize();

            if (bClientControlled)
            {
                v = new OnlineParameter(varRef, this, addrInfo, true);
            }
            else
            {
                _ldictVarRefToOnlineVariable.TryGetValue(varRef, out v);

                if (v == null)
                {
                    v = new OnlineParameter(varRef, this, addrInfo, false);

                    // No VarRefParsing is needed for parameter watches, IOnlineDevice.AddMonitoringExpression
                    // is called directly to avoid the instantiation of variables
                    IOnlineDevice5 device = _onlineManager.GetOnlineDevice(guidDevice) as IOnlineDevice5;
                    // A missing device, or one that is not IOnlineDevice5, still leaves the
                    // parameter stored in the registry.
                    if (device != null)
                        device.AddMonitoringExpression(v);

                    _ldictVarRefToOnlineVariable.Add(varRef, v);
                }
            }
            return v.CreateOnlineVarRef();
		}
		
		/// <summary>
		/// Collapses handles to distinct expressions keyed by their variable reference, so two
		/// handles on one variable yield one entry. IOnlineVarRef6 is tested first, so a handle
		/// that is also of another listed type is treated as IOnlineVarRef6. Any other handle type
		/// raises ArgumentException naming its index.
		/// </summary>
		public PELTELOR.ElreVia.Core.Online.IMonitoringExpression[] GetMonitoringExpressions(PELTELOR.ElreVia.Core.Online.IOnlineVarRef[] variables)
		{
			if (variables == null)
				throw new ArgumentNullException("variables");
				
			LDictionary<PELTELOR.ElreVia.Core.LanguageModel.IVarRef, object> ldict = new LDictionary<PELTELOR.ElreVia.Core.LanguageModel.IVarRef, object>();
			
			for (int i = 0; i < variables.Length; i++)
			{
				IOnlineVarRef varRef = variables[i];
				if (varRef is IOnlineVarRef6)
				{
					IMonitoringExpression3 mon = (varRef as IOnlineVarRef6).GetMonitoringExpression();
					if (!ldict.ContainsKey(mon.VarRef))
						ldict.Add(mon.VarRef, mon);
				}
				// EA 4718
				else if (varRef is ComplexOnlineVarRef)
				{
                    ComplexOnlineVarRef onlineProxyVarRef = varRef as ComplexOnlineVarRef;
					if (!ldict.ContainsKey(onlineProxyVarRef.VarRef))
						ldict.Add(onlineProxyVarRef.VarRef, onlineProxyVarRef);
				}
				else if (varRef is OnlineVarRef)
				{
					OnlineVarRef onlineVarRef = varRef as OnlineVarRef;
					if (!ldict.ContainsKey(onlineVarRef.Variable.VarRef))
						ldict.Add(onlineVarRef.Variable.VarRef, onlineVarRef.Variable);
				}
				else
				{
					throw new ArgumentException(String.Format("The OnlineVarRef at position {0} was not created by the OnlineManager.", i), "variables");
				}
			}
			
			IMonitoringExpression[] monvars = new IMonitoringExpression[ldict.Count];
			ldict.Values.CopyTo(monvars, 0);
			return monvars;
		}

		/// <summary>
		/// Null or unknown references are ignored. The entry is removed however many handles were
		/// created from it.
		/// </summary>
		public void RemoveWatch(IVarRef varRef)
		{
			if (varRef != null && _ldictVarRefToOnlineVariable.ContainsKey(varRef))
			{
				OnlineVariable v = _ldictVarRefToOnlineVariable[varRef];
				IOnlineApplication app = _onlineManager.GetApplication(varRef.ApplicationGuid);
				if(app != null && v != null)
				{
                    if (varRef is IFlowVarRef) // #3573
                    {
                        if (app is IOnlineApplication13)
                            (app as IOnlineApplication13).RemoveFlowExpression(v);
                    }
                    else
					    app.RemoveMonitoringExpression(v);
				}
				
				_ldictVarRefToOnlineVariable.Remove(varRef);
			}
		}
		
		/// <summary>
		/// Drops only the registry entry; the variable stays registered with its application.
		/// </summary>
		public void RemoveVarRef(IVarRef varref)
		{
			_ldictVarRefToOnlineVariable.Remove(varref);
		}
		
		/// <summary>
		/// Keys are collected and removed after the loop because changing the dictionary while
		/// enumerating it would throw. An exception on one entry is written to debug output and the
		/// loop goes on. If Invalidate throws, that key is not removed; if unregistering throws, it
		/// is.
		/// </summary>
		internal void ClearWatches(Guid guidApplication)
		{
			LList<object> llistVarRefsToRemove = new LList<object>();
			IOnlineApplication onlineApplication = _onlineManager.GetApplication(guidApplication);
			foreach (KeyValuePair<object, OnlineVariable> kvPair in _ldictVarRefToOnlineVariable)
			{
				try
				{
					OnlineVariable v = kvPair.Value;
					if (v.VarRef.ApplicationGuid == guidApplication)
					{
						v.Invalidate();
						llistVarRefsToRemove.Add(kvPair.Key);

						if (onlineApplication != null)
                        {
                            if (kvPair.Key is IFlowVarRef) // #3573
                            {
                                if (onlineApplication is IOnlineApplication13)
                                    (onlineApplication as IOnlineApplication13).RemoveFlowExpression(kvPair.Value);
                            }
                            else
							    onlineApplication.RemoveMonitoringExpression(kvPair.Value);
                        }
					}
				}
				catch (Exception ex)
				{
					System.Diagnostics.Debug.WriteLine(ex);
				}
			}
			
			foreach (object key in llistVarRefsToRemove)
			{
				_ldictVarRefToOnlineVariable.Remove(key);
			}
		}
		
		/// <summary>
		/// Empties the registry without invalidating or unregistering any variable.
		/// </summary>
		internal void ClearWatches()
		{
			_ldictVarRefToOnlineVariable.Clear();
		}
		
		/// <summary>
		/// Gathers the handles of every variable of one application that has a prepared value; one
		/// variable can contribute several handles.
		/// </summary>
		internal OnlineVarRef[] GetPreparedOnlineVarRefs(Guid guidApplication)
		{
			LList<OnlineVarRef> prepared = new LList<OnlineVarRef>();
			foreach (OnlineVariable v in _ldictVarRefToOnlineVariable.Values)
			{
                if (v.VarRef.ApplicationGuid == guidApplication && v.PreparedValue != null)
				{
					prepared.AddRange(v.GetOnlineVarRefs());
				}
			}

			OnlineVarRef[] ovrs = new OnlineVarRef[prepared.Count];
			prepared.CopyTo(ovrs);
			return ovrs;
		}

        internal OnlineVarRef[] GetPreparedOnlineVarRefsForDevice(Guid guidDevice)
        {
            LList<OnlineVarRef> prepared = new LList<OnlineVarRef>();
            foreach (OnlineVariable v in _ldictVarRefToOnlineVariable.Values)
            {
                // The OnlineParameter test comes first, so the cast to ParameterVarRef is applied
                // only to parameter entries.
                if(v is OnlineParameter && ((ParameterVarRef)v.VarRef).DeviceGuid == guidDevice && v.PreparedValue != null)
                {
                    prepared.AddRange(v.GetOnlineVarRefs());
                }
            }

            OnlineVarRef[] ovrs = new OnlineVarRef[prepared.Count];
            prepared.CopyTo(ovrs);
            return ovrs;
        }

		/// <summary>
		/// Do everything that is needed when the monitoring is needed the first time.
		/// </summary>
		private void Initialize()
		{
			if (_bInitialized)
				return;
			
			_bInitialized = true;
		}

		#region	#2658, #4718
        private IAddressCalculator _calculator;
        #endregion
		private OnlineManager _onlineManager;
		private bool _bInitialized = false;
		/// <summary>
		/// Keyed by object, so lookups depend on the keys' Equals and GetHashCode; value-equal
		/// references share one entry.
		/// </summary>
		private LDictionary<object, OnlineVariable> _ldictVarRefToOnlineVariable = new LDictionary<object, OnlineVariable>();
        private LList<OnlineVariable> _lOnlineVariablesForFlow = new LList<OnlineVariable>();
	}
	
	
	/// <summary>
	/// Parses the type text into a compiled type in the constructor and derives the bit size from
	/// it. Equals accepts any IParameterAddressInfo and compares the type text with ordinal,
	/// case-sensitive equality. GetHashCode leaves the type out, so addresses that differ only in
	/// type share a hash but are not equal.
	/// </summary>
	internal class ParameterAddressInfo : IParameterAddressInfo, IAddressInfo
	{
		public ParameterAddressInfo(int nModuleType, int nInstance, long lParameterId, int nBitOffset, string stType)
		{
			_nModuleType = nModuleType;
			_nInstance = nInstance;
			_lParameterId = lParameterId;
			_nBitOffset = nBitOffset;
			_stType = stType;
			
			IScanner scanner = (APEnvironment.LanguageModelMgr as PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21).CreateScanner(_stType, false, false, false, false);
			IParser parser = (APEnvironment.LanguageModelMgr as PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21).CreateParser(scanner);
			_compiledType = parser.ParseTypeDeclaration();
			// Must run after _compiledType is set, because GetSize reads it.
			_nBitSize = GetSize(stType);
		}
		
		public override int GetHashCode()
		{
			return _lParameterId.GetHashCode()
				^ _nBitOffset.GetHashCode()
				^ _nModuleType
				^ _nInstance;
		}

		public override bool Equals(object obj)
		{
			IParameterAddressInfo addrInfo = obj as IParameterAddressInfo;
			if (addrInfo == null)
				return false;

			return addrInfo.ParameterId == _lParameterId
				&& addrInfo.BitOffset == _nBitOffset
				&& addrInfo.ModuleType == _nModuleType
                && addrInfo.ModuleInstance == _nInstance
                && addrInfo.Type == _stType;
		}
		
		public int Size
		{
            // Rounds bits up to whole bytes: a BIT gives (1+7)/8 = 1, a 16-bit type gives (16+7)/8
            // = 2.
            get { return (_nBitSize + 7) / 8; }
		}

		public int ModuleType
		{
			get{ return _nModuleType; }
		}
        
        public int ModuleInstance
        {
            get { return _nInstance; }
        }
		
		public long ParameterId
		{
			get{ return _lParameterId; }
		}
		
		public int BitOffset
		{
			get{ return _nBitOffset; }
		}
		
		public int BitSize
		{
			get{ return _nBitSize; }
		}
		
		public string Type
		{
			get{ return _stType; }
		}
		
		public ICompiledType CompiledType
		{
			get { return _compiledType; }
		}
		
		/// <summary>
		/// "BIT", in any letter case, gives 1 bit; otherwise the compiled byte size is multiplied
		/// by 8, so a 4-byte type gives 32. A compiled size of 0 falls back to 1 bit.
		/// </summary>
		protected int GetSize(string stType)
		{
			if (stType.Equals("BIT", StringComparison.OrdinalIgnoreCase))
				return 1;
			
			int nSize = _compiledType.Size(null);
			if (nSize == 0)
				return 1;
			
			return nSize * 8;
		}
		
		private int _nModuleType, _nInstance;
		private long _lParameterId;
		private int _nBitOffset;
		private int _nBitSize;
		private string _stType;
		
		private ICompiledType _compiledType;
	}
	
	
	/// <summary>
	/// Identity is the device guid plus the parameter address info, which lets it serve as a
	/// registry key. WatchExpression is the only settable member; the rest are fixed or null.
	/// </summary>
	internal class ParameterVarRef : IVarRef
	{
		internal ParameterVarRef(Guid guidDevice, IParameterAddressInfo addrInfo)
		{
			_guidDevice = guidDevice;
			_addrInfo = addrInfo;
		}
		
		public override int GetHashCode()
		{
			return _guidDevice.GetHashCode()
				^ _addrInfo.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			ParameterVarRef varRef = obj as ParameterVarRef;
			if (varRef == null)
				return false;
				
			return varRef._guidDevice == _guidDevice
				&& varRef._addrInfo.Equals(_addrInfo);
		}
		
		public IExpression WatchExpression
		{
			set{ _expression = value; }
			get{ return _expression; }
		}

		public Guid ApplicationGuid
		{
			get{ return Guid.Empty; }
		}

		/// <summary>
		/// Reports true only when asked for VarRefFlag.None, so every real flag, Invalid and
		/// MustEvaluateProperty included, reads as cleared.
		/// </summary>
		public bool GetFlag(VarRefFlag vrflag)
		{
			return vrflag == VarRefFlag.None;
		}
		
		public object ConstantValue
		{
			get{ return null; }
		}

		public ISourcePosition Position
		{
			get{ return null; }
		}

		public IAddressInfo AddressInfo
		{
			get{ return _addrInfo; }
		}
		
		public Guid DeviceGuid
		{
			get{ return _guidDevice; }
		}

		private Guid _guidDevice;
		private IParameterAddressInfo _addrInfo;
		private IExpression _expression;
	}

	/// <summary>
	/// Carries only a compiled type. All other members return null, zero, false or an empty string,
	/// or do nothing, and setting a breakpoint throws.
	/// </summary>
	internal class ParameterExpression : IExpression, IExprement
	{
		public ParameterExpression(ICompiledType type)
		{
			_type = type;
		}
		
		public IDataLocation DataLocation(IScope scope)
		{
			return null;
		}
		
		public int ScratchOffset
		{
			get { return 0; }
		}
		
		public bool IsLiteral
		{
			get { return false; }
		}
		
		public bool IsStatement
		{
			get { return false; }
		}
		
		public ILiteralValue Literal(IScope scope)
		{
			return null;
		}
		
		public ICompiledType Type
		{
			get { return _type; }
		}
		
		public IBreakpoint SetBreakpoint(int nOffset, byte bySize)
		{
			throw new InvalidOperationException("A breakpoint cannot be set on a parameter");
		}

		public ISourcePosition Position
		{
			get { return null; }
		}
		
		public ICodeGeneratorAttributes CGAttributes
		{
			get { return null; }
			// Assigned attributes are discarded, so the getter keeps returning null.
			set {}
		}
		
		public override string ToString()
		{
			return "";
		}
		
		public void AddError(string stError)
		{
		}
		
		public void AddWarning(string stWarning)
		{
		}

		public void AcceptVisitor(IExprVisitor visitor)
		{
		}
		
		public IBreakpoint Breakpoint
		{
			get { return null; }
		}
		
		private ICompiledType _type;
	}
}
