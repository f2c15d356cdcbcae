// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface IPOUObject3 : IPOUObject2
    {
    }
}
