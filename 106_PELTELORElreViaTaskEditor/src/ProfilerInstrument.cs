using System;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TaskEditor
{
    /// <summary>
    /// Profiler event delegate
    /// </summary>
    public delegate void ProfilerEventHandler(object sender, EventArgs e);

    #region Enumerations
    /// <summary>
    /// Instrumentation type
    /// </summary>
    internal enum InstrType
    {
        /// <summary>
        /// None
        /// </summary>
        None,
        /// <summary>
        /// Timing profiling
        /// </summary>
        Timing,
        /// <summary>
        /// Coverage profiling
        /// </summary>
        Coverage
    }

    /// <summary>
    /// Parameter type
    /// </summary>
    internal enum ParameterType
    {
        /// <summary>
        /// Custom task parameters
        /// </summary>
        CustomParameters,
        /// <summary>
        /// Event task parameters
        /// </summary>
        EventParameters,
        /// <summary>
        /// Cyclic task parameters
        /// </summary>
        IntervalParameters,
        /// <summary>
        /// ExternalEvent parameters
        /// </summary>
        ExternalEventParameters,
        /// <summary>
        /// FreewheelingParameters
        /// </summary>
        FreewheelingParameters,
    }

    /// <summary>
    /// Break type
    /// </summary>
    internal enum BreakType
    {
        /// <summary>
        /// None
        /// </summary>
        None,
        /// <summary>
        /// EXIT and CONTINUE
        /// </summary>
        ExitContinue,
        /// <summary>
        /// RETURN
        /// </summary>
        Return,
    }
    #endregion
}
