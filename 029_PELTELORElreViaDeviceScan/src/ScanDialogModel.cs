namespace PELTELOR.ElreVia.DeviceScan
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.DeviceObject;
    /// <summary>
    /// Model class for the configuration scan dialog.
    /// </summary>
    public class ScanDialogModel : IScanViewModel2
    {
        private LList<ScannerDeviceItem> _ScannedDevices = new LList<ScannerDeviceItem>();
        private LList<ScannerDeviceItem> _SelectedScannedDevices = new LList<ScannerDeviceItem>();
        private System.Guid _SelectedConfiguredDevice = Guid.Empty;

        /// <summary>
        /// Fires when the collection of scanned devices has been changed.
        /// </summary>
        public event ScanViewEventHandler ScannedDevicesChanged;

        /// <summary>
        /// Fires when the collection of selected scanned devices has been changed.
        /// </summary>
        public event ScanViewEventHandler SelectedScannedDevicesChanged;

        /// <summary>
        /// transform collection of scanned devices (ScanDialogModel) into collection of scanner items (IScanModel)
        /// </summary>
        /// <param name="scannedDevices">collection of scanned devices</param>
        /// <returns>collection of scanner items</returns>
        internal static LList<ScannerDeviceItem> CreateScannerItemList(LList<ScannedDevice> scannedDevices)
        {
            LList<ScannerDeviceItem> newScannedDevices = new LList<ScannerDeviceItem>();
            if (scannedDevices != null)
            {
                foreach (ScannedDevice scannedDevice in scannedDevices)
                {
                    // Devices with iDeviceType 0 are left out, and the rest keep their order. A
                    // null input gives an empty list.
                    if (scannedDevice.iDeviceType != 0)
                    {
                        newScannedDevices.Add(scannedDevice.ToScannerItem());
                    }
                }
            }
            return newScannedDevices;
        }

        /// <summary>
        /// Gets a copy of the collection of devices that have been scanned.
        /// </summary>
        public List<ScannerDeviceItem> ScannedDevices
        {
            get
            {
                // Returns a new list each time, so callers cannot change the internal list. The
                // items themselves are shared.
                List<ScannerDeviceItem> returnList = new List<ScannerDeviceItem>();
                if (this._ScannedDevices != null)
                {
                    returnList.AddRange(this._ScannedDevices);
                }
                return returnList;
            }
        }

        /// <summary>
        /// return collection of scanned devices as LList
        /// </summary>
        public LList<ScannerDeviceItem> ScannedDevicesInternal
        {
            get
            {
                return this._ScannedDevices;
            }
            // Setting always raises ScannedDevicesChanged, even with the same list. Changes made
            // in place through the getter raise nothing.
            internal set
            {
                this._ScannedDevices = value;
                if (this.ScannedDevicesChanged != null)
                {
                    this.ScannedDevicesChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Get collection of selected scanned devices as LList
        /// </summary>
        public LList<ScannerDeviceItem> SelectedScannedDevicesInternal
        {
            get
            {
                return this._SelectedScannedDevices;
            }
            // Setting always raises SelectedScannedDevicesChanged. Changes made in place through
            // the getter raise nothing.
            internal set
            {
                this._SelectedScannedDevices = value;
                if (this.SelectedScannedDevicesChanged != null)
                {
                    this.SelectedScannedDevicesChanged(this, new EventArgs());
                }
            }
        }
        
        /// <summary>
        /// Gets a copy of the collection of devices that are selected.
        /// </summary>
        public List<ScannerDeviceItem> SelectedScannedDevices // represents tree view selection
        {
            get
            {
                List<ScannerDeviceItem> returnList = new List<ScannerDeviceItem>();
                if (this._SelectedScannedDevices != null)
                {
                    returnList.AddRange(this._SelectedScannedDevices);
                }
                return returnList;
            }
        }

        /// <summary>
        /// Fires when the selected configured device is to be changed.
        /// </summary>
        public event ScanViewEventHandler SelectedConfiguredDeviceChanged;

        /// <summary>
        /// Gets or sets the GUID of the configured device that is selected.
        /// </summary>
        public Guid SelectedConfiguredDevice // 1 per configured device treeview
        {
            get { return this._SelectedConfiguredDevice; }
            // The event fires on every set, even when the GUID is unchanged.
            internal set
            {
                this._SelectedConfiguredDevice = value;
                if (this.SelectedConfiguredDeviceChanged != null)
                {
                    this.SelectedConfiguredDeviceChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// set selected configured device node from the first selected node of the configuration device tree
        /// </summary>
        /// <param name="configuredDevices">configuration device tree (device edit view)</param>
        internal void UpdateSelectedConfiguredNodes(TreeTableView configuredDevices)
        {
            // nodes need to be selected
            if (configuredDevices != null && configuredDevices.SelectedNodes != null)
            {
                // Only the first selected node counts. Its guidConfig becomes the selection and
                // the method returns. If that node has no ItemData, the loop stops and the
                // selection is cleared.
                foreach (TreeTableViewNode selectedNode in configuredDevices.SelectedNodes)
                {
                    // convert to ScannedDevice
                    ScannedDevice newSelectedConfiguredDevice = 
                        (configuredDevices.GetModelNode(selectedNode) as DeviceScanNode).ItemData;

                    if (newSelectedConfiguredDevice == null)
                    {
                        break;
                    }

                    // select configured device -> dispatch event (important for context menu command update)
                    this.SelectedConfiguredDevice = newSelectedConfiguredDevice.guidConfig;
                    return;                    
                }
            }
            // Reached when nothing usable is selected. Setting Guid.Empty still raises the event,
            // so dependent commands update.
            this.SelectedConfiguredDevice = Guid.Empty;
        }
    }
}
