// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ILoggerPosObject : ILoggerPos
    {
        long Position { get; }

        Guid ObjectGuid { get; }

        int Project { get; }
    }
}
