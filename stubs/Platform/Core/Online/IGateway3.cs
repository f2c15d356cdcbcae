// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IGateway3 : PELTELOR.ElreVia.Core.Online.IGateway2
    {
        System.Guid GatewayGuid { get; }

        void FinishResolveOperation(uint uiRemainingTimeoutMs, PELTELOR.ElreVia.Core.Online.GwClient.AdjustTimeoutUseCase useCase);
    }
}
