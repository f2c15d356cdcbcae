// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class ComponentManager4 : PELTELOR.ElreVia.Core.Components.ComponentManager
    {
        public ComponentManager4()
        {
        }
    }
}
