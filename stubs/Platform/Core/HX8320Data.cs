// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class HX8320Data
    {
        public bool VerifyPowerSupplyPosition()
        {
            throw new NotImplementedException();
        }
    }
}
