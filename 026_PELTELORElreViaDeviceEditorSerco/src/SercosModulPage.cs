using System;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class SercosModulPage
    {
        public SercosModulPage()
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
