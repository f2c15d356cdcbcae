// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IBP4 : IBP3
    {
        string CodeToExecute { get; set; }

        bool Watchpoint { get; }

        bool IsSet { get; }

        void RemoveWatchVariable(string stExpression);

        IVarRef AddWatchVariable(string stExpression);
    }
}
