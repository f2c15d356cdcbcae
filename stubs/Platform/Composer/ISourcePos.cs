// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Composer
{
    public interface ISourcePos
    {
        Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        short Length { get; }

        short Offset { get; }

        long PositionId { get; }
    }
}
