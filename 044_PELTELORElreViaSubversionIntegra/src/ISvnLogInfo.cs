/*
 * One log entry for a revision number: origin URL, author, message, time, changed paths as an
 * array, and revision properties.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnLogInfo
    {
        Uri LogOrigin { get; }
        string Author { get; }
        string LogMessage { get; }
        long Revision { get; }
        DateTime Time { get; }
        ISvnChangeItem[] ChangedPaths { get; }
        ISvnPropertyList RevisionProperties { get; }
    }
}
