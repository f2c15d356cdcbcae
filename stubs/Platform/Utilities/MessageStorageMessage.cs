// Stand-in for the platform (declared from what its callers use): the base of a message kept in the
// message storage; it holds what its constructor is given.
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

        public int SeverityInt { get; set; }

        protected MessageStorageMessage(int nProjectHandle, Guid objectGuid, string stText, int nSeverity, short nPositionOffset, long lPosition, short nLength)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Text = stText;
            SeverityInt = nSeverity;
            PositionOffset = nPositionOffset;
            Position = lPosition;
            Length = nLength;
        }
    }
}
