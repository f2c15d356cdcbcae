// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class ComponentManager3
    {
        public ComponentManager3()
        {
        }
        public void InitializePlugInCache(object arg0)
        {
            throw new NotImplementedException();
        }
    }
}
