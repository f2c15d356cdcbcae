using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// Covariant version of <see cref="IParameterSetProvider" />.
    /// </summary>
    [ReleasedInterface]
    public interface IParameterSetProvider1 : IParameterSetProvider
    {
        /// <summary>
        /// Gets the <see cref="IParameterDefaultsManager" /> associated with this instance.
        /// </summary>
        IParameterDefaultsManager ParameterDefaultsManager
        {
            // Get-only: the defaults manager belongs to this provider and cannot be replaced
            // through the interface.
            get;
        }
        /// <summary>
        /// Gets the <see cref="IParameterChangeManager" /> associated with this instance.
        /// </summary>
        IParameterChangeManager ParameterChangeManager
        {
            // Get-only, like ParameterDefaultsManager above.
            get;
        }
    }
}
