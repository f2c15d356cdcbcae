using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.OnlineManager
{
	#region class OnlineVariable
	/// <summary>
	/// Holds the online state of one watched expression and fans every change out to the
	/// OnlineVarRef views attached to it. Views are held through weak references, so a view that is
	/// no longer referenced elsewhere drops out of the lists on the next cleanup pass.
	/// </summary>
	internal class OnlineVariable : IMonitoringExpression3
	{		
		/// <summary>
		/// The expression container who holds all online elements of this variable
		/// </summary>
		private IVarRef _varRef;

		/// <summary>
		/// The state of the online variable
		/// </summary>
		private VarRefState _state;

		/// <summary>
		/// The forced flag
		/// if interface IMonitoringExpression3.Forced is true the value will written not only onto the control situated in a table by also to the executed application
		/// </summary>
		private bool _bForced;

		/// <summary>
		/// The BP Reached information.
		/// If the position is a breakpoint, this information indicates to the end user wether the expression was evaluated or not
		/// </summary>
		private bool _bReached;		

		/// <summary>
		/// The address to the variable
		/// </summary>
		private IAddressInfo _addressInfo;

		/// <summary>
		/// The raw value of the variable
		/// </summary>
		private byte[] _byRaw;

		/// <summary>
		/// The raw value of the prepared value
		/// </summary>
		private byte[] _byPreparedRaw;

		/// <summary>
		/// The calculated value of this expression element based on the language model CompiledType and the _byRaw-Data.
		/// </summary>
		private object _val;

		/// <summary>
		/// The resulting value of the assignment supposed to be done later.
		/// </summary>
		private object _preparedVal;

		/// <summary>
		/// The monitoring
		/// </summary>
		private Monitoring _monitoring;

		/// <summary>
		/// The timestamp of the last monitoring of a value
		/// </summary>
		private DateTime _timeStamp;

		/// <summary>
		/// A flag used to control the scope of articulation
		/// </summary>
		private bool _bClientControlled;	

		/// Indicates, that use tells, that he has set new _val, which should not be reset by Monitoring
		private bool _bIgnoreNextValue;

		/// Stores, the conversion exception, so it can be rethrown on each value access.
		private Exception _rawValueConversionException;

		/// <summary>
		/// Weak references to the views that currently request values. An empty list, after dead
		/// entries are pruned, means monitoring is suspended.
		/// </summary>
		private LList<WeakReference> _monitoringRefs = new LList<WeakReference>(2);

		/// <summary>
		/// Weak references to every view created by CreateOnlineVarRef. When the last one is
		/// released, ReleaseVarRef removes the watch from the monitoring.
		/// </summary>
		private LList<WeakReference> _onlineVarRefs = new LList<WeakReference>(2);
        
		/// <summary>
		/// Once set, nothing in this class clears it again. State then always reports Bad,
		/// MonitoringSuspended always reports true, and ResumeMonitoring does nothing.
		/// </summary>
		private bool _bInvalidated;

		#region ctor/init

		/// <summary>
		/// Constructor used for AttachVarRef
		/// </summary>
		/// <param name="varRef">The variable of the connection.</param>
		/// <param name="monitoring">The monitoring object used.</param>
		/// <param name="addressInfo">Addressinformation according index group and offset of the target control</param>
		internal OnlineVariable(IVarRef varRef, Monitoring monitoring, IAddressInfo addressInfo)
			: this(varRef, monitoring, addressInfo, false)
		{}

		/// <summary>
		/// Constructor, initializes all fields.
		/// </summary>
		/// <param name="varRef">The variable of the connection.</param>
		/// <param name="monitoring">The monitoring object used.</param>		
		/// <param name="addressInfo">Addressinformation according index group and offset of the target control</param>
		/// <param name="bClientControlled">Determines whether the monitoring agency dispensed by the OnlineManager or the Clients</param>
		internal OnlineVariable(IVarRef varRef, Monitoring monitoring, IAddressInfo addressInfo, bool bClientControlled)
		{
			// If the state is later set to anything but MonitoringSuspended, the State setter
			// replaces it with MonitoringSuspended until a view resumes monitoring, because no
			// view is attached yet.
			_bClientControlled = bClientControlled;
			_varRef = varRef;
			_monitoring = monitoring;
			this._state = VarRefState.NotMonitoredYet;
			this._timeStamp = DateTime.Now;
			this._addressInfo = addressInfo;
		}
	
		internal void Invalidate()
		{
			_bInvalidated = true;
			this.State = VarRefState.Bad;
		}

		internal void ResetMonitoringValue()
		{
			// Swallows the next RawValue write, so a sample taken before the reset cannot bring
			// the old value back.
			_bIgnoreNextValue = true;
			// The default DateTime (the minimum value) marks "never sampled", unlike the
			// constructor, which stamps the current time.
			_timeStamp = new DateTime();
			_state = VarRefState.NotMonitoredYet;
			_bReached = false;
			OnStateChanged();
		}
		#endregion

		#region CreateStateMessage

		/// <summary>
		/// Gets some string form the resources depending on the state of the variable.
		/// </summary>
		/// <returns>The proper string describing the variable's state</returns>
		internal string GetStateMessage()
		{
			string sMessage;

			// The invalidation check comes before the state switch, because an invalidated
			// variable reports the invalid-reference text whatever _state holds.
			if (_bInvalidated)
			{
				sMessage = Strings.ErrInvalidVarRef;
				// Building the debug text can itself throw, for example when the watch expression
				// is not an IExprement. That failure is only logged, so the message is still
				// returned.
				try
				{
					System.Diagnostics.Debug.WriteLine(sMessage + "\"" + ((IExprement) _varRef.WatchExpression).ToString() + "\"");
				}
				catch (Exception ex)
				{
					// ignore!!
					System.Diagnostics.Debug.WriteLine(sMessage);
					System.Diagnostics.Debug.WriteLine(ex);
				}

				return sMessage;
			}

			switch (_state)
			{
				case VarRefState.Bad:
					sMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_StateBad");
					break;
				case VarRefState.NotMonitoredYet:
					sMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_StateNotMonitoredYet");
					break;
				case VarRefState.Void:
					System.Diagnostics.Debug.Fail("Void is an unitilized VarRefState");
					sMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_StateVoid");
					break;
				case VarRefState.NotLoggedIn:
					sMessage =
						APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_StateNotLoggedIn");
					break;
				case VarRefState.Good:
					// An empty message means there is nothing to report.
					sMessage = "";
					break;
				case VarRefState.MonitoringSuspended:
					sMessage =
						APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
						                                               "OnlineVarRef_StateMonitoringSuspended");
					break;
				case VarRefState.NoBP:
					sMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_StateNoBP");
					break;
				case VarRefState.InvalidPointer:
					sMessage =
						APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
						                                               "OnlineVarRef_StateInvalidPointer");
					break;
				case VarRefState.ExpressionTooComplex:
					sMessage =
						APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_StateTooComplex");
					break;
				case VarRefState.ErrorInVarRef:
					sMessage =
						APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_InvalidVarRef");
					break;
				case VarRefState.ConsistencyError:
					sMessage =
						APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_ConsistencyError");
					break;
				case VarRefState.BufferSizeExceeded:
					sMessage =
						APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
						                                               "OnlineVarRef_BufferSizeExceeded");
					break;
				case VarRefState.InvalidIndex:
					sMessage = Strings.OnlineVarRef_StateInvalidIndex; break;
				case VarRefState.UnsupportedOperator:
					sMessage = Strings.OnlineVarRef_StateUnsupportedOperator; break;
				case VarRefState.UnsupportedType:
					sMessage = Strings.OnlineVarRef_StateUnsupportedType; break;
				case VarRefState.InvalidArea:
					sMessage = Strings.OnlineVarRef_StateInvalidArea; break;
				case VarRefState.OperationDenied:
					sMessage = Strings.OnlineVarRef_StateOperationDenied; break;
				case VarRefState.Exception:
					sMessage = Strings.OnlineVarRef_StateException; break;
				case VarRefState.StackOverflow:
					sMessage = Strings.OnlineVarRef_StackOverflow; break;
				case VarRefState.StackUnderflow:
					sMessage = Strings.OnlineVarRef_StackUnderflow; break;
				case VarRefState.IoParam:
					sMessage = Strings.OnlineVarRef_IoParam; break;
				case VarRefState.DivisionByZero:
					sMessage = Strings.OnlineVarRef_DivisionByZero; break;
				case VarRefState.InvalidBranchOffset:
					sMessage = Strings.OnlineVarRef_InvalidBranchOffset; break;
				case VarRefState.NoApp:
					sMessage = Strings.OnlineVarRef_NoApp; break;
				case VarRefState.WrongFunction:
					sMessage = Strings.OnlineVarRef_WrongFunction; break;
				// The fallback keeps a message for states added to the enum later, instead of
				// returning null.
				default:
					System.Diagnostics.Debug.Fail("Unhandled VarRefState");
					sMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_StateUnknown");
					break;
			}

			return sMessage;
		}

		#endregion
		
		/// <summary>
		/// Gets the position of the variable together within the communication downloaded application.
		/// </summary>
		internal IAddressInfo AddressInfo
		{
			get { return _addressInfo; }
		}

		#region convert from/to raw

		/// <summary>
		/// Converts an object into raw data using the compiled type belonging to the AddressInfo
		/// </summary>
		/// <param name="value">the value to convert</param>
		/// <returns>the raw data</returns>
		protected virtual byte[] ConvertToRaw(object value)
		{
			ByteOrder eByteOrder;
			// The byte order comes from the application's compile context. Without one, conversion
			// cannot be done, so this throws rather than guessing Intel.
			ICompileContext ctxt = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(_varRef.ApplicationGuid);
			if (ctxt != null && ctxt.Codegenerator != null)
				eByteOrder = ctxt.Codegenerator.MotorolaByteOrder ? ByteOrder.Motorola : ByteOrder.Intel;
			else
				throw new NoMonitoringValueException(Strings.UnknownByteOrder);
			
			return APEnvironment.LanguageModelMgr.ConvertToRaw(value, _varRef.WatchExpression.Type, _varRef.ApplicationGuid, eByteOrder);
		}

		/// <summary>
		/// Converts the the passed raw data into an object using the belonging CompiledType;
		/// </summary>
		/// <param name="raw"></param>
		/// <param name="ex"></param>
		/// <returns></returns>
		protected virtual object ConvertFromRaw(byte[] raw, out Exception ex)
		{
			ex = null;
			ByteOrder eByteOrder;

			ICompileContext ctxt = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(_varRef.ApplicationGuid);
			if (ctxt != null && ctxt.Codegenerator != null)
				eByteOrder = ctxt.Codegenerator.MotorolaByteOrder ? ByteOrder.Motorola : ByteOrder.Intel;
			else
			{
				ex = new NoMonitoringValueException(Strings.UnknownByteOrder);
				return null;
			}
			// Null or empty raw data is reported through ex, not thrown, so callers can store the
			// error and raise it on later value access.
			if (raw == null || raw.Length == 0)
			{
				ex = new NoMonitoringValueException(Strings.ConvertingRawValueFailed);
				return null;
			}

			IType ltype = _varRef.WatchExpression.Type;
			// For function address info, the raw bytes hold the function result, so its result
			// type is used instead of the watch expression's type.
			if (_varRef.AddressInfo is IFunctionAddressInfo)
				ltype = ((IFunctionAddressInfo) _varRef.AddressInfo).ResultCompiledType;			
			
			if (!APEnvironment.LanguageModelMgr.CanConvertRaw(raw, ltype, _varRef.ApplicationGuid, eByteOrder))
			{
				ex = new NoMonitoringValueException(Strings.ConvertingRawValueFailed);
				return null;
			}

			try
			{
				object val = APEnvironment.LanguageModelMgr.ConvertRaw(raw, ltype, _varRef.ApplicationGuid, eByteOrder);
				if (this.AddressInfo is IAbsoluteAddressInfo)
				{
					byte bBitOffset = (this.AddressInfo as IAbsoluteAddressInfo).BitOffset;
					// A bit offset of 255 means "whole value". Any other offset picks one bit of a
					// byte. For example, raw byte 0x24 with offset 2 gives (0x24 >> 2) & 1 = 1,
					// which is true.
					if (bBitOffset != 255)
					{
						try
						{
							// if val is already boolean, it must not be shifted and masked again
							// (is the case for V2 CE devices, which convert bool to standard-byte              
							if (val is bool)
								return (bool) val;

							// This cast throws when the converted value is not a byte. The catch
							// around it turns that into a conversion error.
							return ((((byte) val >> bBitOffset) & 0x1) != 0);
						}
						catch
						{
							ex = new NoMonitoringValueException(Strings.ConvertingRawValueFailed);
							return null;
						}
					}
				}
				return val;
			}
			catch
			{
				ex = new NoMonitoringValueException(Strings.ConvertingRawValueFailed);
				return null;
			}
		}

		#endregion

		#region ...

		/// <summary>
		/// Walks backwards so that removing an entry does not shift the indices still to be
		/// checked.
		/// </summary>
		protected void CleanWeakReferenceList(IList list)
		{
			for (int i = list.Count - 1; i >= 0; i--)
				if (((System.WeakReference) list[i]).Target == null)
					list.RemoveAt(i);
		}

		/// <summary>
		/// Determines whether the value monitoring is turned on
		/// </summary>		
		public bool MonitoringSuspended
		{
			get
			{
				if (_bInvalidated)
					return true;
				// Only dead entries at the head of the list are pruned. A live first entry is
				// enough to count as not suspended.
				while (_monitoringRefs.Count > 0 && _monitoringRefs[0].Target == null)
				{
					_monitoringRefs.RemoveAt(0);
				}
				return _monitoringRefs.Count == 0;
			}
		}

		/// <summary>
		/// Creates a new OnlineVarRef
		/// </summary>
		/// <returns></returns>
		public OnlineVarRef CreateOnlineVarRef()
		{
			var onlineVarRef = new OnlineVarRef(this);
			_onlineVarRefs.Add(new WeakReference(onlineVarRef));
			return onlineVarRef;
		}

		/// <summary>
		/// Removes an OnlineVarRef from the list
		/// </summary>
		/// <param name="onlineVarRef"></param>
		public void ReleaseVarRef(OnlineVarRef onlineVarRef)
		{
			// Suspends first, so the released view no longer counts as a monitoring requester
			// before it is removed from the view list.
			SuspendMonitoring(onlineVarRef);

			for (int i = _onlineVarRefs.Count - 1; i >= 0; i--)
			{
				object oref;
				// Target access is wrapped because InvalidOperationException is treated as a dead
				// reference here.
				try { oref = _onlineVarRefs[i].Target; }
				catch (InvalidOperationException) { oref = null; }
				if (oref == null)
					_onlineVarRefs.RemoveAt(i);
				else
					if (oref == onlineVarRef)
						_onlineVarRefs.RemoveAt(i);
			}

			// remove the watch when no OnlineVarRef refers to this variable anymore
			if (_onlineVarRefs.Count == 0 && _monitoring != null && _varRef != null && !_bInvalidated)
				_monitoring.RemoveWatch(_varRef);
		}

		/// <summary>
		/// Gets a list of all OnlineVarRefs, which refer to this OnlineVariable.
		/// </summary>
		/// <returns>The list.</returns>
		public OnlineVarRef[] GetOnlineVarRefs()
		{
			// Dead entries are pruned first. Otherwise the returned array could contain null
			// entries.
			CleanWeakReferenceList(_onlineVarRefs);
			var retVal = new OnlineVarRef[_onlineVarRefs.Count];
			for (int i = 0; i < _onlineVarRefs.Count; i++)
				retVal[i] = (OnlineVarRef)_onlineVarRefs[i].Target;

			return retVal;
		}


		#endregion

		#region IMonitoringExpression3


		/// Gets the timestamp.
		public System.DateTime Timestamp
		{
			get
			{
				return _timeStamp;
			}
		}

		public VarRefState State
		{
			get
			{
				if (_bInvalidated)
					return VarRefState.Bad;
				// A constant expression always reports Good, whatever has been monitored.
				if (_varRef.ConstantValue != null)
					return VarRefState.Good;

				return _state;
			}
			set
			{
				// value:	the new value.

				_timeStamp = DateTime.Now;
			
				// must override given state since variable is suspended
				if (MonitoringSuspended)
					value = VarRefState.MonitoringSuspended;

				// The comparison is made after the suspension override, so a suspended variable
				// only notifies views when its stored state actually changes.
				if (_state == value)
					return;

				_state = value;
				OnStateChanged();
			}
		}

		/// Shows whether the value is forced.
		public bool Forced
		{
			get
			{
				// Gets the current assignment flag.
				// False means that the value will not be adjusted while the application is running.
				// True means that the new value will automatically overwrite the old one after every processing the new value will be assigned.
				return _bForced;
			}
			set
			{
				// value:	the new value.

				if (_bForced != value)
				{
					_bForced = value;
					OnStateChanged();
				}
			}
		}

		/// Returns the prepared value
		/// That values will be written when transferring control marks in ST
		/// For other languages monitor will try to write the prepared when transferring the control marks in the table
		/// But a value will not be written because of monitor cannot know which expressions are relevant.
		/// To do this it is required that the expressions has a correct sheme what is currently not offered
		/// For this purpose, it is necessary for expressions to have a scheme, but currently not available.
		/// 
		/// Possible Values:
		/// * string (numeric expressions only) 
		/// * TRUE, false, 0/1 (bool expressions only) 
		///		Depending on the desired ElreVia version the interface is in IPrepareValue
		///		In version > 2.4.04 BOOLs can also be prepared with string "TRUE" or "FALSE"
		/// * from ElreVia 3.2.4 you can also use the enum PreparedValues
		///		- PreparedValues.Unforce
		///		- PreparedValues.UnforceAndRestore
		///	These are for preparing unforce commands. The behavior is comparable with IOnlineMgr.Unforce.
		public object PreparedValue
		{
			get
			{
				return _preparedVal;
			}
			set
			{
				// Null clears both the prepared value and its raw bytes.
				if (value == null)
				{
					_preparedVal = null;
					_byPreparedRaw = null;
				}
				else if (value == PreparedValues.Unforce ||
				         value == PreparedValues.UnforceAndRestore)
				{
					_preparedVal = value;
					_byPreparedRaw = null;
				}
				else
				{
					try
					{
						_byPreparedRaw = ConvertToRaw(value);
					}
					catch (InvalidCastException)
					{
						throw;
					}

					// Integer values given as strings are converted to raw bytes and back, so
					// PreparedValue returns the typed number rather than the text. If that
					// reconversion fails, the prepared value becomes null.
					if (value is string && _varRef != null && _varRef.WatchExpression != null && 
						_varRef.WatchExpression.Type != null && _varRef.WatchExpression.Type.IsInteger)
					{
						_preparedVal = ConvertFromRaw(_byPreparedRaw, out Exception _);
					}
					else
					{
						_preparedVal = value;
					}
				}
				OnStateChanged();
			}
		}

		/// Gets the value of the monitoring.
		public object Value
		{
			get
			{
				// Gets the current value of the variable.
				// Never call this property while State is bad.

				if (_varRef.ConstantValue != null)
				   return _varRef.ConstantValue;
				
				if (_varRef.GetFlag(VarRefFlag.Unsupported))	
					return 0;

                // The stored conversion error takes priority, so every read reports the same
                // failure that turned the state Bad.
                if (_state != VarRefState.Good)
                {
                    if (_rawValueConversionException != null)
                        throw _rawValueConversionException;
                    else
	                    throw new NoMonitoringValueException(GetStateMessage());
                }
                // if the current value in raw is not yet cached,
				// create it now by converting _byRaw into CLR-value
				if (_val == null)
				{
					_val = ConvertFromRaw(_byRaw, out Exception e);
					if(e!= null)
					{
						throw e;
					}
                }

				return _val;
			}
		}

		public void ResumeMonitoring(OnlineVarRef varRef)
		{
			if (_bInvalidated)
				return;

			// Adding the same view twice registers it twice. SuspendMonitoring removes only one
			// entry per call.
			_monitoringRefs.Add(new WeakReference(varRef));

			// Only the MonitoringSuspended state is reset. An error state is kept until new data
			// arrives.
			if (this.State ==  VarRefState.MonitoringSuspended)
				this.State = VarRefState.NotMonitoredYet;

			if (varRef.Variable != null && varRef.Variable.VarRef is IFlowVarRef)
			{				
				if (APEnvironment.OnlineMgr.GetApplication(varRef.Variable.VarRef.ApplicationGuid) is IOnlineApplication13 app)
					app.ResumeFlowExpression(this);
			}
		}

		public void SuspendMonitoring(OnlineVarRef varRef)
		{
			// Removes only the first matching entry.
			for (int i = 0; i < _monitoringRefs.Count; i++)
			{
				if (_monitoringRefs[i].Target == varRef)
				{
					_monitoringRefs.RemoveAt(i);
					break;
				}
			}
			// if any suspend flag has been set, suspend monitoring
			if (this.MonitoringSuspended)
			{
				State = VarRefState.MonitoringSuspended;
				if (varRef.Variable != null && varRef.Variable.VarRef is IFlowVarRef)
				{
					if (APEnvironment.OnlineMgr.GetApplication(varRef.Variable.VarRef.ApplicationGuid) is IOnlineApplication13 app)
						app.SuspendFlowExpression(this);
				}
			}
		}

		/// Shows whether the breakpoint position was reached.
		public bool Reached
		{
			get
			{
				return _bReached;
			}
			set
			{
				if (MonitoringSuspended)
					return;

				_timeStamp = DateTime.Now;

				if (_bReached != value)
				{
					_bReached = value;
					OnStateChanged();
				}
			}
		}

		/// The raw value of the monitoring expression
		/// Used for the flow visualization
		public byte[] RawValue
		{
			get
			{
				if (_state != VarRefState.Good)
					throw new NoMonitoringValueException(GetStateMessage());
				return _byRaw;
			}
			set
			{
				// value:	the new value.

				if (_bIgnoreNextValue)
				{
					_bIgnoreNextValue = false;
					return;
				}

				if (MonitoringSuspended)
					return;
				
				_timeStamp = DateTime.Now;

				// Only a changed value, or a state that is not Good, triggers conversion and
				// notification. Repeated identical samples only refresh the timestamp.
				bool bValueChanged = ! ArraysEqual(value, this._byRaw);

				if (this._state != VarRefState.Good || bValueChanged)
				{
					this._byRaw = value;
					// Converts eagerly and keeps the exception, so that the Value getter can
					// rethrow it later.
					this._val = ConvertFromRaw(this._byRaw, out _rawValueConversionException);

					VarRefState previousState = _state;
					
					if (_rawValueConversionException == null)
						_state = VarRefState.Good;
					else
						_state = VarRefState.Bad;

					// check, if the state has changed. if not, the gui will be informed explicitly by the next call.
					// e.g.: backchannel message C_SM_MONITORING_STATE_CHANGED is sent.
					if (previousState != _state || bValueChanged)
						OnStateChanged();
				}
			} 
		}

		/// <summary>
		/// Compares by content. Two nulls are equal, and a null array never equals an empty one.
		/// </summary>
		public bool ArraysEqual(byte[] a, byte[] b)
		{
			// They're the same reference, or both are null
			if (a == b)
				return true;

			// They're not the same reference, but one's null
			if (a == null || b == null)
				return false;

			// They're different sizes
			if (a.Length != b.Length)
				return false;

			for(int i=0; i<a.Length; i++)
			{
				if (a[i] != b[i])
					return false;
			}
			return true;
		}

		/// The raw value of the prepared value
		public byte[] PreparedRawValue
		{
			get
			{
				return _byPreparedRaw;
			}
			set
			{
				if (value == null)
				{
					_preparedVal = null;
					_byPreparedRaw = null;
				}
				else
				{
					_byPreparedRaw = value;
					// Unlike the PreparedValue setter, the raw bytes are kept even when conversion
					// fails. In that case only the prepared value becomes null.
					_preparedVal = ConvertFromRaw(value, out Exception _);
				}
				OnStateChanged();
			}
		}

		/// The monitoring expression
		public PELTELOR.ElreVia.Core.LanguageModel.IExpression Expression
		{
			get
			{
				return _varRef.WatchExpression;
			}
		}

		/// The variable reference
		public IVarRef VarRef
		{
			get{return _varRef;}
			set
			{
				this._varRef = value;
				// The address is taken from the new reference, and the state is reset, because
				// previously monitored data no longer applies to it.
				this._addressInfo = _varRef.AddressInfo;
				// Assigning through the State setter stamps the time and notifies the views, or
				// sets MonitoringSuspended instead if no view is monitoring.
				State = VarRefState.NotMonitoredYet;
			}
		}

		#endregion
		#region RaiseXXX

		protected void OnStateChanged()
		{
			// raise changed for each OnlineVarRef
			// iterate in reverse order for the removing.
			for (int i = _onlineVarRefs.Count - 1; i >= 0; i--)
			{
				// The dead-entry check and the notification happen in one backward pass, so
				// RemoveAt does not skip entries.
				var onlineVarRef = (OnlineVarRef)_onlineVarRefs[i].Target;
				if (onlineVarRef == null)
				{
					_onlineVarRefs.RemoveAt(i);
					continue;
				}
				onlineVarRef.RaiseChanged();
			}
		}

		protected void RaiseNoMoreOnlineVarRefs()
		{
			if (NoMoreOnlineVarRefs != null)
				NoMoreOnlineVarRefs(this, new EventArgs());
		}

		#endregion
		#region to monitor manager internal

		internal event EventHandler NoMoreOnlineVarRefs;
		private LDictionary<object, object> _dicSomething;

		private void TestCreateDictionary()
		{
			// The tag dictionary is created only on the first write. The read methods treat a
			// missing dictionary as empty.
			if (_dicSomething == null)
				_dicSomething = new LDictionary<object, object>();
		}

		#region IDirtyManagementDispatch Members

		public bool HasMonitoringExpressionTag(object key)
		{
			if (_dicSomething == null)
				return false;

			return _dicSomething.ContainsKey(key);
		}

		public object GetMonitoringExpressionTag(object key)
		{
			// A missing key returns null, so a key stored with the value null cannot be told apart
			// from an absent one here. Use HasMonitoringExpressionTag for that.
			if (_dicSomething == null || !_dicSomething.ContainsKey(key))
				return null;

			return _dicSomething[key];
		}

		public void SetMonitoringExpressionTag(object key, object value)
		{
			TestCreateDictionary();

			_dicSomething[key] = value;
		}

		#endregion

		#endregion
	}
	#endregion
}
