// Stand-in for the platform's zip library: the CRC-32 checksum of zip entries (polynomial 0xEDB88320).
using System;

namespace PELTELOR.ElreVia.Compression.Checksums
{
    public class Crc32
    {
        static readonly uint[] TABLE = CreateTable();

        uint _crc;

        static uint[] CreateTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }

        /// <summary>The checksum of what was added since the last reset.</summary>
        public long Value
        {
            get { return _crc; }
            set { _crc = (uint)value; }
        }

        public void Update(byte[] buffer, int offset, int count)
        {
            uint crc = _crc ^ 0xFFFFFFFF;
            for (int i = offset; i < offset + count; i++)
                crc = TABLE[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
            _crc = crc ^ 0xFFFFFFFF;
        }

        /// <summary>Adds one byte: the low 8 bits of the value.</summary>
        public void Update(int value)
        {
            Update(new[] { (byte)value }, 0, 1);
        }

        public void Update(byte[] buffer)
        {
            Update(buffer, 0, buffer.Length);
        }

        public void Reset()
        {
            _crc = 0;
        }
        static readonly uint[] s_table = CreateTable();
    }
}
