// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class ExecuteServiceAsyncResult
    {
        public ExecuteServiceAsyncResult(IServiceWriter service, AsyncCallback callback, object state)
        {
        }
        public TargetByteOrder ByteOrder { get; set; }

        public Stream ReplyStream { get; set; }

        public Exception Exception { get; set; }

        public IAsyncResult ChannelAsyncResult { get; set; }

        public object Service { get; set; }

        public object AsyncState { get; set; }

        public void SetComplete(bool bCompletedSynchronously, object ex)
        {
            throw new NotImplementedException();
        }
    }
}
