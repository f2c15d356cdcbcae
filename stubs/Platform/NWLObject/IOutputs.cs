// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IOutputs
    {
        IOperand[] List { get; }

        void InsertOutputItem(int i, IOperand op);

        void RemoveOutputItem(int i);

        void AppendOutputItem(IOperand op);
    }
}
