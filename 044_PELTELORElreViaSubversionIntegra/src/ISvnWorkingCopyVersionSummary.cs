/*
 * Summarizes a working copy's revision spread as a minimum and a maximum. It adds flags for
 * incomplete, modified, switched and clean states, plus a text summary. Summaries are comparable
 * and equatable.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnWorkingCopyVersionSummary : IComparable<ISvnWorkingCopyVersionSummary>, IEquatable<ISvnWorkingCopyVersionSummary>
    {
        long MinVersion { get; }
        long MaxVersion { get; }
        bool IncompleteWorkingCopy { get; }
        bool Modified { get; }
        bool Switched { get; }
        bool CleanVersion { get; }
        string VersionSummary { get; }
    }
}
