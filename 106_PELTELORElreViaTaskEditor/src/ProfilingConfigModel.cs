/*
 * Builds the table model for a task's profiling settings. The constructor adds the element,
 * profile and coverage columns in that order and wraps the call tree in one root node. Nodes
 * receive this model and reach the editor, the task and the profiler passed in here through its
 * accessors.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskEditor
{
	/// <summary>
	/// The call tree of a task in the profiler window: the element, whether its timing is measured
	/// and whether its coverage is recorded.
	/// </summary>
	class ProfilingConfigModel : AbstractTreeTableModel
	{
		private readonly TaskEditor _editor;
		private readonly ITaskObject _task;
		private readonly Profiler _profiler;

		public ProfilingConfigModel(TaskEditor editor, ITaskObject task, IProfilingInfoNode callTree, TreeTableView configView, Profiler profiler)
		{
			_editor = editor;
			_task = task;
			_profiler = profiler;
			// Only the two checkbox columns below get an editor; the element column is for
			// display.
			UnderlyingModel.AddColumn(I18N("ColumnElement"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, false);
			UnderlyingModel.AddColumn(I18N("ColumnProfile"), HorizontalAlignment.Center, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
			UnderlyingModel.AddColumn(I18N("ColumnCoverage"), HorizontalAlignment.Center, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
			// Without a call tree the table keeps its columns but has no rows.
			if (callTree != null)
				UnderlyingModel.AddRootNode(new ProfilingConfigNode(configView, callTree, this, null, null));
		}

		public static string I18N(string stName)
		{
			// Looks the name up in the Strings resources through the engine's resource manager.
			return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stName);
		}

		public TaskEditor Editor
		{
			get { return _editor; }
		}

		public ITaskObject GetTask()
		{
			return _task;
		}

		public Profiler GetProfiler()
		{
			return _profiler;
		}
	}
}
