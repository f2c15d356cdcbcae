using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// The EvreZo.ParameterChangeManager.
    /// This object is a service which enables a user to track all the parameters
    /// that have changed in an instance of ElreVia.
    /// </summary>
    [ReleasedInterface]
    public interface IParameterChangeManager1 : IParameterChangeManager
    {
        /// <summary>
        /// Sets the value and resets the change.
        /// Use this for standard datalements.
        /// Do not use this for array datalements.
        /// </summary>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="parameterValue">The parameter value.</param>
        void SetValueAndResetChange(long parameterId, object parameterValue);
    }
}
