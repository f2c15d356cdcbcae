using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.TaskConfig;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	/// <summary>
	/// Model for the task groups table.
	/// </summary>
	public class TaskGroupModel : AbstractTreeTableModel
	{
		#region --- fields ---

		private TreeTableView _ttv = null;

		/// <summary>
		/// The list is shared with the window, not copied; the name uniqueness check in
		/// TaskGroupNode reads it directly.
		/// </summary>
		private List<ITaskGroup> _taskGroups = null;
		private IList<int> _alCores = null;
		private TaskGroupsWindow _taskGroupsWindow = null;

		#endregion

		#region --- constructors ---

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="ttv"></param>
		/// <param name="taskGroupsWindow"></param>
		/// <param name="taskGroups"></param>
		/// <param name="alCores"></param>
		public TaskGroupModel(TreeTableView ttv, TaskGroupsWindow taskGroupsWindow, List<ITaskGroup> taskGroups,
							  IList<int> alCores)
		{
			_ttv = ttv;
			_taskGroupsWindow = taskGroupsWindow;
			_taskGroups = taskGroups;
			_alCores = alCores;

			// The editable flag is read once here, so a later change to TaskGroupsEditable does
			// not reach the columns; per-cell editing is also gated by TaskGroupNode.IsEditable.
			this.UnderlyingModel.AddColumn(Resources.Groupname, 
										   HorizontalAlignment.Left, 
										   LabelTreeTableViewRenderer.NormalString,
										   TextBoxTreeTableViewEditor.TextBox,
										   _taskGroupsWindow.TaskGroupsEditable);
			this.UnderlyingModel.AddColumn(Resources.Core, 
										   HorizontalAlignment.Left, 
										   new ComboBoxTreeTableViewRenderer(),
										   new ComboBoxTreeTableViewEditor(),
										   _taskGroupsWindow.TaskGroupsEditable);
		}

		#endregion

		#region --- public methods ---

		/// <summary>
		/// Refills the model
		/// </summary>
		public void Refill()
		{
			// BeginUpdate and SuspendLayout are paired with the finally block, so the view is
			// resumed even if a node constructor throws partway through the list.
			try
			{
				_ttv.BeginUpdate();
				_ttv.SuspendLayout();

				// Clearing first keeps the rows one-to-one with _taskGroups; without it every
				// refill would append duplicates.
				this.UnderlyingModel.ClearRootNodes();

				foreach (ITaskGroup tg in _taskGroups)
					this.UnderlyingModel.AddRootNode(new TaskGroupNode(this, tg));

			}
			finally
			{
				// Column widths are reset on every refill, so any width the user dragged is lost
				// after a refill.
				_ttv.Columns[0].Width = 300;
				_ttv.Columns[1].Width = 150;

				// Resume and end run in reverse order of the begin calls.
				_ttv.ResumeLayout();
				_ttv.EndUpdate();
			}
		}
		
		/// <summary>
		/// TaskGroups are editable or not.
		/// </summary>
		public bool TaskGroupsEditable
		{
			get { return _taskGroupsWindow.TaskGroupsEditable; }
		}

		/// <summary>
		/// The project is online
		/// </summary>
		/// <returns></returns>
		public bool IsOnline()
		{
			return _taskGroupsWindow.IsOnline();
		}

		/// <summary>
		/// The Group name or the core has changed.
		/// </summary>
		public void GroupsChanged()
		{
			_taskGroupsWindow.GroupsChanged();
		}

		/// <summary>
		/// The core has changed.
		/// </summary>
		/// <param name="taskGroup"></param>
		public void CoreChanged(ITaskGroup taskGroup)
		{
			_taskGroupsWindow.CoreChanged(taskGroup);
		}

		/// <summary>
		/// Gets the task groups
		/// </summary>
		public List<ITaskGroup> TaskGroups
		{
			get { return _taskGroups; }
		}

		/// <summary>
		/// Get the cores of this system.
		/// </summary>
		public IList<int> Cores
		{
			get { return _alCores; }
		}

		/// <summary>
		/// Removes the node from the model.
		/// </summary>
		/// <param name="groupNode"></param>
		public void RemoveNode(TaskGroupNode groupNode)
		{
			this.UnderlyingModel.RemoveRootNode(groupNode);
		}

		/// <summary>
		/// Gets the index of the group node
		/// </summary>
		/// <param name="groupNodeParam"></param>
		/// <returns>Index if found, otherwise -1.</returns>
		public int IndexOf(TaskGroupNode groupNodeParam)
		{
			// Only root nodes are searched, because task group nodes never have children.
			for (int i = 0; i < this.UnderlyingModel.Sentinel.ChildCount; i++)
			{
				// The comparison uses reference equality, so only the same node instance matches;
				// a node rebuilt by Refill for the same group does not.
				if (this.UnderlyingModel.Sentinel.GetChild(i) as TaskGroupNode == groupNodeParam)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Gets the node with this index or null if the node does not exist.
		/// </summary>
		/// <param name="iIndex"></param>
		/// <returns></returns>
		public TaskGroupNode GetNode(int iIndex)
		{
			// Out-of-range indices return null instead of throwing, so callers must check for
			// null.
			if (iIndex < 0 || iIndex >= this.UnderlyingModel.Sentinel.ChildCount)
				return null;

			return this.UnderlyingModel.Sentinel.GetChild(iIndex) as TaskGroupNode;
		}

		#endregion

		#region --- private methods ---

		private TaskGroupNode GetSelectedNode()
		{
			if (_ttv.SelectedNodes.Count == 1)
				return _ttv.GetModelNode(_ttv.SelectedNodes[0]) as TaskGroupNode;

			return null;
		}

		#endregion
	}
}
