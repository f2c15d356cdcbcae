// Stand-in for the platform: the plug-in a type belongs to.
namespace PELTELOR.ElreVia.Core.Components
{
    public class OwningPlugInComponent
    {
        public OwningPlugInComponent(PlugInName plugInName)
        {
            PlugInName = plugInName;
        }

        public PlugInName PlugInName { get; private set; }
    }
}
