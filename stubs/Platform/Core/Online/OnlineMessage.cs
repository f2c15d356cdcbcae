// Stand-in for the platform's online message: a text of a severity, at no object or position.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineMessage : IMessage
    {
        public OnlineMessage(string stText, Severity severity)
        {
            Text = stText;
            Severity = severity;
        }

        public string Text { get; private set; }

        public Severity Severity { get; private set; }

        public short Length
        {
            get { return 0; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public long Position
        {
            get { return -1; }
        }

        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }

        public int ProjectHandle
        {
            get { return -1; }
        }
    }
}
