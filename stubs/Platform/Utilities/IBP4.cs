// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IBP4 : PELTELOR.ElreVia.Core.IBP3
    {
        string CodeToExecute { get; set; }

        bool Watchpoint { get; }

        bool IsEnabled { get; }

        bool IsSet { get; }

        void RemoveWatchVariable(string stExpression);

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef AddWatchVariable(string stExpression);
    }
}
