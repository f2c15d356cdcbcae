/*
 * Carries one message of the alarm management. The constructor sets the text, project handle,
 * object GUID, position and severity, and the private setters keep them unchanged afterwards.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// A message of the alarm management about an object and a position in it.
    /// </summary>
    internal class AlarmManagementMessage : IMessage
    {
        public AlarmManagementMessage(string stText, int nProjectHandle, Guid objectGuid, long nPosition, Severity severity)
        {
            Text = stText;
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Position = nPosition;
            Severity = severity;
        }

        public string Text { get; private set; }

        public short Length
        {
            // Always 0, as is PositionOffset, so the message points at a position without marking
            // a span of text.
            get { return 0; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public long Position { get; private set; }

        public Guid ObjectGuid { get; private set; }

        public int ProjectHandle { get; private set; }

        public Severity Severity { get; private set; }

        public override string ToString()
        {
            // Gives the text alone, without severity or position.
            return Text;
        }
    }
}
