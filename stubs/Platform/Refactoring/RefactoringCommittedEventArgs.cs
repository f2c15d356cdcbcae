// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public class RefactoringCommittedEventArgs : System.EventArgs
    {
        public object Operation { get; set; }
    }
}
