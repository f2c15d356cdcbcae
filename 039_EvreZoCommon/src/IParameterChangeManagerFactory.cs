using PELTELOR.ElreVia.Core.Components;
namespace EvreZo.Common
{
    /// <summary>
    /// This object is a service which enables ElreVia to export its ParameterChangeManager. 
    /// </summary>
    [ReleasedInterface]
    public interface IParameterChangeManagerFactory
    {
        /// <summary>
        /// Gets the parameter change manager that ElreVia uses across all its projects.
        /// </summary>
        /// <value>The parameter change manager.</value>
        IParameterChangeManager ParameterChangeManager { get; }
    }
}
