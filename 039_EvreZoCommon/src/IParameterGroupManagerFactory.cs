using PELTELOR.ElreVia.Core.Components;
namespace EvreZo.Common
{
    /// <summary>
    /// An Interface for the ParameterGroupManagerFactory which can retrieve the 
    /// latest ParameterGroupManager which is being used within ElreVia.
    /// </summary>
    [ReleasedInterface]
    public interface IParameterGroupManagerFactory
    {
        /// <summary>
        /// The manager of parameter groups currently used within ElreVia.
        /// </summary>
        IParameterGroupManager ParameterGroupManager { get; }
    }
}
