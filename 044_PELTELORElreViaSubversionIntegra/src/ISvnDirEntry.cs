/*
 * Read-only description of one entry from ISvnRemoteServices.List: author, size, node kind,
 * revision, time, lock, repository location, and the remote node, object info and object id it
 * maps to.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnDirEntry
    {
        string Author { get; }
        long FileSize { get; }
        bool HasProperties { get; }
        SvnNodeKind NodeKind { get; }
        ISvnRevision Revision { get; }
        DateTime Time { get; }
        string BasePath { get; }
        Uri BaseUrl { get; }
        ISvnLockInfo Lock { get; }
        string Name { get; }
        string Path { get; }
        Uri RepositoryRoot { get; }
        Uri Url { get; }
        ISvnRemotePSNode Node { get; }
        ISvnObjectInfo Info { get; }
        ISvnObjectId ObjectId { get; }
    }
}
