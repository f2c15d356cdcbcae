using System;
using System.Windows.Forms;

using Core = _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.ObjectMgr;
using _3S.ElreVia.Controls;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.PlcHandler;
using _3S.ElreVia.Plotter;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.PLCRuntime;
using _3S.ElreVia.Outline;

using Objects = _3S.ElreVia.Trace.Configuration.Objects;
using Strings = _3S.ElreVia.Trace.Resources.Language.Strings;
using TraceConfigurationCommon = _3S.ElreVia.Trace.Configuration.Common;

namespace _3S.ElreVia.Trace
{
	#region enums

	/// <summary>
	/// Result of checking whether a variable can be traced; any value but OK names the reason for
	/// rejection.
	/// </summary>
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

	/// <summary>
	/// A tree table node that stands for a trace signal and its index.
	/// </summary>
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

	/// <summary>
	/// Resolves a variable name to a type paired with a string.
	/// </summary>
	internal delegate Pair<IType, String> DetermineTypeT(string stVarName);
}
