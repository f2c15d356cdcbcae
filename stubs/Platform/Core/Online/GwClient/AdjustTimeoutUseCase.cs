// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public enum AdjustTimeoutUseCase
    {
        USECASE_OBTAIN,
        USECASE_SCAN_FOR_DEVICE,
        AdjustTimeoutUseCaseFindAllTargets,
        EnumNodes,
        ResolveAddress,
        ResolveName,
        ResolveBlockDriverAddress,
        UseCaseTypeResolveBlkDrvAddr,
        UseCaseTypeResolveAddress,
        UseCaseTypeResolveName
    }
}
