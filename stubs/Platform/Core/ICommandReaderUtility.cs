// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICommandReaderUtility
    {
        PELTELOR.ElreVia.VisualPaintCommands.IOfflinePaintCommandStream ReadOfflineCommands();

        void Initialize(PELTELOR.ElreVia.VisualPaintCommands.IPaintCommandBuffer commandBuffer);

        object[] ReadOnlineCommands();
    }
}
