// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCAttribute
    {
        PELTELOR.ElreVia.Utilities.IValue Value { get; }

        object AttributeId { get; }

        object IdParent { get; }

        long Id { get; }
    }
}
