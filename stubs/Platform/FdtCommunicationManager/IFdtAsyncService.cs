// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    public interface IFdtAsyncService
    {
        void SendAsyncService(IOnlineDevice onlineDevice, IFdtService fdtService);

        IFdtService CreateService(uint arg0, uint uiNetworkID, Guid guidInvokeId, object readWrite, FdtWriterCallback arg4, FdtReaderCallback arg5, AsyncCallback serviceEndCallback);

        void CloseService();
    }
}
