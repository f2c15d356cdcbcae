/*
 * Calls from the trace wizard view: Initialize takes the current control variable names, and Ok
 * returns a collection of generation entries.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;


namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace
{
	internal interface ITraceWizardViewListener
	{
		void Initialize(TraceControlVariables traceControlVariables);
		void Ok(out ICollection<TraceControlVariableGenerationInfo> generationInfo);
	}
}
