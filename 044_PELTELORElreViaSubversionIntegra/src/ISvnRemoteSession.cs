using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// Callers that obtain a session must dispose it. The path parameters are strings, and
    /// MakeRelativePath is the member here that produces such a string from a Uri.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnRemoteSession : IDisposable
    {
        Uri Url { get; }
        void Reparent(Uri url);
        Uri Root { get; }
        string MakeRelativePath(Uri url);

        IList<ISvnDirEntry> List(string stRelDir, ISvnRevision revision, SvnDirEntryItems entryTypes, bool bSwallowNonExistingException);

        /// <summary>
        /// Does the node exist?
        /// </summary>
        /// <returns><c>SvnNodeKind.None</c> if node in question does not exist in the repository. Else the node kind.</returns>
        SvnNodeKind GetNodeKind(string stRelPath, ISvnRevision revision, bool bSwallowNonExistingException);
    }

    [ReleasedInterface]
    public interface ISvnRemoteSession2 : ISvnRemoteSession, IDisposable
    {
        ISvnDirEntry Stat(string stRelPath, ISvnRevision revision, bool bSwallowNonExistingException);

        /// <summary>
        /// Yields a plain number even for symbolic revisions, whose ISvnRevision.Revision reads 0.
        /// </summary>
        long ResolveRevision(ISvnRevision revision);
    }

    /// <summary>
    /// Each level inherits the earlier ones, so a reference of this type reaches every session
    /// member without a cast.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnRemoteSession3 : ISvnRemoteSession2, ISvnRemoteSession, IDisposable
    {
        void Validate();

        /// <summary>
        /// If true creating/retrieving the ISvnRemoteSession and ISvnRemoteSession2 will not create an actual session.
        /// All methods will do a direct call to the SVN client engine.
        /// Connections are temporary and might timeout -- use Validate() to determing whether the current connection
        /// is still valid.
        /// </summary>
        bool IsConnectionLess { get; }
        
        IPropDictWithException GetProperties(Uri url, ISvnRevision revision, string stPropName = null);
    }
}
