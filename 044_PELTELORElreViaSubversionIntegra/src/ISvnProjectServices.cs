using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnProjectServices
    {
        /// <summary>
        /// ImportProject identifies an existing project by handle; CheckoutProject instead returns
        /// the handle of a new one.
        /// </summary>
        void ImportProject( int nProjectHandle, Uri url,
            string stMessage, ISvnReporter reporter );

        /// <summary>
        /// Checkout a project from a repository
        /// </summary>
        /// <param name="url">Repository URL</param>
        /// <param name="revision">Revision number to checkout or special values like HEAD</param>
        /// <param name="stProjectPath">Path the where the working copy gets put (may contain non-existing parent dirs...)</param>
        /// <param name="stProjectName">Name of the new project in working copy</param>
        /// <param name="bLoadAsPrimaryProject">true-the new project is loaded and replaces the current one</param>
        /// <param name="bOmitExternals">true-don't checkout externals at that time. If you switch later from with external property on parent to omit, the externals are deleted.</param>
        /// <param name="reporter">The reporter for execution status and warnings</param>
        /// <returns>The handle of the new project</returns>
        int CheckoutProject( Uri url,
            ISvnRevision revision,
            string stProjectPath, string stProjectName,
            bool bLoadAsPrimaryProject,
            bool bOmitExternals,
            ISvnReporter reporter );

        /// <summary>
        /// Checks out externals referenced in an object subtree
        /// </summary>
        /// <param name="parentObject">parent object from working copy in which externals are defined<br />
        /// If <paramref name="parentObject"/> is under SVN control, the <paramref name="url"/> MUST denote its repository root. 
        /// If <paramref name="parentObject"/>, OTOH, is not yet under SVN control, the <paramref name="url"/> MUST denote the path to its associated project.
        /// </param>
        /// <param name="url">url of the parent object (in the repository) containing the checked out external(s) object(s).<br />
        /// See above!
        /// </param>
        /// <param name="revision">revision to check out</param>
        /// <param name="reporter">SVN execution status and warning reporter</param>
        void IncludeExternals( ISvnObjectId parentObject, Uri url,
            ISvnRevision revision, ISvnReporter reporter );

        /// <summary>
        /// ConnectProject, the counterpart, is only on ISvnProjectServices3.
        /// </summary>
        void DisconnectProject( int nProjectHandle, ISvnReporter reporter );

        /// <summary>
        /// Recursion is a bool here. ISvnProjectServices6 adds an SvnDepth overload, and a call
        /// that omits the third argument binds to that one.
        /// </summary>
        void Update(
            IEnumerable<ISvnObjectId> objectIds,
            ISvnRevision revision,
            bool bRecursive,
            bool bOmitExternals,
            ISvnReporter reporter );

        void Switch( int nProjectHandle, Uri newUrl,
            ISvnRevision revision,
            ISvnReporter reporter );

        void Copy( int nProjectHandle, Uri newUrl, string stCommitMessage,
            ISvnReporter reporter );

        /// <summary>
        /// Takes a changelist filter but no depth; ISvnProjectServices6 adds the overload that
        /// takes an SvnDepth.
        /// </summary>
        void Commit(
            IEnumerable<ISvnObjectId> objectIds,
            string stMessage,
            bool bKeepLocks,
            bool bKeepChangelists,
            IEnumerable<string> changeLists,
            ISvnReporter reporter );

        /// <summary>
        /// ISvnProjectServices2 adds an overload that can also retrieve all revision properties.
        /// </summary>
        IList<ISvnLogInfo> GetLog( ISvnObjectId objectId, ISvnRevisionRange revisionRange,
            int nLimit, bool bStopOnCopy, ISvnReporter reporter );

        /// <summary>
        /// Returns an IList of all working copy objects in
        /// the selected snip, which are either modified in working copy, have a lock
        /// or a lock in the repository is present for.
        /// </summary>
        /// <param name="objectId">.. the ids of the objects to find the status for.</param>
        /// <param name="bRetrieveAllEntries"><b>true</b> to return <b>ISvnStatusInfo</b> instances for unmodified objects, too.</param>
        /// <param name="depth">Specifies how deep to dive into the subtree(s).</param>
        /// <param name="bCheckRepository"><b>true</b> to checkout the repository to fetch missing informations (lock state, time of last changes etc.).</param>
        /// <param name="changeLists">.. list of changelists to restrain to.</param>
        /// <param name="reporter">.. where to report execution status to.</param>
        /// <returns>.. the status infos.</returns>
        IList<ISvnStatusInfo> GetStatus( ISvnObjectId objectId,
            bool bRetrieveAllEntries, SvnDepth depth,
            bool bCheckRepository,
            IEnumerable<string> changeLists, ISvnReporter reporter );

        /// <summary>
        /// Deprecated -- use <see cref="GetStatus(ISvnObjectId,bool,SvnDepth,bool,IEnumerable{string},ISvnReporter)">GetStatus</see> instead..
        /// </summary>
        /// <param name="objectId">.. the ids of the objects to find the status for.</param>
        /// <param name="bRetrieveAllEntries"><b>true</b> to return <b>ISvnStatusInfo</b> instances for unmodified objects, too.</param>
        /// <param name="bRecursive"><b>true</b> to issue the command recursive.</param>
        /// <param name="bCheckRepository"><b>true</b> to checkout the repository to fetch missing informations (lock state, time of last changes etc.).</param>
        /// <param name="changeLists">.. list of changelists to restrain to.</param>
        /// <param name="reporter">.. where to report execution status to.</param>
        /// <returns>.. the status infos.</returns>
        IList<ISvnStatusInfo> GetStatus( ISvnObjectId objectId,
            bool bRetrieveAllEntries, bool bRecursive,
            bool bCheckRepository,
            IEnumerable<string> changeLists, ISvnReporter reporter );

        bool IsExternal( ISvnObjectId id );

        /// <summary>
        /// Resolved takes a set of objects and no resolution choice; Resolve takes one object and
        /// an explicit SvnResolution.
        /// </summary>
        void Resolved( IEnumerable<ISvnObjectId> objectIds, ISvnReporter reporter );

        void Resolve( ISvnObjectId objectId, SvnResolution resolution, ISvnReporter reporter );

        /// <summary>
        /// Later overloads add a revision (ISvnProjectServices2) or a depth (ISvnProjectServices6).
        /// Revert(ids, null) still binds here, because null cannot convert to the SvnDepth enum.
        /// </summary>
        void Revert( IEnumerable<ISvnObjectId> objectIds, ISvnReporter reporter );

        void CleanUp( int nProjectHandle, ISvnReporter reporter );

        void Lock( IEnumerable<ISvnObjectId> objectIds, string stMessage, bool bStealLocks, ISvnReporter reporter );

        void Unlock( IEnumerable<ISvnObjectId> objectIds, ISvnReporter reporter );

        void RevalidateLocks( int nProjectHandle, ISvnReporter reporter );

        void AddToChangeList( IEnumerable<ISvnObjectId> objectIds, string stChangelist, ISvnReporter reporter );

        void RemoveFromChangelist( IEnumerable<ISvnObjectId> objectIds, ISvnReporter reporter );

        ICollection<string> GetChangelistNames( int nProjectHandle, ISvnReporter reporter );

        IList<ISvnObjectInfo> GetChangelistContents( int nProjectHandle, ICollection<string> changelists, ISvnReporter reporter );

        string GetChangelist( ISvnObjectId objectId, ISvnReporter reporter );

        IList<ISvnPropertyList> GetPropertyList( ISvnObjectId objectId, ISvnRevision revision,
            bool bRecursive, ISvnReporter reporter );

        IDictionary<ISvnObjectInfo, ISvnPropertyValue> GetPropertyValues( ISvnObjectId objectId, ISvnRevision revision,
            bool bRecursive, string stPropertyName, ISvnReporter reporter );

        void SetPropertyValue( ISvnObjectId objectId, bool bRecursive,
            string stPropertyName, ISvnPropertyValue propertyValue, ISvnReporter reporter );

        void DeleteProperty( ISvnObjectId objectId, bool bRecursive,
            string stPropertyName, ISvnReporter reporter );

        /// <summary>
        /// ISvnRemoteServices.GetObjectAtRevision takes the same context Guid and mode but
        /// addresses the object by URL.
        /// </summary>
        IMetaObjectStub GetObjectAtRevision( Guid objectRevisionContext, ISvnObjectId objectId, ISvnRevision revision,
            SvnObjectRevisionMode mode, ISvnReporter reporter );

        IList<ISvnDifference> GetDiffSummary( int nProjectHandle,
            ISvnRevision leftRevision, ISvnRevision rightRevision,
            bool bIgnoreAncestry, ISvnReporter reporter );

        string GetWcRootDir( int nProjectHandle );

        bool IsVersioned( ISvnObjectId objectId );

        /// <summary>
        /// Unlike the other operations here, Add takes no reporter.
        /// </summary>
        void Add( IEnumerable<ISvnObjectId> objectIds );

        /// <summary>
        /// Gives you results about belated selection or deselection
        /// of nodes by user or scripts for that matter..
        /// </summary>
        DialogResult VerifySelection( SvnSelectionVerificationAction action,
            ICollection<ISvnObjectId> userWantsToSelect,
            ICollection<ISvnObjectId> userWantsToDeSelect,
            ICollection<ISvnObjectId> selectedBeforeUserChange,
            out ICollection<ISvnObjectId> finalSelection );
    }

    [ReleasedInterface]
    public interface ISvnProjectServices2 : ISvnProjectServices
    {
        void Revert( IEnumerable<ISvnObjectId> objectIds, ISvnRevision revision, ISvnReporter reporter );

        bool HasWorkingCopyData( int nProjectHandle );

        bool IsSubversionActive( int nProjectHandle );

        bool ActivateSubversion( int nProjectHandle, ISvnReporter reporter );

        /// <summary>
        /// Returns plain ISvnInfo; FullPath and ItemType need a cast to ISvnInfo2.
        /// </summary>
        IEnumerable<ISvnInfo> GetInfo(
            ISvnObjectId objectId, ISvnRevision revision,
            SvnDepth depth,
            IEnumerable<string> changeLists,
            ISvnReporter reporter );

        /// <summary>
        /// Accepts either a status info already fetched or an object id.
        /// </summary>
        bool HasTreeConflict( ISvnStatusInfo info );

        bool HasTreeConflict( ISvnObjectId id );

        /// <summary>
        /// Checkout a project from a repository
        /// </summary>
        /// <param name="url">Repository URL</param>
        /// <param name="revision">Revision number to checkout or special values like HEAD</param>
        /// <param name="stProjectPath">Path the where the working copy gets put (may contain non-existing parent dirs...)</param>
        /// <param name="stProjectName">Name of the new project in working copy</param>
        /// <param name="bLoadAsPrimaryProject">true-the new project is loaded and replaces the current one</param>
        /// <param name="bOmitExternals">true-don't checkout externals at that time. If you switch later from with external property on parent to omit, the externals are deleted.</param>
        /// <param name="bAsLibrary">true-load the project as library in ElreVia.</param>
        /// <param name="reporter">The reporter for execution status and warnings</param>
        /// <returns>The handle of the new project</returns>
        int CheckoutProject( Uri url,
            ISvnRevision revision,
            string stProjectPath, string stProjectName,
            bool bLoadAsPrimaryProject,
            bool bOmitExternals,
            bool bAsLibrary,
            ISvnReporter reporter );

        IList<ISvnLogInfo> GetLog( ISvnObjectId objectId, ISvnRevisionRange revisionRange,
            int nLimit, bool bStopOnCopy, bool bRetrieveAllProperties, ISvnReporter reporter );
    }

    [ReleasedInterface]
    public interface ISvnProjectServices3 : ISvnProjectServices2
    {
        void ConnectProject( int nProjectHandle, Uri url,
            ISvnRevision revision, bool bOmitExternals,
            ISvnReporter reporter );

        /// <summary>
        /// Takes several revision ranges, so one call can merge more than one range.
        /// </summary>
        void Merge( int nProjectHandle,
            Uri url,
            IEnumerable<ISvnRevisionRange> revisionRange,
            SvnMergeFlags flags, ISvnReporter reporter );
    }

    /// <summary>
    /// urlsAndRevisions is ref: it must be assigned before the call, and it may hold a different
    /// instance afterwards. The four out values are always assigned by the method.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnProjectServices4 : ISvnProjectServices3
    {
        /// <summary>
        /// Gives you <b>far</b> more detailed results about belated selection or deselection
        /// of nodes by user or scripts for that matter..
        /// </summary>
        DialogResult VerifySelection( SvnSelectionVerificationAction action,
            IEnumerable<ISvnObjectId> userWantsToSelect,
            IEnumerable<ISvnObjectId> userWantsToDeSelect,
            IEnumerable<ISvnObjectId> selectedBeforeUserChange,            
            ref ISvnSelectionVerificationUrlAndRevisionData urlsAndRevisions,
            out ICollection<ISvnObjectId> finalSelection,
            out ICollection<ISvnObjectId> addedByHooks,
            out ICollection<ISvnObjectId> removedByHooks,
            out ISvnSelectionVerificationArgs args );

        /// <summary>
        /// Fills reported ids which may not be selected to nodes which will get a change after
        /// operation is executed.
        /// </summary>
        /// <param name="action">selection action</param>
        /// <param name="objectId">object to verify selection for</param>
        /// <param name="reporter">User message reporter</param>
        /// <returns>The list of objects getting changed after action is executed.</returns>
        ICollection<ISvnObjectId> VerifySelectionReported(
            SvnSelectionVerificationAction action,
            ISvnObjectId objectId,
            ISvnReporter reporter );

        ICollection<ISvnObjectId> VerifySelectionReported(
            SvnSelectionVerificationAction action,
            IEnumerable<ISvnObjectId> ids,
            ISvnReporter reporter );

        /// <summary>
        /// The ref argument must be definitely assigned before the call, and the method may replace
        /// it.
        /// </summary>
        ICollection<ISvnObjectId> VerifySelectionReported(
            SvnSelectionVerificationAction action,
            IEnumerable<ISvnObjectId> ids,
            ref ISvnSelectionVerificationUrlAndRevisionData urlsAndRevisions,
            ISvnReporter reporter );
    }

    /// <summary>
    /// In GetVersionSummary, trailUri and reporter carry Optional without a default value, so C#
    /// callers may omit them and then pass null.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnProjectServices5 : ISvnProjectServices4
    {
        ISvnProjectConfiguration GetProjectConfiguration( int nProjectHandle );

        /// <summary>
        /// Checks the object's versioning states and collects informations about 
        /// conflicts, relevant revisions and more.
        /// </summary>
        /// <param name="reporter">whatever gets detected gets reported there</param>
        /// <returns>status summary. null in case of fatal failure</returns>
        ISvnWorkingCopyVersionSummary GetVersionSummary(
            int nProjectHandle,
            [System.Runtime.InteropServices.Optional] Uri trailUri,
            [System.Runtime.InteropServices.Optional] ISvnReporter reporter );

        /// <summary>
        /// Checks for objects marked as modified or files having conflict entries
        /// to ensure there are no changes which are lost after updating
        /// </summary>
        /// <returns>reported names: modified objects, conflicting (name property conflicts) and remaining marked files with their conflict file endings</returns>
        string CheckObjectsPreventingSafeMerge( int nProjectHandle, ISvnReporter reporter );

        /// <summary>Returns an ISvnConflictsInfo object to allow solving conflicts in a controlled way.</summary>
        ISvnConflictsInfo GetSvnConflictsInfo( int nProjectHandle, ISvnReporter reporter );

        /// <summary>Returns an ISvnConflictsInfo object to allow solving conflicts in a controlled way.</summary>
        ISvnConflictsInfo GetSvnConflictsInfo( ISvnObjectId id, ISvnReporter reporter );
    }

    /// <summary>
    /// GetStatus, Revert and Update here have default arguments, so the shortest calls bind to
    /// these overloads. GetStatus(id) asks for RetrieveAllEntries and SynthesizeObjectEntries at
    /// SvnDepth.Infinity, with no changelist filter and no reporter. Revert(ids) uses
    /// SvnDepth.Unknown and no reporter.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnProjectServices6 : ISvnProjectServices5
    {
        /// <summary>
        /// get status of object in working copy
        /// </summary>
        /// <param name="objectId">the object to check</param>
        /// <param name="flags">settings for what and how to get that status</param>
        /// <param name="depth">used when status is retrieved for objects containing others like projects, units (ElreVia) or directories</param>
        /// <param name="changeLists">list of changelists to restrict to</param>
        /// <param name="reporter">to get some informations from</param>
        /// <returns>status of working copy objects. May be empty enumeration</returns>
        IList<ISvnStatusInfo3> GetStatus(
            ISvnObjectId objectId,
            SvnGetStatusFlags flags = SvnGetStatusFlags.RetrieveAllEntries | SvnGetStatusFlags.SynthesizeObjectEntries,
            SvnDepth depth = SvnDepth.Infinity,
            IEnumerable<string> changeLists = null,
            ISvnReporter reporter = null );

        /// <summary>
        /// Reverts the objects in the working copy down to the given depth.
        /// </summary>
        void Revert(
            IEnumerable<ISvnObjectId> objectIds,
            SvnDepth depth = SvnDepth.Unknown,
            ISvnReporter reporter = null );

        /// <summary>
        /// Commits objects from the working copy. Parent is a project or a unit and if
        /// depth is set to empty, new objects are not committed.
        /// </summary>
        /// <param name="objectIds">enumerable containing one object or a set of objects</param>
        /// <param name="stMessage">commit message</param>
        /// <param name="bKeepLocks">true..keep locks after commit</param>
        /// <param name="bKeepChangelists">true..keep changelists after commit</param>
        /// <param name="depth">depth to operate on if combined with projects or units or directories</param>
        /// <param name="changeLists">changelists to restrict the committed data to</param>
        /// <param name="reporter">get some informations from</param>
        void Commit(
            IEnumerable<ISvnObjectId> objectIds,
            string stMessage,
            bool bKeepLocks,
            bool bKeepChangelists,
            SvnDepth depth,
            IEnumerable<string> changeLists,
            ISvnReporter reporter );

        /// <summary>
        /// Changes pathname within the model.
        /// </summary>
        /// <remarks>Only the last element of the location/path is modified.
        /// Library nodes must not be modified in working copy!</remarks>
        /// <param name="id">identfies the object to modify</param>
        /// <param name="stNewLocation">new location to place the object to</param>
        /// <param name="reporter">informs user about errors like not allowed modifications</param>
        /// <returns>identifes the file after modification</returns>
        ISvnObjectId ChangeLocation(
            ISvnObjectId id,
            string stNewLocation,
            ISvnReporter reporter );

        /// <summary>
        /// Checks whether new location within repository (given by trail) MAY host object with ID <paramref name="id"/>.
        /// </summary>
        /// <param name="id">file that will be checked in global ProjectStructure</param>
        /// <param name="stNewLocation">target location in the same model ProjectStructure!</param>
        /// <param name="reporter">Reports occuring failures</param>
        void CheckLocation(
            ISvnObjectId id,
            string stNewLocation,
            ISvnReporter reporter );

        /// <summary>
        /// Update(ids, revision) binds here with SvnDepth.Infinity, externals not omitted and no
        /// reporter. A bool third argument still selects the base overload.
        /// </summary>
        void Update(
            IEnumerable<ISvnObjectId> objectIds,
            ISvnRevision revision,
            SvnDepth depth = SvnDepth.Infinity,
            bool bOmitExternals = false,
            ISvnReporter reporter = null );
    }
}
