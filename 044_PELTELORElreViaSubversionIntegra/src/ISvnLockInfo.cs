/*
 * Read-only lock record for one object: owner, token, comment with a flag for its raw network
 * form, and creation and expiration times.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnLockInfo
    {
        ISvnObjectInfo ObjectInfo { get; }
        string Owner { get; }
        string Token { get; }
        string Comment { get; }
        bool IsRawNetworkComment { get; }
        DateTime CreationTime { get; }
        DateTime ExpirationTime { get; }
    }
}
