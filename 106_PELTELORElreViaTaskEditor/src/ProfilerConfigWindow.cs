/*
 * Shows a profiler's call tree for one task as a tree table with a profile column and a coverage
 * column, and lets the user switch timing or coverage on per call-tree node. ProfilerConfigWindow
 * finds the profiler through the parent of the task configuration object in SetObject, listens for
 * its CalltreeChanged event and rebuilds the view in ShowTask, so SetObject must run before
 * ShowTask. ProfilingConfigNode wraps each call-tree node and reads and writes its Active and
 * Coverage flags. It also records in the profiler's CurrentTaskGuid which task owns profiling, so
 * only one task at a time can have flags switched on.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.TaskEditor
{
	public class ProfilerConfigWindow : System.Windows.Forms.UserControl
	{
		private TaskEditor _editor = null;
		private TreeTableView _configView;
		/// <summary>
		/// Profiler whose CalltreeChanged event this window is subscribed to; null until SetObject
		/// finds one.
		/// </summary>
		private Profiler _profiler;

		public ProfilerConfigWindow(TaskEditor editor)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			_editor = editor;
			_profiler = null;
		}


		#region Profiler Connection & Callback functions
		private void OnCalltreeChanged(object sender, System.EventArgs e)
		{
			// Any change to the call tree rebuilds the whole view from the editor's readable task.
			ShowTask(_editor.GetTaskToRead());
		}
		#endregion
		
		
		public void SetObject(int nProjectHandle, System.Guid objectGuid)
		{
			IMetaObject taskMeta = ((IObject)_editor.GetTaskConfigObjectToRead()).MetaObject;
			// The profiler is looked up by the GUID of the task configuration's parent object and
			// by the project handle.
			IProfiler profiler = APEnvironment.ProfilerMgr.GetProfiler(taskMeta.ParentObjectGuid, nProjectHandle);
			// The handler is moved only when a different, non-null profiler is found, so repeated
			// calls with the same profiler do not subscribe twice.
			if ((object)_profiler != (object)profiler && profiler != null)
			{
				if (_profiler != null)
					_profiler.CalltreeChanged -= new System.EventHandler(OnCalltreeChanged);
				
				_profiler = profiler as Profiler;
				_profiler.CalltreeChanged += new System.EventHandler(OnCalltreeChanged);
			}
		}

		public void ShowTask(ITaskObject task)
		{
			// Needs _profiler from SetObject; the call tree is looked up by the task's name.
			IProfilingInfoNode callTree = _profiler.GetCallTree(task.Name);

			try
			{
				this.SuspendLayout();
				_configView.BeginUpdate();
				// A new model is built each time, which rebuilds the whole wrapper tree from the
				// current call tree; then every node is expanded and the first column is sized to
				// fit.
				_configView.Model = new ProfilingConfigModel(_editor, task, callTree, _configView, _profiler);
				_configView.ExpandAll();
				_configView.AdjustColumnWidth(0, false);
			}
			finally
			{
				_configView.EndUpdate();     
				this.ResumeLayout();
			}
		}

        public void TreatHandleDestroyed()
        {
            _profiler.CalltreeChanged -= new System.EventHandler(OnCalltreeChanged);
        }

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (_profiler != null)
					_profiler.CalltreeChanged -= new System.EventHandler(OnCalltreeChanged);

				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );			
		}

		#region Component Designer generated code
        private System.ComponentModel.Container components = null;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfilerConfigWindow));
            this._configView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.SuspendLayout();
            // 
            // _configView
            // 
            this._configView.BackColor = System.Drawing.SystemColors.Window;
            this._configView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this._configView, "_configView");
            this._configView.DoNotShrinkColumnsAutomatically = false;
            this._configView.GridLines = false;
            this._configView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._configView.HideSelection = true;
            this._configView.ImmediateEdit = false;
            this._configView.Indent = 20;
            this._configView.KeepColumnWidthsAdjusted = false;
            this._configView.Model = null;
            this._configView.MultiSelect = true;
            this._configView.Name = "_configView";
            this._configView.OpenEditOnDblClk = false;
            this._configView.Scrollable = true;
            this._configView.ShowLines = true;
            this._configView.ShowPlusMinus = true;
            this._configView.ShowRootLines = true;
            this._configView.LostFocus += new System.EventHandler(this._configView_LostFocus);
            // 
            // ProfilerConfigWindow
            // 
            this.Controls.Add(this._configView);
            this.Name = "ProfilerConfigWindow";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

		}


		private void _configView_LostFocus(object sender, EventArgs e)
		{
		
		}

		#endregion
		
		#region IWindowPane Members

		public bool Select(long lPosition)
		{
			return false;
		}

		public bool GetSelection(out long lPosition)
		{
			lPosition = -1;
			return false;
		}

		#endregion
	}
	
	#region ProfilingConfigNode
	
	class ProfilingConfigNode : PELTELOR.ElreVia.Controls.Controls.ITreeTableNode
	{
		private TreeTableView _treeTableView;
		private IProfilingInfoNode _node;
		private ArrayList _alChildren = new ArrayList();
		private ProfilingConfigNode _root;
		
		ProfilingConfigModel _model;
		
		private ProfilingConfigNode _parent;

		private const int COLUMN_ELEMENTNAME	= 0;
		private const int COLUMN_PROFILE		= 1;
		private const int COLUMN_COVERAGE		= 2;

		#region IMPLEMENTATION

		/// <summary>
		/// The constructor recurses over the call-tree children, so the wrapper tree mirrors the
		/// call tree at construction time. root is null only for the top node, which becomes its
		/// own root and is handed down to every descendant.
		/// </summary>
		public ProfilingConfigNode(TreeTableView treeTableView, IProfilingInfoNode node, ProfilingConfigModel model, ProfilingConfigNode root, ProfilingConfigNode parent)
		{
			_treeTableView = treeTableView;
			_model = model;
			_node = node;
			if (root == null)
				_root = this;
			else
				_root = root;
			_parent = parent;

			foreach (IProfilingInfoNode rootNodeChild in _node.Children)
			{
				ProfilingConfigNode pn = new ProfilingConfigNode(_treeTableView, rootNodeChild, model, _root, this);
				_alChildren.Add(pn);
			}
		}
		#endregion

		#region ITreeTableNode Members

		public bool HasChildren
		{
			get { return _alChildren.Count != 0; }
		}

		public int ChildCount
		{
			get { return _alChildren.Count; }
		}

		public object GetValue(int nColumnIndex)
		{
			// The flag is true when no task owns the profiler or this model's task does; otherwise
			// both check columns read false for every node.
			bool bNonSelectedTask = false;
			Profiler profiler = _model.GetProfiler();
			ITaskObject task = _model.GetTask();
			if (profiler.CurrentTaskGuid == Guid.Empty || profiler.CurrentTaskGuid == task.MetaObject.ObjectGuid)
			{
				bNonSelectedTask = true;
			}
			
			switch (nColumnIndex)
			{
	        	case COLUMN_ELEMENTNAME:
	        		// A name such as CALLTASK__Foo is shown as Foo.
	        		if (_node.Name.StartsWith("CALLTASK__"))
	        			return _node.Name.Substring("CALLTASK__".Length);
			    	return _node.Name;
				case COLUMN_PROFILE:
					if (bNonSelectedTask)
					{
						return _node.Active;
					}
					else
					{
						return false;
					}
		    	case COLUMN_COVERAGE:
					if (bNonSelectedTask)
					{
						return _node.Coverage;
					}
					else
					{
						return false;
					}
		    	
		    	default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			bool bNonSelectedTask = false;
			Profiler profiler = _model.GetProfiler();
			ITaskObject task = _model.GetTask();
			if (profiler.CurrentTaskGuid == Guid.Empty || profiler.CurrentTaskGuid == task.MetaObject.ObjectGuid)
			{
				bNonSelectedTask = true;
			}
			
			switch (nColumnIndex)
	        {
	        	case COLUMN_ELEMENTNAME:
	        		break;
			    case COLUMN_PROFILE:
	        		bool bTiming = (bool)value;
	        		if (bTiming)
	        		{
	        			// Switching on while another task owns the profiler only reports that
	        			// task's name and changes nothing; otherwise this task takes ownership.
	        			if (!bNonSelectedTask)
	        			{
	        				string profilingTaskName = GetProfilingTaskName(profiler);
	        				string message = String.Format(ProfilingConfigModel.I18N("ProfilingNotPossible"), profilingTaskName);
							APEnvironment.MessageService.Information(message, "ProfilerMessage");
	        				break;
	        			}
		        		profiler.CurrentTaskGuid = task.MetaObject.ObjectGuid;            		
	        		}

					// With a multi-selection the change applies to every selected node, each
					// together with its whole subtree.
					if (_treeTableView.SelectedNodes.Count == 1)
					{
						SelectTiming(this, bTiming);
					}
					else
					{
						foreach(TreeTableViewNode ttvn in _treeTableView.SelectedNodes)
						{
							ProfilingConfigNode pcn = _treeTableView.GetModelNode(ttvn) as ProfilingConfigNode;
							SelectTiming(pcn, bTiming);
						}
					}							
	        		
	        		// When switching off leaves the profiler inactive, ownership is released so
	        		// any task can be profiled next.
	        		if (!bTiming && !profiler.IsActive())
	        		{
	                   	profiler.CurrentTaskGuid = Guid.Empty;
	        		}
	                // After every applied change, the task configuration object is handed to
	                // PutLanguageModel with true.
	                APEnvironment.LanguageModelMgr.PutLanguageModel(_model.Editor.GetTaskConfigObjectToRead(), true);
					return;
			    case COLUMN_COVERAGE:
	        		bool bCoverage = (bool)value;
	        		if (bCoverage)
	        		{
	        			if (!bNonSelectedTask)
	        			{
	        				string profilingTaskName = GetProfilingTaskName(profiler);
	        				string message = String.Format(ProfilingConfigModel.I18N("ProfilingNotPossible"), profilingTaskName);
							APEnvironment.MessageService.Information(message, "ProfilerMessage");
	        				break;
	        			}
		        		profiler.CurrentTaskGuid = task.MetaObject.ObjectGuid;            		
	        		}

		        	// The root row takes no coverage change; by this point a true value has
		        	// already made this task the owner.
		        	if (this == _root)
		        	{
		        		break;
		        	}
	        		
					if (_treeTableView.SelectedNodes.Count == 1)
					{
						SelectCoverage(this, bCoverage);
					}
					else
					{
						foreach(TreeTableViewNode ttvn in _treeTableView.SelectedNodes)
						{
							ProfilingConfigNode pcn = _treeTableView.GetModelNode(ttvn) as ProfilingConfigNode;
							SelectCoverage(pcn, bCoverage);
						}
					}							

		        	if (!bCoverage && !profiler.IsActive())
		        	{
		            	profiler.CurrentTaskGuid = Guid.Empty;
		        	}
		            APEnvironment.LanguageModelMgr.PutLanguageModel(_model.Editor.GetTaskConfigObjectToRead(), true);
					return;
		    	
		    	default:
					throw new InvalidOperationException("Cannot modify the cells of this node.");
	        }
		}
		
		public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
		{
			// Always returns -1, whatever node is passed.
			return -1;
		}

		/// <summary>
		/// Swaps only the wrappers; the underlying call-tree nodes keep their order.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			object objTemp = _alChildren[nIndex1];
			_alChildren[nIndex1] = _alChildren[nIndex2];
			_alChildren[nIndex2] = objTemp;
		}

		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
		{
			return (PELTELOR.ElreVia.Controls.Controls.ITreeTableNode)_alChildren[nIndex];
		}

		/// <summary>
		/// Only the profile and coverage columns accept edits; the name column never does.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			return (nColumnIndex == COLUMN_PROFILE || nColumnIndex == COLUMN_COVERAGE);
		}
                
		#endregion
		
		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
		{
			get
			{
				return _parent;
			}
		}

		/// <summary>
		/// Name of the task whose object GUID equals CurrentTaskGuid, or an empty string if none
		/// matches.
		/// </summary>
		private string GetProfilingTaskName(Profiler profiler)
		{
			foreach (ITaskObject taskObject in _model.Editor.GetTaskConfigObjectToRead().Tasks)
			{
				if (taskObject.MetaObject.ObjectGuid == profiler.CurrentTaskGuid)
				{
					return taskObject.MetaObject.Name;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Sucht in der TreeTableMdiModel StructNode nach dem entsprechenden treeNode und wenn es diesen gibt,
		/// wird der TreeTableMdiModel geupdated 
		/// </summary>
		/// <param name="configNode">ProfilingConfigNode</param>
		/// <param name="infoNode">treeNode</param>
		/// <param name="index">Index vom Parent</param>
		private void RefreshNode(ProfilingConfigNode configNode, IProfilingInfoNode infoNode, int index)
		{
			// Raises Changed for every wrapper of infoNode anywhere in the tree, passing its
			// parent and its index under that parent; the root itself is reported with index 0.
			if (configNode._node == infoNode)
			{
				_model.RaiseChanged(new TreeTableModelEventArgs(configNode._parent, index, configNode));
			}
			
			int nChildIndex = 0;
			foreach (ProfilingConfigNode childNode in configNode._alChildren)
			{
				RefreshNode(childNode, infoNode, nChildIndex);
				nChildIndex++;
			}
		}
		
		private void SelectTiming(ProfilingConfigNode configNode, bool bValue)
		{
			// Timing and coverage exclude each other: switching timing on clears coverage, while
			// switching it off leaves coverage as it is.
			configNode._node.Active = bValue;
			if (configNode._node.Active)
				configNode._node.Coverage = false;
			// Each call walks the whole wrapper tree from the root, then recurses into the
			// children with the same value.
			RefreshNode(_root, configNode._node, 0);
			foreach (ProfilingConfigNode childNode in configNode._alChildren)
			{
				SelectTiming(childNode, bValue);
			}
		}
		
		private void SelectCoverage(ProfilingConfigNode configNode, bool bValue)
		{
			// Mirrors SelectTiming: switching coverage on clears timing on this node and on all
			// its descendants.
			configNode._node.Coverage = bValue;
			if (configNode._node.Coverage)
				configNode._node.Active = false;
			RefreshNode(_root, configNode._node, 0);
			foreach (ProfilingConfigNode childNode in configNode._alChildren)
			{
				SelectCoverage(childNode, bValue);
			}
		}
	}
	#endregion

}
