// Stand-in for the platform's licence dongle access (declared from what its callers use): there is
// no dongle on this machine, so no dongle is ever found and no licence is granted.
using System;

namespace PELTELOR.ElreVia.CodeMeter
{
    public class CodeMeterDongle : IDisposable
    {
        public static CodeMeterDongle FindByProductCode(uint firmCode, uint productCode, bool arg2, bool arg3)
        {
            throw new InvalidOperationException("No dongle with the license is attached to this machine.");
        }

        public static CodeMeterDongle FindByFeatureCode(int arg0, uint uiFirmCode, uint fEATURECODE_ENCRYPT, bool arg3, bool arg4)
        {
            throw new NotImplementedException();
        }
        public byte[] EncryptSim(byte[] arrRandomHashKey, uint uiFirmCode, uint uiProductCode, uint uiOldestKey, out uint uiUnitCounter)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }
    }
}
