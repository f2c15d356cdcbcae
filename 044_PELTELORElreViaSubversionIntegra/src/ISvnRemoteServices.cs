using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnRemoteServices
    {
        /// <summary>
        /// Deleting a revision property needs DeleteRevisionPropertyValue from ISvnRemoteServices2.
        /// </summary>
        void SetRevisionPropertyValue( Uri url, ISvnRevision revision,
            string stPropertyName, ISvnPropertyValue propertyValue, ISvnReporter reporter );

        /// <summary>
        /// Retrieves a remote node for deferred update and other notification based actions
        /// </summary>
        /// <param name="url">location in repository in which to create the node</param>
        /// <param name="revision">revision of</param>
        /// <param name="reporter">Something to report error and warning messages to...</param>
        /// <returns>The created remote node</returns>
        ISvnRemotePSNode CreateRemoteNode( Uri url,
            ISvnRevision revision,
            ISvnReporter reporter );

        IMetaObjectStub GetObjectAtRevision( Guid objectRevisionContext,
            Uri url,
            ISvnRevision revision, SvnObjectRevisionMode mode,
            ISvnReporter reporter );

        IList<ISvnDirEntry> List( Uri url,
            ISvnRevision revision, SvnDepth depth,
            SvnDirEntryItems entryTypes, bool bRetrieveLocks,
            bool bSwallowNonExistingException,
            ISvnReporter reporter );

        /// <summary>
        /// ISvnRemoteServices2 adds a variant that retrieves all revision properties, and
        /// ISvnRemoteServices3 adds one that takes several ranges.
        /// </summary>
        IList<ISvnLogInfo> GetLog( Uri url,
            ISvnRevisionRange revisionRange,
            int nLimit, bool bStopOnCopy,
            ISvnReporter reporter );

        /// <summary>
        /// These return nothing, so their results travel through the ISvnUrlAcceptFilterArgs they
        /// receive. All three match Action&lt;ISvnUrlAcceptFilterArgs&gt;, the shape
        /// CheckUrlByParentFactory returns, so any of them fits where such a filter is expected.
        /// </summary>
        void CheckUrlForNewProject( ISvnUrlAcceptFilterArgs args );

        void CheckUrlForCopyDestination( ISvnUrlAcceptFilterArgs args );

        void CheckUrlForExistingProject( ISvnUrlAcceptFilterArgs args );

        /// <summary>
        /// Returns a filter method which will
        /// allow to check, whether given class is allowed for copying to
        /// base url.
        /// </summary>
        /// <param name="parent"> determines which class'll be looked into as safe reference for validation..</param>
        /// <returns> filter method taking the parameter type
        /// <see cref="ISvnUrlAcceptFilterArgs"/></returns>
        Action<ISvnUrlAcceptFilterArgs> CheckUrlByParentFactory( ISvnObjectId parent );
    }

    [ReleasedInterface]
    public interface ISvnRemoteServices2 : ISvnRemoteServices
    {
        void DeleteRevisionPropertyValue( Uri url, ISvnRevision revision,
            string stPropertyName, ISvnReporter reporter );

        IList<ISvnLogInfo> GetLog( Uri url,
            ISvnRevisionRange revisionRange,
            int nLimit, bool bStopOnCopy,
            bool bRetrieveAllProperties,
            ISvnReporter reporter );
    }

    [ReleasedInterface]
    public interface ISvnRemoteServices3 : ISvnRemoteServices2
    {
        /// <summary>
        /// Creates a directory in repository.
        /// </summary>
        /// <param name="url">location of new directory in repository to create</param>
        /// <param name="stCommitMessage">commit messaage</param>
        /// <param name="reporter">reporter to informer user about execution results</param>
        void CreateRemoteDirectory( Uri url, string stCommitMessage,
            ISvnReporter reporter );

        /// <summary>
        /// retrieves log infos for object id's or paths
        /// </summary>
        /// <param name="url">object ot query states for</param>
        /// <param name="revisionRanges">revision value pairs to ask for</param>
        /// <param name="nLimit">.. truncate result</param>
        /// <param name="bStopOnCopy">truncate silently</param>
        /// <param name="bRetrieveAllProperties">get all props uf retrieved revisions</param>
        /// <param name="reporter">report infos there</param>
        /// <returns>list of log infos in order as revisionRanges were specified.last usally latest revision</returns>
        IList<ISvnLogInfo> GetLog( Uri url,
            IEnumerable<ISvnRevisionRange> revisionRanges,
            int nLimit, bool bStopOnCopy,
            bool bRetrieveAllProperties,
            ISvnReporter reporter );
    }
}
