// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class PLCOptionsPage
    {
        public PLCOptionsPage()
        {
        }
        public PELTELOR.ElreVia.DeviceEditor.IDeviceEditorFrame DeviceEditorFrame { get; set; }

        public void Reload()
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(PELTELOR.ElreVia.Core.Components.ICommunicationEditor arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
