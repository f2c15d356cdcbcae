using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>A configured signature or variable that the compiled application no longer has.</summary>
    internal sealed class SymbolConfigConsistencyProblem
    {
        internal readonly string Message;
        internal readonly long Position;
        internal readonly Severity Severity;

        internal SymbolConfigConsistencyProblem(string message, Severity severity)
        {
            Message = message;
            Severity = severity;
        }
    }
}
