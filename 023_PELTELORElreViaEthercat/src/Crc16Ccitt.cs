using System;

namespace PELTELOR.ElreVia.Ethercat {
    public class Crc16Ccitt {
        internal static readonly int POLYNOM_EL6900 = 0x4EAB;
        internal static readonly int POLYNOM_EL6910 = 0x1011B;

        /// <summary>
        /// Computes the checksum bytes of a given byte arry
        /// </summary>
        /// <param name="byBuffer">byte buffer</param>
        /// <param name="nPolynom"></param>
        /// <param name="nInitialValue">initial CRC value</param>
        /// <param name="nLength">number of bytes to process</param>
        /// <returns></returns>
        public byte[] ComputeChecksumBytes(byte[] byBuffer, int nPolynom, int nInitialValue, int nLength) {
            // State is reset on each call, so one instance can be reused but not shared across
            // threads.
            _nPolynom = nPolynom;
            _nCRC16 = nInitialValue;

            // Only the first nLength bytes count; nLength beyond the buffer length throws.
            for (int i = 0; i < nLength; i++)
                Update(byBuffer[i]);

            // Only the low 16 bits are kept, and they come out in the machine byte order,
            // little-endian on usual Windows hosts.
            return BitConverter.GetBytes((ushort)(_nCRC16));
        }

        internal void Update(byte by) {
            for (int i = 0; i < 8; i++) {
                // Bits are fed most significant first, so bit 7 of each byte enters the register
                // before bit 0.
                Boolean bit = ((by >> (7 - i) & 1) == 1);
                Boolean bMSB = ((_nCRC16 >> 15 & 1) == 1);

                // Shifting an int lets the register grow past 16 bits; the mask after the loop
                // trims it back.
                _nCRC16 <<= 1;

                if (bMSB ^ bit) {
                    _nCRC16 ^= _nPolynom;
                }
            }
            // With the 0x1011B polynom bit 16 is also flipped, so this mask is what keeps the
            // register 16 bits wide.
            _nCRC16 &= 0xFFFF;
        }

        private int _nCRC16;
        private int _nPolynom;
    }
}
