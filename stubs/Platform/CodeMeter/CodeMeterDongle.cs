// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CodeMeter
{
    public class CodeMeterDongle
    {
        public static PELTELOR.ElreVia.CodeMeter.CodeMeterDongle FindByProductCode(uint firmCode, uint productCode, bool arg2, bool arg3)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.CodeMeter.CodeMeterDongle FindByFeatureCode(int arg0, uint uiFirmCode, uint fEATURECODE_ENCRYPT, bool arg3, bool arg4)
        {
            throw new System.NotImplementedException();
        }
        public byte[] EncryptSim(byte[] arrRandomHashKey, uint uiFirmCode, uint uiProductCode, uint uiOldestKey, out uint uiUnitCounter)
        {
            throw new System.NotImplementedException();
        }
    }
}
