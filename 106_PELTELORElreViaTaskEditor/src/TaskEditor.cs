using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskEditor
{
	/// <summary>
	/// Editor of a task: its configuration (kind, priority, interval or event, watchdog, the
	/// program units it calls) and its custom parameters, each on a tab. The windows read the task
	/// through the editor and change the copy the editor checks out; Save hands that copy back.
	/// </summary>
	[TypeGuid("{E655BE92-F34D-4384-B60E-8621C33FAF34}")]
	public class TaskEditor : UserControl, IEditor, IEditorView, IView
	{
		private int _nProjectHandle = -1;
		private Guid _objectGuid = Guid.Empty;
		private IMetaObject _metaObject;
		private ITargetTaskInfo10 _targetTaskInfo;

		private TabControl _tabControl;
		private TaskConfigWindow _configWindow;
		private CustomParameterWindow _customParameterWindow;

		public TaskEditor()
		{
			_configWindow = new TaskConfigWindow(this);
			_customParameterWindow = new CustomParameterWindow(this);
			_configWindow.Dock = DockStyle.Fill;
			_customParameterWindow.Dock = DockStyle.Fill;

			_tabControl = new TabControl();
			_tabControl.Dock = DockStyle.Fill;
			TabPage configTab = new TabPage(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TabConfiguration"));
			configTab.Controls.Add(_configWindow);
			TabPage parameterTab = new TabPage(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TabParameters"));
			parameterTab.Controls.Add(_customParameterWindow);
			_tabControl.TabPages.Add(configTab);
			_tabControl.TabPages.Add(parameterTab);
			Controls.Add(_tabControl);
		}

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		/// <summary>What the target allows the tasks, as read when the task was set or reloaded.</summary>
		public ITargetTaskInfo10 TargetTaskInfo
		{
			get { return _targetTaskInfo; }
		}

		public ITaskObject GetTaskToRead()
		{
			IMetaObject mo = GetObjectToRead();
			return mo == null ? null : mo.Object as ITaskObject;
		}

		/// <summary>null when the task cannot be changed (the object manager reports why).</summary>
		public ITaskObject GetTaskToModify()
		{
			IMetaObject mo = GetObjectToModify();
			return mo == null ? null : mo.Object as ITaskObject;
		}

		/// <summary>The task configuration the task belongs to.</summary>
		public ITaskConfigObject GetTaskConfigObjectToRead()
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
			return APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, mos.ParentObjectGuid).Object as ITaskConfigObject;
		}

		/// <summary>
		/// The target limits the number of tasks of each kind; a task changed to a kind that has
		/// that many tasks already would be one too many.
		/// </summary>
		public bool MaxTasksOfTypeReached(KindOfTask kind, out string stError)
		{
			stError = string.Empty;
			int nMax;
			switch (kind)
			{
				case KindOfTask.Cyclic: nMax = _targetTaskInfo.MaxIntervalTasks; break;
				case KindOfTask.Freewheeling: nMax = _targetTaskInfo.MaxFreeTasks; break;
				case KindOfTask.Event: nMax = _targetTaskInfo.MaxEventTasks; break;
				case KindOfTask.Status: nMax = _targetTaskInfo.MaxStatusTasks; break;
				default: return false;
			}
			int nCount = 0;
			foreach (ITaskObject task in GetTaskConfigObjectToRead().Tasks)
				if (task.KindOf == kind && task.MetaObject.ObjectGuid != _objectGuid)
					nCount++;
			if (nCount < nMax)
				return false;
			stError = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrMaxTasksOfTypeReached"), nMax, Common.KindofTaskToString(kind));
			return true;
		}

		#region IEditor

		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_metaObject = null;
			Reload();
		}

		/// <summary>Shows the task as it is stored, with what its target allows now.</summary>
		public void Reload()
		{
			if (_metaObject != null && !APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
				_metaObject = null;
			ITaskConfigObject tco = GetTaskConfigObjectToRead();
			_targetTaskInfo = ((ITaskConfigObject2)tco).GetITargetTaskInfo() as ITargetTaskInfo10;
			_configWindow.SetEditorConfiguration(_targetTaskInfo, (ITaskConfigObject3)tco);
			_customParameterWindow.SetActiveTask(GetTaskToRead());
		}

		public IMetaObject GetObjectToRead()
		{
			if (_metaObject == null)
				_metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
			return _metaObject;
		}

		/// <summary>The copy checked out already, else a new one; null when the task cannot be checked out.</summary>
		public IMetaObject GetObjectToModify()
		{
			try
			{
				if (_metaObject == null || !APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
					_metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
				return _metaObject;
			}
			catch
			{
				return null;
			}
		}

		public void Save(bool bCommit)
		{
			if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
			{
				_configWindow.Save(bCommit);
				_customParameterWindow.Save(bCommit);
				APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);
				_metaObject = null;
			}
		}

		#endregion

		#region IEditorView

		public IEditor Editor
		{
			get { return this; }
		}

		public void Select(long lPosition, int nLength)
		{
			_tabControl.SelectedIndex = 0;
			_configWindow.Select(lPosition);
		}

		public void GetSelection(out long lPosition, out int nLength)
		{
			if (!_configWindow.GetSelection(out lPosition, out nLength))
			{
				lPosition = -1;
				nLength = 0;
			}
		}

		public int ComparePositions(long lPosition1, long lPosition2)
		{
			return lPosition1.CompareTo(lPosition2);
		}

		#endregion

		#region IView

		public Control Control
		{
			get { return this; }
		}

		public Control[] Panes
		{
			get { return new Control[] { _tabControl }; }
		}

		public string Caption
		{
			get { return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name; }
		}

		public string Description
		{
			get { return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid); }
		}

		public Icon SmallIcon
		{
			get { return new TaskEditorFactory().SmallIcon; }
		}

		public Icon LargeIcon
		{
			get { return new TaskEditorFactory().LargeIcon; }
		}

		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.Middle; }
		}

		public DockingPosition PossibleDockingPositions
		{
			get { return DockingPosition.Middle; }
		}

		/// <summary>The editor handles no standard commands.</summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}

		#endregion
	}
}
