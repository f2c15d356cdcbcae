// Stand-in for the platform's CRC-32 (the zip checksum, polynomial 0xEDB88320).
using System;

namespace PELTELOR.ElreVia.Compression.Checksums
{
    public class Crc32
    {
        static readonly uint[] s_table = CreateTable();

        uint _crc;

        static uint[] CreateTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }

        public Crc32()
        {
        }

        /// <summary>The checksum of the bytes so far.</summary>
        public long Value
        {
            get { return _crc; }
            set { _crc = (uint)value; }
        }

        public void Update(byte[] buf, int offset, int count)
        {
            uint c = _crc ^ 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++)
                c = s_table[(c ^ buf[i]) & 0xFF] ^ (c >> 8);
            _crc = c ^ 0xFFFFFFFFu;
        }

        public void Update(byte[] buffer)
        {
            Update(buffer, 0, buffer.Length);
        }

        public void Reset()
        {
            _crc = 0;
        }
    }
}
