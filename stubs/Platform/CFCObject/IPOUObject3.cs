// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public interface IPOUObject3 : PELTELOR.ElreVia.POUObject.IPOUObject2
    {
        object Implementation { get; }
    }
}
