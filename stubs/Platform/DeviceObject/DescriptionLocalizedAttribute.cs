// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class DescriptionLocalizedAttribute : Attribute
    {
        public DescriptionLocalizedAttribute(Type arg0, string arg1)
        {
        }
    }
}
