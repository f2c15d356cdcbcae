// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineCancelEventArgs : System.EventArgs
    {
        public OnlineCancelEventArgs(System.Guid applicationGuid)
        {
        }
        public System.Exception Exception { get; set; }

        public System.Guid ObjectGuid { get; set; }

        public void Cancel(object arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
