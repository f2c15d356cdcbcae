// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IOutputs
    {
        IOperand[] List { get; }

        void InsertOutputItem(int i, object op);

        void RemoveOutputItem(int i);

        void AppendOutputItem(Operand opRight);
        bool Any(Action<object> arg0);
    }
}
