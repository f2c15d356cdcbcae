/*
 * A message that carries only a text and a severity given at construction; every location member
 * of IMessage returns a fixed value instead.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.CAMObject
{
    public class CAMMessage : IMessage
    {
        public CAMMessage(string stMessage, Severity severity)
        {
            _stMessage = stMessage;
            _severity = severity;
        }

        #region IMessage Members

        /// <summary>
        /// Always -1, whatever the message text.
        /// </summary>
        public int ProjectHandle
        {
            get { return -1; }
        }

        /// <summary>
        /// Always Guid.Empty, so no object is attached to the message.
        /// </summary>
        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Position is fixed at -1, and offset and length below are fixed at 0.
        /// </summary>
        public long Position
        {
            get { return -1; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public short Length
        {
            get { return 0; }
        }

        private string _stMessage;
        public string Text
        {
            get 
            {
                return _stMessage;
            }
        }

        private Severity _severity;
        public Severity Severity
        {
            get
            {
                return _severity;
            }
        }

        #endregion
    }
}
