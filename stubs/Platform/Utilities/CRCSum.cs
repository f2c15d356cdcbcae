// Stand-in for the platform's CRC sum of downloads and file transfers: the reflected CRC-32 (polynomial
// 0x04C11DB7), started at all ones and finished with a final inversion.
namespace PELTELOR.ElreVia.Utilities
{
    public class CRCSum
    {
        private static readonly uint[] s_table = CreateTable();
        private uint _uiSum = 0xFFFFFFFF;

        public void CRC32Update(byte[] byBuffer, int nSize)
        {
            for (int i = 0; i < nSize; i++)
                _uiSum = (_uiSum >> 8) ^ s_table[(_uiSum & 0xFF) ^ byBuffer[i]];
        }

        public uint CRC32Finish(byte[] byBuffer, int nSize)
        {
            CRC32Update(byBuffer, nSize);
            _uiSum ^= 0xFFFFFFFF;
            return _uiSum;
        }

        private static uint[] CreateTable()
        {
            uint[] table = new uint[256];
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
