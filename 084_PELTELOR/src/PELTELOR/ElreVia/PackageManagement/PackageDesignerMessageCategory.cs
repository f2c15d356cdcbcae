using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// Information about the message category for PackageDesigner messages
    /// </summary>
    [TypeGuid("{8798C11D-15BA-4EC2-A4C8-BCB8F2D59A48}")]
    public class PackageDesignerMessageCategory : IMessageCategory
    {
        /// <summary>
        /// Gets the message category singleton instance
        /// </summary>
        public static readonly IMessageCategory Singleton = new PackageDesignerMessageCategory();

        #region IMessageCategory Members

        /// <summary>
        /// No icon is supplied for this category; the getter always returns null.
        /// </summary>
        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// The category name is read from the Properties resources on each access.
        /// </summary>
        public string Text
        {
            get { return Properties.Resources.MessageCategoryName; }
        }

        #endregion
    }

    /// <summary>
    /// Information about a message in the MessageCategory of PackageDesigner.
    /// </summary>
    public class PackageDesignerMessage : IMessage
    {
        #region Fields

        string _stMessage;
        Severity _severity;
             
        #endregion

        #region Constructor

        /// <summary>
        /// Erzeugt eine Instanz von Message mit der angegebenen Nachricht-Severity und der angegebenen Nachricht
        /// </summary>
        /// <param name="severity">Severity der Nachricht</param>
        /// <param name="stMessage">Text der Nachricht</param>
        public PackageDesignerMessage(Severity severity, string stMessage)
        {
            // The text is stored as given; null is not rejected.
            _stMessage = stMessage;
            _severity = severity;
        }

        #endregion

        #region IMessage-Member

        /// <summary>
        /// These messages are not tied to a project, object or source position, so handle, GUID,
        /// position, offset and length are always zero or empty.
        /// </summary>
        public int ProjectHandle
        {
            get { return 0; }
        }

        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }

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

        /// <summary>
        /// Text and severity stay writable after construction.
        /// </summary>
        public string Text
        {
            get { return _stMessage; }
            set { _stMessage = value; }
        }

        public Severity Severity
        {
            get { return _severity; }
            set { _severity = value; }
        }
             
        #endregion
    }
}
