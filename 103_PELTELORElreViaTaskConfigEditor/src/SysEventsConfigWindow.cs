/*
 * Shows a task configuration's system events in a tree-table view and lets the user add or remove
 * events, open or create each event's handler function, and write the edited list back. SetEditor
 * must be called before almost every other member, because nearly all of them go through _editor.
 * SetEditor records which events the target supports and calls Refill, which loads the events of
 * the read object into the EventModel. Add, remove and column sort end with Save(false), which
 * copies the model's list into the modifiable object. Language-model signature events, subscribed
 * in OnLoad and unsubscribed in OnHandleDestroyed, refresh the model and the button states. The
 * monitoring methods switch the online-reset button and the selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
    /// <summary>
    /// User control that has no editor until SetEditor is called; the tree-table view, its
    /// EventModel and the five buttons are all wired up in the constructor.
    /// </summary>
    public class SysEventsConfigWindow : UserControl
    {
        //----------------------------------------------------------------------
        // members

        private TaskConfigEditor _editor;
        /// <summary>
        /// Displays the events; its Model is replaced with _eventModel in the constructor, after
        /// InitializeComponent has set it to null.
        /// </summary>
        private TreeTableView _ttvSystemEvents;
        /// <summary>
        /// Looked up once in the constructor from the object factory manager by a fixed GUID.
        /// </summary>
        private IObjectFactory _pouObjectFactory;
        /// <summary>
        /// Model behind the view, created with references to both the view and this control.
        /// </summary>
        private EventModel _eventModel;
        private System.Windows.Forms.Button _buttonAddEvent;
        private System.Windows.Forms.Button _buttonRemoveEvent;
        /// <summary>
        /// Events the target supports; it stays unset when the target info is not ITargetTaskInfo6,
        /// and then IsSupportedEvent returns false and adding does nothing.
        /// </summary>
        private ICollection<PELTELOR.ElreVia.TaskConfig.ISysEvent>  _colTargetSysEvents;
        private System.Windows.Forms.Button _buttonOpenEventFunction;
        private System.Windows.Forms.Button _buttonOnlineReset;
        private System.Windows.Forms.Button _buttonInfo;

        //----------------------------------------------------------------------
        // construction

        public SysEventsConfigWindow()
        {
            // Must run first, because the following lines use _ttvSystemEvents and
            // _buttonOnlineReset, which are created here.
            InitializeComponent();

            // The online-reset button is shown only while monitoring: StartMonitoring shows it and
            // MonitoringStopped hides it again.
            _buttonOnlineReset.Visible = false;
            
            // The model can only be built once the view exists, and it is then attached as the
            // view's model.
            _eventModel = new EventModel(_ttvSystemEvents, this);
            _ttvSystemEvents.Model = _eventModel;
            _ttvSystemEvents.KeyUp += new KeyEventHandler(OnTreeTableViewSystemEventsKeyUp);
            _ttvSystemEvents.ColumnClick += new ColumnClickEventHandler(OnColumnClick);
            _ttvSystemEvents.ColumnWidthChanged += new EventHandler(OnTreeTableViewColumnWidthChanged);

            // get the object factory for functions
            Guid guidFunction = new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}");
            // The factory manager returns the factory registered under guidFunction.
            IObjectFactoryManager imgr = APEnvironment.ObjectMgr.ObjectFactoryManager;
            _pouObjectFactory = imgr.GetFactory(guidFunction);
        }
        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);
            // Column widths are applied with true once the control is loaded, whereas later size
            // changes pass false.
            _eventModel.UpdateColumnWidths(true);

            // All three signature events go to the same handler, so inserts, changes and deletions
            // are treated alike.
            APEnvironment.LanguageModelMgr.SignatureChanged += new SignatureChangedEventHandler(OnSignatureChanged);
            APEnvironment.LanguageModelMgr.SignatureInserted += new SignatureChangedEventHandler(OnSignatureChanged);
            APEnvironment.LanguageModelMgr.SignatureDeleted += new SignatureChangedEventHandler(OnSignatureChanged);
        }
        
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed (e);
            // Widths are discarded when the handle goes away, mirroring the UpdateColumnWidths
            // call in OnLoad.
            _eventModel.DeleteColumnWidths();

            // Removing a freshly created delegate still detaches the handler, because delegates
            // compare equal by target and method, so the manager stops calling this control.
            APEnvironment.LanguageModelMgr.SignatureChanged -= new SignatureChangedEventHandler(OnSignatureChanged);
            APEnvironment.LanguageModelMgr.SignatureInserted -= new SignatureChangedEventHandler(OnSignatureChanged);
            APEnvironment.LanguageModelMgr.SignatureDeleted -= new SignatureChangedEventHandler(OnSignatureChanged);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Size changes can be raised while InitializeComponent applies resources, before the
            // model has been created.
            if (_eventModel != null)  // comes in TaskConfigEditor()-constructor
            {
                _eventModel.UpdateColumnWidths(false);
            }
        }

        //----------------------------------------------------------------------
        public void Save(bool bCommit)
        {
            // Nothing is written when the editor yields no modifiable object; otherwise the
            // model's list replaces the whole SystemEventList, including its order.
            PELTELOR.ElreVia.TaskConfig.ITaskConfigObject4 taskConfigObject = this.TaskConfigToModify;
            if (taskConfigObject != null)
            {
                List<PELTELOR.ElreVia.TaskConfig.ISysEvent> list = _eventModel.GetEventList();
                taskConfigObject.SystemEventList = list;
            }
        }

        //----------------------------------------------------------------------
        public void SetEditor(TaskConfigEditor editor)
        {
            _editor = editor;
            
            // The supported-event list is taken from the target task info; if that is not
            // ITargetTaskInfo6, _colTargetSysEvents keeps its earlier value.
            PELTELOR.ElreVia.TaskConfig.ITaskConfigObject2 taskConfigObject = editor.GetTaskConfigObject(false) as PELTELOR.ElreVia.TaskConfig.ITaskConfigObject2;
            PELTELOR.ElreVia.TaskConfig.ITargetTaskInfo6 targetTaskInfo = taskConfigObject.GetITargetTaskInfo() as PELTELOR.ElreVia.TaskConfig.ITargetTaskInfo6;
            if (targetTaskInfo != null)
            {
                _colTargetSysEvents = targetTaskInfo.SystemEventList;
            }

            // Reloads the view from the read object now that _editor is set.
            Refill();
        }

        //----------------------------------------------------------------------
        private void Refill()
        {
            // Clearing first keeps repeated calls from duplicating rows.
            _eventModel.Clear();
            PELTELOR.ElreVia.TaskConfig.ITaskConfigObject4 taskConfigObject = this.TaskConfigToRead;
            // Remembers the first event so that a row is selected after loading; with an empty
            // list nothing is selected, and InitButtons then disables remove, info and open.
            EventNode firstNode = null;
            List<PELTELOR.ElreVia.TaskConfig.ISysEvent> list = taskConfigObject.SystemEventList;
            for (int i = 0; i < list.Count; i++)
            {
                EventNode node = new EventNode(list[i], this);
                if (i == 0)
                {
                    firstNode = node;
                }

                _eventModel.AddNode(node);
            }

            if (firstNode != null)
            {
                this.SelectedNode = firstNode;
            }
            
            InitButtons();
        }

        /// <summary>
        /// Looks the node up by its stored position; when no node matches, the current selection
        /// stays unchanged.
        /// </summary>
        public void SelectEvent(short sPosition)
        {
            EventNode eventNode = _eventModel.GetNodeByPosition(sPosition);
            if (eventNode != null)
            {
                this.SelectedNode = eventNode;
            }
        }

        //----------------------------------------------------------------------
        public PELTELOR.ElreVia.TaskConfig.ITaskConfigObject4 TaskConfigToRead
        {
            get
            {
                // Both properties return null when the editor yields no meta object; a non-null
                // object must be an ITaskConfigObject4, otherwise the cast throws.
                IMetaObject metaObject = _editor.GetObjectToRead();
                if (metaObject == null)
                    return null;
                return (PELTELOR.ElreVia.TaskConfig.ITaskConfigObject4)metaObject.Object;
            }
        }

        public PELTELOR.ElreVia.TaskConfig.ITaskConfigObject4 TaskConfigToModify
        {
            get
            {
                IMetaObject metaObject = _editor.GetObjectToModify();
                if (metaObject == null)
                    return null;
                return (PELTELOR.ElreVia.TaskConfig.ITaskConfigObject4)metaObject.Object;
            }
        }

        public EventModel EventModel
        {
            get
            {
                return _eventModel;
            }
        }

        //----------------------------------------------------------------------
        public bool IsSupportedEvent(PELTELOR.ElreVia.TaskConfig.ISysEvent sysevent)
        {
            // A missing or empty target list makes every event unsupported.
            if (_colTargetSysEvents == null  ||  _colTargetSysEvents.Count == 0)
                return false;

            foreach(PELTELOR.ElreVia.TaskConfig.ISysEvent evnt in _colTargetSysEvents)
            {
                // Matching uses IsEqualEvent rather than reference equality, so a cloned event
                // still counts as supported.
                if (evnt.IsEqualEvent(sysevent))
                    return true;
            }

            return false;
        }

        //----------------------------------------------------------------------
        private void OnColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The selection is captured before sorting and restored afterwards, so the same event
            // stays selected after the rows reorder.
            EventNode selnode = this.SelectedNode;
            _eventModel.SortByColumn(e.Column);

            // Sorting is saved only when a modifiable object exists, so the stored list takes on
            // the new row order.
            if (_editor.IsObjectToModify())
            {
                Save(false);
            }

            if (selnode != null)
            {
                this.SelectedNode = selnode;
            }
        }

        //----------------------------------------------------------------------
        private void OnTreeTableViewColumnWidthChanged(object sender, EventArgs e)
        {
            // Every width change is persisted straight away through the model.
            _eventModel.SaveColumnWidths();
        }

        //----------------------------------------------------------------------
        // vom Windows-Forms-Designer erzeugten und verwalteten Code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SysEventsConfigWindow));
            this._ttvSystemEvents = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._buttonAddEvent = new System.Windows.Forms.Button();
            this._buttonRemoveEvent = new System.Windows.Forms.Button();
            this._buttonInfo = new System.Windows.Forms.Button();
            this._buttonOpenEventFunction = new System.Windows.Forms.Button();
            this._buttonOnlineReset = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _ttvSystemEvents
            // 
            resources.ApplyResources(this._ttvSystemEvents, "_ttvSystemEvents");
            this._ttvSystemEvents.BackColor = System.Drawing.SystemColors.Window;
            this._ttvSystemEvents.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._ttvSystemEvents.DoNotShrinkColumnsAutomatically = false;
            this._ttvSystemEvents.ForceFocusOnClick = true;
            this._ttvSystemEvents.GridLines = true;
            this._ttvSystemEvents.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttvSystemEvents.HideSelection = true;
            this._ttvSystemEvents.ImmediateEdit = true;
            this._ttvSystemEvents.Indent = 30;
            this._ttvSystemEvents.KeepColumnWidthsAdjusted = false;
            this._ttvSystemEvents.Model = null;
            this._ttvSystemEvents.MultiSelect = false;
            this._ttvSystemEvents.Name = "_ttvSystemEvents";
            this._ttvSystemEvents.OpenEditOnDblClk = true;
            this._ttvSystemEvents.ReadOnly = false;
            this._ttvSystemEvents.Scrollable = true;
            this._ttvSystemEvents.ShowLines = true;
            this._ttvSystemEvents.ShowPlusMinus = false;
            this._ttvSystemEvents.ShowRootLines = false;
            this._ttvSystemEvents.SmallImageList = null;
            this._ttvSystemEvents.SelectionChanged += new System.EventHandler(this.OnSystemEventsSelectionChanged);
            // 
            // _buttonAddEvent
            // 
            resources.ApplyResources(this._buttonAddEvent, "_buttonAddEvent");
            this._buttonAddEvent.Name = "_buttonAddEvent";
            this._buttonAddEvent.UseVisualStyleBackColor = true;
            this._buttonAddEvent.Click += new System.EventHandler(this.OnButtonAddEventClick);
            // 
            // _buttonRemoveEvent
            // 
            resources.ApplyResources(this._buttonRemoveEvent, "_buttonRemoveEvent");
            this._buttonRemoveEvent.Name = "_buttonRemoveEvent";
            this._buttonRemoveEvent.UseVisualStyleBackColor = true;
            this._buttonRemoveEvent.Click += new System.EventHandler(this.OnButtonRemoveEventClick);
            // 
            // _buttonInfo
            // 
            resources.ApplyResources(this._buttonInfo, "_buttonInfo");
            this._buttonInfo.Name = "_buttonInfo";
            this._buttonInfo.UseVisualStyleBackColor = true;
            this._buttonInfo.Click += new System.EventHandler(this.OnButtonInfoClick);
            // 
            // _buttonOpenEventFunction
            // 
            resources.ApplyResources(this._buttonOpenEventFunction, "_buttonOpenEventFunction");
            this._buttonOpenEventFunction.Name = "_buttonOpenEventFunction";
            this._buttonOpenEventFunction.UseVisualStyleBackColor = true;
            this._buttonOpenEventFunction.Click += new System.EventHandler(this.OnOpenEventFunctionClick);
            // 
            // _buttonOnlineReset
            // 
            resources.ApplyResources(this._buttonOnlineReset, "_buttonOnlineReset");
            this._buttonOnlineReset.Name = "_buttonOnlineReset";
            this._buttonOnlineReset.UseVisualStyleBackColor = true;
            this._buttonOnlineReset.Click += new System.EventHandler(this.OnButtonOnlineResetClick);
            // 
            // SysEventsConfigWindow
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._buttonOnlineReset);
            this.Controls.Add(this._buttonOpenEventFunction);
            this.Controls.Add(this._buttonInfo);
            this.Controls.Add(this._buttonRemoveEvent);
            this.Controls.Add(this._buttonAddEvent);
            this.Controls.Add(this._ttvSystemEvents);
            this.Name = "SysEventsConfigWindow";
            this.ResumeLayout(false);

        }
        
        //----------------------------------------------------------------------
        private EventNode SelectedNode
        {
            get
            {
                // With MultiSelect off there is at most one selected row; the view node is mapped
                // back to its model node, and the result is null when that node is not an
                // EventNode.
                if (_ttvSystemEvents.SelectedNodes.Count > 0)
                {
                    TreeTableViewNode viewNode = _ttvSystemEvents.SelectedNodes[0];
                    return _ttvSystemEvents.GetModelNode(viewNode) as EventNode;
                }
                return null;
            }
            set
            {
                // When the model node has no view node, the selection is left unchanged.
                TreeTableViewNode viewNode = _ttvSystemEvents.GetViewNode(value);
                if (viewNode != null)
                {
                    viewNode.Selected = true;
                    viewNode.Focus(0);
                }
            }
        }

        //----------------------------------------------------------------------
        private void InitButtons()
        {
            // With a selected event, add and remove follow the monitoring state, info is enabled,
            // and open depends on whether the handler function can be found. Without a selection,
            // only add can be enabled.
            EventNode node = this.SelectedNode;
            if (node != null)
            {
                if (_editor.Monitoring)
                {
                    _buttonRemoveEvent.Enabled = false;
                    _buttonAddEvent.Enabled = false;
                }
                else
                {
                    _buttonRemoveEvent.Enabled = true;
                    _buttonAddEvent.Enabled = true;
                }
                _buttonInfo.Enabled = true;

                // FindEventFunction returns Guid.Empty when the function name cannot be resolved
                // to an existing object.
                if (FindEventFunction(node.SystemEvent.FunctionToCallName)  != Guid.Empty)
                {
                    _buttonOpenEventFunction.Enabled = true;
                }
                else
                {
                    _buttonOpenEventFunction.Enabled = false;
                }
            }
            else
            {
                if (_editor.Monitoring)
                {
                    _buttonAddEvent.Enabled = false;
                }
                else
                {
                    _buttonAddEvent.Enabled = true;
                }
                _buttonRemoveEvent.Enabled = false; 
                _buttonInfo.Enabled = false;
                _buttonOpenEventFunction.Enabled = false;
                _buttonInfo.Enabled = false;
            }
        }

        private void OnSystemEventsSelectionChanged(object sender, EventArgs e)
        {
            InitButtons();
        }

        private void OnButtonAddEventClick(object sender, EventArgs e)
        {
            // Adding requires both a non-empty supported-event list and a modifiable object;
            // otherwise the click is ignored silently.
            if (_colTargetSysEvents == null || _colTargetSysEvents.Count == 0)
            {
                return;
            }
            if (this.TaskConfigToModify == null)
            {
                return;
            }

            AddEventDialog dlg = new AddEventDialog(_colTargetSysEvents, this);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                // The dialog's event is cloned, so the function name and the active flag are set
                // on the copy and the entry in the supported-event collection is left as it was.
                PELTELOR.ElreVia.TaskConfig.ISysEvent evnt = ((ICloneable)dlg.SelectedEvent).Clone() as PELTELOR.ElreVia.TaskConfig.ISysEvent;
                evnt.FunctionToCallName = dlg.FunctionName;
                evnt.Active = true;

                // Bibliothek einbinden
                PELTELOR.ElreVia.TaskConfig.ITargetTaskInfo6 targetTaskInfo6 = this.TargetTaskInfo;
                // The target's common system-event libraries are inserted first, then the event's
                // own library; InsertLibrary's result is ignored, so a failed load does not stop
                // the add.
                if (targetTaskInfo6 != null)
                {
                    ICollection<string> colLibs = targetTaskInfo6.SystemEventLibraries;
                    if (colLibs != null)
                    {
                        foreach (string strLib in colLibs)
                        {
                            this.InsertLibrary(strLib);
                        }
                    }
                }
                if (!String.IsNullOrEmpty(evnt.Library))
                {
                    this.InsertLibrary(evnt.Library);
                }

                // Event-Funktion bestimmen bzw. erzeugen
                if (!this.EventFunctionExits(evnt))
                {
                    CreateEventFunction(evnt, dlg.Factory, dlg.AddToApplication);
                }

                // The new node is appended and selected, all positions are renumbered, the view is
                // notified, and then the list is saved.
                EventNode node = new EventNode(evnt, this);
                _eventModel.AddNode(node);
                this.SelectedNode = node;

                _eventModel.SetNewPositions();

                _eventModel.RaiseChanged();

                // Speichern
                this.Save(false);
            }
        }

        /// <summary>
        /// Builds the declaration text and adds a new POU. For ParameterStruct "S" and function
        /// name "F" the text is "FUNCTION F : DWORD\nVAR_IN_OUT\n\tEventPrm:
        /// S;\nEND_VAR\nVAR\nEND_VAR\n".
        /// </summary>
        public void CreateEventFunction(PELTELOR.ElreVia.TaskConfig.ISysEvent sysevent, PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory factory, bool bToApplication)
        {
            string stEventInpout = "EventPrm: " + sysevent.ParameterStruct + ";";
            string stDefinition = "FUNCTION " + sysevent.FunctionToCallName + " : DWORD\nVAR_IN_OUT\n\t" + stEventInpout + "\nEND_VAR\nVAR\nEND_VAR\n";

            // func object 
            IPOUObject function = APEnvironment.CreatePOUObject();
            ((ITextVarDeclObject)function.Interface).TextDocument.Text = stDefinition;

            // implementation 
            function.Implementation = factory.Create();

            // add POU to Project 

            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            
            // The parent is the application found from the read object only when bToApplication is
            // set.
            Guid deviceGuid = Guid.Empty;
            if (bToApplication)
            {
                deviceGuid = Helper.GetApplicationGuid(_editor.GetObjectToRead());
            }

            // The object is added under a new GUID and named after the handler function; an empty
            // returned GUID counts as failure and is reported through the message service.
            if (APEnvironment.ObjectMgr.AddObject(projectHandle, deviceGuid, Guid.NewGuid(),
                function, sysevent.FunctionToCallName, -1) == Guid.Empty)
            {
                string strMsg = Helper.I18N("UnableToAddFunction");
                APEnvironment.Engine.MessageService.Error(strMsg);

                return;
            }
        }

        private void OnButtonRemoveEventClick(object sender, EventArgs e)
        {
            EventNode node = this.SelectedNode;
            if (node != null)
            {
                if (this.TaskConfigToModify == null)
                {
                    return;
                }

                // pr defaults to No, so when no handler function exists there is no prompt and
                // only the event is removed.
                PELTELOR.ElreVia.Core.PromptResult pr = PELTELOR.ElreVia.Core.PromptResult.No;
                Guid guidFct = FindEventFunction(node.SystemEvent.FunctionToCallName);
                if (guidFct != Guid.Empty)
                {
                    pr = APEnvironment.Engine.MessageService.Prompt(Helper.I18N("DeleteEventHandlerFunction"), PELTELOR.ElreVia.Core.PromptChoice.YesNoCancel, PELTELOR.ElreVia.Core.PromptResult.No);
                }
                
                // Cancel aborts the removal entirely; Yes also deletes the function, and a failure
                // there is reported while the event is still removed.
                if (pr == PELTELOR.ElreVia.Core.PromptResult.Cancel)
                    return;
                
                if (pr == PELTELOR.ElreVia.Core.PromptResult.Yes)
                {
                    int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    try
                    {
                        APEnvironment.ObjectMgr.RemoveObject(projectHandle, guidFct);
                    }
                    catch(Exception )
                    {
                        APEnvironment.Engine.MessageService.Error(Helper.I18N("UnableToDeleteEventHandlerFunction"));
                    }
                }
                
                // The index is taken before removal, so the row that moves into that slot is
                // selected afterwards; if GetNode yields null, the selection is left as it is.
                int index = _eventModel.IndexOf(node);
                _eventModel.RemoveNode(node);

                _eventModel.SetNewPositions();
                
                // Speichern
                this.Save(false);
                
                EventNode aktNode = _eventModel.GetNode(index);
                if(aktNode != null)
                {
                    this.SelectedNode = aktNode;
                }
            }
        }

        /// <summary>
        /// OnButtonRemoveEventClick does not check the monitoring state itself, so this test is
        /// what blocks deletion by key while monitoring.
        /// </summary>
        private void OnTreeTableViewSystemEventsKeyUp(object sender, KeyEventArgs e)
        {
            // zum Löschen den Entferner-Button nicht nehmen....
            if (e.KeyCode == Keys.Delete  &&  !_editor.Monitoring)  // die delete-Taste
            {
                OnButtonRemoveEventClick(sender, e);
            }
        }

        //----------------------------------------------------------------------
        public void OnSignatureChanged(object sender, SignatureChangedEventArgs e)
        {
            // Signature events are ignored until the editor's object exists. Changes from other
            // applications are skipped, while events with an empty application GUID are passed on
            // to the model.
            if (_editor.ExistsObject()) 
            {
                IMetaObject metaObject = _editor.GetObjectToRead();
                
                // wurde in diesem Projekt geändert ?
                if (e.ApplicationGuid == Guid.Empty  ||  e.ApplicationGuid == Helper.GetApplicationGuid(metaObject))
                {
                    _eventModel.OnSignatureChanged(e);
                }

                // The buttons are recomputed on every signature event, because the handler
                // function may have appeared or disappeared.
                InitButtons();
            }
        }
        
        //----------------------------------------------------------------------
        private PELTELOR.ElreVia.TaskConfig.ITargetTaskInfo6 TargetTaskInfo
        {
            get
            {
                // Same lookup as in SetEditor, done again on each access.
                PELTELOR.ElreVia.TaskConfig.ITaskConfigObject2 taskConfigObject = _editor.GetTaskConfigObject(false) as PELTELOR.ElreVia.TaskConfig.ITaskConfigObject2;
                return  taskConfigObject.GetITargetTaskInfo() as PELTELOR.ElreVia.TaskConfig.ITargetTaskInfo6;
            }
        }

        /// <summary>
        /// Returns false for an empty name, a missing device, application or target settings, an
        /// unparsable display name, or any exception. It returns true otherwise, even when a
        /// matching library was already referenced and nothing was loaded.
        /// </summary>
        private bool InsertLibrary(string stLib)
        {
            try
            {
                if (String.IsNullOrEmpty(stLib))
                    return false;
                
                IMetaObject metaObject = _editor.GetObjectToRead();

                // Device ermitteln
                IDeviceObject deviceObject = Helper.FindDeviceObject(metaObject);
                if (deviceObject == null)
                    return false;

                // Applikation ermitteln
                IApplicationObject appObject = Helper.FindApplicationObject(metaObject);
                if (appObject == null)
                    return false;
                Guid guidApp = appObject.MetaObject.ObjectGuid;

                // TargetSettings holen
                Core.TargetSettings.ITargetSettings tarSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
                if (tarSettings == null)
                    return false;

                // parse the display string composed in the configuration editor
                string strName, strNamespace, strVersion;
                if (!APEnvironment.LibraryLoader.ParseDisplayName(stLib, out strName, out strNamespace, out strVersion))
                {
                    return false;
                }

                // Placeholder resolution is optional: when it yields a name, that name is loaded
                // as a placeholder; otherwise the given display string is used unchanged.
                Core.LanguageModel.ILibraryPlaceholderResolution ipr = APEnvironment.TryCreatePlaceholderResolution();
                bool bPlaceholder = false;

                string stActualLib = null;
                if (ipr != null)
                {
                    string stOriginalNamespace;
                    stActualLib = ipr.ResolvePlaceholder(tarSettings, strName, stLib, out stOriginalNamespace);
                    if (!String.IsNullOrEmpty(stActualLib))
                        bPlaceholder = true;
                }

                if (String.IsNullOrEmpty(stActualLib))
                    stActualLib = stLib;

                // check if this or a similar library is already loaded
                // don't check the version, LoadLibrary will do that because it might have to
                // change the version
                string[] astrLibNames =
                    APEnvironment.LibraryLoader.GetReferencedLibraries(metaObject.ProjectHandle, guidApp, strName, strVersion);

                // The library is loaded only when no referenced library matches.
                if (astrLibNames == null || astrLibNames.Length == 0)
                {
                    if (bPlaceholder)
                    {
                        // When loading as a placeholder returns an empty string, the resolved
                        // library is loaded directly instead.
                        if (String.IsNullOrEmpty(APEnvironment.LibraryLoader.LoadPlaceholderLibrary(strName, stActualLib, metaObject.ProjectHandle, guidApp, APEnvironment.PlaceholderResolutionTypeGuid, false)))
                        {
                            APEnvironment.LibraryLoader.LoadLibrary(stActualLib, metaObject.ProjectHandle, guidApp, true);
                        }
                    }
                    else
                    {
                        APEnvironment.LibraryLoader.LoadLibrary(stActualLib, metaObject.ProjectHandle, guidApp, true);
                    }
                }
            }
            catch 
            {
                return false;
            }

            return true;
        }

        public bool EventFunctionExits(PELTELOR.ElreVia.TaskConfig.ISysEvent sysevent)
        {
            return FindEventFunction(sysevent.FunctionToCallName) != Guid.Empty;
        }

        /// <summary>
        /// Returns Guid.Empty for an empty name, a missing application or precompile context, or an
        /// unknown identifier. Otherwise it returns the GUID of the first identifier's signature
        /// object, but only if that object still exists in the primary project.
        /// </summary>
        public Guid FindEventFunction(string stFunctionName)
        {
            if (String.IsNullOrEmpty(stFunctionName))
                return Guid.Empty;

            // Applikation ermitteln
            IMetaObject metaObject = _editor.GetObjectToRead();
            IApplicationObject appObject = Helper.FindApplicationObject(metaObject);
            if (appObject == null)
                return Guid.Empty;

            // precompile context holen
            Core.LanguageModel.IPreCompileContext precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(appObject.MetaObject.ObjectGuid);
            if (precompileContext != null)
            {
                // compiler informations abfragen
                Core.LanguageModel.IIdentifierInfo[] asi = null;
                // The identifier is looked up in the scope of the read object's GUID, within the
                // application's precompile context.
                asi = precompileContext.GetIdentifierInfo(metaObject.ObjectGuid, stFunctionName);
                if (asi == null || asi.Length == 0)
                    return Guid.Empty;

                // signatureObjekt prüfen (Objekt existiert, nicht gelöscht,...)
                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                if (asi[0].Signature != null  &&  APEnvironment.ObjectMgr.ExistsObject(projectHandle, asi[0].Signature.ObjectGuid))
                {
                    return asi[0].Signature.ObjectGuid;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// The button is enabled only when InitButtons found a function for the selected node; the
        /// function's existence is checked again here before its editor is opened.
        /// </summary>
        private void OnOpenEventFunctionClick(object sender, EventArgs e)
        {
            EventNode node = this.SelectedNode;
            
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid guidFct = this.FindEventFunction(node.SystemEvent.FunctionToCallName);
            if (guidFct != Guid.Empty  &&  APEnvironment.ObjectMgr.ExistsObject(projectHandle, guidFct))
            {
                IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guidFct);
                if (metaObject != null)
                {
                    APEnvironment.Engine.Frame.OpenEditorView(metaObject, Guid.Empty, null);
                }
            }
        }

        private void OnButtonOnlineResetClick(object sender, EventArgs e)
        {
            // The reset itself is done by the model.
            _eventModel.OnlineReset();
        }

        private void OnButtonInfoClick(object sender, EventArgs e)
        {
            if (SelectedNode != null)
            {
                // Shows read-only details of the selected event in a modal dialog.
                EventInfoDialog dlg = new EventInfoDialog(this.SelectedNode.SystemEvent);
                dlg.ShowDialog(this);
            }
        }

        public void StartMonitoring(Guid guidApplication)
        {
            // The call is ignored when guidApplication is Guid.Empty.
            if (guidApplication == Guid.Empty)
                return;

            // The model starts monitoring, then the reset button is shown, the view is refreshed,
            // the event at position 0 is selected, and the buttons are recomputed from
            // _editor.Monitoring.
            _eventModel.StartMonitoring(guidApplication);
            
            _buttonOnlineReset.Visible = true;
            
            _eventModel.RaiseChanged();
            
            this.SelectEvent(0);
            InitButtons();
        }


        public void StopMonitoring()
        {
            // This only tells the model to stop; hiding the reset button and resetting the
            // selection happen in MonitoringStopped.
            _eventModel.StopMonitoring();
        }


        public void MonitoringStopped()
        {
            // Undoes the UI changes made by StartMonitoring and recomputes the button states.
            _buttonOnlineReset.Visible = false;
            
            _eventModel.RaiseChanged();
            this.SelectEvent(0);
            InitButtons();
        }
   }
}
