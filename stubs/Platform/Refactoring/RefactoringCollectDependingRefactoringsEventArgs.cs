// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public class RefactoringCollectDependingRefactoringsEventArgs : System.EventArgs
    {
        public object Operation { get; set; }

        public void AddOperation(object variableOp)
        {
            throw new System.NotImplementedException();
        }
    }
}
