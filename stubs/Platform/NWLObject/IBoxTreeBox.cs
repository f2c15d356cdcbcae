// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeBox : INWLItem
    {
        string BoxType { get; set; }

        Operator CallType { get; }

        INWLItem Instance { get; }

        IOutputParams OutputParams { get; }

        IInputParams InputParams { get; }

        PELTELOR.ElreVia.NWLObject.IOutputs Outputs { get; }

        IBoxTree[] InputItemList { get; }

        object Flags { get; }

        void InsertInputItem(int i, object op);

        void RemoveInputItem(int i);

        void AppendInputItem(BoxTreeOperand op);
    }
}
