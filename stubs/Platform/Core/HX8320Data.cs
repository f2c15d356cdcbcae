// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class HX8320Data
    {
        public bool VerifyPowerSupplyPosition()
        {
            throw new System.NotImplementedException();
        }
    }
}
