// Stand-in for the platform's component model: injects a lookup of type information by type Guid.
using System;

namespace PELTELOR.ElreVia.Core
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class InjectAnyTypeInformationAttribute : System.Attribute
    {
    }
}
