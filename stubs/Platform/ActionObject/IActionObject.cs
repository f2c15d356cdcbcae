// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ActionObject
{
    public interface IActionObject
    {
        object Implementation { get; }
    }
}
