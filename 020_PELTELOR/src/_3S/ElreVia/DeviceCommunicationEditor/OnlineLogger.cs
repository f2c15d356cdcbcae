/*
 * Reads log entries from an online device's logger service with asynchronous requests and keeps
 * them in memory, together with the components that wrote them, reporting every change through
 * events. BeginGetNewLogEntries asks for entries after the stored Handle and TimeStamp. Its
 * callback merges the batch, advances that resume point and, when unknown component ids appear,
 * starts a second request for their names. State moves through Idle, GetMessages and
 * GetComponents. _asyncResult holds the current request, so callbacks for any other result are
 * ended and dropped. A configurable entry limit, or a free-memory probe, decides whether polling
 * may continue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Logging;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Carries a batch of entries to EntriesAdded subscribers. The list is stored by reference, and
    /// GetOldLogEntries passes the logger's own list.
    /// </summary>
    class EntriesAddedEventArgs : EventArgs
    {
        private List<ILoggerEntries> _entries;

        public EntriesAddedEventArgs(List<ILoggerEntries> entries)
        {
            _entries = entries;
        }

        public List<ILoggerEntries> Entries { get { return _entries; } }
    }

    /// <summary>
    /// Carries the formatted error text raised through ErrorCaused.
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        private string _stMessage;

        public ErrorEventArgs(string stMessage)
        {
            _stMessage = stMessage;
        }

        public string Message { get { return _stMessage; } }
    }

    class OnlineLogger
    {
        public event ComponentHandler ComponentInfoAdded;
        public event EntriesEventHandler EntriesAdded;
        public event EntriesClearedEventHandler EntriesCleared;
        public event ComponentHandler ComponentInfoChanged;
        public event ErrorEventHandler ErrorCaused;
        public event EventHandler ConnectionStarted;
        public event EventHandler ConnectionStopped;

        /// <summary>
        /// Idle between requests; GetMessages or GetComponents while a device request is
        /// outstanding.
        /// </summary>
        private ModelState _state;

        /// <summary>
        /// Stored with the most recently received entry at index 0; AddLogMessages keeps that
        /// order.
        /// </summary>
        private List<ILoggerEntries> _entries = new List<ILoggerEntries>();
        private ComponentList _components = new ComponentList();
        private IOnlineDevice3 _onlineDevice;
        private IAsyncResult _asyncResult;
        private LoggerInfo _loggerInfo;
        /// <summary>
        /// Handle and TimeStamp form the resume point sent with the next request, and 0 means start
        /// from the beginning.
        /// </summary>
        private uint _uiHandle = 0u;
        private uint _uiTimeStamp = 0u;
        /// <summary>
        /// The same resume point as a DateTime, sent only to handlers that are not
        /// ILoggerServiceHandler2.
        /// </summary>
        private DateTime _oldTimeStamp;
        /// <summary>
        /// -1 means the limit has not been read yet. 0 means no entry limit, in which case the
        /// memory probe decides instead.
        /// </summary>
        int _nMaximumEntries = -1;

        /// <summary>
        /// Guards the decision to start a request and Clear. The callbacks change state without
        /// taking it.
        /// </summary>
        private object _lock = new object();
        private IDeviceAddress _deviceAddress;
        /// <summary>
        /// Set when the limit was hit and the user did not choose to discard entries. While it is
        /// set, no new request starts until Clear or Reset resets it.
        /// </summary>
        private bool _bOutOfMemory = false;
        /// <summary>
        /// True from the start of an entry request until its callback finishes.
        /// </summary>
        private bool bGetEntriesRunning;

        public OnlineLogger(IDeviceAddress deviceAddress)
        {
            _deviceAddress = deviceAddress;
        }

        public IDeviceAddress DeviceAddress { get { return _deviceAddress; } }

        /// <summary>
        /// Drops all entries and components and returns to Idle with a zero resume point. Logger
        /// info, device and entry limit are kept. Nulling _asyncResult makes any pending callback
        /// count as stale.
        /// </summary>
        public void Clear()
        {
            lock (_lock)
            {
                _asyncResult = null;
                State = ModelState.Idle;
                _entries = new List<ILoggerEntries>();
                _components = new ComponentList();
                _uiHandle = 0u;
                _uiTimeStamp = 0u;
                _bOutOfMemory = false;
                bGetEntriesRunning = false;
            }
        }

        public ComponentList Components { get { return _components; } }
        /// <summary>
        /// Returns a copy in receive order. For example, batches [a,b] then [c,d] are stored as
        /// [d,c,b,a] and returned as [a,b,c,d].
        /// </summary>
        public List<ILoggerEntries> Entries
        {
            get
            {
                List<ILoggerEntries> combinedList = new List<ILoggerEntries>();
                combinedList.AddRange(_entries);
                combinedList.Reverse(0, combinedList.Count);
                return combinedList;
            }
        }
        public LoggerInfo Info { get { return _loggerInfo; } }

        public uint Handle { get { return _uiHandle; } set { _uiHandle = value; } }

        public uint TimeStamp { get { return _uiTimeStamp; } set { _uiTimeStamp = value; } }

        /// <summary>
        /// Points the logger at loggerInfo and restarts from a zero resume point, but keeps the
        /// existing entries and components.
        /// </summary>
        public void Reset(LoggerInfo loggerInfo)
        {
            _loggerInfo = loggerInfo;
            _uiHandle = 0u;
            _uiTimeStamp = 0u;
            _bOutOfMemory = false;
        }

        internal ModelState State { get { return _state; } set { _state = value; } }

        /// <summary>
        /// Announces the entries already held to listeners without contacting the device, and
        /// resumes polling after the newest of them.
        /// </summary>
        internal void GetOldLogEntries()
        {
            ArrayList al_NewCompIds = new ArrayList();
            List<uint> compList = new List<uint>();
            ILoggerEntries lastEntry = null;
            try
            {
                if (_entries.Count > 0)
                {
                    foreach (var entry in _entries)
                    {
                        if (entry.GetSeverity() != LogSeverity.Overflow)
                        {
                            // compList gathers every distinct component id among the entries,
                            // known or not, for the announcements in the finally block.
                            if ((!compList.Contains(entry.CmpID)))
                            {
                                compList.Add(entry.CmpID);
                            }
                            // Ids not yet in _components are added, announced and queued for a
                            // name request.
                            if (!_components.Contains(entry.CmpID))
                            {
                                ComponentInfo comp = _components.Add(entry.CmpID);
                                if (ComponentInfoAdded != null)
                                    ComponentInfoAdded.Invoke(this, new ComponentEventArgs(comp));

                                al_NewCompIds.Add(entry.CmpID);
                            }
                            // _entries holds the newest entry first, so the first non-overflow
                            // entry seen is the newest one and becomes the resume point.
                            if (lastEntry == null)
                                lastEntry = entry;
                        }
                    }
                    // Listeners get the list in receive order, and the finally block reverses it
                    // back to newest-first.
                    _entries.Reverse(0, _entries.Count);
                    if (EntriesAdded != null)
                        EntriesAdded.Invoke(this, new EntriesAddedEventArgs(_entries));

                    if (lastEntry != null)
                    {
                        Handle = lastEntry.EntryHandle;
                        TimeStamp = lastEntry.TimestampTick;
                        _oldTimeStamp = lastEntry.TimeStamp;
                    }
                }
            }
            finally
            {
                _entries.Reverse(0, _entries.Count);
                State = ModelState.Idle;
                _asyncResult = null;
                if (al_NewCompIds.Count > 0)
                    BeginGetComponentNames(al_NewCompIds);
                // Every distinct component id found in the entries is announced here, including
                // ones that were already known before this call.
                if (compList != null)
                {
                    foreach (uint i in compList)
                    {
                        if (ComponentInfoAdded != null)
                            ComponentInfoAdded.Invoke(this, new ComponentEventArgs(_components[i]));
                    }
                }
            }
        }

        /// <summary>
        /// Starts one entry request unless one is already running or the memory limit has blocked
        /// polling. The lock covers only that decision, and the device call happens outside it.
        /// </summary>
        internal void BeginGetNewLogEntries(IOnlineDevice3 onlineDevice, IAsyncResult asyncResult)
        {
            bool bStart = false;

            lock (_lock)
            {
                if (bGetEntriesRunning && State == ModelState.Idle)
                {
                    //The action has been stopped anywhere else.
                    bGetEntriesRunning = false;
                }

                if (!bGetEntriesRunning && !_bOutOfMemory)
                {
                    // Checks the entry limit, or 64 MB of free memory when the limit is 0, before
                    // each request.
                    if (ResourcesAreExhausting(64))
                    {
                        _bOutOfMemory = true;
                        // Answering No discards all entries and lets this request go ahead. Any
                        // other answer keeps the entries and leaves _bOutOfMemory set, so this
                        // request and later ones are skipped. The nested lock on the same object
                        // is allowed because Monitor locks are re-entrant.
                        if (APEnvironment.MessageService.Prompt(Strings.Error_OutOfMemoryPrompt, PromptChoice.YesNo, PromptResult.No, "Error_OutOfMemoryPrompt", new object[0]) == PromptResult.No)
                        {
                            lock (_lock)
                            {
                                _asyncResult = null;
                                _entries = new List<ILoggerEntries>();
                                _bOutOfMemory = false;
                                if (EntriesCleared != null)
                                    EntriesCleared.Invoke(this, new EventArgs());
                            }
                        }
                    }

                    if (!_bOutOfMemory)
                    {
                        bStart = true;
                        bGetEntriesRunning = true;
                        _asyncResult = asyncResult;
                        _onlineDevice = onlineDevice;
                        // State moves to GetMessages only from Idle and only with a device. With a
                        // null device, the request is marked running but nothing is contacted.
                        if (_state == ModelState.Idle && onlineDevice != null)
                        {
                            System.Diagnostics.Debug.Assert(_state == ModelState.Idle);
                            _state = ModelState.GetMessages;
                        }
                    }
                }
            }

            if (bStart && onlineDevice != null)
            {
                System.Diagnostics.Debug.Assert(_asyncResult == null);
                System.Diagnostics.Debug.Assert(onlineDevice != null);
                if (ConnectionStarted != null) ConnectionStarted(this, new EventArgs());

                try
                {
                    // ILoggerServiceHandler2 resumes from the numeric TimestampTick, while the
                    // older interface gets the DateTime of the last entry.
                    if (onlineDevice.CreateLoggerServiceHandler() is ILoggerServiceHandler2)
                    {
                        ILoggerServiceHandler2 handler = onlineDevice.CreateLoggerServiceHandler() as ILoggerServiceHandler2;
                        _asyncResult = handler.BeginGetLoggerEntries(new AsyncCallback(CBGetNewLogEntries), handler, this.Handle, TimeStamp, _loggerInfo.Identifier);
                    }
                    else
                    {
                        ILoggerServiceHandler handler = onlineDevice.CreateLoggerServiceHandler();
                        _asyncResult = handler.BeginGetLoggerEntries(new AsyncCallback(CBGetNewLogEntries), handler, this.Handle, _oldTimeStamp, _loggerInfo.Identifier);
                    }
                    
                    // A request that completed synchronously has its callback run here, on the
                    // calling thread.
                    if (_asyncResult.CompletedSynchronously)
                    {
                        CBGetNewLogEntries(_asyncResult);
                    }
                }
                catch (Exception err)
                {
                    // Any failure clears all collected data and reports the message through
                    // ErrorCaused.
                    Clear();
                    string stResult = String.Format(Strings.LoggerErr_GetLogEntries, err.Message);
                    if (ErrorCaused != null)
                        ErrorCaused.Invoke(this, new ErrorEventArgs(stResult));
                }
            }
        }

        /// <summary>
        /// With the default limit of 10000, 10001 stored entries returns true. With a configured
        /// limit of 0, the answer comes from MemoryIsExhausting(nSizeInMB).
        /// </summary>
        internal bool ResourcesAreExhausting(int nSizeInMB)
        {
            if (_nMaximumEntries == -1)
                GetMaximumLoggerSize();

            if (_nMaximumEntries > 0)
            {
                if (_entries.Count > _nMaximumEntries)
                    return true;
                else
                    return false;
            }
            else
                return MemoryIsExhausting(nSizeInMB);
        }

        /// <summary>
        /// MemoryFailPoint throws InsufficientMemoryException when the runtime cannot reserve
        /// nSizeInMB megabytes. The reservation is released at once, so this only probes and holds
        /// nothing.
        /// </summary>
        internal static bool MemoryIsExhausting(int nSizeInMB)
        {
            bool bResult;
            //Use memory fail point
            //System will estimate if there is sufficient memory free for the amount of bytes specified

            MemoryFailPoint mfpFree = null;
            try
            {
                mfpFree = new MemoryFailPoint(nSizeInMB);
                bResult = false;
            }
            catch (InsufficientMemoryException)
            {
                bResult = true;
            }
            finally
            {
                if (mfpFree != null)
                    mfpFree.Dispose();
            }
            return bResult;
        }

        /// <summary>
        /// Reads OnlineLogger/MaximumLogEntries from the OEM customization once. A missing,
        /// non-numeric or negative value falls back to 10000, while 0 turns the entry limit off.
        /// </summary>
        private void GetMaximumLoggerSize()
        {
            if (_nMaximumEntries > -1)
                return;

            if (APEnvironment.Engine.OEMCustomization.HasValue("OnlineLogger", "MaximumLogEntries"))
            {
                string stMaximumLogEntries = APEnvironment.Engine.OEMCustomization.GetValue("OnlineLogger", "MaximumLogEntries") as string;
                int nMaximumLogEntries;
                if (stMaximumLogEntries != null && int.TryParse(stMaximumLogEntries, out nMaximumLogEntries))
                {
                    if (nMaximumLogEntries > -1)
                    {
                        _nMaximumEntries = nMaximumLogEntries;
                        return;
                    }
                }
            }
            _nMaximumEntries = 10000;
        }

        /// <summary>
        /// Callback for entry requests; it is also called directly after a synchronous completion.
        /// </summary>
        private void CBGetNewLogEntries(IAsyncResult asyncResult)
        {
            // A result that is not the current request, such as one still outstanding when Clear
            // ran, is ended to collect it and then ignored. Errors from that result are swallowed.
            if (!object.ReferenceEquals(asyncResult, _asyncResult))
            {
                try
                {
                    (asyncResult.AsyncState as ILoggerServiceHandler).EndGetLoggerEntries(asyncResult);
                    bGetEntriesRunning = false;
                }
                catch
                {
                }
                return;
            }
            try
            {
                ILoggerServiceHandler handler = asyncResult.AsyncState as ILoggerServiceHandler;

                List<ILoggerEntries> newEntries = new List<ILoggerEntries>();
                newEntries.AddRange(handler.EndGetLoggerEntries(asyncResult));
                ArrayList al_NewCompIds = new ArrayList();
                // Entries are stored only when EntriesAdded has subscribers. Without subscribers
                // the batch is dropped and the resume point does not advance, so the next request
                // asks from the same position.
                if (EntriesAdded != null && newEntries.Count > 0)
                {
                    al_NewCompIds = AddLogMessages(newEntries);
                }

                // Going idle before the name request matters, because BeginGetComponentNames
                // asserts Idle and a null _asyncResult.
                _asyncResult = null;
                _state = ModelState.Idle;

                if (al_NewCompIds.Count > 0)
                    BeginGetComponentNames(al_NewCompIds);

            }
            catch (Exception err)
            {
                Clear();
                string stResult = String.Format(Strings.LoggerErr_GetLogEntries, err.Message);
                if (ErrorCaused != null)
                    ErrorCaused.Invoke(this, new ErrorEventArgs(stResult));
            }
            finally
            {
                // Runs on both success and failure, so each ConnectionStarted raised by
                // BeginGetNewLogEntries is followed by ConnectionStopped.
                if (ConnectionStopped != null) ConnectionStopped(this, new EventArgs());
                bGetEntriesRunning = false;
            }
        }

        /// <summary>
        /// Asks the device for the names of the given component ids, using the device saved by the
        /// last entry request.
        /// </summary>
        private void BeginGetComponentNames(ArrayList alComponentIds)
        {
            System.Diagnostics.Debug.Assert(State == ModelState.Idle);
            System.Diagnostics.Debug.Assert(_asyncResult == null);
            System.Diagnostics.Debug.Assert(_onlineDevice != null);
            if (ConnectionStarted != null) ConnectionStarted(this, new EventArgs());

            // The ArrayList holds boxed uint ids, so CopyTo into a uint[] works. An element of any
            // other type would make it throw.
            uint[] uiIds = new uint[alComponentIds.Count];
            alComponentIds.CopyTo(uiIds);

            _state = ModelState.GetComponents;

            try
            {
                ILoggerServiceHandler handler = _onlineDevice.CreateLoggerServiceHandler();
                // Stores the request as current, so CBGetComponentNames accepts only this result.
                _asyncResult = handler.BeginGetComponentName(new AsyncCallback(CBGetComponentNames), handler, uiIds);
                if (_asyncResult.CompletedSynchronously)
                {
                    CBGetComponentNames(_asyncResult);
                }
            }
            catch (Exception err)
            {
                Clear();
                string stResult = String.Format(Strings.LoggerErr_GetComponentNames, err.Message);
                if (ErrorCaused != null)
                    ErrorCaused.Invoke(this, new ErrorEventArgs(stResult));
            }
        }

        private void CBGetComponentNames(IAsyncResult asyncResult)
        {
            // Stale results are ended and ignored, as in CBGetNewLogEntries.
            if (!object.ReferenceEquals(asyncResult, _asyncResult))
            {
                try
                {
                    (asyncResult.AsyncState as ILoggerServiceHandler).EndGetComponentName(asyncResult);
                }
                catch
                {
                }
                return;
            }
            try
            {
                // The table maps a uint component id to its name, and ids not present in
                // _components are skipped.
                Hashtable res = (asyncResult.AsyncState as ILoggerServiceHandler).EndGetComponentName(asyncResult);

                foreach (DictionaryEntry pair in res)
                {
                    ComponentInfo comp = _components[(uint)pair.Key];
                    if (comp != null)
                    {
                        comp.Name = (string)pair.Value;
                        if (ComponentInfoChanged != null)
                            ComponentInfoChanged.Invoke(this, new ComponentEventArgs(comp));

                    }
                }
                State = ModelState.Idle;
                _asyncResult = null;
            }
            catch (Exception err)
            {
                // A failure here clears all entries and components, not just the names.
                Clear();
                string stResult = String.Format(Strings.LoggerErr_GetComponentNames, err.Message);
                if (ErrorCaused != null)
                    ErrorCaused.Invoke(this, new ErrorEventArgs(stResult));
            }
            finally
            {
                if (ConnectionStopped != null) ConnectionStopped(this, new EventArgs());
            }
        }

        /// <summary>
        /// Merges a batch into _entries and returns the component ids seen for the first time in
        /// it.
        /// </summary>
        private ArrayList AddLogMessages(List<ILoggerEntries> newEntries)
        {
            ArrayList al_NewCompIds = new ArrayList();
            try
            {
                //add messages
                if (newEntries != null && newEntries.Count != 0)
                {
                    // Starts true when the stored newest entry is an overflow marker, so an
                    // overflow at the start of this batch counts as a repeat.
                    bool lastEntryWasReset = false;
                    if (_entries.Count > 0 && _entries[0].GetSeverity() == LogSeverity.Overflow)
                    {
                        lastEntryWasReset = true;
                    }

                    ILoggerEntries lastEntry = null;
                    List<ILoggerEntries> entriesToRemove = new List<ILoggerEntries>();
                    foreach (var entry in newEntries)
                    {
                        // Runs of consecutive overflow markers collapse to one. With an overflow
                        // stored as newest, the batch [O, x, O, O] becomes [x, O].
                        if (entry.GetSeverity() == LogSeverity.Overflow)
                        {
                            if (lastEntryWasReset)
                            {
                                entriesToRemove.Add(entry);
                            }
                            lastEntryWasReset = true;
                        }
                        else
                        {
                            lastEntryWasReset = false;
                            if (!_components.Contains(entry.CmpID))
                            {
                                ComponentInfo comp = _components.Add(entry.CmpID);
                                if (ComponentInfoAdded != null)
                                    ComponentInfoAdded.Invoke(this, new ComponentEventArgs(comp));

                                al_NewCompIds.Add(entry.CmpID);
                            }
                            // lastEntry ends as the last non-overflow entry in received order, and
                            // it becomes the resume point.
                            lastEntry = entry;
                        }
                    }
                    foreach (var entry in entriesToRemove)
                    {
                        //entry was reset at this position multiple times -> remove it
                        newEntries.Remove(entry);
                    }
                    // Inserting at the front and then reversing that part keeps the newest entry
                    // at index 0. For example, [b,a] plus batch [c,d] gives [c,d,b,a], then
                    // [d,c,b,a].
                    _entries.InsertRange(0, newEntries);
                    _entries.Reverse(0, newEntries.Count);
                    // Invoked without a null check because the only caller calls this method only
                    // when EntriesAdded has subscribers. Listeners get newEntries in received
                    // order, with repeated overflow markers already removed.
                    EntriesAdded(this, new EntriesAddedEventArgs(newEntries));



                    // A batch made only of overflow markers leaves the resume point unchanged.
                    if (lastEntry != null)
                    {
                        Handle = lastEntry.EntryHandle;
                        TimeStamp = lastEntry.TimestampTick;
                        _oldTimeStamp = lastEntry.TimeStamp;
                    }
                }

                return al_NewCompIds;
            }
            catch (Exception err)
            {
                // An exception only fails a debug assertion. The ids gathered before it are still
                // returned, and the caller carries on.
                System.Diagnostics.Debug.Fail("Unexpected exception", err.ToString());
                return al_NewCompIds;
            }
        }
    }
}
