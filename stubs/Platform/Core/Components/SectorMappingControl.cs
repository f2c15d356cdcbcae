// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class SectorMappingControl : System.Windows.Forms.Control
    {
        public SectorMappingControl(PELTELOR.ElreVia.DeviceEditor.IDeviceEditorFrame deviceEditorFrame)
        {
        }
        public System.Collections.Generic.IList<System.Windows.Forms.Control> OnlineModeExcludeList { get; set; }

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

        public void ExecuteStandardCommand(System.Guid commandGuid)
        {
            throw new System.NotImplementedException();
        }

        public bool CanExecuteStandardCommand(System.Guid commandGuid)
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

        public void UpdateOnlineMode(bool value)
        {
            throw new System.NotImplementedException();
        }
    }
}
