/*
 * Reads the fixed-size header at the start of a core dump, which holds a two-byte version, one
 * flag byte and two 16-byte identifiers, and exposes the flag bits and identifiers through
 * ICoreDumpHeader.
 */
using System;
using System.IO;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>
    /// handles access to the CoreDump's header...
    /// </summary>
    internal class CoreDumpHeader : ICoreDumpHeader
    {
        private BinaryReader _binReader = null;
        private int _version = 0;
        private byte _flags = 0;
        private Guid _codeId = Guid.Empty;
        private Guid _dataId = Guid.Empty;

        /// <summary>
        /// ctor
        /// </summary>
        internal CoreDumpHeader()
        { }

        /// <summary>
        /// Reads the fields in stream order from the reader's current position, so the reader must
        /// already be positioned at the header.
        /// </summary>
        internal void Load(BinaryReader binReader)
        {
            _binReader = binReader;
            ReadVersion();
            ReadFlags();
            ReadDownloadIds();
        }

        private void ReadVersion()
        {
            byte b1 = _binReader.ReadByte();
            byte b2 = _binReader.ReadByte();
            // The first byte is always the high byte, whatever the byte-order flag says; for
            // example, bytes 0x01, 0x02 give 258.
            _version = b1 << 8;
            _version |= b2;
        }

        private void ReadFlags()
        {
            _flags = _binReader.ReadByte();
        }

        private void ReadDownloadIds()
        {
            _codeId = new Guid(_binReader.ReadBytes(16));
            _dataId = new Guid(_binReader.ReadBytes(16));
        }

        #region ICoreDumpHeader properties

        public bool MotorolaByteOrder
        {
            get { return ((_flags & 0x01) != 0); }
        }
     
        public bool CreatedHaltingOnBreakpoint
        {
            get { return ((_flags & 0x02) != 0); }
        }

        public Guid CodeId
        {
            get { return _codeId; }
        }

        public Guid DataId
        {
            get { return _dataId; }
        }

        #endregion //ICoreDumpHeader properties	
    }
}
