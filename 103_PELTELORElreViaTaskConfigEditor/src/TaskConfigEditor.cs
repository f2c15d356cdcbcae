/*
 * Hosts a tabbed editor for one task configuration object, identified by a project handle and an
 * object GUID, with child windows for the root settings, system events, monitoring, variable usage
 * and task groups. SetObject and Reload load the object through the object manager, cache its meta
 * object, read the target's task info and decide whether the optional system-event and task-group
 * tabs are shown. OnLoad subscribes to compile, login, logout, download and device events so that
 * monitoring follows the parent application's online state, and OnHandleDestroyed removes those
 * subscriptions again. Save writes the child windows' edits back only while the object is held for
 * modification. A nested print painter and a static helper turn the target's task limits and the
 * system events into text lines.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
  [TypeGuid ("{00384AE8-6578-417f-8DA6-A948331DB309}")]
  [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic ("elrevia.chm::/_cds_obj_task_configuration.htm")]
  [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic ("core.taskconfigeditor.editor.chm::/core_taskconfigeditor_editor_home.htm")]
  public class TaskConfigEditor : UserControl, PELTELOR.ElreVia.Core.Objects.IEditor, PELTELOR.ElreVia.Core.Views.IEditorView, PELTELOR.ElreVia.Core.Views.IView, PELTELOR.ElreVia.Core.Printing.IPrintable
  {
    /// <summary>
    /// Cached meta object shared by the read and modify paths. It is cleared in SetObject, Reload
    /// and after Save, so the next access fetches it again.
    /// </summary>
    IMetaObject _metaObject;
    /// <summary>
    /// True while the system-events tab is shown. It also decides whether monitoring start and stop
    /// are passed on to that window.
    /// </summary>
    bool _bShowSysEventWindow;
    /// <summary>
    /// True while the task-groups tab is shown. It decides whether login and logout are passed on
    /// to the task-groups window.
    /// </summary>
    bool _bShowTaskGroupWindow;
    /// <summary>
    /// Guards StartMonitoring and StopMonitoring, so several events that fire in a row start or
    /// stop the windows only once.
    /// </summary>
    bool _bMonitoring = false;
    TaskRootWindow _rootWindow;
    SysEventsConfigWindow _syseventsWindow;
    MonitorWindow _monitorWindow;
    VariableUsageWindow _variableUsageWindow;
    TaskGroupsWindow _taskGroupsWindow;
    TabPage _rootTab;
    TabPage _syseventsTab;
    TabPage _monitorTab;
    TabPage _variableUsageTab;
    TabPage _taskGroupsTab;

    private System.ComponentModel.Container components = null;
    private System.Windows.Forms.TabControl _tabControl;

    /// <summary>
    /// Target task info of the current object, read as version 10 of the interface. It is refreshed
    /// in SetObject, Reload and ShowSysEventWindow.
    /// </summary>
    ITargetTaskInfo10 _targetTaskInfo;
    public bool Monitoring { get { return _bMonitoring; } }

    /// <summary>
    /// Together with _objectGuid this identifies the edited object. The values stay -1 and an empty
    /// GUID until SetObject runs, and they are the only inputs to Equals and GetHashCode.
    /// </summary>
    int _nProjectHandle = -1;
    Guid _objectGuid = Guid.Empty;

    /// <summary>
    /// Creates each of the five child windows and their tabs once, docked to fill their tab. Every
    /// tab is added here, and ShowTaskGroupWindow and ShowSysEventWindow later remove or re-add the
    /// two optional ones. The root tab starts selected.
    /// </summary>
    public TaskConfigEditor ()
    {
      InitializeComponent ();

			_rootWindow = new TaskRootWindow ();
			_syseventsWindow = new SysEventsConfigWindow ();
			_monitorWindow = new MonitorWindow ();
      _variableUsageWindow = new VariableUsageWindow();
      _taskGroupsWindow = new TaskGroupsWindow ();

			_rootWindow.Dock = DockStyle.Fill;
      _syseventsWindow.Dock = DockStyle.Fill;
			_monitorWindow.Dock = DockStyle.Fill;
      _variableUsageWindow.Dock = DockStyle.Fill;
      _taskGroupsWindow.Dock = DockStyle.Fill;

			_rootTab = new TabPage (Resources.TabnameTaskConfigRoot);
			_syseventsTab = new TabPage (Resources.TabNameSysEvents);
			_monitorTab = new TabPage (Resources.TabNameMonitor);
      _variableUsageTab = new TabPage(Resources.TabVariableUsage);
      _taskGroupsTab = new TabPage (Resources.TabTaskGroups);

			_rootTab.Controls.Add (_rootWindow);
      _syseventsTab.Controls.Add(_syseventsWindow);
			_monitorTab.Controls.Add (_monitorWindow);
      _variableUsageTab.Controls.Add(_variableUsageWindow);
      _taskGroupsTab.Controls.Add (_taskGroupsWindow);

			_tabControl.TabPages.Add (_rootTab);
      _tabControl.TabPages.Add(_syseventsTab);
			_tabControl.TabPages.Add (_monitorTab);
      _tabControl.TabPages.Add(_variableUsageTab);
      _tabControl.TabPages.Add (_taskGroupsTab);
			_tabControl.SelectedTab = _rootTab;
		} // ctor

		/// <summary>
		/// Exposes the cached info through the version 9 interface. It is null until SetObject has
		/// run.
		/// </summary>
		public ITargetTaskInfo9 TargetTaskInfo
		{
			get
			{
				return _targetTaskInfo;
			}
		} // TargetTaskInfo

    #region Equals / GetHashCode

    /// <summary>
    /// Two editors are equal when they have the same project handle and object GUID. Window state
    /// and the cached meta object are not compared.
    /// </summary>
    public override bool Equals (object obj)
    {
      TaskConfigEditor ed = obj as TaskConfigEditor;
      return (ed != null &&
        _nProjectHandle == ed._nProjectHandle &&
        _objectGuid == ed._objectGuid);
    } // Equals

    /// <summary>
    /// Combines the same two values that Equals compares, so equal editors get equal hash codes.
    /// </summary>
    public override int GetHashCode ()
    {
      return (_nProjectHandle.GetHashCode () ^
        _objectGuid.GetHashCode ());
    } // GetHashCode

    public int ProjectHandle
    {
      get { return _nProjectHandle; }
    }
    public Guid ObjectGuid
    {
      get { return _objectGuid; }
    }
    #endregion

    /// <summary>
    /// The order of steps matters. The identity is set and the cache cleared before
    /// GetTaskConfigObject reads the object, and the target info is loaded before the windows get
    /// the editor and before the tab decisions use that info.
    /// </summary>
    public void SetObject (int nProjectHandle, Guid objectGuid)
    {
      _nProjectHandle = nProjectHandle;
      _objectGuid = objectGuid;
      // Clearing the cache makes the next read load the newly chosen object instead of keeping the
      // previous one.
      _metaObject = null;

      ITaskConfigObject7 tcObj = GetTaskConfigObject (false) as ITaskConfigObject7;
      _targetTaskInfo = tcObj.GetITargetTaskInfo () as ITargetTaskInfo10;

				_rootWindow.SetEditor(this);
				_monitorWindow.SetEditor(this);

				ShowTaskGroupWindow ();
				ShowSysEventWindow ();
    } // SetObject

		/// <summary>
		/// The task-groups tab is shown only when the configuration uses task groups and the target
		/// info reports them as editable. Otherwise the tab is removed.
		/// </summary>
		private void ShowTaskGroupWindow ()
		{
			ITaskConfigObject7 ttiConfig = GetTaskConfigObject(false) as ITaskConfigObject7;
			_bShowTaskGroupWindow = false;

			if (ttiConfig.UseTaskGroups && _targetTaskInfo.TaskGroupsEditable)
				_bShowTaskGroupWindow = true;

			if (_bShowTaskGroupWindow)
			{
				_taskGroupsWindow.SetEditor(this);
				// The Contains check stops the tab from being added twice when this method runs
				// again. A tab that is removed and then added again goes to the end of the tab
				// strip.
				if (!_tabControl.TabPages.Contains (_taskGroupsTab))
					_tabControl.TabPages.Add (_taskGroupsTab);
			}
			else
			{
				_tabControl.TabPages.Remove (_taskGroupsTab);
			}
		} // ShowTaskGroupWindow

    /// <summary>
    /// The system-events tab appears when the configured object or the target info lists at least
    /// one system event. For example, 0 configured and 3 target events shows the tab, while 0 and 0
    /// hides it.
    /// </summary>
    private void ShowSysEventWindow()
    {
			ITaskConfigObject7 ttiConfig = GetTaskConfigObject(false) as ITaskConfigObject7;
			_targetTaskInfo = ttiConfig.GetITargetTaskInfo () as ITargetTaskInfo10; 
			_bShowSysEventWindow = false;

			if (	 ttiConfig != null
					&&(ttiConfig.SystemEventList.Count > 0
					|| _targetTaskInfo.SystemEventList.Count > 0))
			{
				_bShowSysEventWindow = true;
			}

			if (_bShowSysEventWindow)
			{
				// The window receives the editor only when its tab is visible.
				_syseventsWindow.SetEditor(this);
				if (!_tabControl.TabPages.Contains (_syseventsTab))
					_tabControl.TabPages.Add(_syseventsTab);
			}
			else
			{
				_tabControl.TabPages.Remove(_syseventsTab);
			}
    } // ShowSysEventWindow

    #region IEditor Member

    /// <summary>
    /// Lädt den Editor anhand der letzten Informationen nachträglich neu.
    /// </summary>
    public void Reload ()
    {
      // The assert checks that a reload never throws away a copy that is held for modification.
      if (_metaObject != null)
      {
        System.Diagnostics.Debug.Assert (!_metaObject.IsToModify);
        _metaObject = null;
      }
      // Refills the cache. The return value is not used here because GetTaskConfigObject reads the
      // same cached object.
      GetObjectToRead ();

      ITaskConfigObject7 ttiConfig = GetTaskConfigObject(false) as ITaskConfigObject7;
			_targetTaskInfo = ttiConfig.GetITargetTaskInfo () as ITargetTaskInfo10;

			// Unlike SetObject, this step also gives the editor to the variable-usage window.
			_rootWindow.SetEditor(this);
      _variableUsageWindow.SetEditor(this);

      ShowSysEventWindow();
			ShowTaskGroupWindow ();
    } // Reload

    public bool ExistsObject ()
    {
      return APEnvironment.ObjectMgr.ExistsObject (_nProjectHandle, _objectGuid);
    } // ExistsObject

    /// <summary>
    /// Loads the read-only object lazily and returns the cached instance until the cache is
    /// cleared. If the cache already holds a modifiable copy, that copy is returned.
    /// </summary>
    public IMetaObject GetObjectToRead ()
    {
      if (_metaObject == null)
        _metaObject = APEnvironment.ObjectMgr.GetObjectToRead (_nProjectHandle, _objectGuid);
      return _metaObject;
    } // GetObjectToRead

    /// <summary>
    /// Reuses the cached object only when it is already held for modification. Otherwise it
    /// requests a modifiable copy and replaces the cache with it. Any exception is swallowed and
    /// null is returned, so callers must handle null.
    /// </summary>
    public IMetaObject GetObjectToModify ()
    {
      try
      {
        if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify (_metaObject))
          return _metaObject;

        _metaObject = APEnvironment.ObjectMgr.GetObjectToModify (_nProjectHandle, _objectGuid);
        return _metaObject;
      }
      catch
      {
        //Meldung wird in Framework gesetzt
        return null;
      }
    } // GetObjectToModify

    public Guid ApplicationGuid
    {
      get
      {
        // Derives the GUID from the read-only object through Helper and returns Guid.Empty when no
        // object can be loaded.
        IMetaObject metaObject = GetObjectToRead ();
        if (metaObject != null)
          return Helper.GetApplicationGuid (metaObject);

        return Guid.Empty;
      }
    }

    public bool IsObjectToModify ()
    {
      if (
        _metaObject != null &&
        APEnvironment.ObjectMgr.IsObjectToModify (_metaObject))
        return true;
      else
        return false;
    } // IsObjectToModify

    /// <summary>
    /// Returns null when no meta object can be obtained or when its content is not a task
    /// configuration. Passing true can replace the cache with a modifiable copy.
    /// </summary>
    internal ITaskConfigObject GetTaskConfigObject (bool bToModify)
    {
      IMetaObject metaObj;
      if (bToModify)
        metaObj = GetObjectToModify();
      else
        metaObj = GetObjectToRead ();
      if (metaObj == null)
				return null;

      return metaObj.Object as ITaskConfigObject;
    } // GetTaskConfigObject
		
		/// <summary>
		/// Does nothing unless the cached object is held for modification. The root and
		/// system-event windows write their edits first, then the object manager stores the object
		/// with the commit flag passed through. Clearing the cache afterwards makes later reads
		/// fetch the stored state.
		/// </summary>
		public void Save (bool bCommit)
		{
			if(
				_metaObject != null &&
				APEnvironment.ObjectMgr.IsObjectToModify (_metaObject))
			{
				_rootWindow.Save (bCommit);
        _syseventsWindow.Save(bCommit);
				APEnvironment.ObjectMgr.SetObject (_metaObject, bCommit, Editor);
				_metaObject = null;
			}
		} // Save

    #endregion

    #region IEditorView

    public Control Control
    {
      get { return this; }
    } // Control

    public Control[] Panes
    {
      // The tab control is the only pane this view reports.
      get { return new Control[] {_tabControl}; }
    } // Panes

    public string Caption
    {
      get
      {
        // Prefers the node name from the project structure and falls back to the stub's name when
        // the node is not found.
        IPSNode node = APEnvironment.ObjectMgr.GetProjectStructure(_nProjectHandle).FindNode (
          _objectGuid, true);
        if (node != null)
          return node.GetName (true);
        return APEnvironment.ObjectMgr.GetMetaObjectStub (_nProjectHandle, _objectGuid).Name;
      }
    } // Caption

    public string Description
    {
      get { return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid); }
    } // Description

    public Icon SmallIcon
    {
      get
      {
        return APEnvironment.Engine.ResourceManager.GetIcon (GetType (),
          "PELTELOR.ElreVia.TaskConfigEditor.Resources.TaskConfigEditor.ico");
      }
    } // SmallIcon

    public Icon LargeIcon
    {
      get
      {
        return APEnvironment.Engine.ResourceManager.GetIcon (GetType (),
          "PELTELOR.ElreVia.TaskConfigEditor.Resources.TaskConfigEditorLarge.ico");
      }
    } // LargeIcon

    /// <summary>
    /// No standard command is supported, so ExecuteStandardCommand below has nothing to do.
    /// </summary>
    public bool CanExecuteStandardCommand (Guid commandGuid)
    {
      return false;
    } // CanExecuteStandardCommand

    public void ExecuteStandardCommand (Guid commandGuid)
    {
    } // ExecuteStandardCommand

    /// <summary>
    /// The default docking position and the only allowed one are both the middle position.
    /// </summary>
    public PELTELOR.ElreVia.Core.Views.DockingPosition DefaultDockingPosition
    {
      get { return PELTELOR.ElreVia.Core.Views.DockingPosition.Middle; }
    } // DefaultDockingPosition

    public PELTELOR.ElreVia.Core.Views.DockingPosition PossibleDockingPositions
    {
      get { return PELTELOR.ElreVia.Core.Views.DockingPosition.Middle; }
    } // PossibleDockingPositions

    public IEditor Editor
    {
      get { return this; }
    } // Editor

    #endregion

    /// <summary>
    /// The position that GetSelection reports when nothing is selected.
    /// </summary>
    public static readonly long ID_INVALID = -1;

    #region IEditor mark/select

    public void Mark(long nPosition, int nLength, object tag)
    {
    }

    public void UnmarkAll(object tag)
    {
    }

    /// <summary>
    /// A position of 0 or less, or a length of 0, is ignored. Otherwise the system-events tab is
    /// selected and the event whose number is the position narrowed to short is selected, so
    /// position 5 selects event 5. Nothing happens while that tab is hidden.
    /// </summary>
    public void Select(long lPosition, int nLength)
    {
      if (lPosition <= 0 || nLength == 0)
        return;
      if (_syseventsWindow != null)
      {
        if (_tabControl.TabPages.Contains(_syseventsTab))
        {
          _tabControl.SelectedTab = _syseventsTab;
          _syseventsWindow.SelectEvent((short)lPosition);
          return;
        }
      }
    } 

    public void GetSelection(out long lPosition, out int nLength)
    {
      // Always reports no selection: ID_INVALID with length 0.
      lPosition = TaskConfigEditor.ID_INVALID;
      nLength = 0;  
    }

    public int ComparePositions(long nPosition1, long nPosition2)
    {
      // Reports every pair of positions as equal.
      return 0;
    }

    #endregion

    #region Component Designer generated code
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null)
        {
          // Only the designer container is disposed here.
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
    #endregion

    /// <summary>
    /// Zur Übertragung des online/offline Status.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnLoad (EventArgs e)
    {
      base.OnLoad (e);
      // Device updates are subscribed only when a device manager exists, and the same check guards
      // the unsubscribe in OnHandleDestroyed.
      if (APEnvironment.DeviceMgrOrNull != null)
        APEnvironment.DeviceMgrOrNull.DeviceUpdated += new DeviceEventHandler (OnDeviceUpdated);

			ITaskConfigObject tcObj = GetTaskConfigObject (false);
			// The parent object GUID serves as the application GUID throughout this class and is
			// matched against the login, logout and download event GUIDs.
			if (Helper.IsOnline (tcObj))
				StartMonitoring (tcObj.MetaObject.ParentObjectGuid);

			APEnvironment.LanguageModelMgr.AfterCompile += new PELTELOR.ElreVia.Core.LanguageModel.CompileEventHandler(OnAfterCompile);

      APEnvironment.OnlineUIMgr.AfterLogin +=new PELTELOR.ElreVia.OnlineUI.AfterLoginEventHandler(OnAfterLogin);
      APEnvironment.OnlineUIMgr.AfterLogout +=new PELTELOR.ElreVia.OnlineUI.AfterLogoutEventHandler(OnAfterLogout);

      APEnvironment.OnlineMgr.BeforeApplicationDownload +=new PELTELOR.ElreVia.Core.Online.BeforeApplicationDownloadEventHandler(OnBeforeApplicationDownload);
      APEnvironment.OnlineMgr.AfterApplicationDownload +=new PELTELOR.ElreVia.Core.Online.AfterApplicationDownloadEventHandler(OnAfterApplicationDownload);
    } // OnLoad

	/// <summary>
	/// Stops monitoring first, then removes the same handlers OnLoad added. A new delegate instance
	/// still unsubscribes because delegates compare equal by target and method.
	/// </summary>
	protected override void OnHandleDestroyed(EventArgs e)
	{
		StopMonitoring ();

		APEnvironment.LanguageModelMgr.AfterCompile -= new PELTELOR.ElreVia.Core.LanguageModel.CompileEventHandler(OnAfterCompile);

		APEnvironment.OnlineUIMgr.AfterLogin -=new PELTELOR.ElreVia.OnlineUI.AfterLoginEventHandler(OnAfterLogin);
		APEnvironment.OnlineUIMgr.AfterLogout -=new PELTELOR.ElreVia.OnlineUI.AfterLogoutEventHandler(OnAfterLogout);

		APEnvironment.OnlineMgr.BeforeApplicationDownload -=new PELTELOR.ElreVia.Core.Online.BeforeApplicationDownloadEventHandler(OnBeforeApplicationDownload);
		APEnvironment.OnlineMgr.AfterApplicationDownload -=new PELTELOR.ElreVia.Core.Online.AfterApplicationDownloadEventHandler(OnAfterApplicationDownload);

		if (APEnvironment.DeviceMgrOrNull != null)
			APEnvironment.DeviceMgrOrNull.DeviceUpdated -= new DeviceEventHandler (OnDeviceUpdated);
		base.OnHandleDestroyed (e);
	}

    private void OnAfterCompile(object sender, PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs e)
    {
      // Every compile notification is passed on without checking which application it belongs to.
      _variableUsageWindow.OnAfterCompile(e);
    }

    private void OnAfterLogin(object sender, PELTELOR.ElreVia.OnlineUI.OnlineUIServicesEventArgs e)
    {
      // Events without an application are ignored. The editor reacts only when the logged-in
      // application is this object's parent.
      if( e == null || e.OnlineApplicationGuid == Guid.Empty )
        return;

      if( GetTaskConfigObject(false).MetaObject.ParentObjectGuid == e.OnlineApplicationGuid )
      {
        StartMonitoring (e.OnlineApplicationGuid);
				if (_bShowTaskGroupWindow)
					_taskGroupsWindow.DoAfterLogin ();
      }
    }

    private void OnAfterLogout(object sender, PELTELOR.ElreVia.OnlineUI.OnlineUIServicesEventArgs e)
    {
      // Mirrors OnAfterLogin: monitoring stops only for this object's parent application, and the
      // task-groups window is told only while its tab is shown.
      if( e == null || e.OnlineApplicationGuid == Guid.Empty )
        return;

      if( GetTaskConfigObject (false).MetaObject.ParentObjectGuid == e.OnlineApplicationGuid )
      {
        StopMonitoring ();
				if (_bShowTaskGroupWindow)
					_taskGroupsWindow.DoAfterLogout ();
			}
    }

		/// <summary>
		/// Monitoring is stopped before this object's own application is downloaded while online.
		/// OnAfterApplicationDownload restarts it for the same application.
		/// </summary>
		private void OnBeforeApplicationDownload (object sender, PELTELOR.ElreVia.Core.Online.OnlineCancelEventArgs e)
		{
			ITaskConfigObject tcObj = GetTaskConfigObject (false);
			if (tcObj == null)
				return;

			if (tcObj.MetaObject.ParentObjectGuid == e.ObjectGuid && Helper.IsOnline (tcObj))
				StopMonitoring();
		}

		private void OnAfterApplicationDownload(object sender, PELTELOR.ElreVia.Core.Online.OnlineEventArgs e)
		{
			ITaskConfigObject tcObj = GetTaskConfigObject (false);
			if (tcObj == null)
				return;

			if (tcObj.MetaObject.ParentObjectGuid == e.GuidObject && Helper.IsOnline (tcObj))
				StartMonitoring (tcObj.MetaObject.ParentObjectGuid);
		}

		/// <summary>
		/// Setting the flag first makes repeated calls harmless. The monitor window always starts,
		/// and the system-events window starts only while its tab is shown.
		/// </summary>
		public void StartMonitoring (Guid guidApplication)
		{
			if (_bMonitoring)
				return;

			_bMonitoring = true;
			_monitorWindow.StartMonitoring(guidApplication);
			if (_bShowSysEventWindow)
				_syseventsWindow.StartMonitoring(guidApplication);
		}

		/// <summary>
		/// Mirrors StartMonitoring. MonitoringStopped is called on the system-events window even
		/// when its tab is hidden.
		/// </summary>
		public void StopMonitoring ()
		{
			if (!_bMonitoring)
				return;

			_monitorWindow.StopMonitoring();
			if (_bShowSysEventWindow)
				_syseventsWindow.StopMonitoring();
			_bMonitoring = false;

			_syseventsWindow.MonitoringStopped();
		}

		public bool IsOnline ()
		{
			return Helper.IsOnline (GetTaskConfigObject (false));
		}

    #region Component Designer generated code
    /// 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// 
    private void InitializeComponent()
    {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskConfigEditor));
			this._tabControl = new System.Windows.Forms.TabControl();
			this.SuspendLayout();
			// 
			// _tabControl
			// 
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			// 
			// TaskConfigEditor
			// 
			this.Controls.Add(this._tabControl);
			this.Name = "TaskConfigEditor";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);

		}
    #endregion

		ITaskConfigObject TCObject
		{
			get
			{
				// Shortcut to the cached object's content as a task configuration.
				return GetObjectToRead ().Object as ITaskConfigObject;
			}
		} // TCObject

    /// <summary>
    /// Walks up the parent chain from the object's parent until it reaches the updated device or an
    /// empty GUID. For example, with a configuration under application A under device D, A does not
    /// match, A's stub yields D, D matches, and Reload runs. A missing stub ends the walk silently,
    /// and lookups use the primary project's handle.
    /// </summary>
    private void OnDeviceUpdated(object sender, DeviceEventArgs e)
    {
      // Update unsere Daten, wenn das Geraet, auf dem wir haengen, ein Devide Update bekommen hat.
      IMetaObject metaObj = GetObjectToRead( );
      if (metaObj == null)
        return;

      Guid ourDeviceGuid = metaObj.ParentObjectGuid; // The taskconfig object is a child or grandchild (if we are inside an application) of the device
      bool bIsOurDevice = false;
      while( ourDeviceGuid != Guid.Empty )
      {
        if( ourDeviceGuid == e.ObjectGuid )
        {
          bIsOurDevice = true;
          break;
        }
        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub( APEnvironment.Engine.Projects.PrimaryProject.Handle, ourDeviceGuid);
        if( stub == null )
          return;
        ourDeviceGuid = stub.ParentObjectGuid;
      }
      if( bIsOurDevice )
      {
        Reload( );
      }
    }


    #region IPrintable Member

    /// <summary>
    /// Builds all lines once when it is constructed. PrintPage then continues from _iCurrentLine on
    /// each call, so the output runs across pages.
    /// </summary>
    private class TaskPrintPainter : PELTELOR.ElreVia.Core.Printing.IPrintPainter
    {
      private TaskConfigEditor _taskConfigEd;
      /// <summary>
      /// This initial list is replaced by the result of Dump in the constructor.
      /// </summary>
      private System.Collections.ArrayList _alLines = new System.Collections.ArrayList();
      private int _iCurrentLine;
      public TaskPrintPainter(TaskConfigEditor taskConfigEd)
      {
        _taskConfigEd = taskConfigEd;
        _alLines = Dump();
      }

      #region IPrintPainter Member

      public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
      {
        nConsumedHeight = 0;
        Font font = _taskConfigEd.Font;
        Brush brush = new SolidBrush(Color.Black);
        int nTop = pageRect.Top;
        while (_iCurrentLine < _alLines.Count) 
        {
          string line = _alLines[_iCurrentLine] as string;
          Rectangle lineRec = new Rectangle(pageRect.X, nTop, pageRect.Width, pageRect.Height - nConsumedHeight);
          int iLineHeight = g.MeasureString(line, font, pageRect.Width).ToSize().Height;
          if (nTop + iLineHeight > pageRect.Bottom)
            return true;
          g.DrawString(line, font, brush, lineRec);
          _iCurrentLine++;
          nTop += iLineHeight;
          nConsumedHeight += iLineHeight;
        }
        return false;
      }
      #endregion

      /// <summary>
      /// Adds the task-count limit of each supported task kind. When the object implements version
      /// 4, it then adds a blank separator and a numbered list of system events giving each name,
      /// description, active state and function. An inactive event gets the localized "not" word in
      /// front of the active text.
      /// </summary>
      private System.Collections.ArrayList Dump()
      {
        ITargetTaskInfo tti = (_taskConfigEd.GetTaskConfigObject(false) as ITaskConfigObject2).GetITargetTaskInfo();
        System.Collections.ArrayList alLines = new System.Collections.ArrayList();
        alLines.Add(string.Format(Helper.I18N("MaxNumOfTasks"), tti.MaxNumOfTasks));
        if (tti.SupportInterval)
          alLines.Add(string.Format(Helper.I18N("MaxNumOfCyclicTasks"), tti.MaxIntervalTasks));
        if (tti.SupportFreewheeling)
          alLines.Add(string.Format(Helper.I18N("MaxNumOfFreewheelingTasks"), tti.MaxFreeTasks));
        if (tti.SupportEvent)
          alLines.Add(string.Format(Helper.I18N("MaxNumOfEventTasks"), tti.MaxEventTasks));
        if (tti.SupportExternal)
          alLines.Add(string.Format(Helper.I18N("MaxNumOfExternalEventTasks"), tti.MaxExternalEvents));
        if (tti.SupportStatus)
          alLines.Add(string.Format(Helper.I18N("MaxNumOfStatusTasks"), tti.MaxStatusTasks));
        ITaskConfigObject4 tcObject4 = _taskConfigEd.GetTaskConfigObject(false) as ITaskConfigObject4;
        if (tcObject4 != null)
        {
          alLines.Add("\r\n\r\n");
          alLines.Add(Helper.I18N ("SystemEvents") + ":\r\n");
          List<ISysEvent> lst = tcObject4.SystemEventList;
          for (int i = 0; i < lst.Count; i++)
          {
            ISysEvent sysE = lst[i];
            string strActive = Helper.I18N("lActive");
            if (!sysE.Active)
              strActive = strActive.Insert(0, Helper.I18N("not") + " ");
            // The numbering is one-based, so index 0 prints as "1. ".
            string str = (i + 1).ToString() + ". ";
            alLines.Add(str + sysE.Eventname + " (" + sysE.Description + "), " + strActive + ": " + sysE.FunctionToCallName + "\r\n");
          }
        }
        return alLines;
      }
    }

    public PELTELOR.ElreVia.Core.Printing.IPrintPainter CreatePrintPainter(long nPosition, int nLength)
    {
      return new TaskPrintPainter(this);
    }
    #endregion

		/// <summary>
		/// Builds localized lines from any target task info without an editor instance. It covers
		/// more than Dump, adding cycle-time bounds, the system tick, watchdog limits and the
		/// multicore flag.
		/// </summary>
		public static LList<string> CollectTargetTaskInfoStrings( ITargetTaskInfo4 tti )
		{
			LList<string> lines = new LList<string>();
			string str = string.Format (APEnvironment.Engine.ResourceManager.GetString(typeof (Resources), "MaxNumOfTasks"), tti.MaxNumOfTasks);
			lines.Add (str);

			ITargetTaskInfo7 tti7;
			if (tti.SupportInterval)
			{
				str = string.Format (APEnvironment.Engine.ResourceManager.GetString(typeof (Resources), "MaxNumOfCyclicTasks"), tti.MaxIntervalTasks);
				lines.Add (str);

				// A minimum of 0 and a maximum equal to int.MaxValue mean no bound and are left
				// out. For example, a minimum of 0 is skipped while a minimum of 1000 is printed.
				uint nMin = tti.CycleTimeMin;
				if (nMin != 0)
				{
					str = string.Format (APEnvironment.Engine.ResourceManager.GetString (typeof (Resources), "MinCycleTime"), nMin);
					lines.Add (str);
				}
				uint nMax = tti.CycleTimeMax;
				if (nMax != int.MaxValue)
				{
					str = string.Format (APEnvironment.Engine.ResourceManager.GetString (typeof (Resources), "MaxCycleTime"), nMax);
					lines.Add (str);
				}
			}
			if (tti.SupportFreewheeling)
			{
				str = string.Format (APEnvironment.Engine.ResourceManager.GetString(typeof (Resources), "MaxNumOfFreewheelingTasks"), tti.MaxFreeTasks);
				lines.Add (str);
			}
			if (tti.SupportEvent)
			{
				str = string.Format (APEnvironment.Engine.ResourceManager.GetString(typeof (Resources), "MaxNumOfEventTasks"), tti.MaxEventTasks);
				lines.Add (str);
			}
			if (tti.SupportExternal)
			{
				str = string.Format (APEnvironment.Engine.ResourceManager.GetString(typeof (Resources), "MaxNumOfExternalEventTasks"), tti.MaxExternalEvents);
				lines.Add (str);
			}
			if (tti.SupportStatus)
			{
				str = string.Format (APEnvironment.Engine.ResourceManager.GetString(typeof (Resources), "MaxNumOfStatusTasks"), tti.MaxStatusTasks);
				lines.Add (str);
			}
			// The system-tick line is left out when the tick text is empty.
			if (tti.SystemTick != string.Empty)
			{
				str = string.Format (APEnvironment.Engine.ResourceManager.GetString(typeof (Resources), "SystemTick"), tti.SystemTick);
				lines.Add (str);
			}
			// Watchdog limits appear only when the target supports the extended watchdog and the
			// info implements version 7. Each limit equal to int.MaxValue is skipped.
			if (tti.SupportExtendedWatchdog)
			{
				tti7 = tti as ITargetTaskInfo7;
				if (tti7 != null)
				{
					uint nWtchDogTmMx = tti7.WatchDogTimeMax;
					if (nWtchDogTmMx != int.MaxValue)
					{
						str = string.Format (APEnvironment.Engine.ResourceManager.GetString (typeof (Resources), "MaxWatchDogTime"), nWtchDogTmMx);
						lines.Add (str);
					}
					int nWtchDogSnstvMx = tti7.MaxWatchDogSensitivity;
					if (nWtchDogSnstvMx != int.MaxValue)
					{
						str = string.Format (APEnvironment.Engine.ResourceManager.GetString (typeof (Resources), "MaxWatchDogSensitivity"), nWtchDogSnstvMx);
						lines.Add (str);
					}
				}
			}
			// Version 10 info adds a multicore line written as TRUE or FALSE.
			ITargetTaskInfo10 tti10 = tti as ITargetTaskInfo10;
			if (tti10 != null)
			{
				str = string.Format (
					APEnvironment.Engine.ResourceManager.GetString(typeof (Resources), "MultiCore"), tti10.MultiCore ? "TRUE" : "FALSE");
				lines.Add (str);
			}

			return lines;
		}
  }
}
