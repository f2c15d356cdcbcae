using PELTELOR.ElreVia.Core.Components;
namespace EvreZo.Common
{
    /// <summary>
    /// This object is a service which enables ElreVia to export its ParameterMenuManager. 
    /// </summary>
    [ReleasedInterface]
    public interface IParameterMenuManagerFactory
    {
        /// <summary>
        /// Gets the parameter menu manager that ElreVia uses across all its projects.
        /// </summary>
        /// <value>The parameter menu manager.</value>
        IParameterMenuManager ParameterMenuManager { get; }
    }
}
