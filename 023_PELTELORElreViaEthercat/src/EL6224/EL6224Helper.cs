/*
 * Holds the IOLinkIdentParamID constant and converts cycle times in ms to and from a one-byte
 * code. In that code the top two bits select a step size of 0.1, 0.4, 1.6 or 6.4, and the low six
 * bits count steps above that band's base.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat.EL6224
{
    public class EL6224Constants
    {
        public EL6224Constants()
        {}
		
		public static int IOLinkIdentParamID = 1003;
    }

    class EL6224Helper
    {
        public static byte ConvertCycleTimeToByte(decimal cycleTime)
        {
            byte cycleTimeB = 0;
            // Fractions below a step are truncated, so 0.25 gives 2, which reads back as 0.2. For
            // 10, (10 - 6.4) / 0.4 = 9, and OR 0x40 gives 0x49. Anything above 537.6 becomes 0xFF.
            if (cycleTime <= 6.3m)
            {
                cycleTimeB = (byte)(cycleTime / 0.1m);
            }
            else if (cycleTime <= 31.6m)
            {
                cycleTimeB = (byte)((cycleTime - 6.4m) / 0.4m);
                cycleTimeB |= 0x40;
            }
            else if (cycleTime <= 132.8m)
            {
                cycleTimeB = (byte)((cycleTime - 32m) / 1.6m);
                cycleTimeB |= 0x80;
            }
            else if (cycleTime <= 537.6m)
            {
                cycleTimeB = (byte)((cycleTime - 134.4m) / 6.4m);
                cycleTimeB |= 0xC0;
            }
            else   // invalid value
            {
                cycleTimeB = 0xFF;
            }
            return cycleTimeB;
        }

        public static decimal ConvertByteToCycleTime(byte byValue)
        {
            decimal cycleTime = 0.0m;
            // This is the inverse of ConvertCycleTimeToByte. 0x49 has band 0x40 and count 9, so 9
            // * 0.4 + 6.4 = 10.
            if ((byValue & 0xC0) == 0)
            {
                // 0.1 ms stepping
                cycleTime = (byValue & 0x3F) * 0.1m;
            }
            if ((byValue & 0xC0) == 0x40)
            {
                // 0.4 ms stepping
                cycleTime = (byValue & 0x3F) * 0.4m;
                cycleTime += 6.4m;
            }
            if ((byValue & 0xC0) == 0x80)
            {
                // 1.6 ms stepping
                cycleTime = (byValue & 0x3F) * 1.6m;
                cycleTime += 32m;
            }
            if ((byValue & 0xC0) == 0xC0)
            {
                // 6.4 ms stepping
                cycleTime = (byValue & 0x3F) * 6.4m;
                cycleTime += 134.4m;
            }
            return cycleTime;
        }
    }
}
