using System;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// The EvreZo.ParameterChangeManager.
    /// This object is a service which enables a user to track all the parameters
    /// that have changed in an instance of ElreVia.
    /// </summary>
    [ReleasedInterface]
    public interface IParameterChangeManager2 : IParameterChangeManager1
    {
        /// <summary>
        /// Raised when a parameter value changes.
        /// </summary>
        event EventHandler ParameterValueChange;
        /// <summary>
        /// True while parameter writes are still pending.
        /// </summary>
        bool PendingParameterWrites { get; }

    }
}
