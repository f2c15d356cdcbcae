/*
 * Shows one list row per task of the editor's task configuration and, while monitoring, fills each
 * row's cells with live values from the running application. SetEditor must come first: it drops
 * the core column on single-core targets and fills the list, which ShowTasks rebuilds inside
 * BeginUpdate/EndUpdate. Each row's Tag holds an ArrayList of TaskVariable objects, one per value
 * cell in column order, and StartMonitoring and StopMonitoring walk these lists to create or
 * release watches. Project object events that arrive during monitoring only mark the list stale,
 * so the rebuild waits until StopMonitoring. A right-click menu writes zero to every watched value
 * of the selected rows except the status.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Text;

using PELTELOR.ElreVia.ControlsContrib;
using PELTELOR.ElreVia.ControlsContrib.Menus;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application;


using PELTELOR.ElreVia.TaskConfig;


namespace PELTELOR.ElreVia.TaskConfigEditor
{
	public partial class MonitorWindow : UserControl
	{ 
		/// <summary>
		/// Variable names that TaskVariable appends to each task's instance as
		/// "__&lt;task&gt;.&lt;name&gt;"; a name that does not resolve in the application leaves
		/// its cell empty.
		/// </summary>
		private static readonly string VAR_LASTCYCLETIME = "dwLastCycleTime";
		private static readonly string VAR_AVERAGECYCLETIME = "dwAverageCycleTime";
		private static readonly string VAR_MAXCYCLETIME = "dwMaxCycleTime";
		private static readonly string VAR_MINCYCLETIME = "dwMinCycleTime";
		private static readonly string VAR_JITTER = "diJitter";
		private static readonly string VAR_JITTERMIN = "diJitterMin";
		private static readonly string VAR_JITTERMAX = "diJitterMax";
		private static readonly string VAR_CYCLECOUNT = "dwCycleCount";
		private static readonly string VAR_TASKSTATUS = "wTaskStatus";
		private static readonly string VAR_IECCYCLECOUNT = "dwIECCycleCount";
		private static readonly string VAR_CURRENTCORE = "nCoreCurrent";

		private TaskConfigEditor _editor;
		/// <summary>
		/// Set by TasksChanged when tasks changed during monitoring; StopMonitoring then rebuilds
		/// the list and clears the flag.
		/// </summary>
		private bool _bRefresh = false;
		/// <summary>
		/// Position of the status variable inside each row's Tag list, recorded by AddTask; it is 0
		/// for every row, and the reset menu skips that position so the status is never written.
		/// </summary>
		private int _iIndexStatus = -1;
		/// <summary>
		/// Loaded once for the type; the order in which the constructor adds them to the image list
		/// gives the indexes AddTask uses.
		/// </summary>
		private static Icon _iconCyclic = APEnvironment.Engine.ResourceManager.GetIcon(typeof(MonitorWindow), "PELTELOR.ElreVia.TaskConfigEditor.Resources.TaskPeriodic.ico");
		private static Icon _iconFree = APEnvironment.Engine.ResourceManager.GetIcon(typeof(MonitorWindow), "PELTELOR.ElreVia.TaskConfigEditor.Resources.TaskFree.ico");
		private static Icon _iconEventInternal = APEnvironment.Engine.ResourceManager.GetIcon(typeof(MonitorWindow), "PELTELOR.ElreVia.TaskConfigEditor.Resources.TaskEventInternal.ico");
		private static Icon _iconEventExternal = APEnvironment.Engine.ResourceManager.GetIcon(typeof(MonitorWindow), "PELTELOR.ElreVia.TaskConfigEditor.Resources.TaskEventExternal.ico");
		private static Icon _iconEventStatus = APEnvironment.Engine.ResourceManager.GetIcon(typeof(MonitorWindow), "PELTELOR.ElreVia.TaskConfigEditor.Resources.TaskEventStatus.ico");

		public MonitorWindow()
		{
			InitializeComponent();
			_listView.MouseUp += new MouseEventHandler(OnListViewMouseUp);
			// This order defines ImageIndex 0 to 4 in AddTask's switch; reordering these lines
			// changes which icon each task kind shows.
			_imageList.Images.Add(_iconCyclic);
			_imageList.Images.Add(_iconFree);
			_imageList.Images.Add(_iconEventInternal);
			_imageList.Images.Add(_iconEventExternal);
			_imageList.Images.Add(_iconEventStatus);
		}

		#region Override
		/// <summary>
		/// Subscribes to project object events so the list can follow tasks being added, removed,
		/// renamed or modified; OnHandleDestroyed removes the same handlers.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
			APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
			APEnvironment.ObjectMgr.ObjectRenamed += new ObjectRenamedEventHandler(OnObjectRenamed);
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);	
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Removing a newly built delegate works because delegate equality compares target and
			// method, so each line removes the handler added in OnLoad.
			APEnvironment.ObjectMgr.ObjectAdded -= new ObjectEventHandler(OnObjectAdded);
			APEnvironment.ObjectMgr.ObjectRemoved -= new ObjectRemovedEventHandler(OnObjectRemoved);
			APEnvironment.ObjectMgr.ObjectRenamed -= new ObjectRenamedEventHandler(OnObjectRenamed);
			APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(OnObjectModified);
			base.OnHandleDestroyed (e);
		}
		#endregion

		#region Editor Methods
		/// <summary>
		/// Must run before object events or mouse clicks reach this control, as those handlers use
		/// _editor without a null check. On a single-core target the last column, chCore in the
		/// designer, is removed, and AddTask then adds no core cell, keeping cells and columns
		/// aligned.
		/// </summary>
		public void SetEditor(TaskConfigEditor editor)
		{
			_editor = editor;

			if (!_editor.TargetTaskInfo.MultiCore)
			{
				_listView.Columns.RemoveAt(_listView.Columns.Count - 1);
			}

			ShowTasks();
		}
		#endregion

		#region Call Tree Methods
		/// <summary>
		/// Wraps Refill so the list repaints once; the finally keeps EndUpdate paired with
		/// BeginUpdate even if Refill throws.
		/// </summary>
		public void ShowTasks()
		{
			try
			{
				_listView.BeginUpdate();
				Refill();
			}
			finally
			{
				_listView.EndUpdate();
			}
		}

		/// <summary>
		/// Clears first, so with no editor or no task configuration object the list ends up empty;
		/// rows then follow the order of tco.Tasks.
		/// </summary>
		public void Refill()
		{
			_listView.Items.Clear();
			if (_editor == null) { return; }

			ITaskConfigObject tco = _editor.GetTaskConfigObject(false);
			if (tco == null) { return; }

			// add tasks
			ITaskObject[] aTaskArray = tco.Tasks;
			for (int i = 0;i < aTaskArray.Length;i++)
			{
				AddTask(aTaskArray[i], tco, i);
			}
		}

		/// <summary>
		/// Builds one row: the task name in the first column, an icon chosen by task kind, then one
		/// empty cell per monitored value, each owned by a TaskVariable that fills it later.
		/// </summary>
		private void AddTask(ITaskObject task, ITaskConfigObject tco, int iTaskIndex)
		{
			// get task name
			string taskName = task.Name;

			// prepare itemtag: this holds the task variables
			ArrayList itemtag = new ArrayList();

			// generate listview item
			ListViewItem itemObject = new ListViewItem(taskName);

			// get kind of task for the icon
			KindOfTask kindOfTask = task.KindOf;

			// For a synchronous task, taskName becomes the parent task's name, so every expression
			// below reads the parent's values, and kindOfTask is taken from the parent object
			// whose name matches among the configuration's parent tasks. If none matches,
			// kindOfTask stays Synchron, which no case below handles, so no ImageIndex is set.
			if (task.KindOf == KindOfTask.Synchron)
			{
				taskName = ((ITaskObject4)task).ParentSynchronTask;

				ITaskConfigObject6 tco6 = tco as ITaskConfigObject6;
				if (tco6 != null && tco6.ParentTasks.Count > 0)
				{
					foreach (Guid guidParentTask in tco6.ParentTasks)
					{
						IMetaObjectStub stubParentTask = APEnvironment.ObjectMgr.GetMetaObjectStub(tco6.MetaObject.ProjectHandle, guidParentTask);
						if (stubParentTask.Name == ((ITaskObject4)task).ParentSynchronTask)
						{
							ITaskObject objParentTask = APEnvironment.ObjectMgr.GetObjectToRead(tco6.MetaObject.ProjectHandle, guidParentTask).Object as ITaskObject;
							kindOfTask = objParentTask.KindOf;
						}
					}
				}
			}

			// Indexes must match the order icons were added in the constructor.
			switch (kindOfTask)
			{
				case KindOfTask.Periodic:
					itemObject.ImageIndex = 0;
					break;
				case KindOfTask.Free:
					itemObject.ImageIndex = 1;
					break;
				case KindOfTask.InterruptEvent:
					itemObject.ImageIndex = 2;
					break;
				case KindOfTask.ExternalEvent:
					itemObject.ImageIndex = 3;
					break;
				case KindOfTask.StatusEvent:
					itemObject.ImageIndex = 4;
					break;
			}
			
			// Each cell gets a TaskVariable writing into it; these are collected in itemtag, which
			// becomes the row's Tag and is what StartMonitoring, StopMonitoring and the reset menu
			// iterate.
			ListViewItem.ListViewSubItem lvsi;
			TaskVariable tv;

			// matching sub items
			lvsi = itemObject.SubItems.Add("");
			// Status goes first, so its index in itemtag is 0; VT_STATE makes TaskVariable show it
			// as state text instead of a number.
			tv = new TaskVariable(VAR_TASKSTATUS, VarType.VT_STATE, taskName, lvsi);
			_iIndexStatus = itemtag.Add(tv);

			// The remaining cells follow the designer's column order: IEC cycle count, cycle
			// count, last, average, max and min cycle time, then jitter, jitter min and jitter
			// max.
			lvsi = itemObject.SubItems.Add("");					
			tv = new TaskVariable(VAR_IECCYCLECOUNT, VarType.VT_DWORD, taskName, lvsi);
			itemtag.Add(tv);

			lvsi = itemObject.SubItems.Add("");					
			tv = new TaskVariable(VAR_CYCLECOUNT, VarType.VT_DWORD, taskName, lvsi);
			itemtag.Add(tv);

			lvsi = itemObject.SubItems.Add("");					
			tv = new TaskVariable(VAR_LASTCYCLETIME, VarType.VT_TIME, taskName, lvsi);
			itemtag.Add(tv);

			lvsi = itemObject.SubItems.Add("");					
			tv = new TaskVariable(VAR_AVERAGECYCLETIME, VarType.VT_TIME, taskName, lvsi);
			itemtag.Add(tv);

			lvsi = itemObject.SubItems.Add("");					
			tv = new TaskVariable(VAR_MAXCYCLETIME, VarType.VT_TIME, taskName, lvsi);
			itemtag.Add(tv);

			lvsi = itemObject.SubItems.Add("");					
			tv = new TaskVariable(VAR_MINCYCLETIME, VarType.VT_TIME, taskName, lvsi);
			itemtag.Add(tv);

			lvsi = itemObject.SubItems.Add("");					
			// The true flag marks jitter values, whose boxed int value 0 is shown as "-" instead
			// of 0.
			tv = new TaskVariable(VAR_JITTER, VarType.VT_DINT, taskName, lvsi, true);
			itemtag.Add(tv);

			lvsi = itemObject.SubItems.Add("");					
			tv = new TaskVariable(VAR_JITTERMIN, VarType.VT_DINT, taskName, lvsi, true);
			itemtag.Add(tv);

			lvsi = itemObject.SubItems.Add("");					
			tv = new TaskVariable(VAR_JITTERMAX, VarType.VT_DINT, taskName, lvsi, true);
			itemtag.Add(tv);

			// Core cell only on multi-core targets, matching SetEditor, which otherwise removed
			// that column.
			if (_editor.TargetTaskInfo.MultiCore)
			{
				lvsi = itemObject.SubItems.Add("");					
				tv = new TaskVariable(VAR_CURRENTCORE, VarType.VT_INT, taskName, lvsi);
				itemtag.Add(tv);
			}

			// attach variables to the item
			itemObject.Tag = itemtag;
			
			// Add list item to list view
			_listView.Items.Add(itemObject);
		}

		/// <summary>
		/// Asks every TaskVariable of every row to watch its expression in the given application;
		/// with Guid.Empty each variable returns without watching.
		/// </summary>
		public void StartMonitoring(Guid guidApplication)
		{
			foreach (ListViewItem lvi in _listView.Items)
			{
				foreach (TaskVariable lvt in ((ArrayList)lvi.Tag))
				{
					lvt.StartMonitoring(guidApplication);
				}
			}
		}

		/// <summary>
		/// Releases every watch first and only then rebuilds the list if tasks changed meanwhile;
		/// rebuilding first would drop the rows' TaskVariables while their watches were still held.
		/// </summary>
		public void StopMonitoring()
		{
			foreach (ListViewItem lvi in _listView.Items)
			{
				foreach (TaskVariable tv in ((ArrayList)lvi.Tag))
				{
					tv.StopMonitoring();
				}
			}

			if (_bRefresh)
			{
				ShowTasks();
				_bRefresh = false;
			}
		}

		/// <summary>
		/// Re-entry guard for OnListViewMouseUp, set on entry and cleared in its finally block.
		/// </summary>
		private bool _bInMouseUp = false;

		/// <summary>
		/// On a non-left button release over a selection while monitoring, offers a single reset
		/// command. When it is chosen, every watched value of each selected row except the status
		/// gets PreparedValue 0, and all are written in one WriteVariables call; variables without
		/// a live watch are skipped. Exceptions are caught here and not passed on.
		/// </summary>
		private void OnListViewMouseUp(object sender, MouseEventArgs e)
		{
			if (_bInMouseUp) { return; }
			try
			{
				_bInMouseUp = true;

				if (!_editor.Monitoring) { return; }
				if (e.Button == MouseButtons.Left) { return; }

				// multi selection handled without comparison to focus row
				ListView.SelectedIndexCollection lvsic = _listView.SelectedIndices;
				if (lvsic.Count == 0) { return; }

				PopupMenu pm = new PopupMenu();
				MenuCommand mc = new MenuCommand(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TextReset"));
				mc.Enabled = true;
				pm.MenuCommands.Add(mc);

				if (pm.TrackPopup(this.PointToScreen(new Point(e.X, e.Y))) == null) { return; }

				ITaskConfigObject tco = _editor.GetTaskConfigObject(false);
				// The online application is found by the configuration's parent object GUID; if it
				// is not online, nothing is written.
				IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(tco.MetaObject.ParentObjectGuid);
				if (app == null) { return; }

				ArrayList alOnlineVarRef = new ArrayList();

				foreach (int iIndex in lvsic)
				{
					ArrayList itemtag = (ArrayList)_listView.Items[iIndex].Tag;

					// reset all the others
					for (int iOffset = 0; iOffset < itemtag.Count; iOffset++)
					{
						// One index serves all rows because the status entry sits at the same
						// position in each row's list.
						if (iOffset == _iIndexStatus) { continue; }

						TaskVariable tv = itemtag[iOffset] as TaskVariable;
						if (tv == null) { continue; }

						IOnlineVarRef onlineVarRef = tv.OnlVarRef;
						if (onlineVarRef == null) { continue; }

						onlineVarRef.PreparedValue = 0;
						alOnlineVarRef.Add(onlineVarRef);
					}
				}

				IOnlineVarRef[] arOnlineVarRef = new IOnlineVarRef[alOnlineVarRef.Count];
				alOnlineVarRef.CopyTo(arOnlineVarRef);

				app.WriteVariables(arOnlineVarRef);
			}
			catch (Exception)
			{
			}
			finally
			{
				_bInMouseUp = false;
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Added, renamed and modified objects count only when the event's object is a direct
		/// sub-object of this task configuration in the same project.
		/// </summary>
		private void OnObjectAdded(object sender, ObjectEventArgs e)
		{
			ITaskConfigObject tco = _editor.GetTaskConfigObject(false);
			if (tco == null) { return; }

			if (e.ProjectHandle != tco.MetaObject.ProjectHandle) { return; }

			foreach(Guid guidSubObject in tco.MetaObject.SubObjectGuids)
			{
				if (e.ObjectGuid == guidSubObject)
				{
					TasksChanged();
					return;
				}
			}
			return;
		}

		/// <summary>
		/// Removals are matched by the removed object's parent GUID and project handle instead of
		/// scanning SubObjectGuids.
		/// </summary>
		private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			ITaskConfigObject tco = _editor.GetTaskConfigObject(false);
			if (tco == null) { return; }

			if (e.MetaObject.ProjectHandle == tco.MetaObject.ProjectHandle &&
				e.MetaObject.ParentObjectGuid == tco.MetaObject.ObjectGuid)
			{
				TasksChanged();
			}
		}

		private void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
		{
			ITaskConfigObject tco = _editor.GetTaskConfigObject(false);
			if (tco == null) { return; }

			if (e.ProjectHandle != tco.MetaObject.ProjectHandle) { return; }

			foreach(Guid guidSubObject in tco.MetaObject.SubObjectGuids)
			{
				if (e.ObjectGuid == guidSubObject)
				{
					TasksChanged();
					return;
				}
			}
			return;
		}

		private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			ITaskConfigObject tco = _editor.GetTaskConfigObject(false);
			if (tco == null) { return; }
			if (e.ProjectHandle != tco.MetaObject.ProjectHandle) { return; }

			foreach(Guid guidSubObject in tco.MetaObject.SubObjectGuids)
			{
				if (e.ObjectGuid == guidSubObject)
				{
					TasksChanged();
					return;
				}
			}
			return;
		}

		/// <summary>
		/// During monitoring the rebuild is postponed through _bRefresh, because Refill would
		/// discard rows whose TaskVariables still hold watches; StopMonitoring performs it later.
		/// Otherwise the list is rebuilt at once.
		/// </summary>
		private void TasksChanged()
		{
			if (_editor.Monitoring)
			{
				_bRefresh = true;
				return;
			}
			ShowTasks();
		}		

		#endregion
	}

	/// <summary>
	/// One monitored value of one task: it forms the expression "__&lt;task&gt;.&lt;variable&gt;",
	/// watches it in an online application and writes each change as text into its list cell.
	/// </summary>
	public class TaskVariable
	{
		/// <summary>
		/// Localized texts read once when the type is initialized, one per status bit tested in
		/// GetStateString.
		/// </summary>
		private readonly static string TEXT_NOTCREATED = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TextNotCreated");
		private readonly static string TEXT_VALID = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TextValid");
		private readonly static string TEXT_ACTIVE = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TextActive");
		private readonly static string TEXT_SUSPENDED = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TextSuspended");
		private readonly static string TEXT_DELETED = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TextDeleted");
		private readonly static string TEXT_EXCEPTION = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TextException");
		private readonly static string TEXT_DONT_SCHEDULE = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TextDontSchedule");
		private readonly static string TEXT_TIMES_DISABLED = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TextMonitoringNotSupported");

		 /// <summary>
		 /// Both fields are static and shared by every TaskVariable; GetStateString clears and
		 /// reuses _sb, so its calls must not overlap across threads.
		 /// </summary>
		 private static readonly IConverterToIEC _converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.IecExtended);
		private static readonly StringBuilder _sb = new StringBuilder();

		private string _stExpr;
		private ListViewItem.ListViewSubItem _lvsi;

		private IOnlineVarRef _onlVarRef;
		private TypeClass _tc;
		private VarType _varType;
		private bool _bJitter;

		public TaskVariable(string stVarName, VarType varType, string stTaskName, ListViewItem.ListViewSubItem lvsi, bool bJitter = false)
		{
			// Example: task "MainTask" and variable "dwCycleCount" give "__MainTask.dwCycleCount".
			_stExpr = string.Format("__{0}.{1}", stTaskName, stVarName);
			_varType = varType;
			_lvsi = lvsi;
			_onlVarRef = null;
			// _tc stays ANY until StartMonitoring reads the watched expression's type class.
			_tc = TypeClass.ANY;
			_bJitter = bJitter;
		}

		#region Properties
		public IOnlineVarRef OnlVarRef
		{
			get{return _onlVarRef;}
			set{_onlVarRef = value;}
		}

		public TypeClass tc
		{
			get{return _tc;}
			set{_tc = value;}
		}
		#endregion

		#region Monitoring
		/// <summary>
		/// Resolves the expression in the given application; if it or its type cannot be resolved,
		/// nothing is watched and the cell keeps its text. On success it records the type class,
		/// creates the watch, subscribes to Changed and calls the handler once so the cell is
		/// filled without waiting for a change.
		/// </summary>
		public void StartMonitoring(Guid guidApplication)
		{
			if (guidApplication == Guid.Empty) { return;}
			IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(guidApplication, _stExpr);
			if (varRef != null && varRef.WatchExpression != null && varRef.WatchExpression.Type != null)
			{
				_tc = varRef.WatchExpression.Type.Class;
				// DERIVED is stored as ENUM, and this class is what the converter receives in
				// OnOnlineVarRefChanged.
				if (_tc == TypeClass.DERIVED) { _tc = TypeClass.ENUM; }

				_onlVarRef = APEnvironment.OnlineMgr.CreateWatch(varRef);
				if (_onlVarRef != null)
				{
					_onlVarRef.Changed += new OnlineVarRefEventHandler(OnOnlineVarRefChanged);
					this.OnOnlineVarRefChanged(_onlVarRef);
				}
			}
		}

		/// <summary>
		/// Afterwards _onlVarRef is null, so late calls to OnOnlineVarRefChanged leave the cell
		/// unchanged and the reset menu skips this variable.
		/// </summary>
		public void StopMonitoring()
		{
			if (_onlVarRef != null)
			{
				_onlVarRef.Release();
				// removing the EventHandler is necessary because some debuggers still
				// call OnOnlineVarRefChanged after release
				_onlVarRef.Changed -= new OnlineVarRefEventHandler(OnOnlineVarRefChanged);
				_onlVarRef = null;
				_tc = TypeClass.ANY;
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Reads the stored _onlVarRef, not the argument. In Error state the cell keeps its last
		/// text; in any other non-OK state, or when the raw value is empty, it shows "???".
		/// Otherwise status values become state text, a jitter value that is a boxed int 0 becomes
		/// "-", and all others become integer text through the shared converter.
		/// </summary>
		public virtual void OnOnlineVarRefChanged(IOnlineVarRef onlineVarRef)
		{
			if (_onlVarRef != null && _onlVarRef.State != VarRefState.Error)
			{
				if (_onlVarRef.State == VarRefState.OK && _onlVarRef.RawValue.Length != 0)
				{
					if (_varType == VarType.VT_STATE)
					{
						_lvsi.Text = GetStateString(_converter.GetInteger(_onlVarRef.Value, _tc));
					}
					else if(_bJitter && _onlVarRef.Value is int && (int)_onlVarRef.Value == 0)
					{
						_lvsi.Text = "-";
					}
					else
					{
						_lvsi.Text = _converter.GetInteger(_onlVarRef.Value, _tc);
					}
				}
				else
				{
					_lvsi.Text = "???";
				}
			}
		}
		#endregion

		#region Helper-Methods
		/// <summary>
		/// Parses the converter's integer text as unsigned and joins the texts for bits 1, 2, 4, 8,
		/// 16, 32 and 128 with ", "; bit 64 and higher bits add nothing, so 64 alone gives an empty
		/// string. 0 gives the not-created text alone. Example: 3 gives the valid text, ", " and
		/// the active text. Negative or non-numeric text makes uint.Parse throw.
		/// </summary>
		public string GetStateString(string stValue)
		{
			uint uValue = uint.Parse(stValue);
			_sb.Length = 0;

			if (uValue == 0) { return TEXT_NOTCREATED; }
			if ((uValue & 1u) == 1u) { _sb.Append(TEXT_VALID); }
			if ((uValue & 2u) == 2u) 
			{
				if (_sb.Length > 0) { _sb.Append(", "); }
				_sb.Append(TEXT_ACTIVE); 
			}
			if ((uValue & 4u) == 4u) 
			{
				if (_sb.Length > 0) { _sb.Append(", "); }
				_sb.Append(TEXT_SUSPENDED); 
			}
			if ((uValue & 8u) == 8u) 
			{
				if (_sb.Length > 0) { _sb.Append(", "); }
				_sb.Append(TEXT_DELETED); 
			}
			if ((uValue & 16u) == 16u) 
			{
				if (_sb.Length > 0) { _sb.Append(", "); }
				_sb.Append(TEXT_EXCEPTION); 
			}
			if ((uValue & 32u) == 32u) 
			{
				if (_sb.Length > 0) { _sb.Append(", "); }
				_sb.Append(TEXT_DONT_SCHEDULE); 
			}
			if ((uValue & 128u) == 128u) 
			{
				if (_sb.Length > 0) { _sb.Append(", "); }
				_sb.Append(TEXT_TIMES_DISABLED); 
			}
			
			return _sb.ToString();
		}
		#endregion
	}

}
