// Stand-in for the platform (declared from what its callers use).
using System;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Components
{
    public class PlugInGuidAttribute
    {
        public static IFromAssembly FromAssembly(Assembly arg0)
        {
            throw new NotImplementedException();
        }
        public Guid Guid { get; set; }
    }
}
