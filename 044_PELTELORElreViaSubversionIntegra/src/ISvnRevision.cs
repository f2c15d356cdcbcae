using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnRevision
    {
        SvnRevisionType RevisionType { get; }

        /// <summary>
        /// Returns 0 if RevisionType is Working, Committed on None.
        /// </summary>
        long Revision { get; }
        DateTime Time { get; }

        /// <summary>
        /// Whether setting this at a session may change the session's revision.
        /// </summary>
        bool IsExplicit { get; }

        bool RequiresWorkingCopy { get; }

        /// <summary>
        /// This overload does not make the interface IEquatable&lt;ISvnRevision&gt;. Default
        /// equality comparers do not pick it up through this interface alone.
        /// </summary>
        bool Equals(ISvnRevision other);

        /// <summary>
        /// Should provide a short string for display in the name and/or for logging. Examples for revision are: <c>Wrk</c>, <c>Cmm</c>, <c>Explicit[42]</c>, <c>Last changed on[42]</c>, <c>[DateTime]</c>
        /// </summary>
        string DisplayString { get; }
    }
}
