// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class CoreDumpCommandHelper
    {
        public static Version GetRuntimeVersion(object applicationGuid)
        {
            throw new NotImplementedException();
        }
    }
}
