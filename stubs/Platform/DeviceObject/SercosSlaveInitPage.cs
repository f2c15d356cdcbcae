// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class SercosSlaveInitPage
    {
        public SercosSlaveInitPage()
        {
        }
        public int ConnectorId { get; set; }

        public PELTELOR.ElreVia.DeviceEditor.IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public object Editor { get; set; }

        public void Save(bool bCommit)
        {
            throw new System.NotImplementedException();
        }

        public void Reload()
        {
            throw new System.NotImplementedException();
        }
    }
}
