// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// Handed to each dependent refactoring provider: the operations of the refactoring so far,
    /// to which a provider adds the ones that follow from them.
    /// </summary>
    public class RefactoringCollectDependingRefactoringsEventArgs : EventArgs
    {
        private readonly List<IRefactoringOperation> _operations;

        public RefactoringCollectDependingRefactoringsEventArgs(IEnumerable<IRefactoringOperation> operations)
        {
            _operations = new List<IRefactoringOperation>(operations);
        }

        public IEnumerable<IRefactoringOperation> Operation
        {
            get { return _operations; }
        }

        public void AddOperation(IRefactoringOperation operation)
        {
            _operations.Add(operation);
        }
    }
}
