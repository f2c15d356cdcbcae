// A message of the visual element
// repository, optionally tied to a position in an object of a project.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Instances cannot be changed: every field is readonly and set only by the constructors. The
    /// constructors chain, so each longer overload first runs the shorter one.
    /// </summary>
    public class VisualElementRepositoryMessage : IMessage
    {
        private readonly string _stText;
        private readonly Severity _severity;
        /// <summary>
        /// Without position data, a message reports ProjectHandle -1, ObjectGuid Guid.Empty,
        /// Position -1 and PositionOffset -1. Only the constructors that take those values replace
        /// these defaults.
        /// </summary>
        private readonly int _nProjectHandle = -1;
        private readonly Guid _objectGuid = Guid.Empty;
        private readonly long _lPosition = -1;
        private readonly short _sPositionOffset = -1;
        /// <summary>
        /// _sLength has no initializer, so Length is 0 unless the seven-argument constructor is
        /// used. The other position fields default to -1 instead.
        /// </summary>
        private readonly short _sLength;

        /// <summary>
        /// The text-only form gives the message Severity.Information.
        /// </summary>
        public VisualElementRepositoryMessage(string stText)
            : this(stText, Severity.Information)
        {
        }

        public VisualElementRepositoryMessage(string stText, Severity severity)
        {
            _stText = stText;
            _severity = severity;
        }

        public VisualElementRepositoryMessage(string stText, Severity severity, int nProjectHandle, Guid objectGuid)
            : this(stText, severity)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        /// <summary>
        /// Example: new VisualElementRepositoryMessage(t, s, 3, g, 120) gives ProjectHandle 3 and
        /// Position 120, but PositionOffset stays -1 and Length stays 0.
        /// </summary>
        public VisualElementRepositoryMessage(string stText, Severity severity, int nProjectHandle, Guid objectGuid, long lPosition)
            : this(stText, severity, nProjectHandle, objectGuid)
        {
            _lPosition = lPosition;
        }

        public VisualElementRepositoryMessage(string stText, Severity severity, int nProjectHandle, Guid objectGuid, long lPosition, short sPositionOffset, short sLength)
            : this(stText, severity, nProjectHandle, objectGuid, lPosition)
        {
            _sPositionOffset = sPositionOffset;
            _sLength = sLength;
        }

        public string Text { get { return _stText; } }

        public Severity Severity { get { return _severity; } }

        public int ProjectHandle { get { return _nProjectHandle; } }

        public Guid ObjectGuid { get { return _objectGuid; } }

        public long Position { get { return _lPosition; } }

        public short PositionOffset { get { return _sPositionOffset; } }

        public short Length { get { return _sLength; } }

        /// <summary>
        /// ToString returns only the text, so severity and position are lost when the message is
        /// shown as a plain string.
        /// </summary>
        public override string ToString()
        {
            return _stText;
        }
    }
}
