using System;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>
    /// Contains the lookup table for the CRC check
    /// </summary>
    internal class CRCTable
    {
        /// <summary>
        /// Every construction refills the shared static table, which always gives the same values.
        /// </summary>
        internal CRCTable()
        {
            CRC32Init();
        }

        #region Public Properties

        public UInt32 this[UInt32 i]
        {
            get { return CRCTab[i]; }
            set { CRCTab[i] = value; }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// The table is static and shared by all instances, holding one entry for each possible
        /// byte value, 256 in all.
        /// </summary>
        private static UInt32[] CRCTab = new UInt32[0x100];

        #endregion

        #region Private Methods

        /// <summary>
        /// Method to calculate a 32 Bit table for CRC
        /// </summary>
        private void CRC32Init()
        {
            // This is the standard CRC-32 polynomial in normal form. Bit-reversing the index
            // before the loop and the result after it gives the reflected table used by the
            // right-shifting update.
            uint SwapA = 0x04c11db7;
            uint SwpVar0;
            uint I = 0;
            int J;

            do
            {
                // The reversed index is placed in the top byte so that eight shifts push every one
                // of its bits through the polynomial.
                SwpVar0 = Reverse(I, 8) << 24;
                for (J = 0; J < 8; J++)
                {
                    if ((SwpVar0 & 0x80000000) != 0)
                    {
                        SwpVar0 = (SwpVar0 << 1) ^ SwapA;
                    }
                    else
                    {
                        SwpVar0 <<= 1;
                    }
                }
                CRCTab[I] = Reverse(SwpVar0, 32);
                I++;
            } while (I < 0x100);
        }

        /// <summary>
        /// Method to flip the bits ("Mirror")
        /// </summary>
        /// <param name="uiValue">Value to be "mirrord"</param>
        /// <param name="iBits">Number of bits to be changed</param>
        /// <returns>"mirrord" number</returns>
        private static UInt32 Reverse(UInt32 uiValue, int iBits)
        {
            uint SwpVar0 = 0;
            int I;
            for (I = 0; I < iBits; I++)
            {
                // The low iBits of the value are mirrored and higher bits are dropped; for
                // example, Reverse(1, 8) is 0x80.
                SwpVar0 = (SwpVar0 << 1) | ((uiValue >> I) & 1);
            }
            return (SwpVar0);
        }
        #endregion
    }

    /// <summary>
    /// Class for checking the integrity of downloads
    /// </summary>
    public class CRCSum
    {
        /// <summary>
        /// #DEFAULT CONSTRUCTOR
        /// </summary>
        public CRCSum()
        {
        }

        #region Public Methods

        /// <summary>
        /// Hashing of the downloaded data
        /// </summary>
        /// <param name="bBuffer">byte array</param>
        /// <param name="iSize">count of bytes to hash</param>
        /// <returns>the resulting hash</returns>
        public uint CRC32Finish(byte[] bBuffer, int iSize)
        {
            // The final XOR with 0xFFFFFFFF is applied to the running sum itself, so after a
            // finish this instance can't be updated further or finished again with a correct
            // result.
            CRC32Update(bBuffer, iSize);
            uiCRCSum ^= 0xFFFFFFFF;
            return uiCRCSum;
        }

        /// <summary>
        /// updating the internal Hash with the data stream
        /// </summary>
        /// <param name="bBuffer">byte array</param>
        /// <param name="iSize">count of bytes to hash</param>
        public void CRC32Update(byte[] bBuffer, int iSize)
        {
            int BufIdx = 0;
            // Bytes are read from index 0 up to iSize; an iSize larger than the buffer throws
            // IndexOutOfRangeException, and zero or a negative value leaves the sum unchanged.
            while (iSize-- > 0)
            {
                // Reflected table-driven step: the low byte of the sum, XORed with the data byte,
                // selects the table entry, and the rest of the sum moves down eight bits.
                uiCRCSum = (uiCRCSum >> 8) ^ _crcTable[(uiCRCSum & 0xff) ^ bBuffer[BufIdx]];
                BufIdx++;
            }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Starting at all ones means leading zero bytes still change the checksum.
        /// </summary>
        private uint uiCRCSum = 0xFFFFFFFF;

        /// <summary>
        /// instance of the class containing look up table
        /// </summary>
        private static CRCTable _crcTable = new CRCTable();

        #endregion

        #region Unused Methods

        /// <summary>
        /// method to (big) swap some bits
        /// </summary>
        /// <param name="uiValue">value to be "swapped"</param>
        /// <returns>"swapped" number</returns>
        private uint SWAP32u(uint uiValue)
        {
            /* 1 isb to msb
               2 isb to 'lsb+1'
               3 'msb-1' to msb
               4 'msb-1' to 'lsb+1' */
            return
                     ((uiValue & 0xff000000) >> 24) |
                     ((uiValue & 0xff0000) >> 8) |
                     ((uiValue & 0xff00) << 8) |
                     ((uiValue & 0xff) << 24);
        }

        #endregion
    }
}
