/*
 * Internal trace types: outcome codes for trace variable handling, from success to unsupported
 * monitoring or bad parameters; a tree table node exposing its TraceSignal and signal index; and a
 * delegate mapping a variable name to a type and string pair.
 */
using System;
using System.Windows.Forms;

using Core = PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

using Objects = PELTELOR.ElreVia.Trace.Configuration.Objects;
using TraceConfigurationCommon = PELTELOR.ElreVia.Trace.Configuration.Common;

namespace PELTELOR.ElreVia.Trace
{
	#region enums

	internal enum ETraceVarResult
	{
		OK,
		MonitoringNotSupportedByDevice,
		InvalidExpression,
		MonitoringAttributeMissing,
		ParameterNotFound,
		InvalidParameter,
		InvalidParameterType,
		ComplexBitAccessNotSupported,
	}
	#endregion

	internal interface ISignalNode : ITreeTableNode
	{
		TraceSignal Signal
		{
			get;
		}

		int SignalIndex
		{
			get;
		}
	}

	internal delegate Pair<IType, String> DetermineTypeT(string stVarName);
}
