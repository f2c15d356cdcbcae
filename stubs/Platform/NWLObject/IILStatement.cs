// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    public interface IILStatement : PELTELOR.ElreVia.NWLObject.INWLItem
    {
        PELTELOR.ElreVia.Core.Objects.Operand Operand { get; set; }

        string PostFix { get; set; }

        string PreFix { get; set; }

        string Operator { get; set; }

        int Id { get; set; }
    }
}
