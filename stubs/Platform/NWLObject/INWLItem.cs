// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    public interface INWLItem
    {
        int Id { get; set; }
        string OperandExpr { get; set; }

        string Type { get; set; }
    }
}
