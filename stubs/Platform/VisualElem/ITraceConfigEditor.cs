// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceConfigEditor
    {
        PELTELOR.ElreVia.VisualElem.ITraceMgrPacket SaveChanges();

        void Initialize(int iProjectHandle, System.Guid gdApplication, System.Guid gdVisualization, PELTELOR.ElreVia.VisualElem.ITraceMgrPacket traceMgrPacket, object eConsumer, PELTELOR.ElreVia.Core.Objects.ITrendStorageConfigurator trendStorageConfigurator, bool bModal);

        string GetOnlineHelpUrl();

        void SetOwningEditor(PELTELOR.ElreVia.Core.Objects.IEditor arg0);
    }
}
