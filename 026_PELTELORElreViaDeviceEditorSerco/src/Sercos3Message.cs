/*
 * Immutable message record for the Sercos III configuration that implements IMessage. The text,
 * severity, object guid and position are fixed at construction. The offset and length are always
 * 0.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// A message of the Sercos III configuration: text, severity, the object it belongs to and
    /// a position in it.
    /// </summary>
    public class Sercos3Message : IMessage
    {
        private string _stMessage;
        private Severity _severity;
        private Guid _objectGuid;
        private long _lPosition;

        public Sercos3Message(string stMessage, Severity severity, Guid objectGuid, long lPositionId)
        {
            _stMessage = stMessage;
            _severity = severity;
            _objectGuid = objectGuid;
            // lPositionId is returned unchanged as Position.
            _lPosition = lPositionId;
        }

        public int ProjectHandle
        {
            // Not stored, so a message reports the project that is primary at the time it is read,
            // or -1 when no project is open.
            get { return SystemInstances.Engine.Projects.PrimaryProject != null ? SystemInstances.Engine.Projects.PrimaryProject.Handle : -1; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public long Position
        {
            get { return _lPosition; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public short Length
        {
            get { return 0; }
        }

        public string Text
        {
            get { return _stMessage; }
        }

        public Severity Severity
        {
            get { return _severity; }
        }
    }
}
