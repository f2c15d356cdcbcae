/*
 * One read-only row of the scan dialog, wrapping a scanned device. Its display name and type text
 * are fixed at construction from the device description, or from a fallback when none was found.
 * GetValue maps each view column to a field, shifting indices when the ident column is absent. It
 * reads the controller's MasterConfig, so the controller must be initialised before rows are
 * drawn.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    /// <summary>
    /// Node of the scan-dialog
    /// </summary>
    class ScanTableNode : AbstractTreeNode
    {
        private PNScanInfo _scanInfo;

        internal PNScanInfo ScanInfo
        {
            get { return this._scanInfo; }
            set { this._scanInfo = value; }
        }

        /// <summary>
        /// Name and type are computed once, so a Devdesc set on the scan info later is not shown by
        /// this node.
        /// </summary>
        public ScanTableNode(PNScanInfo scanInfo, ScanDialogController controller, ITreeTableModel treeTableModel, ITreeTableNode parent) :
            base(treeTableModel, parent)
        {
            this._scanInfo = scanInfo;
            this.controller = controller;
            if (scanInfo.Devdesc != null)
            {
                // The name shown is converted with BuildIecIdentifier; the type column keeps the
                // raw description name.
                this.DeviceName = PNScanInfo.BuildIecIdentifier(this.ScanInfo.Devdesc.DeviceInfo.Name);
                this.DeviceID = this.ScanInfo.Devdesc.DeviceInfo.Name;
            }
            else
            {
                this.DeviceName = ScanRes.DeviceAttention;
                // Falls back to the scanner's own deviceType text, prefixed with the not-found
                // message.
                this.DeviceID = ScanRes.DeviceNotFound + " " + this.ScanInfo.deviceType;
            }
        }

        private ScanDialogController controller;

        string deviceName;

        public string DeviceName
        {
            get
            {
                return deviceName;
            }
            set
            {
                deviceName = value;
            }
        }

        string deviceID;

        public string DeviceID
        {
            get
            {
                return deviceID;
            }
            set
            {
                deviceID = value;
            }
        }

        /// <summary>
        /// Without ident-number support, any view index at or past the ident column is raised by
        /// one. For example, view column 3 becomes 4 and shows the MAC.
        /// </summary>
        public override object GetValue(int nColumnIndex)
        {
            // The ident-nr column only exists for master connectors with scanModuleIdentNrSupported=true
            if ((nColumnIndex >= ScanColumnIndex.IdentNr) && !this.controller.MasterConfig.ScanModuleIdentNrSupported)
            {
                nColumnIndex++;
            }

            switch (nColumnIndex)
            {
                case ScanColumnIndex.DeviceName:
                    {
                        return this.DeviceName;
                    }
                case ScanColumnIndex.DeviceType:
                    {
                        return this.DeviceID;
                    }
                case ScanColumnIndex.StationName:
                    {
                        return this.ScanInfo.StationName;
                    }
                case ScanColumnIndex.IdentNr:
                    {
                        if (this._scanInfo.hasIdentNr)
                        {
                            // Only when no ident number was reported does the cell hold text other
                            // than the number.
                            return FormatUtil.CreateIdentNr(this.ScanInfo.IdentNr);
                        }
                        else
                        {
                            // no identnr available
                            if (controller.CheckIPConfig(this.ScanInfo))
                            {
                                return string.Empty;
                            }
                            else
                            {
                                return Strings.ErrorScanIdentNr;
                            }
                        }
                    }
                case ScanColumnIndex.MAC:
                    {
                        return FormatUtil.CreateMac(this.ScanInfo.Mac);
                    }
                case ScanColumnIndex.IP:
                    {
                        return FormatUtil.CreateIP(this.ScanInfo.IPAddress);
                    }
                case ScanColumnIndex.SubnetMask:
                    {
                        return FormatUtil.CreateIP(this.ScanInfo.SubnetMask);
                    }
                // Any index beyond the subnet column yields an empty cell.
                default:
                    {
                        return string.Empty;
                    }
            }
        }

        private static System.Drawing.Image _emptyImage = new System.Drawing.Bitmap(16, 16);
        private static System.Drawing.Image _newImage = new System.Drawing.Bitmap(16, 16);
        private static System.Drawing.Image _okImage = new System.Drawing.Bitmap(16, 16);
        private static System.Drawing.Image _errorImage = new System.Drawing.Bitmap(16, 16);

        /// <summary>
        /// No column is ever editable, so the empty SetValue is never needed to store anything.
        /// </summary>
        public override bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public override void SetValue(int nColumnIndex, object value)
        {
        }
    }
}
