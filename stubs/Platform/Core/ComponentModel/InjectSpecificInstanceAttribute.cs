// Stand-in for the platform's component model: injects a provider of the instance of one type Guid.
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class InjectSpecificInstanceAttribute : System.Attribute
    {
        public InjectSpecificInstanceAttribute(string stTypeGuid)
        {
            TypeGuid = new Guid(stTypeGuid);
        }

        public Guid TypeGuid { get; private set; }

        public bool Shared { get; set; }

        public bool Optional { get; set; }
    }
}
