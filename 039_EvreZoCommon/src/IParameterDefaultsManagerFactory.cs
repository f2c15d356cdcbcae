using PELTELOR.ElreVia.Core.Components;
namespace EvreZo.Common
{
    /// <summary>
    /// This object is a service which enables ElreVia to export its ParameterDefaultManager. 
    /// </summary>
    [ReleasedInterface]
    public interface IParameterDefaultsManagerFactory
    {
        /// <summary>
        /// Gets the parameter defaults manager that ElreVia uses across all its projects.
        /// </summary>
        /// <value>The parameter defaults manager</value>
        IParameterDefaultsManager ParameterDefaultsManager { get; }
    }
}
