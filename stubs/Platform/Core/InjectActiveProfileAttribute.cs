// Stand-in for the platform's component model: injects the active profile's information.
using System;

namespace PELTELOR.ElreVia.Core
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class InjectActiveProfileAttribute : System.Attribute
    {
    }
}
