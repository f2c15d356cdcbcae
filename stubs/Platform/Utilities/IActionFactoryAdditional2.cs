// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IActionFactoryAdditional2 : IActionFactoryAdditional
    {
    }
}
