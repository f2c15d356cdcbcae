// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.CodeMeter
{
    public class CodeMeterDongle
    {
        public static CodeMeterDongle FindByProductCode(uint firmCode, uint productCode, bool arg2, bool arg3)
        {
            throw new NotImplementedException();
        }

        public static CodeMeterDongle FindByFeatureCode(int arg0, uint uiFirmCode, uint fEATURECODE_ENCRYPT, bool arg3, bool arg4)
        {
            throw new NotImplementedException();
        }
        public byte[] EncryptSim(byte[] arrRandomHashKey, uint uiFirmCode, uint uiProductCode, uint uiOldestKey, out uint uiUnitCounter)
        {
            throw new NotImplementedException();
        }
    }
}
