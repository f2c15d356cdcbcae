// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    public class RefactoringCollectDependingRefactoringsEventArgs : EventArgs
    {
        public object Operation { get; set; }

        public void AddOperation(object variableOp)
        {
            throw new NotImplementedException();
        }
    }
}
