// Stand-in for the platform's component model: injects a provider of an instance of every type that implements an interface.
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class InjectMultipleInstancesAttribute : System.Attribute
    {
        public bool Shared { get; set; }

        public bool Optional { get; set; }
    }
}
