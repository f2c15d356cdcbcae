// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class SercosSlaveInitPage
    {
        public SercosSlaveInitPage()
        {
        }
        public int ConnectorId { get; set; }

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public object Editor { get; set; }

        public void Save(bool bCommit)
        {
            throw new NotImplementedException();
        }

        public void Reload()
        {
            throw new NotImplementedException();
        }
    }
}
