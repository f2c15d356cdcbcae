// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core
{
    public class InternalSecureStream : MemoryStream
    {
        public InternalSecureStream(IChannel4 arg0)
        {
        }
        public void ReadEncryptedResponseFinish()
        {
            throw new NotImplementedException();
        }

        public CryptHeader ReadEncryptedResponseStart(IAsyncResult result)
        {
            throw new NotImplementedException();
        }

        public Stream CreateEncryptedSendStream(object secureRequestID)
        {
            throw new NotImplementedException();
        }

    }
}
