// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceConfigEditor
    {
        ITraceMgrPacket SaveChanges();

        void Initialize(int iProjectHandle, System.Guid gdApplication, System.Guid gdVisualization, PELTELOR.ElreVia.VisualElem.ITraceMgrPacket traceMgrPacket, PELTELOR.ElreVia.VisualElem.ETraceMgrPacketConsumer eConsumer, PELTELOR.ElreVia.Core.Objects.ITrendStorageConfigurator trendStorageConfigurator, bool bModal);

        string GetOnlineHelpUrl();

        void SetOwningEditor(IEditor editor);
    }
}
