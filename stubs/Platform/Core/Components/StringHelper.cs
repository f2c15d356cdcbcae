// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class StringHelper
    {
        public static object GetOnlineStateString(object onlineApplication, object instancePath)
        {
            throw new NotImplementedException();
        }
    }
}
