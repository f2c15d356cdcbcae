// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class DisplayNameLocalizedAttribute : System.Attribute
    {
        public DisplayNameLocalizedAttribute(Type arg0, string arg1)
        {
        }
    }
}
