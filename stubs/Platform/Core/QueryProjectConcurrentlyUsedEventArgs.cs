// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class QueryProjectConcurrentlyUsedEventArgs : System.EventArgs
    {
        public object MachineName { get; set; }

        public object UserName { get; set; }

        public void CancelOpen()
        {
            throw new System.NotImplementedException();
        }

        public void ContinueOpen()
        {
            throw new System.NotImplementedException();
        }
    }
}
