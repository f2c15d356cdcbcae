/*
 * Gives typed access to the trace object's localized texts. Each property looks up the key equal
 * to its own name in one ResourceManager, which is created on first use, for the culture held in
 * Culture. A null Culture leaves the choice to the thread's current UI culture, and a key missing
 * from the resources yields null rather than an exception.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.TraceObject
{
	/// <summary>
	/// The texts of the trace object, from the resource set "PELTELOR.ElreVia.TraceObject.Strings".
	/// </summary>
	internal class Strings
	{
		/// <summary>
		/// Null until the first text is read; the getter sets it without a lock, so concurrent
		/// first reads may each create a manager, and the last one assigned stays.
		/// </summary>
		private static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (null == s_resourceManager)
					s_resourceManager = new ResourceManager("PELTELOR.ElreVia.TraceObject.Strings", typeof(Strings).Assembly);
				return s_resourceManager;
			}
		}

		/// <summary>
		/// Static, so setting it switches the language of every text read afterwards by any caller
		/// in the assembly.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		internal static string BufferSizeTooBig
		{
			// Read anew on each access and not cached here, so a change of Culture shows on the
			// next read.
			get { return ResourceManager.GetString("BufferSizeTooBig", Culture); }
		}

		internal static string DeviceTraceFactoryDescription
		{
			get { return ResourceManager.GetString("DeviceTraceFactoryDescription", Culture); }
		}

		internal static string DeviceTraceFactoryName
		{
			get { return ResourceManager.GetString("DeviceTraceFactoryName", Culture); }
		}

		internal static string DeviceTraceObjectBaseName
		{
			get { return ResourceManager.GetString("DeviceTraceObjectBaseName", Culture); }
		}

		internal static string InvalidTraceVariable
		{
			get { return ResourceManager.GetString("InvalidTraceVariable", Culture); }
		}

		internal static string InvalidTraceVariablePropAndBit
		{
			get { return ResourceManager.GetString("InvalidTraceVariablePropAndBit", Culture); }
		}

		internal static string InvalidTriggerVariable
		{
			get { return ResourceManager.GetString("InvalidTriggerVariable", Culture); }
		}

		internal static string InvalidTriggerVariablePropAndBit
		{
			get { return ResourceManager.GetString("InvalidTriggerVariablePropAndBit", Culture); }
		}

		internal static string NumberedDiagramNamePattern
		{
			get { return ResourceManager.GetString("NumberedDiagramNamePattern", Culture); }
		}

		internal static string Pos_BufferSize
		{
			get { return ResourceManager.GetString("Pos_BufferSize", Culture); }
		}

		internal static string Pos_CycleToLeave
		{
			get { return ResourceManager.GetString("Pos_CycleToLeave", Culture); }
		}

		internal static string Pos_Declare
		{
			get { return ResourceManager.GetString("Pos_Declare", Culture); }
		}

		internal static string Pos_RecordCondition_1
		{
			get { return ResourceManager.GetString("Pos_RecordCondition_1", Culture); }
		}

		internal static string Pos_Task
		{
			get { return ResourceManager.GetString("Pos_Task", Culture); }
		}

		internal static string Pos_Timestamps
		{
			get { return ResourceManager.GetString("Pos_Timestamps", Culture); }
		}

		internal static string Pos_Trace_Var_2
		{
			get { return ResourceManager.GetString("Pos_Trace_Var_2", Culture); }
		}

		internal static string Pos_Trigger_1
		{
			get { return ResourceManager.GetString("Pos_Trigger_1", Culture); }
		}

		internal static string Pos_Trigger_Level_1
		{
			get { return ResourceManager.GetString("Pos_Trigger_Level_1", Culture); }
		}

		internal static string Pos_Values
		{
			get { return ResourceManager.GetString("Pos_Values", Culture); }
		}

		internal static string Pos_Values_After_T
		{
			get { return ResourceManager.GetString("Pos_Values_After_T", Culture); }
		}

		internal static string RecordConditionContainsPointerDeRef
		{
			get { return ResourceManager.GetString("RecordConditionContainsPointerDeRef", Culture); }
		}

		internal static string TaskNotDefined_1
		{
			get { return ResourceManager.GetString("TaskNotDefined_1", Culture); }
		}

		internal static string TriggerIsPointerDeRef
		{
			get { return ResourceManager.GetString("TriggerIsPointerDeRef", Culture); }
		}

		internal static string TriggerLevelRequired
		{
			get { return ResourceManager.GetString("TriggerLevelRequired", Culture); }
		}

		internal static string VisuTraceDoesNotSupportParameters
		{
			// Keys are the property names verbatim; renaming a property without renaming its
			// resource entry makes it return null.
			get { return ResourceManager.GetString("VisuTraceDoesNotSupportParameters", Culture); }
		}
	}
}
