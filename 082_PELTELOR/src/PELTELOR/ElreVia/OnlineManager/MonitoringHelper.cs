namespace PELTELOR.ElreVia.OnlineManager {
    using System;
    using System.Diagnostics;
    using System.Threading;
    using System.Collections.Generic;
    using CA = PELTELOR.ElreVia.Core.Attributes;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.LanguageModel;

    using PELTELOR.ElreVia.Utilities;
    
    internal class MonitoringHelper {

        private WatchList _watchList = new WatchList();
        private LList<MonitoringExpressionAction> _watchChanges = new LList<MonitoringExpressionAction>();
        private LList<IMonitoringExpression> _stateChangedList = new LList<IMonitoringExpression>();
        private ForceList _forceList = null;
        private IAsyncResult _asyncResult = null; //waithandle .. ready->completed
        private DateTime _timeStamp = DateTime.Now;
        
        /// <summary>
        /// One byte for the terminator of a STRING; a WSTRING uses two.
        /// </summary>
        private const Int32 STRING_NULL_TERMINATOR = 1; // '\0'  .. not part of STRING datatype anymore 

        public MonitoringHelper(TargetByteOrder bo) {
            this._forceList = new ForceList(bo);
        }

        //Propagate Monitoring Expression
        public void AddMonitoringExpression(IMonitoringExpression monexp) {
            // Changes are queued and only applied to the watch list by UpdateWatchList.
            this._watchChanges.Add(new MonitoringExpressionAction(monexp, true));
        }

        //UnPropagate Monitoring Expression
        public void RemoveMonitoringExpression(IMonitoringExpression monexp) {
            this._watchChanges.Add(new MonitoringExpressionAction(monexp, false));
        }

        public void SuspendFlowExpression(IMonitoringExpression monexp) {
            // Suspend and resume only record the expression; the list's only purpose is to make
            // the next UpdateWatchList report a change.
            this._stateChangedList.Add(monexp);
        }

        public void ResumeFlowExpression(IMonitoringExpression monexp) {
            this._stateChangedList.Add(monexp);
        }

        //used in createthread-> threadprocedure...
        public void Clear(Monitoring monitor) {
            // Removal errors are ignored so that one failing reference does not leave the rest
            // registered.
            foreach (IMonitoringExpression monexp in this._watchList.GetExpressions()) {
                try {
                    monitor.RemoveVarRef(monexp.VarRef);
                }
                catch {
                    //do nothing
                }
            }

			//see issue 2000-160,		
			//MonitoringHelper._watchChanges may still contain references to monitoring variables.
			//Those references keep the references in the monitoring module alive. 
			//This can result in invalid monitoring references after changing the online connection. 
			
            foreach (MonitoringExpressionAction action in _watchChanges) {
                try {
                    monitor.RemoveVarRef(action.MonitoringExpression.VarRef);
                }
                catch {
                    //do nothing
                }
			}
			_watchChanges.Clear();
            _watchList.Clear();
            _forceList.Reset();
        }


        /// <summary>
        /// Returns true, if something changed in watch list .. otherwise false.
        /// </summary>
        public bool UpdateWatchList() {
            try {
                 //necessary, because AddVarRefs could change watch list 
                _watchList.ResetCache();


                if (this._watchChanges.Count == 0 && this._stateChangedList.Count == 0) {
                    return false;
                }

                //propagate new monitoring expressions
                foreach (MonitoringExpressionAction action in this._watchChanges) {
                    if (action.AddExpression) {
                        IMonitoringExpression monexp = action.MonitoringExpression;

                        this._watchList.Add(monexp);

                        //Special case for complexvarrefs i.e. targetsystem_count_temp
                        if (this._forceList.GetForceItem(monexp.VarRef.AddressInfo) != null) {
                            monexp.Forced = true;
                        }

                    }
                    else {
                        this._watchList.Remove(action.MonitoringExpression);
                    }
                }
				//Assumption: the list is changed after the user has hit a button in the user interface - triggers refreshing of the monitorung field
				//!Be aware: must not be called befor the iteration is completed not to throw an exception
                this._watchChanges.Clear();
                this._stateChangedList.Clear(); 



                return true;
            }
            catch (Exception exc) //debugging and error seeking
            { Debug.WriteLine(exc); return false; }
        }
     
        //Gets the watch list.
        internal WatchList WatchList { get { return this._watchList; } }

        //Gets the forcelist.
        internal ForceList ForceList { get { return this._forceList; } }

        //Gets or sets the AsyncResult Wait Handle, containing READY _> COMPLETED
        internal IAsyncResult AsyncResult { get { return this._asyncResult; } set { this._asyncResult = value; } }

        //Last Actualization of this Thread, OnlineVarRefs, ..
        internal DateTime TimeStamp { get { return this._timeStamp; } set { this._timeStamp = value; } }
        
        internal static byte[] GetPreparedRawValue(IMonitoringExpression var, Boolean bForce) {
            byte[] preparedRawValue = null;
            Debug.Assert(var != null);

            //It is allowed to suppress the nullterminating character. It seems that some PLCs cannot handle written strings with nullterminators.
            // Write["Test"] -> strValue = 'Test0' -> error..
            if (bForce && var.PreparedRawValue != null && var.VarRef != null && var.VarRef.WatchExpression != null) {
                Int32 nullTerminatorSize = MonitoringHelper.STRING_NULL_TERMINATOR;
                Int32 realLength = -1;
                Boolean trim = false;
                if (var.VarRef.WatchExpression.Type is IStringType || var.VarRef.WatchExpression.Type is IWStringType) {
                    if (var.VarRef.WatchExpression.Type is IWStringType)
                        nullTerminatorSize = 2;

                    if (var.VarRef.AddressInfo is IAbsoluteAddressInfo && var.VarRef.AddressInfo.Size > 0) {
                        trim = true;
                        // Example: a STRING of size 11 gives a realLength of 10. A 5-byte value is
                        // copied without its last byte into an 11-byte zeroed buffer.
                        realLength = var.VarRef.AddressInfo.Size - nullTerminatorSize;
                    }
                }
                if (trim) {
                    try {
                        Int32 length = var.PreparedRawValue.Length;
                        // Longer values are sent unchanged; if the copy fails, the exception is
                        // traced and the untrimmed bytes are returned.
                        if (length <= realLength) {
                            preparedRawValue = new byte[realLength + nullTerminatorSize];
                            System.Buffer.BlockCopy(var.PreparedRawValue, 0, preparedRawValue, 0, length - nullTerminatorSize);
                            return preparedRawValue;
                        }
                    }
                    catch (System.Exception exc) {
                        System.Diagnostics.Trace.WriteLine(exc.Message);
                    }
                }
            }
            return var.PreparedRawValue;
        }
        internal static Boolean UnexpectedValueSize(MonitoringReadResult mrr, IMonitoringServiceReader ms, IMonitoringExpression watch) {
            TypeClass classof = watch.VarRef.WatchExpression != null && watch.VarRef.WatchExpression.Type != null ? watch.VarRef.WatchExpression.Type.Class : TypeClass.Invalid;
            Int32 resultValueSize = ms.GetResultValueSize(watch.VarRef.AddressInfo);
            // Strings may come back shorter than their declared size; every other type must match
            // exactly.
            if (classof == TypeClass.String || classof == TypeClass.WString)
                return (mrr.Value.Length > resultValueSize);
            else
                return (mrr.Value.Length != resultValueSize);
        }

        private class MonitoringExpressionAction {
            private IMonitoringExpression _monexp;
            private Boolean _bAdd;
            public MonitoringExpressionAction(IMonitoringExpression monexp, Boolean bAdd) {
                this._monexp = monexp;
                this._bAdd = bAdd;
            }
            public IMonitoringExpression MonitoringExpression { get { return this._monexp; } }
            public Boolean AddExpression { get { return this._bAdd; } }
        }
    }
}
