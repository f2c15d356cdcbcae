// Stand-in for the platform: a position in an object of a project (the position id, the offset in it and a length).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public class SourcePosition : ISourcePosition
    {
        public SourcePosition(int nProjectHandle, Guid objectGuid, long nPosition, short nPositionOffset, short nLength)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Position = nPosition;
            PositionOffset = nPositionOffset;
            Length = nLength;
        }

        public short Length { get; private set; }

        public short PositionOffset { get; private set; }

        public long Position { get; private set; }

        public Guid ObjectGuid { get; private set; }

        public int ProjectHandle { get; private set; }

        /// <summary>The position id with the offset in its upper two bytes.</summary>
        public long PositionCombination
        {
            get { return PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(Position, PositionOffset); }
        }
    }
}
