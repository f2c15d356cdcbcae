// Stand-in for the platform: what a dependency bag's service provider answers when the service is
// not there.
namespace PELTELOR.ElreVia.Core
{
    public enum ServiceNotAvailableBehavior
    {
        Throw,
        DeferToNull
    }
}
