// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ExecuteServiceAsyncResult
    {
        public ExecuteServiceAsyncResult(PELTELOR.ElreVia.Core.Online.IServiceWriter service, System.AsyncCallback callback, object state)
        {
        }
        public PELTELOR.ElreVia.Core.Online.TargetByteOrder ByteOrder { get; set; }

        public System.IO.Stream ReplyStream { get; set; }

        public System.Exception Exception { get; set; }

        public System.IAsyncResult ChannelAsyncResult { get; set; }

        public object Service { get; set; }

        public object AsyncState { get; set; }

        public void SetComplete(bool bCompletedSynchronously, object ex)
        {
            throw new System.NotImplementedException();
        }
    }
}
