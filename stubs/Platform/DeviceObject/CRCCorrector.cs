// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class CRCCorrector
    {
        public static void FixCRCs(object objectGuid)
        {
            throw new NotImplementedException();
        }
    }
}
