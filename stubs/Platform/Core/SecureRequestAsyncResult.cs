// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SecureRequestAsyncResult
    {
        public SecureRequestAsyncResult(object stateOnlineDevice, System.AsyncCallback asyncOnlineDeviceCallback, PELTELOR.ElreVia.Core.NativeHeapOutStream heapstream, int communicationBufferSize, uint uiNextSecureRequestID)
        {
        }
        public uint SecureRequestID { get; set; }

        public int Length { get; set; }

        public byte[] Buffer { get; set; }

        public PELTELOR.ElreVia.Core.Online.ERROR Result { get; set; }

        public object Callback { get; set; }

        public object AsyncState { get; set; }

        public object InternalRequestAsyncResult { get; set; }

        public PELTELOR.ElreVia.Core.IRequestStream RequestStream { get; set; }

        public void SetWaitHandle()
        {
            throw new System.NotImplementedException();
        }

        public void SetResult(int read, byte[] rgb, PELTELOR.ElreVia.Core.Online.ERROR tLS_IO_SYSTEM, bool arg3)
        {
            throw new System.NotImplementedException();
        }
    }
}
