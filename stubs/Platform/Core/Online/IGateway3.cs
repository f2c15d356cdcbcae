// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IGateway3 : IGateway2
    {

        void FinishResolveOperation(uint uiRemainingTimeoutMs, AdjustTimeoutUseCase useCase);
    }
}
