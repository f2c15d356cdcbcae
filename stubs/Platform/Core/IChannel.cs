// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IChannel
    {
        bool IsConnected { get; }

        int CommunicationBufferSize { get; }

        PELTELOR.ElreVia.Core.Online.TargetByteOrder ByteOrder { get; }

        void EndDisconnect(System.IAsyncResult res);

        System.IAsyncResult BeginDisconnect(System.AsyncCallback asyncCallback, object state);

        System.IAsyncResult BeginSendRequest(System.AsyncCallback asyncCallback, object state, System.IO.Stream request);

        System.IO.Stream CreateRequestStream();

        System.IO.Stream EndSendRequest(System.IAsyncResult result);

        void EndConnect(System.IAsyncResult asyncResult);

        System.IAsyncResult BeginConnect(System.AsyncCallback asyncCallback, object state);
    }
}
