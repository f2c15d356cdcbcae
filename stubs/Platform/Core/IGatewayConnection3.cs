// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IGatewayConnection3 : PELTELOR.ElreVia.Core.IGatewayConnection2
    {
        void AdjustTimeout(uint uiRemainingTimeoutMs, System.IAsyncResult asyncResult, PELTELOR.ElreVia.Core.Online.GwClient.AdjustTimeoutUseCase useCase);
    }
}
