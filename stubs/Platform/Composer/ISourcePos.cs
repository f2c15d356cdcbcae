// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Composer
{
    public interface ISourcePos : PELTELOR.ElreVia.Core.Handle
    {
        short Length { get; }

        short Offset { get; }

        long PositionId { get; }
    }
}
