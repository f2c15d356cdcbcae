/*
 * Concrete parameter windows that differ only in which list of a task they edit: custom, event,
 * interval, external-event or freewheeling parameters, each returned by its GetInstances override.
 * All rows, edits and additions are handled by the shared ParameterWindow logic.
 */
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TaskEditor
{
	public abstract class TaskParameterWindow : ParameterWindow
	{
		protected PELTELOR.ElreVia.TaskConfig.ITaskObject _task = null;
		
		public TaskParameterWindow(TaskEditor editor) : base(editor)
		{
		}
		
		/// <summary>
		/// Stores the task for subclasses and rebuilds the table from the editor's current objects.
		/// </summary>
		public void SetActiveTask(PELTELOR.ElreVia.TaskConfig.ITaskObject task)
		{
			_task = task;
			RebuildTable();
		}
	};

	public class CustomParameterWindow : TaskParameterWindow
	{
		public CustomParameterWindow(TaskEditor editor) 
			: base(editor)
		{		
		}
	
		protected override PELTELOR.ElreVia.TaskConfig.IParamInstanceList GetInstances(PELTELOR.ElreVia.TaskConfig.ITaskObject task)
		{
			return task.CustomParameters;
		}
	}

	public class EventParameterWindow : TaskParameterWindow
	{
		/// <summary>
		/// These windows start without an editor, so SetEditor must be called before anything
		/// rebuilds or edits the table.
		/// </summary>
		public EventParameterWindow() : base(null)
		{		
		}
	
		protected override PELTELOR.ElreVia.TaskConfig.IParamInstanceList GetInstances(PELTELOR.ElreVia.TaskConfig.ITaskObject task)
		{
			return task.EventParameters;
		}
	}

	public class IntervalParameterWindow : TaskParameterWindow
	{
		public IntervalParameterWindow() : base(null)
		{		
		}
	
		protected override PELTELOR.ElreVia.TaskConfig.IParamInstanceList GetInstances(PELTELOR.ElreVia.TaskConfig.ITaskObject task)
		{
			return task.IntervalParameters;
		}
	}

	public class ExternalEventParameterWindow : TaskParameterWindow
	{
		public ExternalEventParameterWindow() : base(null)
		{		
		}
	
		protected override PELTELOR.ElreVia.TaskConfig.IParamInstanceList GetInstances(PELTELOR.ElreVia.TaskConfig.ITaskObject task)
		{
			return task.ExternalEventParameters;
		}
	}

	public class FreewheelingParameterWindow : TaskParameterWindow
	{
		public FreewheelingParameterWindow() : base(null)
		{		
		}
	
		protected override PELTELOR.ElreVia.TaskConfig.IParamInstanceList GetInstances(PELTELOR.ElreVia.TaskConfig.ITaskObject task)
		{
			return task.FreewheelingParameters;
		}
	}
}
