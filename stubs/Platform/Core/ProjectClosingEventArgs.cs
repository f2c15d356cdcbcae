// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ProjectClosingEventArgs : System.EventArgs
    {
        public object Exception { get; set; }

        public int ProjectHandle { get; set; }

        public void Cancel(PELTELOR.ElreVia.Core.CancelledByUserException arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
