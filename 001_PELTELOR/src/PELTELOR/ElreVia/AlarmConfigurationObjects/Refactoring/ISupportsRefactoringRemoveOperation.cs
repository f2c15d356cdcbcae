/*
 * Declares the callback through which an object handles a refactoring delete itself.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring
{
    /// <summary>
    /// Refactoring Delete operation provides callback for object itself.
    /// </summary>
    internal interface ISupportsRefactoringRemoveOperation
    {
        /// <summary>
        /// Besides the bool result, the out flag separately tells the caller whether the whole
        /// object should be deleted.
        /// </summary>
        bool Remove(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node, out bool bDeleteObject);
    }
}
