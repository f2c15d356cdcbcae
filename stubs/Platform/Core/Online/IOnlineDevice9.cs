// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice9 : IOnlineDevice8
    {
        bool IsConnected { get; }

        void SharedDisconnect(object owner);

        IPLCShellServiceHandler CreatePLCShellServiceHandler();

        void SharedConnect(object owner);
        int CommunicationBufferSize { get; }
    }
}
