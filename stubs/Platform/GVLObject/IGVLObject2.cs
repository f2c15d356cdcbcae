// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.GVLObject
{
    public interface IGVLObject2 : PELTELOR.ElreVia.GVLObject.IGVLObject
    {
        PELTELOR.ElreVia.GVLObject.INetVarProperties NetVarProperties { get; set; }

        PELTELOR.ElreVia.GVLObject.INetVarProperties CreateNetVarProperties();
    }
}
