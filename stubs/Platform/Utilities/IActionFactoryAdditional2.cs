// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IActionFactoryAdditional2 : PELTELOR.ElreVia.Core.Components.IActionFactoryAdditional
    {
    }
}
