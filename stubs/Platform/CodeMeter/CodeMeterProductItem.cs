// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.CodeMeter
{
    public class CodeMeterProductItem
    {
        public static bool ValidateSignature(byte[] arg0, byte[] abSignature, byte[] pUBLIC_KEY)
        {
            throw new NotImplementedException();
        }
    }
}
