// Stand-in for the licence dongle library (CodeMeter): no dongle is ever attached here, so every
// lookup fails as it does on a machine without the dongle, and no licence check passes.
using System;

namespace PELTELOR.ElreVia.CodeMeter
{
    public class CodeMeterDongle : IDisposable
    {
        private CodeMeterDongle()
        {
        }

        public static CodeMeterDongle FindByProductCode(uint firmCode, uint productCode, bool arg2, bool arg3)
        {
            throw new InvalidOperationException(string.Format("No dongle with the firm code {0} and the product code {1} is attached.", firmCode, productCode));
        }

        public static CodeMeterDongle FindByFeatureCode(int arg0, uint uiFirmCode, uint uiFeatureCode, bool arg3, bool arg4)
        {
            throw new InvalidOperationException(string.Format("No dongle with the firm code {0} and the feature code {1} is attached.", uiFirmCode, uiFeatureCode));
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
