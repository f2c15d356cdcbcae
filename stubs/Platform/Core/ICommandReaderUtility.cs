// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.Core
{
    public interface ICommandReaderUtility
    {
        IOfflinePaintCommandStream ReadOfflineCommands();

        void Initialize(IPaintCommandBuffer commandBuffer);

        PELTELOR.ElreVia.VisualPaintCommands.IVisualPaintCommand[] ReadOnlineCommands();
    }
}
