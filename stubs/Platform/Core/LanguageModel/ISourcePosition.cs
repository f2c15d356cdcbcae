// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ISourcePosition
    {
        short Length { get; }

        short PositionOffset { get; }

        long Position { get; }

        Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        long PositionCombination { get; }
    }
}
