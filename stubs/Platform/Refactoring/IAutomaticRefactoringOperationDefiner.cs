// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// Tells the refactoring service which contexts and operations a plug-in adds, with their UI
    /// names, and which (context, operation description) pairs it offers.
    /// </summary>
    public interface IAutomaticRefactoringOperationDefiner
    {
        IEnumerable<KeyValuePair<Guid, string>> DefinedContexts { get; }

        IEnumerable<KeyValuePair<Guid, string>> DefinedOperations { get; }

        IEnumerable<KeyValuePair<Guid, Guid>> AvailableOperations { get; }
    }
}
