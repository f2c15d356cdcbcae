// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IStoreDiagnosticVariable
    {
        bool IsSeparateDiagnosticVariables { get; }

        void NeedUpdate();

        void Add(IDiagnosticVariable diagnosticVariable);
    }
}
