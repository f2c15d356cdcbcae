// Stand-in for the platform (declared from what its callers use): a running CRC-32 (the reflected
// polynomial 0xEDB88320) over values as little endian bytes, strings as their UTF-8 bytes.
using System;
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
    public class CRCSum32
    {
        static readonly uint[] s_table = CreateTable();

        public CRCSum32()
        {
        }

        /// <summary>The CRC-32 of all bytes updated so far.</summary>
        public uint CurrentSum { get; set; }

        public void CRC32Update(string value)
        {
            Update(Encoding.UTF8.GetBytes(value ?? string.Empty));
        }

        public void CRC32Update(byte value)
        {
            Update(new[] { value });
        }

        public void CRC32Update(bool value)
        {
            Update(new[] { (byte)(value ? 1 : 0) });
        }

        public void CRC32Update(int value)
        {
            Update(BitConverter.GetBytes(value));
        }

        public void CRC32Update(long value)
        {
            Update(BitConverter.GetBytes(value));
        }

        public void CRC32Update(ulong value)
        {
            Update(BitConverter.GetBytes(value));
        }

        void Update(byte[] bytes)
        {
            uint crc = ~CurrentSum;
            foreach (byte b in bytes)
                crc = s_table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            CurrentSum = ~crc;
        }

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
    }
}
