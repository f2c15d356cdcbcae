using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// Periodically updates (cached) status information for an ISvnObject and exposes it to the SVN engine.
    /// Must also have a member function GetStatus(Guid objectHandle, int projHandle) that returns an object implementing
    /// ISvnCachedStatus
    /// </summary>
    [ReleasedInterface]
    public interface ISvnStatusCache
    {
        /// <summary>
        /// Enables caching of svn status for the specified project and all its objects.
        /// </summary>
        void EnableForProject(int nProjectHandle);

        bool IsEnabledForProject(int nProjectHandle);

        /// <summary>
        /// The project handle comes before the object guid in this overload. The ISvnObjectId
        /// overload below is the one documented to queue stale entries for refresh.
        /// </summary>
        ISvnCachedStatus GetStatus(int nProjectHandle, Guid objectGuid);

        /// <summary>
        /// Get the cached svn status for the specified object. If the cached data is not up to date, it is enqueued for the next status refresh
        /// </summary>
        /// <param name="id">a SvnObject-id</param>
        ISvnCachedStatus GetStatus(ISvnObjectId id);
    }
}
