// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class EtherCATMessage
    {
        public EtherCATMessage(string strMessage, object warning, Guid objectGuid, int sAFETYPOSITIONID)
        {
        }

        public EtherCATMessage(string sMessage, object error, Guid objectGuid)
        {
        }
    }
}
