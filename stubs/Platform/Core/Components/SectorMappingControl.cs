// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Core.Components
{
    public class SectorMappingControl : Control
    {
        public SectorMappingControl(IDeviceEditorFrame deviceEditorFrame)
        {
        }
        public IList<Control> OnlineModeExcludeList { get; set; }

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        public bool CanSelectPosition(long position, int length)
        {
            throw new NotImplementedException();
        }

        public void SelectPosition(long nPosition, int nLength)
        {
            throw new NotImplementedException();
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new NotImplementedException();
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            throw new NotImplementedException();
        }

        public void Save()
        {
            throw new NotImplementedException();
        }

        public void Reload()
        {
            throw new NotImplementedException();
        }

        public void UpdateOnlineMode(bool value)
        {
            throw new NotImplementedException();
        }
    }
}
