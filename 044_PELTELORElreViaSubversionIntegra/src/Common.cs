/*
 * Declares the enumerations that the Subversion integration and its script interfaces use for
 * working-copy status, scheduling, revisions, notifications, merge options, conflict resolution
 * and selection checks. The types marked [Flags] give their members distinct bits so they can be
 * combined with bitwise OR. The others are plain value lists, and some of them start at 1, so the
 * default value 0 has no named member. Members without an explicit value count up from the
 * previous member, so their stored number depends on where they sit in the list. The file holds no
 * logic or state.
 */
using System ;
using PELTELOR.ElreVia.Core.Components ;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	#region Enumerations
	#region *** SvnStatusChangeType ***
	// These flags are not 1:1 related to SvnObjectStatus, instead their value
	// reflects whether a properly coupled visual object must be updated.
	[Flags]
	public enum SvnStatusChangeType
	{
		[ReleasedEnumMember]
		None = 0,
		/// <summary>
		/// IsWholeProjectOperation is a single high bit. Checkout through Disabled add a small
		/// sequence number to it, e.g. Import = 0x10000000 | 3. TransactionSync = 6 carries no high
		/// bit, so (value &amp; IsWholeProjectOperation) != 0 is false for it.
		/// </summary>
		[ReleasedEnumMember]
		IsWholeProjectOperation = 0x10000000,
		/// <summary>
		/// The low parts of these members overlap as bits, so HasFlag is not a member test here.
		/// Import 0x10000003 &amp; Checkout 0x10000001 gives 0x10000001, so
		/// Import.HasFlag(Checkout) is true, and only equality tells these members apart.
		/// </summary>
		[ReleasedEnumMember]
		Checkout = 0x10000001,
		[ReleasedEnumMember]
		Disconnect = 0x10000002,
		[ReleasedEnumMember]
		Import = 0x10000003,
		[ReleasedEnumMember]
		Loaded = 0x10000004,
		[ReleasedEnumMember]
		Closed = 0x10000005,
		[ReleasedEnumMember]
		TransactionSync = 6,
		[ReleasedEnumMember]
		Connect = 0x10000007,
		[ReleasedEnumMember]
		ProfileChanged = 0x10000008,
		[ReleasedEnumMember]
		Disabled = 0x10000009,
	}
	#endregion

	#region *** SvnNotificationType ***	
	/// <summary>
	/// Values count up implicitly from RenamedDueToCollision = 1 to
	/// ExceptionDuringObjectModification = 14. So default(SvnNotificationType) names no member, and
	/// inserting a member anywhere but the end shifts every later value.
	/// </summary>
	public enum SvnNotificationType
	{
		[ReleasedEnumMember]
		RenamedDueToCollision = 1,
		[ReleasedEnumMember]
		MissingDataFile,
		[ReleasedEnumMember]
		ExceptionDuringObjectAddition,
		[ReleasedEnumMember]
		ExceptionDuringObjectAdditionEvents,
		[ReleasedEnumMember]
		ExceptionDuringRevertToRevision,
		[ReleasedEnumMember]
		PostCommitError,
		[ReleasedEnumMember]
		ProjectStructureInconsistentParentMissing,
		[ReleasedEnumMember]
		ExceptionDuringIndexQuery,
		[ReleasedEnumMember]
		WorkingSetChanged,
		[ReleasedEnumMember]
		ConflictResolverCalled,
		[ReleasedEnumMember]
		VersionInfoObjectUpdate,
		[ReleasedEnumMember]
		DataSkippedDuringWorkingCopyUnpack,
		[ReleasedEnumMember]
		ErrorDuringProfileParsing,
		[ReleasedEnumMember]
		ExceptionDuringObjectModification,
	}
	#endregion

	#region *** SvnStatusFlags ***
	/// <summary>
	/// Each member is a distinct power of two, so several states fit in one value, e.g. IsLocked |
	/// FileHasPropertyChanges = 2 + 16 = 18. Test a single state with (flags &amp; member) != 0.
	/// </summary>
	[Flags]
	public enum SvnStatusFlags
	{
		[ReleasedEnumMember]
		None                              = 0,
		[ReleasedEnumMember]
		IsExternal                        = 1, // item lives in a different repository
		[ReleasedEnumMember]
		IsLocked                          = 2, // item is locked in this working copy
		[ReleasedEnumMember]
		IsToBeIgnoredOnCommit             = 4,
		/// <summary>
		/// HasTreeConflict is a bit of its own, separate from FileHasTreeConflict and
		/// DirectoryHasTreeConflict, so a value can carry any mix of the three.
		/// </summary>
		[ReleasedEnumMember]
		HasTreeConflict                   = 8,
		[ReleasedEnumMember]
		FileHasPropertyChanges            = 16,
		[ReleasedEnumMember]
		DirectoryHasPropertyChanges       = 32,
		[ReleasedEnumMember]
		FileIsCopied                      = 64,
		[ReleasedEnumMember]
		DirectoryIsCopied                 = 128,
		[ReleasedEnumMember]
		FileHasTreeConflict               = 256,
		[ReleasedEnumMember]
		DirectoryHasTreeConflict          = 512,
		[ReleasedEnumMember]
		FileIsReadOnly                    = 1024,
		/// <summary>
		/// Value 2048 is not assigned, and the flags about children start at 4096.
		/// </summary>
		[ReleasedEnumMember]
		HasDeletedChildren                = 4096,
		[ReleasedEnumMember]
		HasExternalChildren               = 8192,
		[ReleasedEnumMember]
		HasInvisibleChildrenWithConflicts = 16384,
		[ReleasedEnumMember]
		HasModifiedChildren               = 32768,
	}
	#endregion

	#region *** SvnSchedule ***
	/// <summary>
	/// Values are explicit, and Normal = 0 is also the value of an uninitialised field.
	/// </summary>
	public enum SvnSchedule
	{
		[ReleasedEnumMember]
		Normal  = 0,
		[ReleasedEnumMember]
		Add     = 1,
		[ReleasedEnumMember]
		Delete  = 2,
		[ReleasedEnumMember]
		Replace = 3,
	}
	#endregion

	#region *** SvnStatus ***
	/// <summary>
	/// Zero = 0 is the default value and is distinct from None, which is 1. The rest count up
	/// implicitly to Incomplete = 14, so reordering members changes the stored numbers.
	/// </summary>
	public enum SvnStatus
	{
		[ReleasedEnumMember]
		Zero = 0,
		[ReleasedEnumMember]
		None,
		[ReleasedEnumMember]
		NotVersioned,
		[ReleasedEnumMember]
		Normal,
		[ReleasedEnumMember]
		Added,
		[ReleasedEnumMember]
		Missing,
		[ReleasedEnumMember]
		Deleted,
		[ReleasedEnumMember]
		Replaced,
		[ReleasedEnumMember]
		Modified,
		[ReleasedEnumMember]
		Merged,
		[ReleasedEnumMember]
		Conflicted,
		[ReleasedEnumMember]
		Ignored,
		[ReleasedEnumMember]
		Obstructed,
		[ReleasedEnumMember]
		External,
		[ReleasedEnumMember]
		Incomplete
	}
	#endregion

	#region *** SvnObjectIdAnchorType ***
	/// <summary>
	/// No member has the value 0, so default(SvnObjectIdAnchorType) is unnamed. Both anchors may be
	/// set together as Location | Node = 3.
	/// </summary>
	[Flags]
	public enum SvnObjectIdAnchorType
	{
		[ReleasedEnumMember]
		Location = 1, // means as supplied by user and not necessarily canonicalized
		[ReleasedEnumMember]
		Node     = 2,
	}
	#endregion

	#region *** SvnObjectRevisionMode ***
	/// <summary>
	/// With no explicit values, Automatic is 0 and so the default.
	/// </summary>
	public enum SvnObjectRevisionMode
	{
		[ReleasedEnumMember]
		Automatic,
		[ReleasedEnumMember]
		SubTreeAndParents
	}
	#endregion

	#region *** SvnRevisionType ***
	/// <summary>
	/// Implicit values run from None = 0 to Head = 7, and None is what an unset field holds.
	/// </summary>
	public enum SvnRevisionType
	{
		[ReleasedEnumMember]
		None,
		[ReleasedEnumMember]
		Number,
		[ReleasedEnumMember]
		Time,
		[ReleasedEnumMember]
		Committed,
		[ReleasedEnumMember]
		Previous,
		[ReleasedEnumMember]
		Base,
		[ReleasedEnumMember]
		Working,
		[ReleasedEnumMember]
		Head,
	}
	#endregion

	#region *** SvnOperation ***
	public enum SvnOperation
	{
		[ReleasedEnumMember]
		None = 0,
		[ReleasedEnumMember]
		Update = 1,
		[ReleasedEnumMember]
		Switch = 2,
		[ReleasedEnumMember]
		Merge  = 3
	}
	#endregion

	#region *** SvnResolution ***
	/// <summary>
	/// Starts at 1, so 0, the default of an unset field, names no resolution.
	/// </summary>
	public enum SvnResolution
	{
		[ReleasedEnumMember]
		UseTheirs = 1,
		[ReleasedEnumMember]
		UseMine   = 2,
		[ReleasedEnumMember]
		Merged    = 3
	}
	#endregion

	#region *** SvnNotifyAction ***
	/// <summary>
	/// Values are explicit and contiguous from Add = 0 to SkipConflicted = 68, so Add is also the
	/// default value.
	/// </summary>
	public enum SvnNotifyAction
	{
		[ReleasedEnumMember]
		Add = 0,
		[ReleasedEnumMember]
		Copy = 1,
		[ReleasedEnumMember]
		Delete = 2,
		[ReleasedEnumMember]
		Restore = 3,
		[ReleasedEnumMember]
		Revert = 4,
		[ReleasedEnumMember]
		RevertFailed = 5,
		[ReleasedEnumMember]
		Resolved = 6,
		[ReleasedEnumMember]
		Skip = 7,
		[ReleasedEnumMember]
		UpdateDelete = 8,
		[ReleasedEnumMember]
		UpdateAdd = 9,
		[ReleasedEnumMember]
		UpdateUpdate = 10,
		[ReleasedEnumMember]
		UpdateCompleted = 11,
		[ReleasedEnumMember]
		UpdateExternal = 12, // about to update
		[ReleasedEnumMember]
		StatusCompleted = 13,
		[ReleasedEnumMember]
		StatusExternal = 14,
		[ReleasedEnumMember]
		CommitModified = 15,
		[ReleasedEnumMember]
		CommitAdded = 16,
		[ReleasedEnumMember]
		CommitDeleted = 17,
		[ReleasedEnumMember]
		CommitReplaced = 18,
		[ReleasedEnumMember]
		CommitSendData = 19,
		[ReleasedEnumMember]
		BlameRevision = 20,
		[ReleasedEnumMember]
		LockLocked = 21,
		[ReleasedEnumMember]
		LockUnlocked = 22,
		[ReleasedEnumMember]
		LockFailedLock = 23,
		[ReleasedEnumMember]
		LockFailedUnlock = 24,
		[ReleasedEnumMember]
		Exists = 25,
		[ReleasedEnumMember]
		ChangelistSet = 26,
		[ReleasedEnumMember]
		ChangelistClear = 27,
		[ReleasedEnumMember]
		ChangelistMoved = 28,
		[ReleasedEnumMember]
		MergeBegin = 29,
		[ReleasedEnumMember]
		MergeBeginForeign = 30,
		[ReleasedEnumMember]
		UpdateReplace = 31,
		[ReleasedEnumMember]
		PropertyAdded = 32,
		[ReleasedEnumMember]
		PropertyModified = 33,
		[ReleasedEnumMember]
		PropertyDeleted = 34,
		[ReleasedEnumMember]
		PropertyDeletedNonExistent = 35,
		[ReleasedEnumMember]
		RevisionPropertySet = 36,
		[ReleasedEnumMember]
		RevisionPropertyDeleted = 37,
		[ReleasedEnumMember]
		MergeCompleted = 38,
		[ReleasedEnumMember]
		TreeConflict = 39,
		[ReleasedEnumMember]
		ExternalFailed = 40,
		[ReleasedEnumMember]
		UpdateStarted = 41,
		[ReleasedEnumMember]
		UpdateSkipObstruction = 42,
		[ReleasedEnumMember]
		UpdateSkipWorkingOnly = 43,
		[ReleasedEnumMember]
		UpdateSkipAccessDenied = 44,
		[ReleasedEnumMember]
		UpdateExternalRemoved = 45,
		[ReleasedEnumMember]
		UpdateShadowedAdd = 46,
		[ReleasedEnumMember]
		UpdateShadowedUpdate = 47,
		[ReleasedEnumMember]
		UpdateShadowedDelete = 48,
		[ReleasedEnumMember]
		RecordMergeInfo = 49,
		[ReleasedEnumMember]
		UpgradedDirectory = 50,
		[ReleasedEnumMember]
		RecordMergeInfoStarted = 51,
		[ReleasedEnumMember]
		RecordMergeInfoElided = 52,
		[ReleasedEnumMember]
		PatchApplied = 53,
		[ReleasedEnumMember]
		PatchAppliedHunk = 54,
		[ReleasedEnumMember]
		PatchRejectedHunk = 55,
		[ReleasedEnumMember]
		PatchFoundAlreadyApplied = 56,
		[ReleasedEnumMember]
		CommitAddCopy = 57,
		[ReleasedEnumMember]
		CommitReplacedWithCopy = 58,
		[ReleasedEnumMember]
		FollowUrlRedirect = 59,
		[ReleasedEnumMember]
		NonExistentPath = 60,
		[ReleasedEnumMember]
		Excluded = 61,
		[ReleasedEnumMember]
		FailedConflict = 62,
		[ReleasedEnumMember]
		FailedMissing = 63,
		[ReleasedEnumMember]
		FailedOutOfDate = 64,
		[ReleasedEnumMember]
		FailedNoParent = 65,
		[ReleasedEnumMember]
		FailedLocked = 66,
		[ReleasedEnumMember]
		FailedForbiddenByServer = 67,
		[ReleasedEnumMember]
		SkipConflicted = 68,
	}
	#endregion
	
	#region *** SvnMergeFlags ***
	/// <summary>
	/// Options combine as bits, e.g. DryRun | IgnoreAncestry = 1 + 8 = 9, and None = 0 means no
	/// option is set.
	/// </summary>
	[Flags]
	public enum SvnMergeFlags
	{
		[ReleasedEnumMember]
		None = 0,
		[ReleasedEnumMember]
		DryRun = 1,
		[ReleasedEnumMember]
		Force = 2,
		[ReleasedEnumMember]
		RecordOnly = 4,
		[ReleasedEnumMember]
		IgnoreAncestry = 8,
		[ReleasedEnumMember]
		AllowMixedRevisions = 0x10, // (do not verify rev ranges match exactly)
		[ReleasedEnumMember]
		ReIntegrate = 0x20, // (Reintegrate a branch)
	}
	#endregion

	#region *** SvnNodeKind ***
	/// <summary>
	/// Implicit values are None = 0, File = 1, Directory = 2 and Unknown = 3.
	/// </summary>
	public enum SvnNodeKind
	{
		[ReleasedEnumMember]
		None,
		[ReleasedEnumMember]
		File,
		[ReleasedEnumMember]
		Directory,
		[ReleasedEnumMember]
		Unknown,
	}
	#endregion
	
	#region *** SvnNotifyState ***
	
	/// <summary>
	/// Implicit values run from None = 0 to Conflicted = 7, and None is the default.
	/// </summary>
	public enum SvnNotifyState
	{
		[ReleasedEnumMember]
		None,
		[ReleasedEnumMember]
		Unkown,
		[ReleasedEnumMember]
		Unchanged,
		[ReleasedEnumMember]
		Missing,
		[ReleasedEnumMember]
		Obstructed,
		[ReleasedEnumMember]
		Changed,
		[ReleasedEnumMember]
		Merged,
		[ReleasedEnumMember]
		Conflicted
	}

	#endregion
	
	#region *** SvnLockState ***
	
	/// <summary>
	/// Implicit values run from None = 0 to Unlocked = 4.
	/// </summary>
	public enum SvnLockState
	{
		[ReleasedEnumMember]
		None,
		[ReleasedEnumMember]
		Unknown,
		[ReleasedEnumMember]
		Unchanged,
		[ReleasedEnumMember]
		Locked,
		[ReleasedEnumMember]
		Unlocked
	}
	#endregion
	
	#region *** SvnItemType ***
	
	/// <summary>
	/// Starts at Unknown = 1 and counts up to ObjectSynthesized = 7, so the default 0 is unnamed.
	/// </summary>
	public enum SvnItemType
	{
		[ReleasedEnumMember]
		Unknown = 1,
		[ReleasedEnumMember]
		ObjectData,
		[ReleasedEnumMember]
		ObjectDirectory,
		[ReleasedEnumMember]
		RootDir,
		[ReleasedEnumMember]
		ProfileData,
		[ReleasedEnumMember]
		ExternalDirectory,
		[ReleasedEnumMember]
		ObjectSynthesized
	}

	#endregion

	#region *** SvnGetStatusFlags ***
	/// <summary>
	/// Options combine as bits, e.g. RetrieveAllEntries | CheckRepository = 3.
	/// </summary>
	[Flags]
	public enum SvnGetStatusFlags
	{
		[ReleasedEnumMember]
		None                              = 0,
		[ReleasedEnumMember]
		RetrieveAllEntries                = 1, // set revision, lock, changelist...
		[ReleasedEnumMember]
		CheckRepository                   = 2,
		[ReleasedEnumMember]
		SynthesizeObjectEntries           = 4,
		/// <summary>
		/// The value 8 holds only its own bit, not SynthesizeObjectEntries = 4. So (flags &amp;
		/// SynthesizeObjectEntries) != 0 is false when only this member is set.
		/// </summary>
		[ReleasedEnumMember]
		KeepOriginalEntriesIfSynthesizing = 8, // also implies SynthesizeObjectEntries
		/// <summary>
		/// 0x10 is 16, the next free bit after 8.
		/// </summary>
		[ReleasedEnumMember]
		IgnoreNonExisting				  = 0x10

	}
	#endregion

	#region *** SvnSelectionVerificationAction ***
	/// <summary>
	/// Starts at Commit = 1 and counts up to Add = 11. So the default 0 is unnamed, and inserting a
	/// member shifts every later value.
	/// </summary>
	public enum SvnSelectionVerificationAction
	{
		[ReleasedEnumMember]
		Commit = 1,
		[ReleasedEnumMember]
		Revert,
		[ReleasedEnumMember]
		IncludeExternals,
		[ReleasedEnumMember]
		Update,
		[ReleasedEnumMember]
		Resolve,

		[ReleasedEnumMember]
		Lock,
		[ReleasedEnumMember]
		Unlock,
		[ReleasedEnumMember]
		AddToChangeList,
		[ReleasedEnumMember]
		RemoveFromChangeList,
		[ReleasedEnumMember]
		MarkAsResolved,
		[ReleasedEnumMember]
		Add
	}
	#endregion
	#endregion

}
