/*
 * Supplies the message category and the message objects for this protocol's diagnostics. Messages
 * can be built from a plain text and severity, or copied from an ENIPErrors entry.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    #region Category
    [TypeGuid("{DB09CFB5-5CB3-4928-84A5-41AAA307C744}")]
    public class ENIPMessageCategory : IMessageCategory
    {
        /// <summary>
        /// Filled lazily by the Instance getter the first time it is read.
        /// </summary>
        static ENIPMessageCategory            s_instance;

        public static ENIPMessageCategory     Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new ENIPMessageCategory();
                }
                return s_instance;
            }
        }
        #region IMessageCategory Members

        public string Text
        {           
            get 
            {
                // A fixed label that every message of this category shows as its category text.
                return "ENIP";
            }
        }

        public Icon Icon
        {
            get
            {
                // The category has no icon.
                return null;
            }
        }
        #endregion
    } //Category
    #endregion

    #region Message
    public class ENIPMessage : IMessage
    {
        /// <summary>
        /// Stays 0 unless the ENIPErrors constructor sets it.
        /// </summary>
        long _lPosition;
        string _stMessage;
        Guid _objectGuid = Guid.Empty;
        Severity _severity;

        /// <summary>
        /// Leaves the object guid empty and the position 0, so the message refers to no object or
        /// location.
        /// </summary>
        public ENIPMessage(string stText, Severity severity)
        {           
            _stMessage = stText;
            _severity = severity;
        }

        /// <summary>
        /// Copies text, severity, target object and position from the error entry.
        /// </summary>
        public ENIPMessage(ENIPErrors error)
        {
            _stMessage = error.ErrorText;
            _severity = error.severity;
            _objectGuid = error.ObjectGuid;
            _lPosition = error.ErrorPosition;
        }
        #region IMessage Members

        public int ProjectHandle
        {
            get 
            {
                // Always -1; no project handle is ever stored.
                return -1;
            }
        }

        public Guid ObjectGuid
        {
            get 
            { 
                return _objectGuid; 
            }
        }

        public long Position
        {
            get 
            { 
                return _lPosition; 
            }
        }

        public short PositionOffset
        {
            get
            {
                // Offset and length are always 0, so only Position locates the message.
                return 0;
            }
        }

        public short Length
        {
            get
            {
                return 0;
            }
        }

        public string Text
        {
            get { return _stMessage; }
        }

        public Severity Severity
        {
            get 
            {
                return _severity;
            }
        }
        #endregion
    } //Message
    #endregion
} //MyNamespace ENIP
