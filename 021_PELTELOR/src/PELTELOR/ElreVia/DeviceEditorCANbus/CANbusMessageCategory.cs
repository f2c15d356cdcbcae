/*
 * Provides the message category under which CAN bus messages appear. It also provides a message
 * type that carries either plain text with a severity or a snapshot of a CANErrors object.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    [TypeGuidAttribute("{20FBC011-8041-406f-BC58-EDBFA04369AA}")]
    public class CANbusMessageCategory : IMessageCategory
    {
        static CANbusMessageCategory s_instance;

        /// <summary>
        /// Created on first access and then returned to every later caller.
        /// </summary>
        public static CANbusMessageCategory Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new CANbusMessageCategory();
                }
                return s_instance;
            }
        }


        #region IMessageCategory Members

        public string Text
        {
            get
            {
                return "CANbus";
            }
        }

        public Icon Icon
        {
            get
            {
                return null;    // no icon available
            }
        }

        #endregion
    }

    public class CANbusMessage : IMessage
    {
        /// <summary>
        /// With this constructor, Error stays null and the position stays 0.
        /// </summary>
        public CANbusMessage(string stText, Severity severity)
        {
            m_stMessage = stText;
            m_severity = severity;
        }

        /// <summary>
        /// Copies text, severity, GUID and position at construction, so later changes to the error,
        /// such as more affected PDOs, do not show in the message. The error object itself stays
        /// reachable through Error.
        /// </summary>
        public CANbusMessage(CANErrors error)
        {
            m_stMessage = error.ErrorText;
            m_severity = error.severity;
            m_objectGuid = error.ObjectGuid;
            m_lPosition = error.ErrorPosition;
            Error = error;
        }

        public CANErrors Error
        {
            get;
            private set;
        }

        #region IMessage Members

        /// <summary>
        /// No project handle is kept, so -1 is returned; PositionOffset and Length are likewise
        /// always 0.
        /// </summary>
        public int ProjectHandle
        {
            get { return -1; }
        }

        System.Guid m_objectGuid = Guid.Empty;
        public Guid ObjectGuid
        {
            get { return m_objectGuid; }
        }

        long m_lPosition;
        public long Position
        {
            get { return m_lPosition; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public short Length
        {
            get { return 0; }
        }

        string m_stMessage;
        public string Text
        {
            get { return m_stMessage; }
        }

        Severity m_severity;
        public Severity Severity
        {
            get { return m_severity; }
        }
        #endregion
    }
}
