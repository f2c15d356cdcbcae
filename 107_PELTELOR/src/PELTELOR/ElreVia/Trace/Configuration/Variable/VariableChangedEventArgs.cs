/*
 * Event data carrying the ITraceVariable given at construction, read back through the
 * TraceVariable property.
 */
using System;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace.Configuration.Variable
{
	public class VariableChangedEventArgs : EventArgs
	{
		private ITraceVariable _traceVariable;
		public VariableChangedEventArgs(ITraceVariable traceVariable)
		{
			_traceVariable = traceVariable;
		}

		public ITraceVariable TraceVariable
		{
			get
			{
				return _traceVariable;
			}
		}

	}

}
