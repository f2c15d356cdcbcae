// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class MessageStorageMessage
    {
        public string Text { get; set; }

        public short Length { get; set; }

        public short PositionOffset { get; set; }

        public long Position { get; set; }

        public Guid ObjectGuid { get; set; }

        public int ProjectHandle { get; set; }

        public object APEnvironment { get; set; }

        public int SeverityInt { get; set; }

        protected MessageStorageMessage(int projectHandleIntern, Guid objGuid, string stText, int nSeverity, short nLength, long lPosition, short nPositionOffset)
        {
            ProjectHandle = projectHandleIntern;
            ObjectGuid = objGuid;
            Text = stText;
            SeverityInt = nSeverity;
            Length = nLength;
            Position = lPosition;
            PositionOffset = nPositionOffset;
        }
    }
}
