// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
    public class SoftParameterEnumDelimiter
    {
        public static string ToString()
        {
            throw new NotImplementedException();
        }
    }
}
