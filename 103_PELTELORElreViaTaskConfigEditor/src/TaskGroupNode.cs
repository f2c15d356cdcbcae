using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.TaskConfig;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	#region --- TaskGroupNode ---

	/// <summary>
	/// Tree node for the task groups.
	/// </summary>
	public class TaskGroupNode : ITreeTableNode2
	{
		#region --- constants ---

		/// <summary>
		/// Column index for the first column, the group name
		/// </summary>
		public const int COLIDX_GROUPNAME = 0;

		/// <summary>
		/// Column index for the second column, the core
		/// </summary>
		public const int COLIDX_CORE = 1;

		#endregion

		#region --- fields ---

		private TaskGroupModel _model = null;
		private ITaskGroup _taskGroup = null;

		#endregion

		#region --- constructors ---

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="model"></param>
		/// <param name="taskGroup"></param>
		public TaskGroupNode(TaskGroupModel model, ITaskGroup taskGroup)
		{
			_model = model;
			_taskGroup = taskGroup;
		}

		#endregion

		#region --- public members ---

		/// <summary>
		/// Task group node has no children
		/// </summary>
		public bool HasChildren
		{
			get { return false; }
		}

		/// <summary>
		/// Task group node has no child
		/// </summary>
		public int ChildCount
		{
			get { return 0; }
		}

		/// <summary>
		/// Gets the value of the column index
		/// </summary>
		/// <param name="nColumnIndex"></param>
		/// <returns></returns>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_GROUPNAME:
					return _taskGroup.Groupname;

				case COLIDX_CORE:
					// The core list is rebuilt on every read so the dropdown always reflects the
					// current Cores list.
					List<CoreItem> items = new List<CoreItem>();
					foreach (int nCore in _model.Cores)
					{
						// Negative core numbers are special group types, shown as their translated
						// enum name; zero and above are shown as the plain number.
						if (nCore < 0)
						{
							string stText = ((TaskGroupType)nCore).ToString();
							stText = Helper.I18N(stText);
							items.Add(new CoreItem(nCore, stText));
						}
						else if (nCore >= 0)
						{
							items.Add(new CoreItem(nCore, nCore.ToString()));
						}

					}

					CoreItem item = null;
					// The current value is a new CoreItem, not one from items, so the editor
					// matches it by display text, not by reference.
					if (_taskGroup.Core < 0)
					{
						string stText = ((TaskGroupType)_taskGroup.Core).ToString();
						stText = Helper.I18N(stText);
						item = new CoreItem(_taskGroup.Core, stText);
					}
					else
						item = new CoreItem(_taskGroup.Core, _taskGroup.Core.ToString());

					// It is always marked as default, so the renderer never draws this cell in
					// bold.
					return new EditableComboBoxValue(items, item, true);
			}
			return null;
		}

		/// <summary>
		/// Sets this value
		/// </summary>
		/// <param name="nColumnIndex"></param>
		/// <param name="value"></param>
		public void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case COLIDX_GROUPNAME:
					string stNewName = (string)value;
					// Names longer than 49 characters are rejected and the old name is kept; a
					// null value would throw here.
					if (stNewName.Length > 49)
						APEnvironment.MessageService.Error(Resources.InvalidGroupName, "TaskGroupErrors");
					else
					{
						bool bFound = false;
						foreach (ITaskGroup tg in _model.TaskGroups)
						{
							if (tg != _taskGroup)
							{
								// Uniqueness is case-insensitive, so "Task" and "TASK" collide;
								// the group itself is skipped so re-entering its own name is
								// accepted.
								if (stNewName.ToUpperInvariant() == tg.Groupname.ToUpperInvariant())
								{
									bFound = true;
									break;
								}
							}
						}
						if (bFound)
							APEnvironment.MessageService.Error(Resources.InvalidGroupName, "TaskGroupErrors");
						else
						{
							_taskGroup.Groupname = stNewName;
							_model.GroupsChanged();
						}
					}
					break;

				case COLIDX_CORE:
					CoreItem core = (CoreItem)value;
					// Reselecting the same core does nothing, which avoids spurious change
					// notifications.
					if (core != null && _taskGroup.Core != core.Core)
					{
						_taskGroup.Core = core.Core;
						// GroupsChanged runs before CoreChanged, so the window sees the group
						// marked as modified before it handles the core switch.
						_model.GroupsChanged();
						_model.CoreChanged(_taskGroup);
					}
					break;
			}

			// The row is refreshed even when the edit was rejected, so the cell falls back to the
			// stored value.
			_model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
		}

		/// <summary>
		/// Gets the child index of the node passed as a parameter.
		/// A task group node has no children.
		/// </summary>
		/// <param name="node">Child to search for.</param>
		/// <returns>Always -1.</returns>
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// Swaps the children of the node.
		/// </summary>
		/// <param name="nIndex1">First child index.</param>
		/// <param name="nIndex2">Second child index.</param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		/// <summary>
		/// Gets the child at the specified index.
		/// </summary>
		/// <param name="nIndex">Child index requested (0 for root nodes).</param>
		/// <returns>Child at the given index.</returns>
		public ITreeTableNode GetChild(int nIndex)
		{
			// There are no children, so every index is out of range.
			throw new ArgumentOutOfRangeException("nIndex");
		}

		/// <summary>
		/// Tests if the specified column contains editable cells.
		/// </summary>
		/// <param name="nColumnIndex">Index of the column to test.</param>
		/// <returns>Returns true if this column in this node is editable.</returns>
		public bool IsEditable(int nColumnIndex)
		{
			// Online state is checked first and blocks every column, whatever the editable flags
			// say.
			if (_model.IsOnline() == true)
				return false;

			if (_model.TaskGroupsEditable == false || _taskGroup.Editable == false)
				return false;

			return true;
		}

		/// <summary>
		/// Gets the parent node of this row.
		/// </summary>
		public ITreeTableNode Parent
		{
			get { return null; }
		}

		/// <summary>
		/// Returns the tooltip that will be applied to the column of the cell
		/// pointed to by the mouse.
		/// </summary>
		/// <param name="nColumnIndex">Column of the cell concerned by the tooltip..</param>
		/// <returns>The ToolTip.</returns>
		public string GetToolTipText(int nColumnIndex)
		{
			return null;
		}

		/// <summary>
		/// Gets the Task Group.
		/// </summary>
		public ITaskGroup TaskGroup
		{
			get { return _taskGroup; }
		}

		public bool DefaultGroup
		{
			get { return _taskGroup.DefaultGroup; }
		}
		#endregion
	}

	#endregion
}
