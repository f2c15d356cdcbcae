// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class MandatoryAttribute : Attribute
    {
        public MandatoryAttribute(object arg0)
        {
        }
    }
}
