/*
 * Adapts a DeviceNet finding to IMessage so it can be placed in the message storage, carrying only
 * text, severity and an object GUID.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    /// <summary>
    /// Class DeviceNetMessage
    /// </summary>
    public class DeviceNetMessage : IMessage
    {
        private string _stMessage;
        private Severity _severity;
        /// <summary>
        /// Stays Guid.Empty when the two-argument constructor is used, so such a message is tied to
        /// no object.
        /// </summary>
        private Guid _objectGuid = Guid.Empty;

        #region Constructor
        public DeviceNetMessage(string stMessage, Severity severity)
        {
            _stMessage = stMessage;
            _severity = severity;
        }
        public DeviceNetMessage(string stMessage, Severity severity, Guid objectGuid)
        {
            _stMessage = stMessage;
            _severity = severity;
            _objectGuid = objectGuid;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Fixed at -1; the message names no project handle, only an object GUID.
        /// </summary>
        public int ProjectHandle
        {
            get { return -1; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>
        /// Position, offset and length are all fixed at 0, so the message points at no place inside
        /// the object.
        /// </summary>
        public long Position
        {
            get { return 0; }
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
        #endregion

    }
}
