using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// Implementations list property Guids, not names; an empty sequence marks no property as
    /// local-only.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnDiffMergeCustomizationHook
    {
        /// <summary>
        /// provide a set of Guids of those properties which should only be deferenced in
        /// the local working copy
        /// </summary>
        IEnumerable<Guid> LocalOnlyProperties { get; }

    }
}
