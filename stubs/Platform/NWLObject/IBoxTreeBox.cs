// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeBox : PELTELOR.ElreVia.NWLObject.INWLItem
    {
        string BoxType { get; set; }

        PELTELOR.ElreVia.Core.LanguageModel.Operator CallType { get; }

        long Id { get; }

        PELTELOR.ElreVia.NWLObject.INWLItem Instance { get; }

        PELTELOR.ElreVia.NWLObject.IOutputParams OutputParams { get; }

        PELTELOR.ElreVia.NWLObject.IInputParams InputParams { get; }

        PELTELOR.ElreVia.NWLObject.IOutputs Outputs { get; }

        PELTELOR.ElreVia.NWLObject.IBoxTree[] InputItemList { get; }

        object Flags { get; }

        void InsertInputItem(int i, object op);

        void RemoveInputItem(int i);

        void AppendInputItem(PELTELOR.ElreVia.Core.Objects.BoxTreeOperand op);
    }
}
