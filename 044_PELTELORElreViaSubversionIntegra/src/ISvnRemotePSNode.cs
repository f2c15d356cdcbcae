/*
 * A project structure node tied to a repository URL and revision, as
 * ISvnRemoteServices.CreateRemoteNode returns. HasValidNodeUrl reports on that URL, and
 * ISvnRemotePSNode2 adds the object id.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnRemotePSNode : ISvnVirtualPSNode, PELTELOR.ElreVia.Core.Objects.IPSNode
    {
        Uri Url { get; }
        ISvnRevision Revision { get; }
        bool HasValidNodeUrl();
    }

    [ReleasedInterface]
    public interface ISvnRemotePSNode2 : ISvnRemotePSNode
    {
        ISvnObjectId ObjectId { get; }
    }
}
