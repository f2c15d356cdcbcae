// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.Core
{
    public interface IGatewayConnection3 : IGatewayConnection2
    {
        void AdjustTimeout(uint uiRemainingTimeoutMs, IAsyncResult asyncResult, AdjustTimeoutUseCase useCase);
    }
}
