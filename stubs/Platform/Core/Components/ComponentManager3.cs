// Stand-in for the platform: the component manager of the version that checks profiles with a reporter.
namespace PELTELOR.ElreVia.Core.Components
{
    public class ComponentManager3 : ComponentManager
    {
    }
}
