// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCJump : PELTELOR.ElreVia.SFCObject.ISFCElement
    {
        PELTELOR.ElreVia.SFCObject.ISFCAttribute Name { get; }

        long Id { get; set; }

        object IdParent { get; }
    }
}
