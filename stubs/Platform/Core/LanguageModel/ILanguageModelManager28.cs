// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager28 : ILanguageModelManager27
    {
        /// <summary>A POU was compiled anew (its code and breakpoint positions may have moved).</summary>
        event System.EventHandler CompiledPOUChanged;

        bool ExecutionpointLoggingEnabled(Guid appGuid);

        ICompileContext[] ReferenceContexts { get; }

        /// <summary>The language model of a library was removed.</summary>
        event EventHandler<PELTELOR.ElreVia.Core.LibraryContextDeletedEventArgs> LibraryContextDeleted;

        /// <summary>The application above a child application; Guid.Empty for a top application.</summary>
        Guid GetParentApplicationGuid(Guid applicationGuid);
    }
}
