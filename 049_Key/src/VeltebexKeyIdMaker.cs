/*
 * Computes the 16-bit IDs used for products and versions: a reflected CRC with a fixed polynomial,
 * matching LicenseKey's GetCRC for the same polynomial.
 */
namespace Key
{
    public static class VeltebexKeyIdMaker
    {
        #region Public Methods
        public static ushort GetId(string value)
        {
            const ushort polynomial = 0x0000A081;
            return CRCCalc(value, polynomial);
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Starts at zero, so an empty string gives 0. Each character's full 16-bit value is mixed
        /// in first; then, eight times per character, dividing by two shifts right and the
        /// polynomial is XORed in whenever the bit shifted out was 1.
        /// </summary>
        private static ushort CRCCalc(string inputValue, ushort polynomial)
        {
            ushort residue = 0;
            foreach (var currentChar in inputValue)
            {
                ushort working = currentChar;
                residue ^= working;
                for (var divisionIndex = 0; divisionIndex < 8; divisionIndex++)
                {
                    working = (ushort)(residue & 1);
                    if (working == 1)
                    {
                        residue = (ushort)(residue / 2);
                        residue ^= polynomial;
                    }
                    else
                    {
                        residue = (ushort)(residue / 2);
                    }
                }
            }

            return residue;
        }
        #endregion Private Methods
    }
}
