// Stand-in for the platform's component model: an object told when its injection is complete.
namespace PELTELOR.ElreVia.Core.ComponentModel
{
    public interface IDependencyInjectable
    {
        void InjectionComplete();
    }
}
