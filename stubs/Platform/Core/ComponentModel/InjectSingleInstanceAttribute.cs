// Stand-in for the platform's component model: injects a provider of the one instance of a type.
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class InjectSingleInstanceAttribute : System.Attribute
    {
        public bool Shared { get; set; }

        public bool Optional { get; set; }
    }
}
