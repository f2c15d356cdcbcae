using System;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors
{
    /// <summary>
    /// A J1939 configuration error of a device: its text, severity and position in the device, and
    /// the language model text that hands it to the compiler as a precompile message of the
    /// device.
    /// </summary>
    public abstract class J1939ErrorBase : IJ1939Error
    {
        private class PositionHelper : IMessagePositionHelper
        {
            /// <summary>
            /// The page in the high half, the position in the page in the low half.
            /// </summary>
            public long EncodePosition(int nPage, int nPosition)
            {
                return ((long)nPage << 32) | (uint)nPosition;
            }
        }

        private static readonly IMessagePositionHelper s_positionHelper = new PositionHelper();

        protected J1939ErrorBase(int nProjectHandle, Guid objectGuid, bool bCompileMessage)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            CompileMessage = bCompileMessage;
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }

        /// <summary>
        /// Whether the error goes to the compiler (else it is only shown).
        /// </summary>
        public bool CompileMessage { get; private set; }

        public IMessagePositionHelper MessagePositionHelper
        {
            get { return s_positionHelper; }
        }

        public abstract string Text { get; }

        public abstract Severity Severity { get; }

        public abstract long Position { get; }

        public string LanguageModel
        {
            get
            {
                string stKind = Severity == Severity.Error ? "error" : Severity == Severity.Warning ? "warning" : "info";
                return string.Format("{{messageguid '{0}'}}\n{{p {1} }}\n{{{2} '{3}' show_precompile}}\n", ObjectGuid, Position, stKind, Text.Replace("'", "$'"));
            }
        }
    }
}
