/*
 * Declares the callback through which an object handles a refactoring rename itself.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;


namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring
{
    /// <summary>
    /// Rename operation provides callback for object itself.
    /// <seealso cref="IRefactoringRenameOperation"/>
    /// </summary>
    internal interface ISupportsRefactoringRenameOperation
    {
        bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node);
        /// <summary>
        /// Overload that takes an additional byCol byte alongside the rename operation and the
        /// cross reference node.
        /// </summary>
        bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, byte byCol);
    }
}
