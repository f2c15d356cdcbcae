using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Messages;

namespace CodeBase.Messages
{
    /// <summary>
    /// Represents a rich compilation message.
    /// </summary>
    public class Message : IMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Message" /> class for a message that does
        /// not deny saving and points at no source location.
        /// </summary>
        public Message(int projectHandle, Guid objectGuid, string text, Severity severity)
            : this(projectHandle, objectGuid, text, severity, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Message" /> class.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object GUID.</param>
        /// <param name="text">The message text.</param>
        /// <param name="severity">The message severity.</param>
        /// <param name="isDeniedSave">If is true the save project must be denied.</param>
        /// <param name="position">The message position.</param>
        /// <param name="positionOffset">The message position offset.</param>
        /// <param name="length">The message length.</param>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", 
            Justification = "The parameter name is correct.")]
        public Message(int projectHandle, Guid objectGuid, string text, Severity severity, bool isDeniedSave,
            long position = -1, short positionOffset = 0, short length = 0)
        {
            // Position -1 with offset 0 and length 0 are the defaults for a message that points at
            // no source location.
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
            Text = text;
            Severity = severity;
            IsDeniedSave = isDeniedSave;
            Position = position;
            PositionOffset = positionOffset;
            Length = length;
        }

        /// <summary>
        /// Gets the project handle. Will be 0 if this message is a system message.
        /// </summary>
        /// <value>
        /// The project handle.
        /// </value>
        public int ProjectHandle { get; private set; }

        /// <summary>
        /// Gets the object GUID. Will be Guid.Empty if this is a system message.
        /// </summary>
        /// <value>
        /// The object GUID.
        /// </value>
        public Guid ObjectGuid { get; private set; }

        /// <summary>
        /// Gets the message text.
        /// </summary>
        /// <value>
        /// The message text.
        /// </value>
        public string Text { get; private set; }

        /// <summary>
        /// The length of message link
        /// </summary>
        public short Length { get; private set; }

        /// <summary>
        /// The position of message link
        /// </summary>
        public long Position { get; private set; }

        /// <summary>
        /// The offset of message link
        /// </summary>
        public short PositionOffset { get; private set; }

        /// <summary>
        /// Gets the message severity.
        /// </summary>
        /// <value>
        /// The message severity.
        /// </value>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets the value of flag that define whether is to deny the tool to save the current project.
        /// </summary>
        public bool IsDeniedSave { get; private set; }
    }
}
