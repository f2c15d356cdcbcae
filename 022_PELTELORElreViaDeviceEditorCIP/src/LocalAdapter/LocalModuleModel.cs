/*
 * View model for picking the local module from the device's additional files. LoadData builds an
 * EDS file for each file reference key and lists by product name those that have one. It restores
 * the selection key from string parameter 1 and enables selection unless that parameter is
 * read-only. Changing SelectedModule reloads the identity values from the matching EDS file and
 * notifies every identity property. SaveData writes the identity into struct 2 and the quoted key
 * into parameter 1, then builds the module mapping from the selected EDS file. LoadData must run
 * before SelectedModule is set or SaveData is called, because it fills the lists they search.
 */
using System;
using System.Collections.Generic;

using System.Windows;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP.Parameters;

namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter {
    class LocalModuleModel : AbstractViewModel {
        #region member variables
        private DeviceInformation _deviceInformation;
        /// <summary>
        /// Key is the file reference key; Value is the product name from its EDS file.
        /// </summary>
        private KeyValuePair<string, string> _selectedModule;
        private List<KeyValuePair<string, string>> _moduleList;
        /// <summary>
        /// Holds every file reference key with its EDS file, including keys with no EDS file, while
        /// _moduleList holds only those that have one.
        /// </summary>
        private List<KeyValuePair<string, CIPEDSFile>> _moduleEDSFileList;
        private LocalModuleMapping _mapping;
        private bool _xModuleSelectionEnabled;
        #endregion member variables

        #region properties
        public List<KeyValuePair<string, string>> ModuleList {
            get { return _moduleList; }
            set { this._moduleList = value; }
        }

        public KeyValuePair<string, string> SelectedModule {
            get { return _selectedModule; }
            set {
                // Only a change of key counts: a pair with the same key but another name is
                // ignored.
                if(_selectedModule.Key != value.Key) {
                    _selectedModule = value;

                    // When no key matches, Find returns the default pair, whose Value is null.
                    CIPEDSFile moduleEDSFile = _moduleEDSFileList.Find(item => item.Key.Equals(_selectedModule.Key)).Value;
                    this.LoadDeviceInformation(moduleEDSFile);

                    // Notifications come after LoadDeviceInformation, because that method writes
                    // the fields directly and raises none itself.
                    NotifyPropertyChanged("SelectedModule");
                    NotifyPropertyChanged("VendorName");
                    NotifyPropertyChanged("VendorID");
                    NotifyPropertyChanged("DeviceType");
                    NotifyPropertyChanged("ProductCode");
                    NotifyPropertyChanged("ProductName");
                    NotifyPropertyChanged("MajorRevision");
                    NotifyPropertyChanged("MinorRevision");
                }
            }
        }

        #region ReadOnly
        public string VendorName {
            get { return _deviceInformation.VendorName; }
            set {
                if(_deviceInformation.VendorName != value) {
                    _deviceInformation.VendorName = value;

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
        #endregion ReadOnly

        #region Selection
        /// <summary>
        /// Like the other flag, this setter raises no change notification.
        /// </summary>
        public bool ModuleSelectionEnabled {
            get { return _xModuleSelectionEnabled; }
            set {
                if(_xModuleSelectionEnabled != value) {
                    _xModuleSelectionEnabled = value;
                }
            }
        }
        #endregion Selection
        #endregion properties

        #region methods
        /// <summary>
        /// Any exception here is swallowed, leaving whatever lists and selection were built before
        /// it.
        /// </summary>
        public override void LoadData(IConnector con) {
            try {
                this._mapping = new LocalModuleMapping(con);
                this._moduleList = new List<KeyValuePair<string, string>>();
                this._moduleEDSFileList = new List<KeyValuePair<string, CIPEDSFile>>();

                foreach(string fileRefKey in con.GetDeviceObject().DeviceInfo.AdditionalFiles.FileRefKeys) {
                    CIPEDSFile edsFile = new CIPEDSFile(con, fileRefKey);
                    if(edsFile.HasEDSFile) {
                        KeyValuePair<string, string> item = new KeyValuePair<string, string>(fileRefKey, edsFile.Device.ProductName);
                        this._moduleList.Add(item);
                    }
                    this._moduleEDSFileList.Add(new KeyValuePair<string, CIPEDSFile>(fileRefKey, edsFile));
                }

                CIPParameterSet paramSet = new CIPParameterSet(con.HostParameterSet as IParameterSet2);

                StringParameter selectedModuleKey = paramSet.ReadString(1L);
                // A missing or empty key leaves the previous selection unchanged.
                if(selectedModuleKey.Exists && !((string)selectedModuleKey.Parameter.Value).Equals(String.Empty)) {
                    this._selectedModule = this._moduleList.Find(item => item.Key.Equals((string)selectedModuleKey));
                }

                // Read access on parameter 1 disables module selection; any other right enables
                // it.
                AccessRight accessRightLocalSelectedModulePath = selectedModuleKey.Parameter.GetAccessRight(false);
                if(accessRightLocalSelectedModulePath == AccessRight.Read) {
                    this.ModuleSelectionEnabled = false;
                } else {
                    this.ModuleSelectionEnabled = true;
                }

                // A fresh CIPEDSFile is built for the selected key instead of reusing the one in
                // _moduleEDSFileList.
                CIPEDSFile moduleEDSFile = new CIPEDSFile(con, this._selectedModule.Key);
                this.LoadDeviceInformation(moduleEDSFile);
            } catch { }
        }

        /// <summary>
        /// Any failure below is reported once through the message service with a generic error, and
        /// the remaining steps are skipped.
        /// </summary>
        public override void SaveData(IConnector con) {
            CIPParameterSet paramSet = new CIPParameterSet(con.HostParameterSet as IParameterSet2);
            try {
                StructParameter edsParameterStruct = paramSet.ReadStruct(2L);
                // Only the six fields of struct 2 are written; DeviceType is not.
                edsParameterStruct.Write("VendorName", _deviceInformation.VendorName);
                edsParameterStruct.Write("VendorID", _deviceInformation.VendorID);
                edsParameterStruct.Write("ProductName", _deviceInformation.ProductName);
                edsParameterStruct.Write("ProductCode", _deviceInformation.ProductCode);
                edsParameterStruct.Write("MajorRevision", _deviceInformation.MajorRevision);
                edsParameterStruct.Write("MinorRevision", _deviceInformation.MinorRevision);

                StringParameter ModuleKey = paramSet.ReadString(1L);

                // The key is stored wrapped in single quotes, e.g. key Foo is stored as 'Foo'.
                ModuleKey.Parameter.Value = String.Format("'{0}'", this._selectedModule.Key);

                // A new mapping is built from the connector on every save and filled from the EDS
                // file of the selected key.
                this._mapping = new LocalModuleMapping(con);
                this._mapping.CreateMapping(this._moduleEDSFileList.Find(item => item.Key.Equals(this._selectedModule.Key)).Value);
            } catch {
                APEnvironment.MessageService.Error(Strings.ErrorSaveParameters, "ErrorSaveParameters", null);
            }
        }

        #region private
        /// <summary>
        /// Copies the seven identity values from the EDS device into the store without
        /// notifications; when there is no EDS file or device, the old values remain.
        /// </summary>
        private void LoadDeviceInformation(CIPEDSFile edsFile) {
            if(edsFile.HasEDSFile && edsFile.Device != null) {
                this._deviceInformation.DeviceType = edsFile.Device.DeviceType;
                this._deviceInformation.MajorRevision = edsFile.Device.MajorRevision;
                this._deviceInformation.MinorRevision = edsFile.Device.MinorRevision;
                this._deviceInformation.ProductCode = edsFile.Device.ProductCode;
                this._deviceInformation.ProductName = edsFile.Device.ProductName;
                this._deviceInformation.VendorID = edsFile.Device.VendorCode;
                this._deviceInformation.VendorName = edsFile.Device.VendorName;
            }
        }
        #endregion private

        #endregion methods
    }
}
