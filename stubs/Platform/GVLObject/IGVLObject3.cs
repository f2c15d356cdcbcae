// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.GVLObject
{
    public interface IGVLObject3 : IGVLObject2
    {
    }
}
