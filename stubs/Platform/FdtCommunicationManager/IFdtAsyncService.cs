// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    public interface IFdtAsyncService
    {
        void SendAsyncService(PELTELOR.ElreVia.Core.Online.IOnlineDevice onlineDevice, PELTELOR.ElreVia.Core.Objects.IFdtService fdtService);

        PELTELOR.ElreVia.Core.Objects.IFdtService CreateService(uint arg0, uint uiNetworkID, System.Guid guidInvokeId, object readWrite, PELTELOR.ElreVia.Core.FdtWriterCallback arg4, PELTELOR.ElreVia.Core.FdtReaderCallback arg5, System.AsyncCallback serviceEndCallback);

        void CloseService();
    }
}
