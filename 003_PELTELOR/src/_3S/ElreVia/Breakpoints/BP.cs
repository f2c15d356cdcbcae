/*
 * Holds one breakpoint's stored settings together with its runtime state. The stored settings are
 * the application, the object position or the data address, the instance paths, the tasks, the
 * hit-count rule, the condition, the code to execute, the log format, the watch expressions and
 * the tags. The runtime state covers enabled, hit, reached and executed. Fields with serialization
 * attributes are stored and duplicated, while the unattributed ones live only in memory.
 * AddWatchVariable creates a compiler watch variable and records both its name and its data
 * location, so that EnableActiveExecutionpoint can later rebuild the in-memory map through
 * RecreateWatchedVarRefs; GetWatchVariableCode then turns that map into assignment code. Most
 * state setters raise the manager's change event only when the value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using System.Linq;

namespace PELTELOR.ElreVia.Breakpoints
{
	[TypeGuid("{56338C81-7ED3-47b7-BBF4-F6CCA2156B0A}")]
	[StorageVersion("3.3.0.0")]
    class BP : GenericObject2, IBP6
	{
		[DefaultSerialization("ApplicationGuid"), DefaultDuplication(DuplicationMethod.ByReference)]
		[StorageVersion("3.3.0.0")]
		private Guid _applicationGuid = Guid.Empty;  // Application

		/// <summary>
		/// Not serialized directly; it is stored as text through HitCountConditionString.
		/// </summary>
		private PELTELOR.ElreVia.Core.Online.HitCountCondition _hitCountCondition;

        /// <summary>
        /// Has no serialization attribute, so the handle is not stored; it comes from a constructor
        /// or the ProjectHandle setter.
        /// </summary>
        private int _nProjectHandle = 0;

		[DefaultSerialization("ObjectGuid"), DefaultDuplication(DuplicationMethod.ByReference)]
		[StorageVersion("3.3.0.0")]
		private Guid _objectGuid = Guid.Empty;  // Object

		[DefaultSerialization("Position"), DefaultDuplication(DuplicationMethod.ByReference)]
		[StorageVersion("3.3.0.0")]
		private long _nPosition;  // Position

		[DefaultSerialization("Length"), DefaultDuplication(DuplicationMethod.ByReference)]
		[StorageVersion("3.3.0.0")]
		private int _nLength = 0;  // Length

		[DefaultSerialization("InstancePath"), DefaultDuplication(DuplicationMethod.ByReference)]
		[StorageVersion("3.3.0.0")]
		private string _stInstancePath = null;  // Instance on which this breakpoint is set. For breakpoints in GVLs or methods this is the pou instance path

		/// <summary>
		/// Path list without duplicates; when it is empty the breakpoint applies to every instance
		/// (see IsSetForInstance).
		/// </summary>
		[DefaultSerialization("InstancePathList")]
		[StorageVersion("3.5.10.0")]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		[StorageDefaultValueEmptyCollection]
		private LList<string> _stInstancePaths = new LList<string>();  

    	[DefaultSerialization("Tasks"), DefaultDuplication(DuplicationMethod.ByValue)]
		[StorageVersion("3.3.0.0")]
    	private string[] _tasks;  // Task to execute with

		/// <summary>
		/// Stores the hit-count condition as its enum name. Parsing ignores case, and an unparsable
		/// value leaves the current condition unchanged because the exception is swallowed.
		/// </summary>
		[DefaultSerialization("HitCountCondition"), DefaultDuplication(DuplicationMethod.ByReference)]
		[StorageVersion("3.3.0.0")]
		private string HitCountConditionString
		{
			get { return _hitCountCondition.ToString(); }
			set
			{
				try
				{
					_hitCountCondition = (HitCountCondition)Enum.Parse(typeof(HitCountCondition), value, true);
				}
				catch { }
			}
		}

		[DefaultSerialization("HitCount"), DefaultDuplication(DuplicationMethod.ByReference)]
		[StorageVersion("3.3.0.0")]
		private int _nHitCount = 0;  // Break after nth hit

		[DefaultSerialization("Watchpoint"), DefaultDuplication(DuplicationMethod.ByReference)]
		[StorageVersion("3.3.0.0")]
		private bool _bWatchpoint = false;

		[DefaultSerialization("condition"), DefaultDuplication(DuplicationMethod.ByReference)]
		[StorageVersion("3.5.4.0")]
		[StorageDefaultValue("")]
		private string _stCondition = string.Empty;

		[DefaultSerialization("CodeToExecute"), DefaultDuplication(DuplicationMethod.ByReference)]
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue("")]
		private string _stCodeToExecute = string.Empty;

		[DefaultSerialization("LogMessageFormat"), DefaultDuplication(DuplicationMethod.ByReference)]
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue("")]
		private string _stLogMessageFormat = string.Empty;

		/// <summary>
		/// Maps each user expression to its generated watch variable name. Together with
		/// _watchVarLocations it lets RecreateWatchedVarRefs rebuild _watchvars, so every name here
		/// needs an entry there; AddWatchVariable and RemoveWatchVariable keep the two maps in
		/// step.
		/// </summary>
		[DefaultSerialization("WatchVars"), DefaultDuplication(DuplicationMethod.ByValue)] // key: expression, value: CId-Name
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValueEmptyCollection]
		private LDictionary<string, string> _watchVarExpressions = new LDictionary<string, string>();

		[DefaultSerialization("WatchVarLocations"), DefaultDuplication(DuplicationMethod.ByValue)]  //key: CId-Name
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValueEmptyCollection]
		private LDictionary<string, IDataLocation> _watchVarLocations  = new LDictionary<string, IDataLocation>();

		/// <summary>
		/// Read once by EnableActiveExecutionpoint, which clears it whether re-enabling succeeds or
		/// fails.
		/// </summary>
		[DefaultSerialization("EnabledAtLastLogin"), DefaultDuplication(DuplicationMethod.ByReference)]
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue(false)]
		private bool _bEnabledAtLastLogin = false;

		[DefaultSerialization("IsDataBreakpoint"), DefaultDuplication(DuplicationMethod.ByReference)]
		[StorageVersion("3.5.8.0")]
		[StorageDefaultValue(false)]
		private bool _bIsDataBreakpoint = false;

		[DefaultSerialization("Data"), DefaultDuplication(DuplicationMethod.ByReference)]
		[StorageVersion("3.5.8.0")]
		[StorageDefaultValue("")]
		private string _stData = string.Empty;  // Data which should be compared to given size

		[DefaultSerialization("DataLength"), DefaultDuplication(DuplicationMethod.ByReference)]
		[StorageVersion("3.5.8.0")]
		[StorageDefaultValue(1)]
		private int _nDataLength = 1;

		[DefaultSerialization("bVisible"), DefaultDuplication(DuplicationMethod.ByReference)]
		[StorageVersion("3.5.8.0")]
		[StorageDefaultValue(true)]
		private bool _bVisible = true;

		[DefaultSerialization("stTags"), DefaultDuplication(DuplicationMethod.ByValue)]
		[StorageVersion("3.5.10.0")]
		[StorageDefaultValue(null)]
		private List<string> _stTags = null;

		[DefaultSerialization("bLocked"), DefaultDuplication(DuplicationMethod.ByReference)]
		[StorageVersion("3.5.10.0")]
		[StorageDefaultValue(false)]
		private bool _bLocked = false;


		/// <summary>
		/// In-memory map from expression reference to watch variable reference. It is not
		/// serialized, so after loading it stays null until AddWatchVariable or
		/// RecreateWatchedVarRefs fills it. ClearWatchVariables and GetWatchVariableCode treat null
		/// as meaning there are no watch variables.
		/// </summary>
		private LDictionary<IVarRef, IVarRef> _watchvars = null;
		
		/// <summary>
		/// The fields from here on are runtime state only; none of them carries a serialization
		/// attribute.
		/// </summary>
		private int _nCurrentHitCount = 0;

		private bool _bReached = false;
        private bool _bIsEnabled;
        private bool _bIsHit = false;
		private bool _bExecuted = false;

		// Time at which Executed was last set to true
		private DateTime _lastExecutedDt = DateTime.MinValue;

        public BP()
        {
        }
		/// <summary>
		/// Builds a code-position breakpoint. The instance path is normalised through
		/// LMHelper.ExtractValidInstancePath, and only a non-empty result is added to the path
		/// list; the single legacy _stInstancePath stays null.
		/// </summary>
		public BP(Guid applicationGuid, int nProjectHandle, Guid objectGuid, 
			long nPosition, string stInstancePath, string[] tasks, 
			HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint)
		{
			_applicationGuid = applicationGuid;

            _nProjectHandle = nProjectHandle;

			_objectGuid = objectGuid;

			_nPosition = nPosition;

			_tasks = tasks;

			_hitCountCondition = hitCountCondition;

			_nHitCount = nHitCount;

			_bWatchpoint = bWatchpoint;

            
            _stInstancePath = null;
            if(!String.IsNullOrWhiteSpace(stInstancePath))
            {
                // ApplicationGuid reads _applicationGuid, so the assignment at the top of the
                // constructor must come first.
                string stValidInstancePath = LMHelper.ExtractValidInstancePath(ApplicationGuid, stInstancePath);
                if(!String.IsNullOrEmpty(stValidInstancePath))
                {
                    AddInstancePath(stValidInstancePath);
                }
            }
		}

		/// <summary>
		/// Builds a data breakpoint with no object: Position is -1, _objectGuid stays empty, and
		/// stData with nDataLength describe the watched data.
		/// </summary>
		public BP(Guid applicationGuid, int nProjectHandle, string stData, int nDataLength,
			string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint)
		{
			_applicationGuid = applicationGuid;

			_nProjectHandle = nProjectHandle;

			_nPosition = -1;

			_stInstancePath = null;

			_stData = stData;

			_nDataLength = nDataLength;

			_bIsDataBreakpoint = true;

			_tasks = tasks;

			_hitCountCondition = hitCountCondition;

			_nHitCount = nHitCount;

			_bWatchpoint = bWatchpoint;
		}

		/// <summary>
		/// Returns early when _watchvars is null, which leaves the stored maps intact in that case;
		/// otherwise it clears both the runtime watch state and the stored watch state.
		/// </summary>
		internal void ClearWatchVariables()
		{
			if( _watchvars == null )
				return;

			_watchvars.Clear();
			_watchvars = null;
			_watchVarExpressions.Clear();
			_watchVarLocations.Clear();
		}
		
		/// <summary>
		/// If the expression is already mapped, the existing watch reference is returned. Otherwise
		/// a name is built from the expression, object guid, position and instance path, with ., ^,
		/// [, ], {, } and - replaced by underscores. For example, a.b[1] at position 12 with no
		/// instance path gives a_b_1___, then the guid with underscores, then __12. Returns null
		/// when no compile context exists.
		/// </summary>
		public IVarRef AddWatchVariable(string stExpression)
		{
			IVarRef retVarRef = null;
			IVarRef watchExprVarRef = APEnvironment.LanguageModelMgr.GetVarReference(stExpression);

			if( _watchvars == null )
				_watchvars = new LDictionary<IVarRef, IVarRef>();
			else if( _watchvars.ContainsKey(watchExprVarRef) )
				return _watchvars[watchExprVarRef];

			ICompileContext13 ctxt = APEnvironment.LanguageModelMgr.GetCompileContext(_applicationGuid) as ICompileContext13;
			if( ctxt != null )
			{
				//watchvariable-name: expression-objectguid-position-instancepath
				string stName = (watchExprVarRef.WatchExpression.ToString() + "__" + _objectGuid.ToString() + "__" + _nPosition.ToString() + _stInstancePath).Replace('.', '_').Replace('^', '_').Replace('[', '_').Replace(']', '_').Replace('{', '_').Replace('}', '_').Replace('-', '_');

				// Reuses a watch variable the context already holds under this name, so repeated
				// calls for the same breakpoint add no second variable.
				IVariable watchVariable = ctxt.GetWatchVariable(stName);
				if( watchVariable == null )
					watchVariable = ctxt.AddWatchVariable(stName, watchExprVarRef.WatchExpression.Type);

				if( watchVariable != null )
				{
					// The reference is resolved relative to the application as __WatchVars.<name>;
					// RecreateWatchedVarRefs instead builds the application-qualified path itself.
					retVarRef = APEnvironment.LanguageModelMgr.GetVarReference(ApplicationGuid, "__WatchVars." + stName);
					_watchvars.Add(watchExprVarRef, retVarRef);

					// Both stored maps are written together, so the name-to-location lookup in
					// RecreateWatchedVarRefs finds an entry for every stored expression.
					_watchVarExpressions.Add(stExpression, stName);
					_watchVarLocations.Add(stName, watchVariable.DataLocation);
				}
			}

			return retVarRef;
		}

		/// <summary>
		/// Removes the expression from the runtime map if one exists and from both stored maps
		/// through its name. It returns early only when there is neither a runtime map nor a stored
		/// entry.
		/// </summary>
		public void RemoveWatchVariable(string stExpression)
		{
			if( _watchvars == null && !_watchVarExpressions.ContainsKey(stExpression) )
				return;

			IVarRef watchExprVarRef = APEnvironment.LanguageModelMgr.GetVarReference(stExpression);

			if( _watchvars != null )
				_watchvars.Remove(watchExprVarRef);
			if (_watchVarExpressions.ContainsKey(stExpression))
			{
				string stName = _watchVarExpressions[stExpression];

				_watchVarExpressions.Remove(stExpression);
				_watchVarLocations.Remove(stName);
			}
		}

		/// <summary>
		/// Returns a copy of the stored expression keys, so callers can change the array without
		/// affecting this object.
		/// </summary>
		public string[] GetWatchedVariables()
		{
			string[] strs = new string[_watchVarExpressions.Keys.Count];
			_watchVarExpressions.Keys.CopyTo(strs, 0);
			
			return strs;
		}

		/// <summary>
		/// Emits one "watchVar := expression;" statement per entry of _watchvars, joined with
		/// nothing between them. Returns an empty string when the runtime map is null.
		/// </summary>
		internal string GetWatchVariableCode()
		{
			if( _watchvars == null )
				return string.Empty;

			// Expression without the instance-path completing...
			StringBuilder sbCode = new StringBuilder();

			string stCompleteCId;
			string stOrgCId;
			string stExpression;

			IExpression expr = null;

			foreach( IVarRef iCId in _watchvars.Keys )
			{
				stCompleteCId = _watchvars[iCId].WatchExpression.ToString();
                stOrgCId = iCId.WatchExpression.ToString();
                #region Stack relative watch variables
                // For stack-relative addresses, the expression is cut at the called signature's
                // name. With signature Foo and original text Foo.a, splitting on "Foo." leaves a;
                // the first non-empty piece is used, and the original text is kept if no piece
                // remains.
                if (iCId.AddressInfo is IAddressInfo4 &&
                    (iCId.AddressInfo as IAddressInfo4).ContainsStackRelativeAddress &&
                    APEnvironment.LanguageModelUtilities.CompileUtils is ICompileUtilities3)
                {
                    (APEnvironment.LanguageModelUtilities.CompileUtils as ICompileUtilities3).
                        GetCalledSignatureForStackVariable(iCId as IVarRef2, out expr);
                    if (expr != null)
                    {
                        string[] strs = stOrgCId.Split(new string[] { expr.ToString() + "." },
                            StringSplitOptions.RemoveEmptyEntries);
                        if (strs.Length > 0)
                            stOrgCId = strs[0];
                    }
                }
                #endregion
                stExpression = stCompleteCId + " := " + stOrgCId + ";";

				sbCode.Append(stExpression);
			}
			
			return sbCode.ToString();
		}

		/// <summary>
		/// Acts only when WasEnabledAtLastLogin is set. It rebuilds the watch references, enables
		/// the breakpoint on success or clears the watch state on failure, and resets the flag in
		/// both cases, so a second call returns false and does nothing.
		/// </summary>
		internal bool EnableActiveExecutionpoint()
		{
			bool bSuccsess = false;
			if(WasEnabledAtLastLogin)
			{
				bSuccsess = RecreateWatchedVarRefs();
				if (bSuccsess)
					IsEnabled = true;
				else
					EnablingActiveExecutionpointFailed();

				WasEnabledAtLastLogin = false;
			}

			return bSuccsess;
		}

		/// <summary>
		/// Drops the watch variables when a runtime map exists, and clears the relogin flag.
		/// </summary>
		internal void EnablingActiveExecutionpointFailed()
		{
			ClearWatchVariables();
			WasEnabledAtLastLogin = false;
		}

		/// <summary>
		/// Returns true without doing anything when no expressions are stored. Otherwise it
		/// rebuilds _watchvars from the stored maps and re-adds, at its saved data location, any
		/// watch variable the context lacks. Returns false only when no compile context is
		/// available.
		/// </summary>
		private bool RecreateWatchedVarRefs()
		{
			if(_watchVarExpressions.Count == 0)
				return true;

			if( _watchvars == null)
				_watchvars = new LDictionary<IVarRef, IVarRef>();
			else
				_watchvars.Clear();

			ICompileContext13 ctxt = APEnvironment.LanguageModelMgr.GetCompileContext(_applicationGuid) as ICompileContext13;
			if (ctxt == null)
				return false;

			// References are built as <application name>.__WatchVars.<name>.
			string prefix = Common.GetApplicationName(_applicationGuid);
			prefix += ".__WatchVars.";

			foreach(KeyValuePair<string, string> kvp in _watchVarExpressions)
			{
				IVarRef watchExprVarRef = APEnvironment.LanguageModelMgr.GetVarReference(kvp.Key);
				string stName = kvp.Value;


				IVariable watchVariable = ctxt.GetWatchVariable(stName);
				if(watchVariable == null)
				{
					IDataLocation location = _watchVarLocations[stName];
					ctxt.AddWatchVariable(stName, watchExprVarRef.WatchExpression.Type, location);
				}

				string cIdString = prefix + kvp.Value;
				IVarRef retVarRef = APEnvironment.LanguageModelMgr.GetVarReference(cIdString);
				_watchvars.Add(watchExprVarRef, retVarRef);
			}

			return true;
		}

		#region uncategorized

		public bool Watchpoint
		{
			get { return _bWatchpoint; }
			set { _bWatchpoint = value; }
		}

		public string Condition
		{
			get { return _stCondition; }
			set { _stCondition = value; }
		}

		public string CodeToExecute
		{
			get { return _stCodeToExecute; }
			set { _stCodeToExecute = value; }
		}

		public string LogMessageFormat
		{
			get { return _stLogMessageFormat; }
			set { _stLogMessageFormat = value; }
		}

		/// <summary>
		/// The getter returns a read-only view. The setter replaces the whole list, then adds each
		/// path under AddInstancePath's rules, skipping empty paths and duplicates.
		/// </summary>
		public IEnumerable<string> InstancePaths
		{
			get { return _stInstancePaths.ToReadonlyList(); }
			set
			{
				_stInstancePaths = new LList<string>();
				AddInstancePaths(value);
			}
		}

		internal void AddInstancePaths(IEnumerable<string> instancePaths)
		{
			foreach(string path in instancePaths)
			{
				AddInstancePath(path);
			}
		}

		/// <summary>
		/// Skips null or empty paths and paths already present, so the list never holds repeats.
		/// </summary>
		internal void AddInstancePath(string instancePath)
		{
			if(string.IsNullOrEmpty(instancePath))
				return;

			if(!_stInstancePaths.Contains(instancePath))
				_stInstancePaths.Add(instancePath);
		}

		internal void RemoveInstancePaths(IEnumerable<string> instancePaths)
		{
			foreach (string stInstancePath in instancePaths)
			{
 				_stInstancePaths.Remove(stInstancePath);
			}
		}

        #endregion

		/// <summary>
		/// Returns false while disabled; otherwise the answer comes from IsSetForInstance.
		/// </summary>
		public bool IsEnabledForInstance(string stInstancePath)
		{
			if (!IsEnabled)
				return false;

			return IsSetForInstance(stInstancePath);
		}

		/// <summary>
		/// An empty path list matches every instance; otherwise the given path must appear exactly
		/// in the list.
		/// </summary>
		internal bool IsSetForInstance(string stInstancePath)
		{
			if (InstancePaths.Count() == 0)
				return true;

			if (InstancePaths.Contains(stInstancePath))
				return true;

			return false;
		}


		#region IBP Members

		public Guid ApplicationGuid
		{
			get { return _applicationGuid; }
		}

        public int ProjectHandle 
        {
            get { return _nProjectHandle; }
            set { _nProjectHandle = value; }
        }

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public long Position
		{
			get { return _nPosition; }
			set { _nPosition = value; }
		}

		/// <summary>
		/// The length in characters between the indices <c>Position</c> and 
		/// <c>Position + Length</c> in the character stream of the object represented by <c>ObjectGuid</c> is highlighted during execution.
		/// If <c>Length</c> is 0 it is checked if the position hit is within one of blocks specified by the positions 
		/// and lengths within the current stack.
		/// </summary>
		public int Length
		{
			get { return _nLength; }
			set { _nLength = value; }
		}

        /// <summary>
        /// Neither constructor sets this field, so a value can only come from stored data.
        /// </summary>
        [Obsolete("Use InstancePaths instead")]
		public string InstancePath
		{
			get { return _stInstancePath; }
		}

		public string[] Tasks
		{
			get { return _tasks; }
		}

		public HitCountCondition HitCountCondition
		{
			get { return _hitCountCondition; }
		}

		public int HitCount
		{
			get { return _nHitCount; }
		}

		public int CurrentHitCount
		{
			get { return _nCurrentHitCount; }
		}

		/// <summary>
		/// Indicates if this breakpoint was reached during execution and is still active.
		/// May be used in the IDE potentially in a different color.
		/// </summary>
		public bool Reached
		{
			get { return _bReached; }
			set
			{ 
				// The change event is raised only when the flag actually changes.
				if (_bReached != value)
				{
					_bReached = value;
					APEnvironment.BPMgr.RaiseBreakpointChanged(new BPEventArgs(this));
				}
			}
		}

		/// <summary>
		/// Setting true stamps LastExecuted with the current local time. Setting false is accepted
		/// only while the breakpoint is disabled, so an enabled breakpoint stays executed. An event
		/// is raised only if the stored flag changed.
		/// </summary>
		public bool Executed
		{
			get { return _bExecuted; }
			set
			{
				bool oldValue = _bExecuted;

				if( value )
				{
					_lastExecutedDt = DateTime.Now;
					_bExecuted      = value;
				}
				else if( !value && !IsEnabled )
				{
					_bExecuted = value;
				}

				if( _bExecuted != oldValue )
					APEnvironment.BPMgr.RaiseBreakpointChanged(new BPEventArgs(this));
			}
		}

		/// <summary>
		/// Indicates if this breakpoint was hit last (is true until <c>Unhit</c> is called).
		/// May be used in the IDE potentially in a different color.
		/// </summary>
		public bool IsHit
		{
			get { return _bIsHit; }
		}

		/// <summary>
		/// The event is raised only when the count differs from the stored one.
		/// </summary>
		public void UpdateHitCount(int nCurrentHitCount)
		{
			if (_nCurrentHitCount != nCurrentHitCount)
			{
				_nCurrentHitCount = nCurrentHitCount;
				APEnvironment.BPMgr.RaiseBreakpointChanged(new BPEventArgs(this));
			}
		}

		/// <summary>
		/// Marks the breakpoint hit and stores the count. An event is raised when it becomes hit or
		/// the count changes; for example, calling Hit(3) twice raises one event.
		/// </summary>
		public void Hit(int nCurrentHitCount)
		{
			if ((!_bIsHit)||(_nCurrentHitCount != nCurrentHitCount))
			{
				_bIsHit = true;
				_nCurrentHitCount = nCurrentHitCount;
				APEnvironment.BPMgr.RaiseBreakpointChanged(new BPEventArgs(this));
			}
		}

		public void Unhit()
		{
			if (_bIsHit)
			{
				_bIsHit = false;
				APEnvironment.BPMgr.RaiseBreakpointChanged(new BPEventArgs(this));
			}
		}

        /// <summary>
        /// On disabling, _bIsEnabled is set before Executed = false so that the Executed setter
        /// accepts false; Reached and the executed time are reset as well. The event for the
        /// enabled change follows any events raised by Reached and Executed.
        /// </summary>
        public bool IsEnabled
        {
            get { return _bIsEnabled; }
            set
            {
                if (value != _bIsEnabled)
                {
                    _bIsEnabled = value;
                    if (!value)
                    {
                        Reached = false;
                        Executed = false;
                        _lastExecutedDt = DateTime.MinValue;
                    }
                    APEnvironment.BPMgr.RaiseBreakpointChanged(new BPEventArgs(this));
                }
            }
        }

		/// <summary>
		/// Indicates whether this breakpoint is committed to the breakpoint manager and hence sent to the active execution point (true) or if it is still temporarily (false).
		/// </summary>
		public bool IsSet
		{
			get { return APEnvironment.BPMgr.IsSet(this); }
		}

		/// <summary>
		/// Always false; assignments are ignored.
		/// </summary>
		public bool IsPending { get { return false; } set { } }
		
        internal bool WasEnabledAtLastLogin
        {
            get { return _bEnabledAtLastLogin; }
            set { _bEnabledAtLastLogin = value; }
        }

		/// <summary>
		/// Gets the image of the breakpoint.
		/// </summary>
		/// <value>The BP image.</value>
		public System.Drawing.Image BPImage
		{
			get
			{
				return BPImages.GetImageForBreakpoint(this);
			}
		}

		/// <summary>
		/// Gets the last time when this breakpoint was Executed.
		/// </summary>
		/// <value>The last executed dt.</value>
		public DateTime LastExecuted
		{
			get
			{
				return _lastExecutedDt;
			}
		}

		public string Data
		{
			get
			{
				return _stData;
			}
		}

		public int DataLength
		{
			get
			{
				return _nDataLength;
			}
		}

		public bool IsDataBreakpoint()
		{
			return _bIsDataBreakpoint;
		}

		public bool Visible
		{
			get
			{
				return _bVisible;
			}
			set
			{
				_bVisible = value;
			}
		}

		/// <summary>
		/// Returns null when no reference compile context is available for the application.
		/// </summary>
		public ISignature GetSignature()
		{
			ICompileContext ctxt = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(_applicationGuid);
			if (ctxt != null)
			{
				return LMHelper.FindSignature(ctxt, _nProjectHandle, _objectGuid);
			}
			return null;
		}

		/// <summary>
		/// Gets the tags given to this breakpoint.
		/// Tags are used to combine breakpoints user defined and allow quick enablement, disablement and removement of groups of breakpoints
		/// </summary>
		/// <value>The tags.</value>
		public ICollection<string> Tags
		{
			// Created on first access and returned as the live list, so callers' additions and
			// removals change this object's stored tags.
			get 
			{
				if(_stTags == null)
				{
					_stTags = new List<string>();
				}
				return _stTags;
			}
		}

		public bool Locked
		{
			get
			{
				return _bLocked;
			}
			set
			{
				_bLocked = value;
			}
		}
		#endregion


		/// <summary>
		/// Equality compares only application, object, project handle, position, watchpoint flag,
		/// data and data length. Enabled state, tasks, hit settings, condition and instance paths
		/// are ignored, so two BPs that differ only in those are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if( obj == null || GetType() != obj.GetType() )
				return false;

			BP bp = (BP) obj;

			if (_applicationGuid != bp._applicationGuid)
				return false;
			if (_objectGuid != bp._objectGuid)
				return false;
			if (_nProjectHandle != bp._nProjectHandle)
				return false;
			if (_nPosition != bp._nPosition)
				return false;
			if (_bWatchpoint != bp._bWatchpoint)
				return false;

			if (_stData != bp._stData)
				return false;

			if (_nDataLength != bp._nDataLength)
				return false;
			
			return true;
		}

		/// <summary>
		/// XOR of a subset of the fields compared in Equals, so equal objects always get the same
		/// hash; data and data length are not included.
		/// </summary>
		public override int GetHashCode()
		{
			return _applicationGuid.GetHashCode() ^
				_objectGuid.GetHashCode() ^
				_nPosition.GetHashCode() ^
				_bWatchpoint.GetHashCode() ^
				_nProjectHandle.GetHashCode();
		}
  	}
}
