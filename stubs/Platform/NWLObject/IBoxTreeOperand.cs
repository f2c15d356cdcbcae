// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeOperand : IBoxTree
    {
        IOperand Operand { get; }
    }
}
