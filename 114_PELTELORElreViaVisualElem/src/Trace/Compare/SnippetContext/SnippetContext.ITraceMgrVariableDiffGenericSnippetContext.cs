/*
 * Carries the trace variables for a variable diff snippet. SetVariables stores the array as given,
 * and GetVariables returns that same reference, or null before it is set.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.SnippetContext
{
	[TypeGuid("{B50AC343-8FFC-416D-8042-F9E7FC60D032}")]
	internal sealed class TraceMgrVariableDiffGenericSnippetContext : ITraceMgrVariableDiffGenericSnippetContext
	{
		ITraceMgrVariable[] _variables;
		public ITraceMgrVariable[] GetVariables()
		{
			return _variables;
		}

		public void SetVariables(ITraceMgrVariable[] variables)
		{
			_variables = variables;
		}

		public TraceMgrVariableDiffGenericSnippetContext()
		{
		}
	}
}
