using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// Extends IPSNode, so it can stand wherever an IPSNode is expected.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnVirtualPSNode : IPSNode
    {
        /// <summary>
        /// Our virtual nodes currently only support POU properties. However, these can be edited while poutype is still "Undefined". Therefore, they are listed here.
        /// </summary>
        IObjectProperty[] ObjectProperties { get; }

        IObjectProperty GetProperty(Guid guid);
    }
}
