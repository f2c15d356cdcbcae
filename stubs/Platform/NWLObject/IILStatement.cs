// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IILStatement : INWLItem
    {
        IOperand Operand { get; set; }

        string PostFix { get; set; }

        string PreFix { get; set; }

        string Operator { get; set; }
    }
}
