// Stand-in for the platform: what dependencies are resolved against: a profile and the plug-in cache.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
    public interface IDependencyResolveContext
    {
        Profile Profile { get; }

        PlugInCache PlugInCache { get; }
    }
}
