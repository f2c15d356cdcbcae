using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring
{
    /// <summary>
    /// Generic Refactoring Operation - <see cref="IGenericRefactoringOperation"/>
    /// Provides callback for object itself.
    /// </summary>
    internal interface ISupportsGenericRefactoringOperation
    {
        /// <summary>
        /// Returns a bool that reports how the refactoring went for the object identified by
        /// objectGuid.
        /// </summary>
        bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node);
    }
}
