// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface IChannel
    {
        bool IsConnected { get; }

        int CommunicationBufferSize { get; }

        TargetByteOrder ByteOrder { get; }

        void EndDisconnect(IAsyncResult res);

        IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state);

        IAsyncResult BeginSendRequest(AsyncCallback asyncCallback, object state, Stream request);

        Stream CreateRequestStream();

        Stream EndSendRequest(IAsyncResult result);

        void EndConnect(IAsyncResult asyncResult);

        IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state);
    }
}
