/*
 * Describes one versioned item as a read-only record, with members grouped by where their data
 * comes from: pool, repository, working copy and conflict feedback. ISvnInfo2 adds the full path
 * and item type, and it is the record type ISvnConflictsInfo uses to navigate and solve conflicts.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	[ReleasedInterface]
	public interface ISvnInfo
	{
		#region public properties

        // from pool
        ISvnObjectId ObjectId { get; }
        ISvnObjectInfo ObjectInfo { get; }
		Uri Url { get; }
		ISvnRevision Revision { get; }
		SvnNodeKind NodeKind { get; }

        // from repository
		Uri RepositoryRoot { get; }
        Guid RepositoryId { get; }
        ISvnRevision LastChangeRevision { get; }
        DateTime LastChangeTime { get; }
        string LastChangeAuthor { get; }
        ISvnLockInfo LockInfo { get; }

        // from wc
		bool hasLocalInfo { get; }
		SvnSchedule Schedule { get; }
		Uri CopyFromUri { get; }
		ISvnRevision CopyFromRevision { get; }
		DateTime ContentTime { get; }
		string Checksum { get; }

		// from feedback
		ICollection<ISvnConflictData2> Conflicts { get; }


		#endregion

		SvnDepth Depth { get; }

		// working copy related..
		string ChangeList { get; }
		long WorkingCopySize { get; }
		long RepositorySize { get; }
		/// <summary>
		/// Holds a single conflict record of the same ISvnConflictData2 type as the entries of
		/// Conflicts, but it is exposed as a separate member.
		/// </summary>
		ISvnConflictData2 TreeConflict { get; }

        // convenience
        bool Conflicted { get; }
	}

    [ReleasedInterface]
    public interface ISvnInfo2 : ISvnInfo
    {
        string FullPath { get; }
        SvnItemType ItemType { get; }
    }
}
