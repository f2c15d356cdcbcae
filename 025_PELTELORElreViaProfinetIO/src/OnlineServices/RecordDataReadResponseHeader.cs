/*
 * Parses the fixed-size header at the front of a record read response into status, command, API,
 * length and addressing fields. Read takes the fields one after another from a ByteData cursor, so
 * the reader is left just past the header, ready for whatever follows.
 */
using System;

using PELTELOR.ElreVia.ProfinetIO.Scan;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
    class RecordDataReadResponseHeader
    {
        /// <summary>
        /// Five 32-bit fields give 20 bytes and six 16-bit fields, counting the trailing one that
        /// is read and dropped, give 12 bytes, for 32 in all.
        /// </summary>
        public const uint HEADER_LENGTH = 32;

        #region Properties
        private uint _Status;
        public uint Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        private uint _Cmd;
        public uint Cmd
        {
            get { return _Cmd; }
            set { _Cmd = value; }
        }

        private uint _Pnio;
        public uint Pnio
        {
            get { return _Pnio; }
            set { _Pnio = value; }
        }

        private uint _API;
        public uint API
        {
            get { return _API; }
            set { _API = value; }
        }

        private uint _DataLength;
        public uint DataLength
        {
            get { return _DataLength; }
            set { _DataLength = value; }
        }

        private ushort _Slot;
        public ushort Slot
        {
            get { return _Slot; }
            set { _Slot = value; }
        }

        private ushort _SubSlot;
        public ushort SubSlot
        {
            get { return _SubSlot; }
            set { _SubSlot = value; }
        }

        private ushort _Index;
        public ushort Index
        {
            get { return _Index; }
            set { _Index = value; }
        }

        private ushort _AddVal1;
        public ushort AddVal1
        {
            get { return _AddVal1; }
            set { _AddVal1 = value; }
        }

        private ushort _AddVal2;
        public ushort AddVal2
        {
            get { return _AddVal2; }
            set { _AddVal2 = value; }
        }
        #endregion

        /// <summary>
        /// The reads must stay in field order: ByteData advances on every read, so moving one call
        /// would shift every later field.
        /// </summary>
        internal static RecordDataReadResponseHeader Read(ByteData byteData)
        {
            RecordDataReadResponseHeader header = new RecordDataReadResponseHeader();
            header.Status = byteData.ReadUInt32();
            header.Cmd = byteData.ReadUInt32();
            header.Pnio = byteData.ReadUInt32();
            header.API = byteData.ReadUInt32();
            header.DataLength = byteData.ReadUInt32();
            header.Slot = byteData.ReadUInt16();
            header.SubSlot = byteData.ReadUInt16();
            header.Index = byteData.ReadUInt16();
            header.AddVal1 = byteData.ReadUInt16();
            header.AddVal2 = byteData.ReadUInt16();
            // This read only moves the cursor past the last two bytes, so the total consumed
            // matches HEADER_LENGTH.
            byteData.ReadUInt16(); // unused

            return header;
        }

    }
}
