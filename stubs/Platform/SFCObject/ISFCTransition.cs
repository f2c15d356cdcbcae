// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCTransition : PELTELOR.ElreVia.SFCObject.ISFCElement
    {
        string VariableName { get; }

        PELTELOR.ElreVia.SFCObject.ISFCAttribute Name { get; }

        long Id { get; set; }
    }
}
