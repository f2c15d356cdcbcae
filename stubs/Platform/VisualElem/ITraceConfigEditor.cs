// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceConfigEditor
    {
        ITraceMgrPacket SaveChanges();

        void Initialize(int iProjectHandle, Guid gdApplication, Guid gdVisualization, ITraceMgrPacket traceMgrPacket, object eConsumer, ITrendStorageConfigurator trendStorageConfigurator, bool bModal);

        string GetOnlineHelpUrl();

        void SetOwningEditor(IEditor arg0);
    }
}
