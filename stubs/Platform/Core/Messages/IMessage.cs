// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessage
    {
        string Text { get; }

        short Length { get; }

        short PositionOffset { get; }

        long Position { get; }

        Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        Severity Severity { get; }
    }
}
