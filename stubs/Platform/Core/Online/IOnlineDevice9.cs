// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice9 : IOnlineDevice8
    {

        IPLCShellServiceHandler CreatePLCShellServiceHandler();
        int CommunicationBufferSize { get; }
    }
}
