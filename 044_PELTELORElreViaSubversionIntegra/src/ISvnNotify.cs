/*
 * Carries one notification from a command: the command type and action, the object and URL, and
 * the content, property and lock states. It also gives the new and old revisions with any merge
 * range, the revision properties, the changelist, the node kind, and an SvnException through
 * Error.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnNotify
    {
        SvnCommandType CommandType { get; }
        SvnNotifyAction Action { get; }
        ISvnObjectInfo ObjectInfo { get; }
        Uri Url { get; }

        string PropertyName { get; }
        SvnNotifyState ContentState { get; }
        SvnNotifyState PropertyState { get; }

        ISvnLockInfo LockInfo { get; }
        SvnLockState LockState { get; }

        long Revision { get; }
        long OldRevision { get; }
        ISvnMergeRange MergeRange { get; }

        IDictionary<string, ISvnPropertyValue> RevisionProperties { get; }

        string ChangelistName { get; }

        SvnNodeKind NodeKind { get; }

        SvnException Error { get; }
    }
}
