// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IOperand : INWLItem
    {
        IFlags Flags { get; }

        string Comment { get; set; }
    }
}
