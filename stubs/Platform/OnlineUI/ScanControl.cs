// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineUI
{
    public class ScanControl : Control
    {
        public ScanControl()
        {
        }
        public IScanViewModel2 ViewModel { get; set; }

        public IDeviceObject RootDevice { get; set; }

        public string Name { get; set; }

        public bool MultiSelect { get; set; }

        public bool ShowDifferencesActive { get; set; }

        public LList<IScannedDevice2> ConfigDevices { get; set; }

        public LList<IScannedDevice2> SelectedDevices { get; set; }

        public LList<IScannedDevice2> Devices { get; set; }

        public int NumberSelected { get; set; }

        public LList<IScannedDevice2> ScannedDevices { get; set; }

        public bool ConfigIsEqual { get; set; }

        public ICheckNotInProject CheckNotInProject { get; set; }

        public int ModuleType { get; set; }

        public IExplicitConnector ExplicitCon { get; set; }

        public IDeviceScannerFactory ScanFactory { get; set; }

        public bool Enabled { get; set; }

        public object _treeConfiguredDevices { get; set; }

        public object _parametersTree { get; set; }

        public LList<IScannedDevice2> GetSelectedDevices()
        {
            throw new NotImplementedException();
        }

        public void RefreshDeviceList()
        {
            throw new NotImplementedException();
        }

        public void GetActualDeviceConfig()
        {
            throw new NotImplementedException();
        }

        public void CheckForMultipleDevices()
        {
            throw new NotImplementedException();
        }
    }
}
