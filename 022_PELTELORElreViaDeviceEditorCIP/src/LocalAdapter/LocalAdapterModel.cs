/*
 * View model for the local adapter's identity: vendor name and ID, device type, product name and
 * code, and major and minor revision. Each property reads and writes a DeviceInformation store and
 * notifies bindings on change. LoadData reads these values from struct parameter 2 and sets the
 * lock flags from that parameter's access right. SaveData writes them back to struct 2 and then
 * lets the communication module write its connections. LoadEDSData fills the same properties from
 * the chassis EDS file, building the Chassis and CommunicationModule on its first call, so
 * connections are saved only after LoadEDSData has run.
 */
using System;

using System.Windows;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP.Parameters;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;

namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter {
    public class LocalAdapterModel : AbstractViewModel {
        #region member variables
        /// <summary>
        /// Backing store for the seven identity properties; each setter writes into it and notifies
        /// only when the new value differs from the stored one.
        /// </summary>
        private DeviceInformation _deviceInformation;
        private Chassis _chassis;
        private CommunicationModule _communicationModule;

        /// <summary>
        /// Editor flags: names ending in ReadOnly are true when a field is locked, names ending in
        /// Enabled are true when it is editable, so LoadData sets the two groups to opposite
        /// values.
        /// </summary>
        private bool _xVendorNameReadOnly;
        private bool _xVendorIDEnabled;
        private bool _xDeviceTypeEnabled;
        private bool _xProductNameReadOnly;
        private bool _xProductCodeEnabled;
        private bool _xMajorRevisionEnabled;
        private bool _xMinorRevisionEnabled;
        #endregion member variables

        #region properties
        public string VendorName {
            get { return _deviceInformation.VendorName; }
            set {
                if(_deviceInformation.VendorName != value) {
                    _deviceInformation.VendorName = value;

                    // The name passed is the property name "VendorName", so a binding
                    // listening for the property name hears this change.
                    NotifyPropertyChanged("VendorName");
                }
            }
        }
        public UInt16 VendorID {
            get { return _deviceInformation.VendorID; }
            set {
                if(_deviceInformation.VendorID != value) {
                    _deviceInformation.VendorID = value;

                    NotifyPropertyChanged("VendorID");
                }
            }
        }
        /// <summary>
        /// DeviceType is set only from the EDS file in LoadEDSData; LoadData, SaveData and
        /// DataChanged never touch it.
        /// </summary>
        public UInt16 DeviceType {
            get { return _deviceInformation.DeviceType; }
            set {
                if(_deviceInformation.DeviceType != value) {
                    _deviceInformation.DeviceType = value;

                    NotifyPropertyChanged("DeviceType");
                }
            }
        }
        public UInt16 ProductCode {
            get { return _deviceInformation.ProductCode; }
            set {
                if(_deviceInformation.ProductCode != value) {
                    _deviceInformation.ProductCode = value;

                    NotifyPropertyChanged("ProductCode");
                }
            }
        }
        public string ProductName {
            get { return _deviceInformation.ProductName; }
            set {
                if(_deviceInformation.ProductName != value) {
                    _deviceInformation.ProductName = value;

                    NotifyPropertyChanged("ProductName");
                }
            }
        }
        public UInt16 MajorRevision {
            get { return _deviceInformation.MajorRevision; }
            set {
                if(_deviceInformation.MajorRevision != value) {
                    _deviceInformation.MajorRevision = value;

                    NotifyPropertyChanged("MajorRevision");
                }
            }
        }
        public UInt16 MinorRevision {
            get { return _deviceInformation.MinorRevision; }
            set {
                if(_deviceInformation.MinorRevision != value) {
                    _deviceInformation.MinorRevision = value;

                    NotifyPropertyChanged("MinorRevision");
                }
            }
        }

        /// <summary>
        /// The flag setters store the value but raise no change notification.
        /// </summary>
        public bool VendorNameReadOnly {
            get { return this._xVendorNameReadOnly; }
            set {
                if(this._xVendorNameReadOnly != value) {
                    this._xVendorNameReadOnly = value;
                }
            }
        }
        public bool VendorIDEnabled {
            get { return this._xVendorIDEnabled; }
            set {
                if(this._xVendorIDEnabled != value) {
                    this._xVendorIDEnabled = value;
                }
            }
        }
        public bool DeviceTypeEnabled {
            get { return this._xDeviceTypeEnabled; }
            set {
                if(this._xDeviceTypeEnabled != value) {
                    this._xDeviceTypeEnabled = value;
                }
            }
        }
        public bool ProductCodeEnabled {
            get { return this._xProductCodeEnabled; }
            set {
                if(this._xProductCodeEnabled != value) {
                    this._xProductCodeEnabled = value;
                }
            }
        }
        public bool ProductNameReadOnly {
            get { return this._xProductNameReadOnly; }
            set {
                if(this._xProductNameReadOnly != value) {
                    this._xProductNameReadOnly = value;
                }
            }
        }
        public bool MajorRevisionEnabled {
            get { return this._xMajorRevisionEnabled; }
            set {
                if(this._xMajorRevisionEnabled != value) {
                    this._xMajorRevisionEnabled = value;
                }
            }
        }
        public bool MinorRevisionEnabled {
            get { return this._xMinorRevisionEnabled; }
            set {
                if(this._xMinorRevisionEnabled != value) {
                    this._xMinorRevisionEnabled = value;
                }
            }
        }

        #endregion properties

        #region methods

        #region public

        /// <summary>
        /// When struct 2 does not exist, nothing is read and the flags keep their earlier values.
        /// </summary>
        public override void LoadData(IConnector con) {
            CIPParameterSet paramSet = new CIPParameterSet(con.HostParameterSet as IParameterSet2);
            StructParameter edsParameterStruct = paramSet.ReadStruct(2L);

            if(edsParameterStruct.Exists) {
                _deviceInformation.VendorName = (string)edsParameterStruct.ReadString("VendorName");
                _deviceInformation.VendorID = (ushort)edsParameterStruct.ReadNumber<ushort>("VendorID");
                _deviceInformation.ProductName = (string)edsParameterStruct.ReadString("ProductName");
                _deviceInformation.ProductCode = (ushort)edsParameterStruct.ReadNumber<ushort>("ProductCode");
                _deviceInformation.MajorRevision = (ushort)edsParameterStruct.ReadNumber<ushort>("MajorRevision");
                _deviceInformation.MinorRevision = (ushort)edsParameterStruct.ReadNumber<ushort>("MinorRevision");

                // The access right of parameter 2 drives all editors at once: Read locks both
                // names and disables the ID, code and revision fields; any other right unlocks
                // them, and DeviceTypeEnabled is left as it was.
                AccessRight serialNumberParameterAccessRight = con.HostParameterSet.GetParameter(2L).GetAccessRight(false);
                if(serialNumberParameterAccessRight == AccessRight.Read) {
                    VendorNameReadOnly = ProductNameReadOnly = true;
                    VendorIDEnabled = ProductCodeEnabled =
                    MajorRevisionEnabled = MinorRevisionEnabled = false;
                } else {
                    VendorNameReadOnly = ProductNameReadOnly = false;
                    VendorIDEnabled = ProductCodeEnabled =
                    MajorRevisionEnabled = MinorRevisionEnabled = true;
                }
            }
        }
        /// <summary>
        /// Writes the six stored identity fields to struct 2, with the values as they stand in the
        /// view model.
        /// </summary>
        public override void SaveData(IConnector con) {
            CIPParameterSet paramSet = new CIPParameterSet(con.HostParameterSet as IParameterSet2);
            StructParameter edsParameterStruct = paramSet.ReadStruct(2L);

            edsParameterStruct.Write("VendorName", _deviceInformation.VendorName);
            edsParameterStruct.Write("VendorID", _deviceInformation.VendorID);
            edsParameterStruct.Write("ProductName", _deviceInformation.ProductName);
            edsParameterStruct.Write("ProductCode", _deviceInformation.ProductCode);
            edsParameterStruct.Write("MajorRevision", _deviceInformation.MajorRevision);
            edsParameterStruct.Write("MinorRevision", _deviceInformation.MinorRevision);

            // _communicationModule stays null until LoadEDSData runs; in that case no connection
            // parameters are written.
            if(this._communicationModule != null) {
                this._communicationModule.SaveData(con);
            }
        }
        /// <summary>
        /// Chassis and module are built only on the first call and reused later, so their EDS files
        /// come from the connector once per model.
        /// </summary>
        public void LoadEDSData(IConnector con) {
            if(this._chassis == null) {
                this._chassis = new Chassis(con);
            }

            // Each value goes through its property setter, so bindings hear of every change;
            // without a chassis EDS file the current values remain.
            if(this._chassis.EDSFile.HasEDSFile) {
                this.DeviceType = this._chassis.EDSFile.Device.DeviceType;
                this.MajorRevision = this._chassis.EDSFile.Device.MajorRevision;
                this.MinorRevision = this._chassis.EDSFile.Device.MinorRevision;
                this.ProductCode = this._chassis.EDSFile.Device.ProductCode;
                this.ProductName = this._chassis.EDSFile.Device.ProductName;
                this.VendorID = this._chassis.EDSFile.Device.VendorCode;
                this.VendorName = this._chassis.EDSFile.Device.VendorName;
            }

            if(this._communicationModule == null) {
                this._communicationModule = new CommunicationModule(con);
            }

            if(this._communicationModule.EDSFile.HasEDSFile) {
                // The module's LoadData acts only when its EDS file field is null, so here it
                // keeps the file built in its constructor.
                this._communicationModule.LoadData(con);
            }
        }
        #endregion public
        #region private
        /// <summary>
        /// Compares the six stored fields with struct 2 and returns true on any mismatch; a missing
        /// struct counts as unchanged.
        /// </summary>
        private bool DataChanged(IConnector con) {
            bool changed = false;
            CIPParameterSet paramSet = new CIPParameterSet(con.HostParameterSet as IParameterSet2);
            StructParameter edsParameterStruct = paramSet.ReadStruct(2L);
            
            if(edsParameterStruct.Exists) {
                // The || chain stops reading parameters at the first difference; Equals is called
                // on the view-model strings, so a null VendorName or ProductName throws here.
                if(!VendorName.Equals((string)edsParameterStruct.ReadString("VendorName")) ||
                    VendorID != (ushort)edsParameterStruct.ReadNumber<ushort>("VendorID") ||
                    !ProductName.Equals((string)edsParameterStruct.ReadString("ProductName")) ||
                    ProductCode != (ushort)edsParameterStruct.ReadNumber<ushort>("ProductCode") ||
                    MajorRevision != (ushort)edsParameterStruct.ReadNumber<ushort>("MajorRevision") ||
                    MinorRevision != (ushort)edsParameterStruct.ReadNumber<ushort>("MinorRevision")) {

                    changed = true;
                }
            }

            return changed;
        }
        #endregion private

        #endregion methods
    }
}
