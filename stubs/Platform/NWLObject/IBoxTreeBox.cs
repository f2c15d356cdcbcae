// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeBox : IBoxTree
    {
        string BoxType { get; set; }

        Operator CallType { get; }

        IOperand Instance { get; }

        IInputParams InputParams { get; }

        IOutputParams OutputParams { get; }

        IOutputs Outputs { get; }

        IBoxTree[] InputItemList { get; }

        void InsertInputItem(int i, IBoxTree item);

        void RemoveInputItem(int i);

        void AppendInputItem(IBoxTree item);
    }
}
