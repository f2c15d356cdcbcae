// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class InternalSecureStream : System.IO.MemoryStream
    {
        public InternalSecureStream(PELTELOR.ElreVia.Core.IChannel4 arg0)
        {
        }
        public void ReadEncryptedResponseFinish()
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.CryptHeader ReadEncryptedResponseStart(System.IAsyncResult result)
        {
            throw new System.NotImplementedException();
        }

        public System.IO.Stream CreateEncryptedSendStream(object secureRequestID)
        {
            throw new System.NotImplementedException();
        }

    }
}
