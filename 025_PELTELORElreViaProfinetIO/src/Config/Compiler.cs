/*
 * Defines the message that carries a compile error or warning for one device, plus fixed position
 * values for such messages. CompileError is filled once through its internal constructor and then
 * only read through its IMessage properties. It stores the device id, text, severity, related
 * object id and position. ProjectHandle, PositionOffset and Length are not stored and always
 * return the same constants. CompileErrorPos gives named positions that callers can pass as the
 * position argument.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    #region Compile error for custom compiler (and post-compile)
    [TypeGuid("{D5547AAF-8F86-4083-8922-B7CE3538DF7B}")]
    internal class CompileError : IMessage
    {
        #region ------------------------- constructors -------------------------

        /// <summary>
        /// Leaves every field at its default: empty Guids, null text and position 0.
        /// </summary>
        private CompileError()
        {
        }

        /// <param name="masterGuid">Global object id of device that warning belongs to</param>
        /// <param name="message">Warning text</param>
        /// <param name="severity">Message severity</param>
        /// <param name="objectGuid">Global object id of related profinet object</param>
        /// <param name="position"> File offset of related profinet object</param>
        internal CompileError(Guid masterGuid, string message, Severity severity, Guid objectGuid, long position)
        {
            this.masterGuid = masterGuid;
            this.message = message;
            this.severity = severity;
            this.objectGuid = objectGuid;
            this.position = position;
        }

        #endregion ------------------- constructors -------------------

        #region ------------------------- properties -------------------------

        public Guid MasterGuid
        {
            get { return masterGuid; }
        }

        /// <summary>
        /// Fixed at -1 for every instance; the constructor takes no project handle.
        /// </summary>
        public int ProjectHandle
        {
            get { return -1; }
        }

        public Guid ObjectGuid
        {
            get { return this.objectGuid; }
        }

        public long Position
        {
            get { return position; }
        }

        /// <summary>
        /// PositionOffset and Length below are both fixed at 0 and do not depend on the position
        /// passed in.
        /// </summary>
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
            get { return this.message; }
        }

        public Severity Severity
        {
            get { return this.severity; }
        }
        #endregion ------------------- properties -------------------

        #region ------------------- Fields -----------------------------

        /// <summary>
        /// Assigned only in the internal constructor; no member changes them afterwards.
        /// </summary>
        Guid masterGuid;
        Guid objectGuid;
        string message;
        Severity severity;
        long position;

        #endregion

    }
    #endregion

    /// <summary>
    /// Positions used for compile errors.
    /// </summary>
    internal class CompileErrorPos
    {
        /// <summary>
        /// 0x100000001 is 4294967297, one more than the largest unsigned 32-bit value; StationName
        /// is the next value, 4294967298.
        /// </summary>
        internal const long IP = 0x100000001L;
        internal const long StationName = 0x100000002L;
    }
}
