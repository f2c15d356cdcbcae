// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.TargetProfile
{
    public class AlarmConfigurationChildObject
    {
        public static bool IsValidObjectName(string stName)
        {
            throw new NotImplementedException();
        }
    }
}
