// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Components
{
    public class ComponentManager5 : ComponentManager
    {
        public ComponentManager5()
        {
        }
    }
}
