/*
 * A WinForms user control that shows the task configuration's task groups in a tree table, lets
 * the user add and remove groups, and moves the tasks of a group onto that group's core. SetEditor
 * must run first. It copies the groups into a local list and reads the target's cores. Only when
 * there are at least two cores does it build the model and set up the buttons. The add and remove
 * handlers edit the local list and then write the whole array back through the editable config
 * object. Button states are recomputed on selection change, login and logout.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	public class TaskGroupsWindow : UserControl
	{
		TaskConfigEditor _editor;

		TaskGroupModel _model;

		/// <summary>
		/// Working copy of the groups; every add or remove edits this list and then writes it whole
		/// to the config, so it must stay in step with the model's nodes.
		/// </summary>
		List<ITaskGroup> _taskGroups;

		/// <summary>
		/// Core numbers of the target; fewer than two means no model is built.
		/// </summary>
		IList<int> _alCores;

		/// <summary>
		/// Stays false unless the target info is an ITargetTaskInfo10 that reports groups as
		/// editable.
		/// </summary>
		bool _bTaskGroupsEditable;

		private System.ComponentModel.IContainer components;

		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttv;

		private System.Windows.Forms.Button _buttonRemoveGroup;

		private System.Windows.Forms.Button _buttonAddGroup;

		public bool TaskGroupsEditable
		{
			get { return _bTaskGroupsEditable; }
		}

		public TaskGroupsWindow()
		{
			InitializeComponent();

			_ttv.KeyUp += OnTreeTableViewKeyUp;
		}

		public void SetEditor(TaskConfigEditor editor)
		{
			_editor = editor;

			ITaskConfigObject7 cfg = editor.GetTaskConfigObject(false) as ITaskConfigObject7;

			ITargetTaskInfo10 info = cfg.GetITargetTaskInfo() as ITargetTaskInfo10;
			if (info != null)
			{
				_bTaskGroupsEditable = info.TaskGroupsEditable;
			}
			
			_taskGroups = new List<ITaskGroup>();
			_taskGroups.AddRange(cfg.GetTaskGroups());
			_alCores = ((ITargetTaskInfo8)editor.TargetTaskInfo).MultiCoreCores;

			// Stopping here leaves _model null, so any later InitButtons call keeps both buttons
			// disabled.
			if (_alCores.Count < 2)
			{
				// Single Core
				return;
			}

			_model = new TaskGroupModel(_ttv, this, _taskGroups, _alCores);
			_ttv.Model = _model;
			_model.Refill();

			InitButtons();
		}

		public void GroupsChanged()
		{
			ITaskConfigObject7 taskConfig = TaskConfigToModify;
			if (taskConfig == null) return;

			taskConfig.SetTaskGroups(_taskGroups.ToArray());
		}

		/// <summary>
		/// Sets the group's core on every task whose group name matches, modifying and storing each
		/// task object separately; a task whose object cannot be obtained for modifying is skipped.
		/// </summary>
		public void CoreChanged(ITaskGroup taskGroup)
		{
			ITaskConfigObject7 config = TaskConfigToRead;
			if (config == null) return;

			foreach (ITaskObject task in config.Tasks)
			{
				ITaskObject5 task2 = (ITaskObject5)task;

				// Only change the core of tasks that belong to this group
				if (task2.TaskGroup == taskGroup.Groupname)
				{
					IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToModify(task2.MetaObject);
					if (obj != null)
					{
						(obj.Object as ITaskObject5).Core = taskGroup.Core;
						APEnvironment.ObjectMgr.SetObject(obj, true, null);
					}
				}
			}
		}

		public ITaskConfigObject7 TaskConfigToRead
		{
			get
			{
				IMetaObject obj = _editor.GetObjectToRead();
				if (obj == null) return null;

				return (ITaskConfigObject7)obj.Object;
			}			
		}

		public ITaskConfigObject7 TaskConfigToModify
		{
			get
			{
				IMetaObject obj = _editor.GetObjectToModify();
				if (obj == null) return null;

				return (ITaskConfigObject7)obj.Object;
			}
		}		

		public bool IsOnline()
		{
			return _editor.IsOnline();
		}

		public void DoAfterLogin()
		{
			InitButtons();
		}

		public void DoAfterLogout()
		{
			InitButtons();
		}

		void OnButtonAddGroupClick(object sender, EventArgs e)
		{
			HashSet<string> existingNames = new HashSet<string>();

			foreach (ITaskGroup existing in _taskGroups)
			{
				existingNames.Add(existing.Groupname);
			}

			// Determine group name
			int i = 1;
			string newName = "NewGroup";
			while (existingNames.Contains(newName))
			{
				newName = string.Format("NewGroup_{0}", i);
				++i;
			}			

			// Determine core
			int iCore = -1;
			if (_alCores.Count > 0)
			{
				iCore = _alCores[0];
			}

			ITaskConfigObject7 config = TaskConfigToModify;			
			// Without an editable config object nothing is created and the list is left unchanged.
			if (config == null) return;
			ITaskGroup group = config.CreateTaskGroup();
			group.Groupname = newName;
			group.Core = iCore;
			group.Editable = true;

			// Add new group
			_taskGroups.Add(group);
			config.SetTaskGroups(_taskGroups.ToArray());

			// Refill model
			_model.Refill();
		}

		void OnButtonRemoveGroupClick(object sender, EventArgs e)
		{
			TaskGroupNode node = SelectedNode;

			if (node != null && !node.DefaultGroup)
			{
				ITaskConfigObject7 config = TaskConfigToModify;
				if (config == null) return;

				// The index is read before removal so that the node which then takes that position
				// can be selected afterwards; if the removed group was last, GetNode returns
				// nothing and the selection is left alone.
				int index = _model.IndexOf(node);

				_model.RemoveNode(node);				

				// Remove node from groups container
				_taskGroups.Remove(node.TaskGroup);

				// Apply changes
				config.SetTaskGroups(_taskGroups.ToArray());

				TaskGroupNode newNode = _model.GetNode(index);
				if (newNode != null)
				{
					SelectedNode = newNode;
				}
			}
		}

		void OnTreeTableViewKeyUp(object sender, KeyEventArgs e)
		{
			// Don't do the removal in the TextBox overridden ProcessCmdKey method
			// because the TreeTableView may prevent the action
			if (e.KeyCode == Keys.Delete && !_editor.Monitoring && _buttonRemoveGroup.Enabled)
			{
				OnButtonRemoveGroupClick(sender, e);
			}
		}

		void OnTaskGroupsSelectionChanged(object sender, EventArgs e)
		{
			InitButtons();
		}

		/// <summary>
		/// Both buttons are off with no model, when online, or when groups are not editable.
		/// Otherwise adding is on, and removing is on only for a selected non-default group.
		/// </summary>
		void InitButtons()
		{
			if (_model == null || _model.IsOnline())
			{
				_buttonAddGroup.Enabled = false;
				_buttonRemoveGroup.Enabled = false;
			}
			else
			{
				if (!TaskGroupsEditable)
				{
					_buttonAddGroup.Enabled = false;
					_buttonRemoveGroup.Enabled = false;
				}
				else
				{
					TaskGroupNode node = SelectedNode;
					if (node != null)
					{
						_buttonAddGroup.Enabled = true;

						if (node.DefaultGroup)
						{
							_buttonRemoveGroup.Enabled = false;
						}
						else
						{
							_buttonRemoveGroup.Enabled = true;
						}
					}
					else
					{
						_buttonAddGroup.Enabled = true;
						_buttonRemoveGroup.Enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// The getter maps the first selected view node back to its model node, or returns null.
		/// The setter selects and focuses the view node shown for the given model node, if there is
		/// one.
		/// </summary>
		TaskGroupNode SelectedNode
		{
			get
			{
				if (_ttv.SelectedNodes.Count > 0)
				{
					TreeTableViewNode viewNode = _ttv.SelectedNodes[0];
					return _ttv.GetModelNode(viewNode) as TaskGroupNode;
				}

				return null;
			}

			set
			{
				TreeTableViewNode viewNode = _ttv.GetViewNode(value);

				if (viewNode != null)
				{
					viewNode.Selected = true;
					viewNode.Focus(0);
				}
			}
		}

		/// <summary>
		/// Applies the resources and wires the selection and button click handlers; the key-up
		/// handler is attached in the constructor instead.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskGroupsWindow));
			this._ttv = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._buttonRemoveGroup = new System.Windows.Forms.Button();
			this._buttonAddGroup = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _ttv
			// 
			this._ttv.AllowColumnReorder = false;
			resources.ApplyResources(this._ttv, "_ttv");
			this._ttv.AutoRestoreSelection = false;
			this._ttv.BackColor = System.Drawing.SystemColors.Window;
			this._ttv.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._ttv.DoNotShrinkColumnsAutomatically = false;
			this._ttv.ForceFocusOnClick = true;
			this._ttv.GridLines = true;
			this._ttv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ttv.ImmediateEdit = true;
			this._ttv.Indent = 30;
			this._ttv.KeepColumnWidthsAdjusted = false;
			this._ttv.Model = null;
			this._ttv.MultiSelect = false;
			this._ttv.Name = "_ttv";
			this._ttv.NoSearchStrings = false;
			this._ttv.OnlyWhenFocused = false;
			this._ttv.OpenEditOnDblClk = true;
			this._ttv.ReadOnly = false;
			this._ttv.Scrollable = true;
			this._ttv.ShowLines = true;
			this._ttv.ShowPlusMinus = false;
			this._ttv.ShowRootLines = false;
			this._ttv.SmallImageList = null;
			this._ttv.ToggleOnDblClk = false;
			this._ttv.SelectionChanged += new System.EventHandler(this.OnTaskGroupsSelectionChanged);
			// 
			// _buttonRemoveGroup
			// 
			resources.ApplyResources(this._buttonRemoveGroup, "_buttonRemoveGroup");
			this._buttonRemoveGroup.Name = "_buttonRemoveGroup";
			this._buttonRemoveGroup.UseVisualStyleBackColor = true;
			this._buttonRemoveGroup.Click += new System.EventHandler(this.OnButtonRemoveGroupClick);
			// 
			// _buttonAddGroup
			// 
			resources.ApplyResources(this._buttonAddGroup, "_buttonAddGroup");
			this._buttonAddGroup.Name = "_buttonAddGroup";
			this._buttonAddGroup.UseVisualStyleBackColor = true;
			this._buttonAddGroup.Click += new System.EventHandler(this.OnButtonAddGroupClick);
			// 
			// TaskGroupsWindow
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._buttonRemoveGroup);
			this.Controls.Add(this._buttonAddGroup);
			this.Controls.Add(this._ttv);
			this.Name = "TaskGroupsWindow";
			this.ResumeLayout(false);
		}
		/// <summary>
		/// Disposes the component container only when disposing managed resources and it exists,
		/// then always disposes the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
