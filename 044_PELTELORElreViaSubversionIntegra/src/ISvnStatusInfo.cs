using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// LocalCopied, RemoteUpdated, Switched and NodeKind are marked deprecated only by comments.
    /// They carry no Obsolete attribute, so the compiler gives no warning when they are read.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnStatusInfo
    {
        ISvnObjectInfo ObjectInfo { get; }

        /*URLs*/

        /// <summary>
        /// The open, edited object's url
        /// </summary>
        Uri Url { get; }

        /// <summary>
        /// Obsolete with a message only, so reads compile with a warning and not an error. The
        /// interface it returns is itself marked Obsolete.
        /// </summary>
        [Obsolete("This method is deprecated since SharpSVN 1.7, use SvnStatusInfo2 and GetInfo() instead.")]
        ISvnWorkingCopyInfo WorkingCopyInfo { get; }

        // SvnStatus.File/Dir/Symlink/etc...
        SvnStatus LocalContentStatus { get; }
        // SvnStatus.PropertyAddOrModified/Conflicted/etc...
        SvnStatus LocalPropertyStatus { get; }

        /*DEPRECATED; Problem: It's difficult and error-prone to decide what combinations of LocalContentStatus/LocalPropertyStatus in fact mean a working copy is copied*/
        bool LocalCopied { get; } // deprecated in 1.7 -- always false/undefined meaning

        /// <summary>
        /// Also a warning-only obsolete marking. ISvnStatusInfo2.Wedged is the named replacement.
        /// </summary>
        [Obsolete("Use ISvnStatusInfo2.Wedged")]
        bool LocalLocked { get; }

        SvnStatus PristineContentStatus { get; }
        SvnStatus PristinePropertyStatus { get; }
        SvnStatus RemoteContentStatus { get; }
        SvnStatus RemotePropertyStatus { get; }
        ISvnLockInfo RemoteLockInfo { get; }
        string RemoteUpdateCommitAuthor { get; }
        /// <summary>
        /// DateTime is a value type, so this member cannot signal "no data" with null.
        /// </summary>
        DateTime RemoteUpdateCommitTime { get; }
        long RemoteUpdateRevision { get; }
        bool External { get; }
        /*DEPRECATED; trivial because Remote*Status exist*/
        bool RemoteUpdated { get; } // deprecated since 1.7, always false/undefined meaning -- the remote*Status properties should be used

        /*DEPRECATED; duplicate of LocalContentStatus/LocalPropertyStatus*/
        bool Switched { get; } // deprecated since 1.7, always false/undefined meaning -- check local*Status

        /*DEPRECATED; since SharpSVN 1.7 this always returns <c>null</c>, but you can get the actual tree conflict information using IProjectServices2.GetInfo -- see http://svn.apache.org/repos/asf/subversion/tags/1.8.0-beta2/CHANGES ("even though combined obsolete APIs via GetInfo are possible to identify a tree conflict")*/
        [Obsolete("This is always null with SharpSVN 1.7. Use ISvnProjectServices2.GetInfo to get that information.")]
        ISvnConflictData TreeConflict { get; }

        /*DEPRECATED; does not discern between None/Unknown/Unversioned --> use subobject status members instead*/
        SvnNodeKind NodeKind { get; }
    }

    /// <summary>
    /// This interface extends ISvnStatusInfo rather than replacing it. Implementers must still
    /// provide every deprecated base member, including TreeConflict.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnStatusInfo2 : ISvnStatusInfo
    {
        // SharpSvn 1.7
        bool Conflicted { get; }
        bool HasLocalPropertyChanges { get; }
        string ChangeList { get; }
        string FullPath { get; }
        string LastChangeAuthor { get; }
        long LastChangeRevision { get; }
        DateTime LastChangeTime { get; }
        bool HasLockInfoInWorkingCopy { get; }
        ISvnLockInfo LocalLockInfo { get; }
        SvnStatus LocalNodeStatus { get; }
        SvnStatus LocalTextStatus { get; }
        bool Modified { get; }
        SvnStatus RemoteNodeStatus { get; }
        SvnStatus RemoteTextStatus { get; }
        SvnNodeKind RemoteUpdateNodeKind { get; }
        /// <summary>
        /// The repository id comes both as a Guid here and as a string in RepositoryIdValue.
        /// Compare like with like.
        /// </summary>
        Guid RepositoryId { get; }
        string RepositoryIdValue { get; }
        Uri RepositoryRoot { get; }
        long Revision { get; }
        bool Versioned { get; }
        bool Wedged { get; }
    }
}
