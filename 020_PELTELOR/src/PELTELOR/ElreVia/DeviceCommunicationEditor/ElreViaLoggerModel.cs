/*
 * Logger models for a device communication editor's log view, plus the small types they use for
 * event data, categories, components and logger identities. AbstractLoggerModel sets up the shared
 * table columns, keeps one visibility flag and one counter per severity slot, and passes
 * notifications to the view through events. ElreViaLoggerModel subscribes to the ElreVia logging
 * service and keeps only the entries whose object lies under the edited device. It rebuilds the
 * tree table filtered by the selected category and by severity. StartLogger subscribes and loads
 * the current entries, and Timer rebuilds when the entry count has changed. SetComponent and
 * SetVisibility rebuild at once, and StopLogger unsubscribes and tells receivers to drop their
 * items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Logging;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Holds one imported log entry as plain strings plus a severity; Severity has no setter, so it
    /// changes only through SetSeverity.
    /// </summary>
    internal class ImportedLoggerEntries : IImportedLoggerEntries
    {
        private string _component = string.Empty;
        private string _info = string.Empty;
        private string _timestamp = string.Empty;
        private LogSeverity _severity;

        #region IImportedLoggerEntries Members

        public string Component
        {
            get
            {
                return _component;
            }
            set
            {
                _component = value;
            }
        }

        public string Info
        {
            get
            {
                return _info;
            }
            set
            {
                _info = value;
            }
        }

        public string TimeStamp
        {
            get
            {
                return _timestamp;
            }
            set
            {
                _timestamp = value;
            }
        }

        public LogSeverity Severity
        {
            get
            {
                return _severity;
            }
        }

        /// <summary>
        /// Maps lowercase severity words by exact, case-sensitive match; any other text, such as
        /// "Error" or null, leaves the current severity unchanged, which for a new object is the
        /// enum's default value.
        /// </summary>
        internal void SetSeverity(string strSeverity)
        {
            switch (strSeverity)
            {
                case "exception":
                    _severity = LogSeverity.Exception;
                    break;
                case "information":
                    _severity = LogSeverity.Information;
                    break;
                case "error":
                    _severity = LogSeverity.Error;
                    break;
                case "warning":
                    _severity = LogSeverity.Warning;
                    break;
                case "debug":
                    _severity = LogSeverity.Debug;
                    break;
            }
        }

        #endregion

    }


    ///////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// Event data holding the known loggers and the current logger
    /// </summary>
    internal class LoggerUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the event data
        /// </summary>
        /// <param name="loggers">The known loggers</param>
        /// <param name="currentLogger">The current logger</param>
        public LoggerUpdatedEventArgs(LoggerInfo[] loggers, LoggerInfo currentLogger)
        {
            // The array is stored by reference, so later changes the caller makes to it show
            // through Loggers.
            _loggers = loggers;
            _currentLogger = currentLogger;
        }

        private LoggerInfo[] _loggers;
        private LoggerInfo _currentLogger;

        public LoggerInfo[] Loggers
        {
            get
            {
                return _loggers;
            }
        }

        public LoggerInfo CurrentLogger
        {
            get
            {
                return _currentLogger;
            }
        }
        
    }

    /// <summary>
    /// Carries the category or component that an added or changed notification refers to.
    /// </summary>
    public class ComponentEventArgs : EventArgs
    {
        public ComponentEventArgs(AbstractCategory cmpInfo)
        {
            _cmpInfo = cmpInfo;
        }

        private AbstractCategory _cmpInfo;
        public AbstractCategory ComponentInfo
        {
            get { return _cmpInfo; }
        }
    }

    /// <summary>
    /// Common base for the names offered as log filters; a null _stName means no name has been
    /// assigned yet, which IsNameValid reports.
    /// </summary>
    public abstract class AbstractCategory
    {
        protected string _stName;
        public abstract string Name { get; set;}

        public bool IsNameValid
        {
            get { return _stName != null; }
        }
        /// <summary>
        /// Formatting the object as text yields its Name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    public class ElreViaCategoryInfo : AbstractCategory
    {
        private PELTELOR.ElreVia.Logging.ILogCategory _category;

        /// <summary>
        /// A null category stands for the all-components choice. The name becomes ALLCOMPONENTS and
        /// Category stays null, and that name makes AddTreeNodeFiltered accept every entry once
        /// passed to SetComponent.
        /// </summary>
        public ElreViaCategoryInfo(PELTELOR.ElreVia.Logging.ILogCategory category)
        {
            if (category == null)
            {
                _stName = ElreViaLoggerModel.ALLCOMPONENTS;
                return;
            }
            _category = category;
            _stName = _category.Name;
        }

        public PELTELOR.ElreVia.Logging.ILogCategory Category
        {
            get
            {
                return _category;
            }
        }

        public override string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }
                
    }

    /// <summary>
    /// Names a component by numeric id; uint.MaxValue is the all-components id and gets the
    /// localized name at once, other ids have no name until Name is set.
    /// </summary>
    public class ComponentInfo : AbstractCategory
    {
        public ComponentInfo(uint uiCmpId)
        {
            _uiCmpId = uiCmpId;

            if (_uiCmpId == uint.MaxValue)
            {
                _stName = Strings.Logger_AllComponents;
            }
        }

        public override string Name
        {
            get 
            { 
                if (_stName != null)
                {
                    return _stName;
                }

                // Without an assigned name the id is shown in hex inside angle brackets, for
                // example id 26 gives "<1A>".
                return String.Format("<{0:X}>", _uiCmpId); 
            }
            set 
            { 
                // NameChanged is raised after the value is stored, even when the new name equals
                // the old one.
                _stName = value;

                if (NameChanged != null)
                {
                    NameChanged(this, new EventArgs());
                }
            }
        }

        public uint CmpId
        {
            get { return _uiCmpId; }
        }

        public void ClearEvents()
        {
            // Drops every NameChanged subscriber at once.
            NameChanged = null;
        }

        public event EventHandler NameChanged;

        uint _uiCmpId;
    }
    
    /// <summary>
    /// Pairs a logger identifier with the name shown for it; ToString returns the shown name, and
    /// IsElreViaLogging is fixed at construction.
    /// </summary>
    public class LoggerInfo
    {
        public LoggerInfo(string stIdentifier, string stVisibleName, bool bIsElreviaLogging)
        {
            _stIdentifier = stIdentifier;
            _stVisibleName = stVisibleName;
            _bIsElreviaLogging = bIsElreviaLogging;
        }

        public bool IsElreViaLogging
        {
            get { return _bIsElreviaLogging; }
        }

        public string Identifier
        {
            get { return _stIdentifier; }
        }

        public string VisibleName
        {
            get { return _stVisibleName; }
        }

        public override string ToString()
        {
            return VisibleName;
        }

        private string _stIdentifier;
        private string _stVisibleName;
        private bool _bIsElreviaLogging;
    }

    /// <summary>
    /// Base class of the logger models
    /// </summary>
    internal abstract class AbstractLoggerModel : AbstractTreeTableModel
    {
        #region methods
        
        /// <summary>
        /// The owning editor; ElreViaLoggerModel reads its device frame and its pages.
        /// </summary>
        protected DeviceCommunicationEditor _comEditor;
        // Summary:
        //      Constructor
        //
        public AbstractLoggerModel(DeviceCommunicationEditor comEditor)
        {
            _comEditor = comEditor;
                        
            // Columns are added in the order severity, timestamp, description, component; derived
            // models append theirs after these four, as ElreViaLoggerModel does with the user
            // column.
            UnderlyingModel.AddColumn(Strings.LoggerColumn_Severity, System.Windows.Forms.HorizontalAlignment.Left,
                IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.LoggerColumn_Timestamp, System.Windows.Forms.HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.LoggerColumn_Description, System.Windows.Forms.HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.LoggerColumn_Component, System.Windows.Forms.HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            // Field initializers have already sized _showSeverity to the number of LogSeverity
            // values before this runs. Slots 0 to 3 start visible and any slot from 4 up starts
            // hidden, so slot 5, which GetAdaptedSeverity gives to Debug, starts hidden.
            for (int i = 0; i < _showSeverity.Length; i++)
            {
                if (i < 4)
                {
                    _showSeverity[i] = true;
                }
                else
                {
                    _showSeverity[i] = false;
                }
            }
        }

        // Summary:
        //      Returns all entries
        public LoggerEntries GetLoggerEntries()
        {
            // Derived models build the export; ElreViaLoggerModel builds it from the rows
            // currently shown.
            return GetLoggerEntriesImpl();
        }

        // Summary:
        //      Notify all receivers that the connection to the logger is up
        //
        public void OnConnectionStarted(object sender, EventArgs e)
        {
            // Each On method raises its event only when it has subscribers, so calling it with
            // nothing attached is harmless.
            if (LoggerConnectionStarted != null)
            {
                LoggerConnectionStarted(sender, e);
            }
        }

        // Summary:
        //      Notify all receivers that the connection to the logger is down
        //
        public void OnConnectionStopped(object sender, EventArgs e)
        {
            if (LoggerConnectionStopped != null)
            {
                LoggerConnectionStopped(sender, e);
            }
        }

        public void OnTimerEnable()
        {
            if (EnableTimer != null)
            {
                EnableTimer(this, new EventArgs());
            }
        }
        
        // Summary:
        //      Notify all receivers that all items shall be removed from the log, because the
        //      whole log will be cleared
        //
        public void OnRemoveItems()
        {
            if (RemoveItems != null)
            {
                RemoveItems(this, new EventArgs());
            }
        }
        // Summary:
        //      Notify all receivers that they may change the UI again due to changes in the log
        //
        public void OnEndUpdateTreeNodes()
        {
            if (EndUpdateTreeNodes != null)
            {
                EndUpdateTreeNodes(this, new EventArgs());
            }
        }

        // Summary:
        //      Nofity all receivers that the logger names have changed
        //
        // Parameters:
        //      args [in]: the loggers and current logger
        //  
        public void OnLoggerNamesUpdateHandler(LoggerUpdatedEventArgs args)
        {
            if (LoggerNamesUpdated != null)
            {
                LoggerNamesUpdated(this, args);
            }
        }

        // Summary:
        //      Nofity all receivers that the component names have changed
        //
        public void OnComponentInfoChanged(ComponentEventArgs args)
        {
            if (ComponentInfoChanged != null)
            {
                ComponentInfoChanged(this, args);
            }
        }

        // Summary:
        //      Notify all receivers that start of updating the tree nodes
        //
        public void OnBeginUpdateTreeNodes()
        {
            if (BeginUpdateTreeNodes != null)
            {
                BeginUpdateTreeNodes(this, new EventArgs());
            }
        }

        // Summary:
        //      Notify all receivers that the severity counters have changed
        //
        public void OnSeverityCounterChanged()
        {
            if (SeverityCounterChanged != null)
            {
                SeverityCounterChanged(this, new EventArgs());
            }
        }

        // Summary:
        //      Notify all receivers that logger has been disconnected
        //
        public void OnDisconnected()
        {
            if (Disconnected != null)
            {
                Disconnected(this, new EventArgs());
            }
        }

        #region RaiseEvents
        // Summary:
        //      Notify all receivers that the severity counters have changed
        //
        private void RaiseSeverityCounterChanged()
        {
            if (SeverityCounterChanged != null)
            {
                SeverityCounterChanged(this, new EventArgs());
            }
        }

        // Summary:
        //      Show or hide the entries of specified severity in the log
        //
        // Parameters:
        //      severity [in]: the severity of the logged entries
        //      bVisible [in]: true if visible, else false
        //
        public void SetVisibility(LogSeverity severity, bool bVisible)
        {
            // The slot is the severity's integer value; the tree is rebuilt only when the flag
            // actually changes, so repeated calls with the same value cost nothing.
            if (_showSeverity[(int)severity] != bVisible)
            {
                _showSeverity[(int)severity] = bVisible;
                UpdateTree();
            }
        }

        // Summary:
        //      Notify all receivers that they may change the UI again due to changes in the log
        //
        private void RaiseEndUpdateTreeNodes()
        {
            if (EndUpdateTreeNodes != null)
            {
                EndUpdateTreeNodes(this, new EventArgs());
            }
        }

         // Summary:
        //      Notify all receivers that all items shall be removed from the log, because the
        //      whole log will be cleared
        //
        public event RemoveCategoryItems RemoveItems;

        // Summary:
        //      Notify all receivers that start of updating the tree nodes
        //
        private void RaiseBeginUpdateTreeNodes()
        {
            if (BeginUpdateTreeNodes != null)
            {
                BeginUpdateTreeNodes(this, new EventArgs());
            }
        }

        // Summary:
        //      Nofity all receivers that the logger names have changed
        //
        public event LoggerNamesUpdatedHandler LoggerNamesUpdated;

        // Summary:
        //      Nofity all receivers that a component has been added
        //
        public event ComponentHandler ComponentInfoAdded;

        /// <summary>
        /// Exceptions from a subscriber are caught so that the loading loop in SetCurrentLogEntries
        /// carries on with the remaining categories; Debug.Fail reports them only in debug builds.
        /// </summary>
        protected void RaiseComponentInfoAdded(ComponentEventArgs componentEventArgs)
        {
            try
            {
                if (ComponentInfoAdded != null)
                {
                    ComponentInfoAdded(this, componentEventArgs);
                }
            }
            catch (Exception ex)
            {
                Debug.Fail("Unexpected exception in RaiseComponentInfoAdded", ex.ToString());
            }
        }

        // Summary:
        //      Notify all receivers that the component names have changed
        //
        public event ComponentHandler ComponentInfoChanged;

        // Summary:
        //      Notify all receivers that start of updating the tree nodes
        //
        public event System.EventHandler BeginUpdateTreeNodes;

        // Summary:
        //      Notify all receivers that they may change the UI again due to changes in the log
        //
        public event System.EventHandler EndUpdateTreeNodes;

        // Summary:
        //      Notify all receivers that the severity counters have changed
        //
        public event System.EventHandler SeverityCounterChanged;

        // Summary:
        //      Notify all receivers that logger has been disconnected
        //
        public event System.EventHandler Disconnected;

        // Summary:
        //      Notify all receivers that logger timer should be enabled
        //
        public event System.EventHandler EnableTimer;

        // Summary:
        //      Notify all receivers that logger connection has been started
        //
        public event System.EventHandler LoggerConnectionStarted;

        // Summary:
        //      Notify all receivers that logger connection has been stopped
        //
        public event System.EventHandler LoggerConnectionStopped;


        #endregion RaiseEvents

        #region methods
        // Summary:
        // A Timer event occured, override if needed
        public virtual void Timer()
        {
        }

        // Summary:
        //      Get the message count of specific severity
        //
        public int GetMessageCount(LogSeverity severity)
        {
            // Returns the count from the last UpdateTree or AddTreeNodeFiltered; it counts entries
            // that pass the category filter whether or not their severity is shown.
            return _severityCounter[(int)severity];
        }

        // Summary:
        //      Clear the log
        //
        public void Clear()
        {
            ClearModelImpl();
        }

        // Summary:
        //      Stop the logger
        //
        public virtual void StopLogger()
        {
        }

        // Summary:
        //      Start the logger
        //
        public virtual void StartLogger()
        {
        }

        #endregion

        /// <summary>
        /// One visibility flag per LogSeverity value, indexed by integer slot.
        /// </summary>
        protected bool[] _showSeverity = new bool[Enum.GetValues(typeof(LogSeverity)).Length];

        /// <summary>
        /// One counter per slot, reset and refilled on every UpdateTree.
        /// </summary>
        protected int[] _severityCounter = new int[Enum.GetValues(typeof(LogSeverity)).Length];
                
        /// <summary>
        /// Derived models supply the export, the rebuild, the clearing and the category filter.
        /// </summary>
        protected abstract LoggerEntries GetLoggerEntriesImpl();

        public abstract void UpdateTree();

        public abstract void ClearModelImpl();

        public abstract void SetComponent(AbstractCategory component);
        #endregion
    }

    /// <summary>
    /// Summary:
    ///     Holds event data when one category is added.
    ///
    /// </summary>
    /// <exclude />
    public class CategoryAddedEventArgs : EventArgs
    {
        /// <summary>
        /// Wraps the category that was added to the logging service.
        /// </summary>
        internal CategoryAddedEventArgs(PELTELOR.ElreVia.Logging.ILogCategory category)
        {
            _category = category;
        }

        internal PELTELOR.ElreVia.Logging.ILogCategory Category
        {
            get
            {
                return _category;
            }
        }

        private PELTELOR.ElreVia.Logging.ILogCategory _category; // the category
    }

    internal class ElreViaLoggerModel : AbstractLoggerModel
    {
        /// <summary>
        /// Serves both as the name of the all-categories choice and as the default filter; the
        /// comparisons with == test string values.
        /// </summary>
        public const string ALLCOMPONENTS = "<All Components>";

        #region constructor
        public ElreViaLoggerModel(DeviceCommunicationEditor comEditor) : base(comEditor)
        {
            // The user column is the fifth, after the four added by the base constructor.
            UnderlyingModel.AddColumn(Strings.LoggerColumn_User, System.Windows.Forms.HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            PELTELOR.ElreVia.Logging.ILogging logging = APEnvironment.LoggingOrNull;
            // Without a logging service the category list is empty, so the loops over _categories
            // run without null checks.
            _categories = (logging != null) ? logging.Categories : new PELTELOR.ElreVia.Logging.ILogCategory[0];
        }

        #endregion

        /// <summary>
        /// Loads every existing entry of every known category that belongs to the edited device
        /// into _alElreViaEntries, without rebuilding the tree itself.
        /// </summary>
        private void SetCurrentLogEntries()
        {
            PELTELOR.ElreVia.Logging.ILogging logging = APEnvironment.LoggingOrNull;
            if (logging == null)
            {
                return;
            }

            // Both caches are shared by all entries in this pass, so an ancestor chain resolved
            // once is not walked again for later entries.
            Hashtable ownEntries = new Hashtable();
            Hashtable otherEntries = new Hashtable();
            Guid myDeviceId = _comEditor.DeviceEditorFrame.GetDeviceObject(false).MetaObject.ObjectGuid;

            // Receivers are told to drop their items before the categories are announced again.
            OnRemoveItems();
            foreach (PELTELOR.ElreVia.Logging.ILogCategory category in _categories)
            {
                // Each category is announced before its entries are read, even when it has no
                // entries or none for this device.
                RaiseComponentInfoAdded(new ComponentEventArgs(new ElreViaCategoryInfo(category)));
                int numOfEntries = logging.GetNumOfEntries(category);

                PELTELOR.ElreVia.Logging.ILogEntry[] entires;
                PELTELOR.ElreVia.Logging.ILogCategory logCategory;

                // Reads the whole range from index 0 up to the category's entry count.
                logging.GetEntries(category, 0, numOfEntries, out entires, out logCategory);

                foreach (PELTELOR.ElreVia.Logging.ILogEntry logEntry in entires)
                {
                    bool bEntryForMyDevice = true;
                    // Entries that carry no object information are always kept.
                    if (logEntry is PELTELOR.ElreVia.Logging.IObjectInformation)
                    {
                        bEntryForMyDevice = bIsEntryForMyDevice(((PELTELOR.ElreVia.Logging.IObjectInformation)logEntry).ObjectGuid, myDeviceId, ownEntries, otherEntries);
                    }

                    if (bEntryForMyDevice)
                    {
                        // Inserting at index 0 reverses the read order, so the last entry of the
                        // last category ends up first.
                        _alElreViaEntries.Insert(0, new ElreViaLoggerNode(logEntry, category, this));
                    }
                }
            }
        }

        /// <summary>
        /// Walks from the entry's object up through its parents until it reaches the edited device
        /// (true), a cached answer, a device object while this editor has a logger page (false), an
        /// error (false) or the top of the chain (false). The final answer is cached in ownEntries
        /// or otherEntries only on reaching the device or the top, for every object visited.
        /// </summary>
        private bool bIsEntryForMyDevice(Guid myObjectId, Guid myDeviceId, Hashtable ownEntries, Hashtable otherEntries)
        {
            ArrayList checkedObjects = new ArrayList();
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            Guid curObjectId = myObjectId;
            // Guid.Empty ends the walk, as the parent of the top object.
            while (curObjectId != Guid.Empty)
            {
                if (ownEntries.Contains(curObjectId))
                {
                    return true;
                }

                if (otherEntries.Contains(curObjectId))
                {
                    return false;
                }

                checkedObjects.Add(curObjectId);

                // Example: entry object A with parent D, the edited device. A is not cached, is
                // recorded and differs from D, so its parent D is read. D is recorded and matches,
                // and A and D both go into ownEntries, so a later entry on A returns true at once.
                if (myDeviceId == curObjectId)
                {
                    foreach (Guid objectId in checkedObjects)
                    {
                        ownEntries.Add(objectId, 0);
                    }

                    return true;
                }

                try
                {
                    // The stop condition tests this editor's own pages for one named
                    // LoggerPageName, not the pages of the device object reached.
                    if (APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, curObjectId).Object is DeviceObject.IDeviceObject)
                    {
                        foreach (PELTELOR.ElreVia.DeviceEditor.IEditorPage page in _comEditor.Pages)
                        {

                            if (page.PageName.Equals(Strings.LoggerPageName))
                            {
                                return false;
                            }
                        }
                    }
                }
                catch
                {
                    // A failed lookup returns false without caching, so the same object is tried
                    // again for the next entry.
                    return false;
                }

                try
                {
                    curObjectId = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, curObjectId).ParentObjectGuid;
                }
                catch
                {
                    return false;
                }
            }

            // The top was reached without meeting the device, so every visited object is cached as
            // belonging elsewhere.
            foreach (Guid objectId in checkedObjects)
            {
                otherEntries.Add(objectId, 0);
            }

            return false;
        }

        private void OnElreViaLoggingEntryAdded(PELTELOR.ElreVia.Logging.ILogCategory category, PELTELOR.ElreVia.Logging.ILogEntry entry)
        {
            // Fresh caches are made for each call, so nothing is reused between added entries.
            Hashtable ownEntries = new Hashtable();
            Hashtable otherEntries = new Hashtable();
            // Without a device frame the device id cannot be read, so the entry is ignored.
            if (_comEditor.DeviceEditorFrame == null)
            {
                return;
            }
            Guid myDeviceId = _comEditor.DeviceEditorFrame.GetDeviceObject(false).MetaObject.ObjectGuid;

            bool bEntryForMyDevice = true;
            if (entry is PELTELOR.ElreVia.Logging.IObjectInformation)
            {
                bEntryForMyDevice = bIsEntryForMyDevice(((PELTELOR.ElreVia.Logging.IObjectInformation)entry).ObjectGuid, myDeviceId, ownEntries, otherEntries);
            }

            if (bEntryForMyDevice)
            {

                // The tree is not touched here; the next Timer call sees the larger count and
                // rebuilds.
                _alElreViaEntries.Insert(0, new ElreViaLoggerNode(entry, category, this));

                bool bCat = false;
                // Categories are compared here by reference, but in OnElreViaLoggingCategoryAdded
                // they are compared by name.
                foreach (PELTELOR.ElreVia.Logging.ILogCategory cat in _categories)
                {
                    if (cat == category)
                    {
                        bCat = true;
                    }
                }

                if (!bCat)
                {
                    // A new category is appended by copying into a fresh array, and only then
                    // announced through ComponentInfoAdded.
                    ArrayList alCat = new ArrayList();
                    alCat.InsertRange(0, _categories);
                    alCat.Add(category);
                    _categories = new PELTELOR.ElreVia.Logging.ILogCategory[alCat.Count];
                    alCat.CopyTo(_categories);

                    RaiseComponentInfoAdded(new ComponentEventArgs(new ElreViaCategoryInfo(category)));
                }
            }
        }

        private void OnElreViaLoggingEntriesCleared(PELTELOR.ElreVia.Logging.ILogCategory category)
        {
            // Remove entries of cleared category from log
            foreach (ElreViaLoggerNode node in new ArrayList(_alElreViaEntries))
            {
                if (node.Category.Name == category.Name)
                {
                    _alElreViaEntries.Remove(node);
                }
            }
            // The rebuild runs at once; _nCountTmp is not updated, so the next Timer call sees a
            // different count and rebuilds again.
            UpdateTree();
        }

        private void OnElreViaLoggingCategoryAdded(PELTELOR.ElreVia.Logging.ILogCategory category)
        {
            // Names are compared here, and no ComponentInfoAdded is raised; a category added this
            // way is announced on the next StartLogger, which announces every entry of
            // _categories.
            bool bCat = false;
            foreach (PELTELOR.ElreVia.Logging.ILogCategory cat in _categories)
            {
                if (cat.Name == category.Name)
                {
                    bCat = true;
                }
            }

            if (!bCat)
            {
                ArrayList alCat = new ArrayList();
                alCat.InsertRange(0, _categories);
                alCat.Add(category);
                _categories = new PELTELOR.ElreVia.Logging.ILogCategory[alCat.Count];
                alCat.CopyTo(_categories);
            }
        }

        private void OnElreViaLoggingEntriesChanged(PELTELOR.ElreVia.Logging.ILogCategory category)
        {
			// StopLogger unsubscribes all four handlers and raises RemoveItems, so nothing is
			// reloaded until StartLogger runs again.
			_alElreViaEntries.Clear();
            StopLogger();
        }

        // Summary:
        //      Update the log view with all given log entries, which fulfill the visibility criterion
        //
        public override void UpdateTree()
        {
            // BeginUpdateTreeNodes and EndUpdateTreeNodes bracket the rebuild, and the finally
            // block lets receivers resume even if it throws. SeverityCounterChanged follows only
            // after a rebuild that completed.
            OnBeginUpdateTreeNodes();
            try
            {
                UnderlyingModel.ClearRootNodes();
                
                // Counters are zeroed because every stored node is counted again below.
                for (int i = 0; i < _severityCounter.Length; i++)
                {
                    _severityCounter[i] = 0;
                }

                // Nodes are appended in stored order, so the newest entries stay on top.
                foreach (ElreViaLoggerNode node in _alElreViaEntries)
                {
                    AddTreeNodeFiltered(node, false);
                }
            }
            finally
            {
                OnEndUpdateTreeNodes();
            }

            OnSeverityCounterChanged();
        }

        // Summary:
        //      Add the node to the log view, if it fulfills the visibility criterion
        //
        // Parameters:
        //      Node [in]: the node to add
        //      bInsertOnTop [in]: true if the new node shall be inserted on top, else false
        //
        protected void AddTreeNodeFiltered(ElreViaLoggerNode node, bool bInsertOnTop)
        {
            int nLogSeverity = GetAdaptedSeverity(node.Entry.Severity);
            // Slots past the end of the arrays are dropped entirely, neither counted nor shown.
            if (nLogSeverity >= _showSeverity.Length)
            {
                return;
            }

            // The entry passes when all components are selected or its category name equals the
            // selected name.
            if ((ALLCOMPONENTS == _stSelectedComponent) || (_stSelectedComponent == node.Category.Name))
            {
                // Counting comes before the visibility test, so hidden severities still add to
                // GetMessageCount.
                _severityCounter[nLogSeverity]++;

                if (_showSeverity[nLogSeverity])
                {
                    // With bInsertOnTop the node goes to row 0, otherwise to the end; UpdateTree
                    // always appends.
                    if (bInsertOnTop)
                    {
                        UnderlyingModel.InsertRootNode(0, node);
                    }
                    else
                    {
                        UnderlyingModel.AddRootNode(node);
                    }
                }
            }
        }

        // Summary:
        //      This method translates from Elrevia-severities to internal log-severity
        //
        // Parameters:
        //      logSeverity [in]: the severity from elrevia logging
        //
        private int GetAdaptedSeverity(PELTELOR.ElreVia.Logging.LogSeverity logSeverity)
        {
            // Several logging severities share one slot: Critical and Error both use 2, Notice and
            // Information both use 1, Warning uses 0, Exception uses 3, Debug uses 5, and no
            // severity gets 4.
            switch (logSeverity)
            {
                case PELTELOR.ElreVia.Logging.LogSeverity.Critical:
                    return 2;
                case PELTELOR.ElreVia.Logging.LogSeverity.Error:
                    return 2;
                case PELTELOR.ElreVia.Logging.LogSeverity.Warning:
                    return 0;
                case PELTELOR.ElreVia.Logging.LogSeverity.Notice:
                    return 1;
                case PELTELOR.ElreVia.Logging.LogSeverity.Information:
                    return 1;
                case PELTELOR.ElreVia.Logging.LogSeverity.Exception:
                    return 3;
                case PELTELOR.ElreVia.Logging.LogSeverity.Debug:
                    return 5;
                default:
                    return -1;
            }
        }

        // Summary:
        //      A Timer event occured, check for log updates
        //
        public override void Timer()
        {
            base.Timer();

            // Only the entry count is compared with the count at the last Timer rebuild. For
            // example, 7 entries last time and 10 now rebuild once and store 10, while an equal
            // count skips the rebuild.
            if (_alElreViaEntries.Count != _nCountTmp)
            {
                UpdateTree();
                _nCountTmp = _alElreViaEntries.Count;
            }
        }

        // Summary:
        //      Stop the logger
        //
        public override void StopLogger()
        {
            base.StopLogger();

            PELTELOR.ElreVia.Logging.ILogging logging = APEnvironment.LoggingOrNull;
            if (logging != null)
            {
                // Removing a freshly created delegate works because delegates compare equal by
                // target and method.
                logging.EntriesChanged -= new PELTELOR.ElreVia.Logging.LogCategoryEventHandler(OnElreViaLoggingEntriesChanged);
                logging.CategoryAdded -= new PELTELOR.ElreVia.Logging.LogCategoryEventHandler(OnElreViaLoggingCategoryAdded);
                logging.EntriesCleared -= new PELTELOR.ElreVia.Logging.LogCategoryEventHandler(OnElreViaLoggingEntriesCleared);
                logging.EntryAdded -= new PELTELOR.ElreVia.Logging.LogEventHandler(OnElreViaLoggingEntryAdded);
            }
            // Receivers are told to drop their items after the handlers are detached.
            OnRemoveItems();
        }

        // Summary:
        //      Start the logger
        //
        public override void StartLogger()
        {
            base.StartLogger();
            PELTELOR.ElreVia.Logging.ILogging logging = APEnvironment.LoggingOrNull;
            if (logging != null)
            {
                // Handlers are attached before the entry list is cleared and reloaded.
                logging.EntriesChanged += new PELTELOR.ElreVia.Logging.LogCategoryEventHandler(OnElreViaLoggingEntriesChanged);
                logging.CategoryAdded += new PELTELOR.ElreVia.Logging.LogCategoryEventHandler(OnElreViaLoggingCategoryAdded);
                logging.EntriesCleared += new PELTELOR.ElreVia.Logging.LogCategoryEventHandler(OnElreViaLoggingEntriesCleared);
                logging.EntryAdded += new PELTELOR.ElreVia.Logging.LogEventHandler(OnElreViaLoggingEntryAdded);
            }
            _alElreViaEntries.Clear();
            SetCurrentLogEntries();
            // The filter goes back to all components; no rebuild happens here, and enabling the
            // timer lets Timer rebuild once the count differs from _nCountTmp.
            _stSelectedComponent = ALLCOMPONENTS;
            OnTimerEnable();
        }

        public override void SetComponent(AbstractCategory component)
        {
            // Only ElreViaCategoryInfo is accepted here; any other AbstractCategory results in a
            // NullReferenceException.
            string stCompName = (component as ElreViaCategoryInfo).Name;
            // Only the category name is kept, and the tree is rebuilt only when it changes.
            if (_stSelectedComponent != stCompName)
            {
                _stSelectedComponent = stCompName;
                UpdateTree();
            }
        }

        // Summary:
        //      Returns all entries
        protected override LoggerEntries GetLoggerEntriesImpl()
        {
            // The export reads the rows currently under the root, so it follows the current
            // filter, visibility flags and order, and hidden entries are left out.
            int iChildCount = Sentinel.ChildCount;
            LoggerEntries logEntries = new LoggerEntries();
            LoggerEntriesLogger logEntry = new LoggerEntriesLogger();
            // Every export carries this fixed logger name.
            logEntry.name = "ElreViaLogger";
            List<LoggerEntriesLoggerEntry> entryArray = new List<LoggerEntriesLoggerEntry>();

            for (int i = 0; i < iChildCount; i++)
            {
                // Rows that are not ElreViaLoggerNode are skipped.
                ElreViaLoggerNode node = Sentinel.GetChild(i) as ElreViaLoggerNode;
                if (node != null)
                {
                    LoggerEntriesLoggerEntry entry = new LoggerEntriesLoggerEntry();
                    entry.severity = node.GetSeverity();
                    entry.component = node.GetComponent();
                    entry.timestamp = node.GetTimeStamp();
                    entry.user = node.GetUser();
                    entry.Value = node.GetDescription();
                    entryArray.Add(entry);
                }
            }

            // The collected entries are copied into an array of exactly their count.
            logEntry.Entry = new LoggerEntriesLoggerEntry[entryArray.Count];
            entryArray.CopyTo(logEntry.Entry);
            logEntries.Logger = logEntry;

            return logEntries;
        }

        /// <summary>
        /// Clears stored entries, detaches from the logging service and empties the table; the
        /// counters and _nCountTmp keep their values until the next rebuild.
        /// </summary>
        public override void ClearModelImpl()
        {
            _alElreViaEntries.Clear();
            StopLogger();
            UnderlyingModel.ClearRootNodes();
        }

        #region members
        /// <summary>
        /// Categories known so far, from the service at construction plus any added later.
        /// </summary>
        private PELTELOR.ElreVia.Logging.ILogCategory[] _categories;
        /// <summary>
        /// Name of the selected category, or ALLCOMPONENTS for no filter.
        /// </summary>
        private string _stSelectedComponent = ALLCOMPONENTS;
        /// <summary>
        /// Every entry kept for this device, newest first, whether or not the current filter shows
        /// it.
        /// </summary>
        private ArrayList _alElreViaEntries = new ArrayList();
        /// <summary>
        /// Entry count at the last Timer rebuild; it starts at 0.
        /// </summary>
        int _nCountTmp;
        #endregion
    }

    /// <summary>
    /// Keeps ComponentInfo objects keyed by component id in a Hashtable.
    /// </summary>
    internal class ComponentList
    {
        public void Clear()
        {
            _htComponents.Clear();
        }

        public bool Contains(uint uiCmpId)
        {
            return _htComponents.Contains(uiCmpId);
        }

        public ComponentInfo Add(uint uiCmpId)
        {
            ComponentInfo info = new ComponentInfo(uiCmpId);
            // Hashtable.Add throws ArgumentException for an id already present, so callers check
            // Contains first.
            _htComponents.Add(uiCmpId, info);
            return info;
        }

        public ComponentInfo this[uint uiCmpId]
        {
            // An id not present yields null.
            get { return (ComponentInfo)_htComponents[uiCmpId]; }
        }

        public ICollection Keys
        {
            get { return _htComponents.Keys; }
        }

        /// <summary>
        /// Detaches NameChanged subscribers from every stored component.
        /// </summary>
        public void ClearEvents()
        {
            foreach (object curObject in _htComponents.Values)
            {
                ComponentInfo curNode = (ComponentInfo)curObject;
                curNode.ClearEvents();
            }
        }

        Hashtable _htComponents = new Hashtable();
    }
}
