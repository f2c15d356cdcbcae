// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProjectManager
    {
        PELTELOR.ElreVia.Core.IProject CurrentElreViaProject { get; }
    }
}
