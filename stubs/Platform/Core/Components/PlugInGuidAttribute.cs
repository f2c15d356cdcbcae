// Stand-in for the platform: the guid that names a plug-in assembly.
using System;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Components
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class PlugInGuidAttribute : System.Attribute
    {
        public PlugInGuidAttribute(string guid)
        {
            Guid = new Guid(guid);
        }

        public Guid Guid { get; private set; }

        /// <summary>The attribute of the assembly, or null when it has none.</summary>
        public static PlugInGuidAttribute FromAssembly(Assembly assembly)
        {
            return (PlugInGuidAttribute)System.Attribute.GetCustomAttribute(assembly, typeof(PlugInGuidAttribute), false);
        }
    }
}
