// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IOperand : INWLItem
    {
        string OperandExpr { get; set; }

        string Type { get; set; }

        string Comment { get; set; }

        IFlags Flags { get; }
    }
}
