using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// The EvreZo.ParameterChangeManager.
    /// This object is a service which enables a user to track all the parameters
    /// that have changed in an instance of ElreVia.
    /// </summary>
    [ReleasedInterface]
    public interface IParameterChangeManager3 : IParameterChangeManager2
    {
        /// <summary>
        /// Starts tracking changes for a node. Pair each call with a matching remove.
        /// </summary>
        void AddChangedEventForDataElementNode(IDataElementNode dataElementNode);
        /// <summary>
        /// Stops tracking changes for a node.
        /// </summary>
        void RemoveChangedEventForDataElementNode(IDataElementNode dataElementNode);
    }
}
