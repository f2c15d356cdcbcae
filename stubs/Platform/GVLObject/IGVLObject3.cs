// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.GVLObject
{
    public interface IGVLObject3 : PELTELOR.ElreVia.GVLObject.IGVLObject2
    {
        object Interface { get; }
    }
}
