// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IOperand : PELTELOR.ElreVia.NWLObject.INWLItem
    {
        PELTELOR.ElreVia.Core.Objects.IFlags Flags { get; }

        string OperandExpr { get; set; }

        string Comment { get; set; }

        object Id { get; }
    }
}
