using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// An interface for the ParameterGroupManager
    /// </summary>
    [ReleasedInterface]
    public interface IParameterGroupManager
    {

        /// <summary>
        /// A collection of parameter groups.
        /// A parameter group contains a list of parameter ids which are expected to have all their parameters written
        /// from a drive as a group, rather than individually. For example Motor paramemters are one such group, 
        /// another group being Current Limit parameters.
        /// </summary>
        List<IParameterGroup> ParameterGroups { get; }
    }
}
