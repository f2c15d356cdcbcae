// Stand-in for the platform: a dependency of a plug-in, resolved against a profile.
namespace PELTELOR.ElreVia.Core.ComponentModel
{
    public interface IDependency
    {
        string ToString(bool bVerbose);

        DependencyResolveResult Resolve(IDependencyResolveContext context);
    }
}
