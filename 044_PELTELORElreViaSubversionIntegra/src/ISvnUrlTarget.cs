using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// Represents a target in a Subversion repository, identified by its url and revision.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnUrlTarget : IEquatable<ISvnUrlTarget>
    {
        /// <summary>
        /// Equality covers Url and Revision. Keep GetHashCode consistent with it for hashed
        /// collections.
        /// </summary>
        Uri Url { get; }

        ISvnRevision Revision { get; }
    }
}
