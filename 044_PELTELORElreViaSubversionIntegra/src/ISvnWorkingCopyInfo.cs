/*
 * Read-only data about one working-copy entry. It covers the revision, repository identity and
 * URLs, content time, checksum and size, and the last change. It also holds state flags, lock
 * details, the file-external target, the copy source, the changelist and conflict file paths. The
 * interface is marked obsolete, as is its Schedule member.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface, Obsolete("This interface is deprecated since SharpSVN 1.7, use SvnStatusInfo2 and GetInfo() instead.")]
    public interface ISvnWorkingCopyInfo
    {
        long Revision { get; }

        [Obsolete("Obsoleded by SVN 1.7. Use ISvnStatusInfo2.LocalNodeStatus.")]
        SvnSchedule Schedule { get; }

        /// <summary>
        /// RepositoryId is a string here. ISvnStatusInfo2 exposes a Guid RepositoryId plus a
        /// separate string RepositoryIdValue.
        /// </summary>
        string RepositoryId { get; }
        Uri RepositoryUrl { get; }
        Uri Url { get; }
        DateTime ContentChangeTime { get; }
        string Checksum { get; }
        long WorkingCopySize { get; }

        /* Last Changed */
        string LastChangeAuthor { get; }
        long LastChangeRevision { get; }
        DateTime LastChangeTime { get; }


        bool HasProperties { get; }
        bool HasPropertyChanges { get; }
        bool Absent { get; }
        bool Copied { get; }
        bool Deleted { get; }
        bool Incomplete { get; }
        bool KeepLocal { get; }

        /// <summary>
        /// Lock details are separate strings and a time on this entry, not an ISvnLockInfo as in
        /// ISvnStatusInfo.
        /// </summary>
        string LockOwner { get; }
        string LockComment { get; }
        string LockToken { get; }
        DateTime LockTime { get; }

        string FileExternalPath { get; }                      /*Path / URL the file external points to. May be null*/
        ISvnRevision FileExternalRevision { get; }            /*Peg revision of the file external. May be null*/
        ISvnRevision FileExternalOperationalRevision { get; } /*Operational revision of the file external. May be null*/

        Uri CopiedFromUrl { get; }
        long CopiedFromRevision { get; }

        string Changelist { get; }

        /// <summary>
        /// Conflict and property-reject files are given as string paths, not as Uri values like the
        /// URL members.
        /// </summary>
        string ConflictWorkFile { get; }
        string ConflictNewFile { get; }
        string ConflictOldFile { get; }
        string PropertyRejectFile { get; }
    }
}
