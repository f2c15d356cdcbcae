// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeOperand : PELTELOR.ElreVia.NWLObject.INWLItem
    {
        PELTELOR.ElreVia.Core.LanguageModel.IOperand Operand { get; }

        object Id { get; }
    }
}
