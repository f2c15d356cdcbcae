// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public class RefactoringExecutionEventArgs : System.EventArgs
    {
        public object DestinationProject { get; set; }

        public void MarkAsFailure(object objectGuid, System.Exception e)
        {
            throw new System.NotImplementedException();
        }
    }
}
