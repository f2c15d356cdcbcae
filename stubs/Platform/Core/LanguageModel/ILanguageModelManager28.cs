// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager28 : ILanguageModelManager27
    {
        object CompiledPOUChanged { get; set; }

        bool ExecutionpointLoggingEnabled(Guid appGuid);

        ICompileContext[] ReferenceContexts { get; }
    }
}
