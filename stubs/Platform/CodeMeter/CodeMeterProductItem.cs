// Stand-in for the platform's licence container access: it holds no licence, so it validates no
// signature.
using System;

namespace PELTELOR.ElreVia.CodeMeter
{
    public class CodeMeterProductItem
    {
        public static bool ValidateSignature(byte[] arg0, byte[] abSignature, byte[] pUBLIC_KEY)
        {
            return false;
        }
    }
}
