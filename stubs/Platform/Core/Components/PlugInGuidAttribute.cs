// Stand-in for the platform's plug-in guid attribute: the guid that names a plug-in assembly.
using System;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Components
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class PlugInGuidAttribute : System.Attribute
    {
        public PlugInGuidAttribute(string stGuid)
        {
            Guid = new Guid(stGuid);
        }

        /// <summary>The attribute of the assembly, or null when it is no plug-in.</summary>
        public static PlugInGuidAttribute FromAssembly(Assembly assembly)
        {
            return (PlugInGuidAttribute)GetCustomAttribute(assembly, typeof(PlugInGuidAttribute));
        }

        public Guid Guid { get; private set; }
    }
}
