// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Core.Components
{
    public class PLCOptionsPage
    {
        public PLCOptionsPage()
        {
        }
        public IDeviceEditorFrame DeviceEditorFrame { get; set; }

        public void Reload()
        {
            throw new NotImplementedException();
        }

        public void Initialize(ICommunicationEditor arg0)
        {
            throw new NotImplementedException();
        }
    }
}
