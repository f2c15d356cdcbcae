/*
 * Presents a task's POU list as a flat, editable two-column tree table of name and comment.
 * POUModel.Refill rebuilds one root node per POU from the task the config window hands out for
 * reading. Each PouNode writes an edit back by position into the task obtained for modifying and
 * then raises a change event; name edits also call TaskNameChanged on the window. The window must
 * be set through taskConfigWindow before Refill does anything.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskEditor
{
	internal class POUModel : AbstractTreeTableModel
	{
		private TaskConfigWindow _taskConfigWindow;

		public POUModel()
		{
			base.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextPOU"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			base.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextComment"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
		}

		public TaskConfigWindow taskConfigWindow
		{
			set { _taskConfigWindow = value; }
		}

		public void Refill()
		{
			// With no window or no readable task, the existing rows are kept rather than cleared.
			if (_taskConfigWindow == null)
			{
				return;
			}

			ITaskObject task = _taskConfigWindow.GetTaskToRead();
			if (task == null)
			{
				return;
			}

			base.UnderlyingModel.ClearRootNodes();
			for (int i = 0; i < task.POUs.Count; i++)
			{
				IPouObject pou = task.POUs[i];
				// Index i ties the node to its slot in task.POUs, and later edits write through
				// that slot, so they rely on the list order staying as it was at Refill.
				PouNode node = new PouNode(pou.Name, pou.Id, pou.Comment, i, _taskConfigWindow, this);
				base.UnderlyingModel.AddRootNode(node);
			}
		}
	}

	internal class PouNode : ITreeTableNode
	{
		private int _iIndex = -1;
		private string _stPouName;
		private long _lId;
		private string _stComment;
		private TaskConfigWindow _taskConfigWindow;
		private POUModel _model;

		public PouNode(string stPouName, long lId, string stComment, int iIndex, TaskConfigWindow taskConfigWindow, POUModel model)
		{
			_stPouName = stPouName;
			_lId = lId;
			_stComment = stComment;
			_iIndex = iIndex;
			_taskConfigWindow = taskConfigWindow;
			_model = model;
		}

		#region ITreeTableNode

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return _stPouName;
				case 1:
					return _stComment;
				default:
					throw new System.ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case 0:
					_stPouName = (string)value;
					// The edit goes into the POU at _iIndex of the task obtained for modifying; a
					// null task ends the method before any event is raised.
					ITaskObject newTask = _taskConfigWindow.GetTaskToModify();
					if (newTask == null)
					{
						return;
					}
					newTask.POUs[_iIndex].Name = _stPouName;
					// The event names this node together with its index among the root nodes,
					// which is looked up through the model's Sentinel.
					_model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
					_taskConfigWindow.TaskNameChanged();
					break;
				case 1:
					_stComment = (string)value;
					ITaskObject task = _taskConfigWindow.GetTaskToModify();
					if (task == null)
					{
						return;
					}
					task.POUs[_iIndex].Comment = _stComment;
					_model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
					break;
				default:
					throw new System.ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		/// <summary>
		/// A leaf node has no children, so any child lookup returns -1 and GetChild always throws.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new System.ArgumentOutOfRangeException("nIndex");
		}

		public bool IsEditable(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return true;
				case 1:
					return true;
				default:
					throw new System.ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		#endregion

		public long Id
		{
			get { return _lId; }
		}

		public string POUName
		{
			get { return _stPouName; }
		}
	}
}
