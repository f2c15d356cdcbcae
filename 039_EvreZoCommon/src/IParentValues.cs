using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// Get-only list reference; callers change its contents in place rather than assigning a new
    /// list.
    /// </summary>
    [ReleasedInterface]
    public interface IParentValues
    {
        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>
        /// The values.
        /// </value>
        List<object> Values { get; }
    }
}
