// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemMember
    {
        object Value { get; set; }

        long Id { get; }
    }
}
