// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class SecureRequestAsyncResult
    {
        public SecureRequestAsyncResult(object stateOnlineDevice, AsyncCallback asyncOnlineDeviceCallback, NativeHeapOutStream heapstream, int communicationBufferSize, uint uiNextSecureRequestID)
        {
        }
        public uint SecureRequestID { get; set; }

        public int Length { get; set; }

        public byte[] Buffer { get; set; }

        public ERROR Result { get; set; }

        public object Callback { get; set; }

        public object AsyncState { get; set; }

        public object InternalRequestAsyncResult { get; set; }

        public IRequestStream RequestStream { get; set; }

        public void SetWaitHandle()
        {
            throw new NotImplementedException();
        }

        public void SetResult(int read, byte[] rgb, ERROR tLS_IO_SYSTEM, bool arg3)
        {
            throw new NotImplementedException();
        }
    }
}
