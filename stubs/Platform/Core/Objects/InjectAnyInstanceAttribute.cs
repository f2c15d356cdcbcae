// Stand-in for the platform's component model: injects a provider that creates instances by type Guid.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class InjectAnyInstanceAttribute : System.Attribute
    {
    }
}
