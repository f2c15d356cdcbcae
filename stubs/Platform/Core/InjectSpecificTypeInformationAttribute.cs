// Stand-in for the platform's component model: injects the type information of one type Guid.
using System;

namespace PELTELOR.ElreVia.Core
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class InjectSpecificTypeInformationAttribute : System.Attribute
    {
        public InjectSpecificTypeInformationAttribute(string stTypeGuid)
        {
            TypeGuid = new Guid(stTypeGuid);
        }

        public Guid TypeGuid { get; private set; }

        public bool Optional { get; set; }
    }
}
