using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// Each service property has the base interface type; members of later numbered service
    /// interfaces are reached by casting.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnIntegration
    {
        #region public properties

        ISvnCommonServices CommonServices { get; }
        ISvnEventServices EventServices { get; }
        ISvnProjectServices ProjectServices { get; }
        ISvnRemoteServices RemoteServices { get; }
        ISvnUIServices UIServices { get; }
        ISvnStatusCache StatusCache { get; }

		#endregion

        /// <summary>
        /// Checks this working copy consistency. May be long running..
        /// </summary>
        /// <param name="reporter">A reporter to show results..</param>
        void CheckConsistency( ISvnCheckReporter reporter );
    }

    /// <summary>
    /// This interface replaces ISvnIntegration, adding the ability to
    /// create remote sessions in a controlled and configurable way.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnIntegration2 : ISvnIntegration
    {
        /// <summary>
        /// Takes a reporter, unlike GetCachedRemoteSession in ISvnIntegration6, which returns the
        /// richer ISvnRemoteSession3.
        /// </summary>
        ISvnRemoteSession CreateRemoteSession( System.Uri url, ISvnReporter reporter );
    }

    /// <summary>
    /// ClearRemoteCaches has the (object, EventArgs) shape, so it can be attached directly as an
    /// EventHandler, for example to ISvnEventServices3.RemoteCacheClearing.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnIntegration3 : ISvnIntegration2
	{
        /// <summary>
        /// Call this method if caches to the remote repositories are not valid any longer:
        /// e.g. a new server may have been started.
        /// </summary>
        void ClearRemoteCaches( object sender, System.EventArgs args );
    }

    [ReleasedInterface]
    public interface ISvnIntegration4 : ISvnIntegration3
    {
        /// <summary>
        /// Indicates whether integration should try to automatically keep
        /// the local data consistent.
        /// </summary>
        bool AutoCheckConsistency { get; set; }
    }

    [ReleasedInterface]
    public interface ISvnIntegration5 : ISvnIntegration4
    {
        /// <summary>
        /// Provides the option of choosing from the three conflict resolution modes,
        /// which comes into play when extants (files or properties) with the same name clash.
        /// Reasonable conflict resolution options are: MyVersion, TheirVersion and UserSelection;
        /// of course, the user may - in the course of resolving an extant - choose otherwise;
        /// for instance - when conflict resolution mode is set to MyVersion -
        /// specific lumps of extants may be overwritten with a version taken from the server.
        /// So basically those values anticipate the most pressing criterion for resolving conflicts,
        /// which applies to all, trivially resolvable, conflicts; something like: on conflict: take mine.
        /// </summary>
        SvnConflictResolutionMode DefaultConflictResolutionMode { get; set; }
        /// <summary>
        /// ISvnProjectConfiguration exposes per-project and effective counterparts of these three
        /// defaults.
        /// </summary>
        SvnConflictUseMarkerMode DefaultConflictResolutionUseMarkers { get; set; }

        SvnAutoLockingMode DefaultAutoLockingMode { get; set; }
    }

    /// <summary>
    /// GetCachedRemoteSession takes no reporter, unlike CreateRemoteSession;
    /// IsConnectionlessRepository expects a repository root URL, not an arbitrary path.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnIntegration6 : ISvnIntegration5
    {
        /// <summary>
        /// Gets a cached remote session for the url, or creates a new one if not present
        /// already.
        /// </summary>
        /// <param name="url">Url for the session</param>
        /// <returns>Connector instance belonging to a session for url</returns>
        ISvnRemoteSession3 GetCachedRemoteSession( Uri url );

        /// <summary>
        /// Checks, whether a repository behind url is connectionless.
        /// </summary>
        /// <param name="url">repository root url to test</param>
        /// <returns>true, if connectionless</returns>
        bool IsConnectionlessRepository( Uri url );
    }
}
