// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.OnlineUI
{
    public class ScanControl : System.Windows.Forms.Control
    {
        public ScanControl()
        {
        }
        public PELTELOR.ElreVia.DeviceObject.IScanViewModel2 ViewModel { get; set; }

        public PELTELOR.ElreVia.DeviceObject.IDeviceObject RootDevice { get; set; }

        public string Name { get; set; }

        public bool MultiSelect { get; set; }

        public bool ShowDifferencesActive { get; set; }

        public PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.Core.LanguageModel.IScannedDevice2> ConfigDevices { get; set; }

        public PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.Core.LanguageModel.IScannedDevice2> SelectedDevices { get; set; }

        public PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.Core.LanguageModel.IScannedDevice2> Devices { get; set; }

        public int NumberSelected { get; set; }

        public PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.Core.LanguageModel.IScannedDevice2> ScannedDevices { get; set; }

        public bool ConfigIsEqual { get; set; }

        public PELTELOR.ElreVia.OnlineUI.ICheckNotInProject CheckNotInProject { get; set; }

        public int ModuleType { get; set; }

        public PELTELOR.ElreVia.DeviceObject.IExplicitConnector ExplicitCon { get; set; }

        public PELTELOR.ElreVia.DeviceScan.IDeviceScannerFactory ScanFactory { get; set; }

        public bool Enabled { get; set; }

        public object _treeConfiguredDevices { get; set; }

        public object _parametersTree { get; set; }

        public PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.Core.LanguageModel.IScannedDevice2> GetSelectedDevices()
        {
            throw new System.NotImplementedException();
        }

        public void RefreshDeviceList()
        {
            throw new System.NotImplementedException();
        }

        public void GetActualDeviceConfig()
        {
            throw new System.NotImplementedException();
        }

        public void CheckForMultipleDevices()
        {
            throw new System.NotImplementedException();
        }
    }
}
