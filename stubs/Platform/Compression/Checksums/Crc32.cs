// Stand-in for the platform's compression library: the CRC-32 checksum of zip files
// (polynomial 0xEDB88320).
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
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }

        public long Value
        {
            get { return _crc; }
            set { _crc = (uint)value; }
        }

        public void Update(byte[] buf, int offset, int count)
        {
            uint c = ~_crc;
            for (int i = offset; i < offset + count; i++)
                c = s_table[(c ^ buf[i]) & 0xFF] ^ (c >> 8);
            _crc = ~c;
        }

        /// <summary>A whole byte array, or one byte given as a number.</summary>
        public void Update(object buffer)
        {
            byte[] bytes = buffer as byte[];
            if (bytes != null)
                Update(bytes, 0, bytes.Length);
            else
                Update(new[] { Convert.ToByte(Convert.ToInt32(buffer) & 0xFF) }, 0, 1);
        }

        public void Reset()
        {
            _crc = 0;
        }
    }
}
