/*
 * Holds the element and attribute names used for trace XML: one group for the older trace file
 * layout and one for the trace update file with configuration, data, variables, timestamps and
 * trigger state.
 */
namespace PELTELOR.ElreVia.Trace
{
	/// <summary>
	/// These are compile-time constants, so their values are copied into each assembly that uses
	/// them and a changed name takes effect there only after a rebuild.
	/// </summary>
	public abstract class TraceXmlConstants
	{
		// Tags from former trace.xml with some extensions
		public const string TAG_ROOT = "Trace";
		public const string TAG_TRACEMEMORYENTRY = "TraceMemoryEntry";
		public const string TAG_DATAPAIR = "DP";
		public const string TAG_TIMESTAMP = "t";
		public const string TAG_VALUE = "v";
		public const string ATTR_TRACENAME = "Name";
		public const string ATTR_VARNAME = "VarName";
		public const string ATTR_TYPE = "Type";
		public const string ATTR_DRAWSPACENUMBER = "DrawSpaceNumber";
		public const string ATTR_GRAPHNUMBER = "GraphNumber";
		public const string ATTR_STARTTIMESTAMP = "StartTimeStamp";
		public const string ATTR_VARIABLEINDEX = "VariableIndex";
		public const string ATTR_VERSION = "Version";


		// Tags for the new trace update file (VisualTrace
		public const string TAG_TRACECONFIGURATION = "TraceConfiguration";
		public const string TAG_TRACEDATA = "TraceData";
		public const string TAG_TRACEVARIABLE = "TraceVariable";
		public const string TAG_VALUES = "Values";
		public const string TAG_TIMESTAMPS = "Timestamps";
		public const string TAG_TRACERECORD = "TraceRecord";
		public const string TAG_TRIGGERSTATE = "TriggerState";
		public const string TAG_STARTTIME = "StartTime";
		public const string TAG_TRIGGERSTARTDATE = "TriggerStartDate";
		public const string TAG_TRIGGERTIMESTAMP = "TriggerTimeStamp";
		public const string TAG_TRIGGERHISTORY = "TriggerHistory";
	}
}
