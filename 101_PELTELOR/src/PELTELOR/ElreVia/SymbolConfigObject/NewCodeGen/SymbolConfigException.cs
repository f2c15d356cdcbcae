using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>An error that stops the generation of the symbol configuration, with its severity.</summary>
    internal class SymbolConfigException : Exception
    {
        internal readonly Severity Severity;

        internal SymbolConfigException(string message, Severity severity)
            : base(message)
        {
            Severity = severity;
        }
    }

    /// <summary>A fatal error of the generation: the symbol configuration cannot be compiled.</summary>
    internal sealed class SymbolConfigFatalCompilationErrorException : SymbolConfigException
    {
        internal SymbolConfigFatalCompilationErrorException(string message)
            : base(message, Severity.FatalError)
        {
        }

        internal SymbolConfigFatalCompilationErrorException(string message, Severity severity)
            : base(message, severity)
        {
        }
    }
}
