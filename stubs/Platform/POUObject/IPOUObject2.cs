// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.POUObject
{
    public interface IPOUObject2 : IPOUObject
    {
    }
}
