// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IIntegratedVisuInputActionExecuteArguments2 : PELTELOR.ElreVia.VisuGenerated.IIntegratedVisuInputActionExecuteArguments
    {
        System.Guid VisuObjectGuid { get; }

        int VisuProjectHandle { get; }
    }
}
