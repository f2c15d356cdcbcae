// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class DnpServerGeneralParametersControl : System.Windows.Forms.Control
    {
        public DnpServerGeneralParametersControl(PELTELOR.ElreVia.DeviceEditor.IDeviceEditorFrame deviceEditorFrame)
        {
        }
        public void Dispose()
        {
            throw new System.NotImplementedException();
        }

        public bool CanSelectPosition(long position, int length)
        {
            throw new System.NotImplementedException();
        }

        public void SelectPosition(long nPosition, int nLength)
        {
            throw new System.NotImplementedException();
        }

        public void Save()
        {
            throw new System.NotImplementedException();
        }

        public void Reload()
        {
            throw new System.NotImplementedException();
        }
    }
}
