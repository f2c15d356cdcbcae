// Stand-in for the platform's component model: marks a class whose single instance the component
// manager creates and hands out under the named interface.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class SystemInterfaceAttribute : System.Attribute
    {
        public SystemInterfaceAttribute()
        {
        }

        public SystemInterfaceAttribute(string stInterface)
        {
            Interface = stInterface;
        }

        public SystemInterfaceAttribute(Type interfaceType)
        {
            Interface = interfaceType.FullName;
        }

        public string Interface { get; set; }
    }
}
