// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    public interface IOutputs
    {
        PELTELOR.ElreVia.Core.LanguageModel.IOperand[] List { get; }

        void InsertOutputItem(int i, object op);

        void RemoveOutputItem(int i);

        void AppendOutputItem(PELTELOR.ElreVia.Core.Objects.Operand opRight);
        bool Any(System.Action<object> arg0);
    }
}
