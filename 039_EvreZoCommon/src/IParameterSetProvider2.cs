using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// Covariant version of <see cref="IParameterSetProvider1" />.
    /// </summary>
    [ReleasedInterface]
    public interface IParameterSetProvider2 : IParameterSetProvider1
    {
        /// <summary>
        /// Removes all the fixed parameters from the parameter set.
        /// </summary>
        void RemoveAllFixedIParameters();
    }
}
