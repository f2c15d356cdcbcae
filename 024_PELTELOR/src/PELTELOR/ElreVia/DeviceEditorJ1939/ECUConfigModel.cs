/*
 * View model for the J1939 ECU settings page of a device editor. LoadData reads the preferred
 * address, local-device flag, 64-bit NAME and supervision settings from the connector's host
 * parameter set into properties, and SaveData writes them back. The NAME is held as one 64-bit
 * field. The byte- and bool-sized properties are views of its bit fields, so editing one field
 * rewrites _ulName and raises change events for both the field and ulName. Each parameter's write
 * access right sets a matching *CtrlEnabled flag the view can bind to. CheckReload decides which
 * parameter changes cause the page to reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// Binds the J1939 ECU parameters to the view, splitting the NAME into its bit fields and
    /// deriving which controls may be edited.
    /// </summary>
    class ECUConfigModel : AbstractViewModel
    {
        /// <summary>
        /// The three control-enabled flags start true and stay true if LoadData finds no matching
        /// parameter, so a missing parameter leaves its control editable.
        /// </summary>
        bool _bAddressCtrlEnabled            = true;
        bool _bLocalDeviceCtrlEnabled        = true;
        bool _bNameCtrlEnabled               = true;

        #region Property

        private byte _byAddress;
        private bool _bLocalDevice;
        private bool _bECUSupervisionEnabled;
        private bool _bECUSupervisionSupported;   //Tool support
        private uint _uiLifeTime;
        private UInt64 _ulName;
        /// <summary>
        /// Built on first read of IndustryGroupList and reused afterwards.
        /// </summary>
        private List<KeyValuePair<byte, string>> _IndustryGroupList = null;
        public byte byAddress
        {
            get { return _byAddress; }
            set
            {
                if (_byAddress != value)
                {
                    _byAddress = value;
                    NotifyPropertyChanged("byAddress");
                }
            }
        }
        /// <summary>
        /// Private setter: only LoadData sets it, from the write access right of the
        /// preferred-address parameter.
        /// </summary>
        public bool bAddressCtrlEnabled
        {
            get { return _bAddressCtrlEnabled; }
            private set
            {
                if (_bAddressCtrlEnabled != value)
                {
                    _bAddressCtrlEnabled = value;
                    NotifyPropertyChanged("bAddressCtrlEnabled");
                }
            }
        }
        public bool bLocalDevice
        {
            get { return _bLocalDevice; }
            set
            {
                if (_bLocalDevice != value)
                {
                    _bLocalDevice = value;
                    NotifyPropertyChanged("bLocalDevice");
                }
            }
        }
        public bool bLocalDeviceCtrlEnabled
        {
            get { return _bLocalDeviceCtrlEnabled; }
            private set
            {
                if (_bLocalDeviceCtrlEnabled != value)
                {
                    _bLocalDeviceCtrlEnabled = value;
                    NotifyPropertyChanged("bLocalDeviceCtrlEnabled");
                }
            }
        }
        /// <summary>
        /// Changing this also raises bECULifeTimeEnabled, because that property's value depends on
        /// this flag.
        /// </summary>
        public bool bECUSupervisionEnabled
        {
            get { return _bECUSupervisionEnabled; }
            set
            {
                if (_bECUSupervisionEnabled != value)
                {
                    _bECUSupervisionEnabled = value;
                    NotifyPropertyChanged("bECUSupervisionEnabled");
                    NotifyPropertyChanged("bECULifeTimeEnabled");
                }
            }
        }
        /// <summary>
        /// Reads and writes _bECUSupervisionSupported. It is set to false when either supervision
        /// parameter is missing, and it also feeds bECULifeTimeEnabled.
        /// </summary>
        public bool bECUSupervisionCheckboxEnabled
        {
            get { return _bECUSupervisionSupported; }
            private set
            {
                if (_bECUSupervisionSupported != value)
                {
                    _bECUSupervisionSupported = value;
                    NotifyPropertyChanged("bECUSupervisionCheckboxEnabled");
                    NotifyPropertyChanged("bECULifeTimeEnabled");
                }
            }
        }
        /// <summary>
        /// True only when supervision is both switched on and supported. The private setter stores
        /// nothing; it only raises the change event, and the two source setters raise the event
        /// themselves.
        /// </summary>
        public bool bECULifeTimeEnabled
        {
            get { return _bECUSupervisionEnabled && _bECUSupervisionSupported;}
            private set
            {
                NotifyPropertyChanged("bECULifeTimeEnabled");
            }
        }
        public uint uiLifeTime
        {
            get { return _uiLifeTime; }
            set
            {
                if (_uiLifeTime != value)
                {
                    _uiLifeTime = value;
                    NotifyPropertyChanged("uiLifeTime");
                }
            }
        }
        /// <summary>
        /// The raw 64-bit J1939 NAME. Every bit-field property below reads _ulName directly and
        /// writes through this setter, so a field edit also raises "ulName" whenever the combined
        /// value changes.
        /// </summary>
        public UInt64 ulName
        {
            get { return _ulName; }
            set
            {
                if (_ulName != value)
                {
                    _ulName = value;
                    NotifyPropertyChanged("ulName");
                }
            }
        }
        public bool bNameCtrlEnabled
        {
            get { return _bNameCtrlEnabled; }
            private set
            {
                if (_bNameCtrlEnabled != value)
                {
                    _bNameCtrlEnabled = value;
                    NotifyPropertyChanged("bNameCtrlEnabled");
                }
            }
        }
        /// <summary>
        /// Bit 63 of the NAME. The setter clears bit 63 in the backing field, then ORs in the new
        /// bit through ulName. For example, setting true on a zero NAME gives 0x8000000000000000.
        /// </summary>
        public bool bArbitraryAddress
        {
            get { return Convert.ToBoolean((_ulName >> 63) & 0x1); }
            set
            {
                if (bArbitraryAddress != value)
                {
                    _ulName = _ulName & 0x7FFFFFFFFFFFFFFF;
                    ulName = ulName | (value == true ? ((UInt64)1) << 63 : ((UInt64)0) << 63);
                    NotifyPropertyChanged("bArbitraryAddress");
                }
            }
        }
        /// <summary>
        /// Bits 60-62 of the NAME, range 0-7, matching the eight IndustryGroupList entries.
        /// </summary>
        public byte byIndustryGroup
        {
            get { return Convert.ToByte((_ulName >> 60) & 0x7); }
            set
            {
                if (byIndustryGroup != value)
                {
                    // The mask 0x8 in the top nibble keeps bit 63 (the arbitrary-address bit) and
                    // clears only the three industry-group bits.
                    _ulName = _ulName & 0x8FFFFFFFFFFFFFFF;
                    ulName |= ((UInt64)value) << 60;
                    NotifyPropertyChanged("byIndustryGroup");
                }
            }
        }
        /// <summary>
        /// Bits 56-59 of the NAME, range 0-15.
        /// </summary>
        public byte byVehicleSystemInstance
        {
            get { return Convert.ToByte((_ulName >> 56) & 0xF); }
            set
            {
                if (byVehicleSystemInstance != value)
                {
                    _ulName = _ulName & 0xF0FFFFFFFFFFFFFF;
                    ulName |= ((UInt64)value) << 56;
                    NotifyPropertyChanged("byVehicleSystemInstance");
                }
            }
        }
        /// <summary>
        /// Bits 49-55 of the NAME, range 0-127. The mask 0xFF01... clears exactly those seven bits
        /// and keeps bit 48.
        /// </summary>
        public byte byVehicleSystem
        {
            get { return Convert.ToByte((_ulName >> 49) & 0x7F); }
            set
            {
                if (byVehicleSystem != value)
                {
                    _ulName = _ulName & 0xFF01FFFFFFFFFFFF;
                    ulName |= ((UInt64)value) << 49;
                    NotifyPropertyChanged("byVehicleSystem");
                }
            }
        }
        /// <summary>
        /// Bit 48 of the NAME. Handled like bArbitraryAddress: the bit is cleared first, then set
        /// again only when value is true.
        /// </summary>
        public bool bReserved
        {
            get { return Convert.ToBoolean((_ulName >> 48) & 0x1); }
            set
            {
                if (bReserved != value)
                {
                    _ulName = _ulName & 0xFFFEFFFFFFFFFFFF;
                    ulName = ulName | (value == true ? (UInt64)1 : (UInt64)0) << 48;
                    NotifyPropertyChanged("bReserved");
                }
            }
        }
        /// <summary>
        /// Bits 40-47 of the NAME, a full byte. For example, a NAME of 0x0000_8100_0000_0000 gives
        /// byFunction 0x81.
        /// </summary>
        public byte byFunction
        {
            get { return Convert.ToByte((_ulName >> 40) & 0xFF); }
            set
            {
                if (byFunction != value)
                {
                    _ulName = _ulName & 0xFFFF00FFFFFFFFFF;
                    ulName |= ((UInt64)value) << 40;
                    NotifyPropertyChanged("byFunction");
                }
            }
        }
        /// <summary>
        /// Bits 35-39 of the NAME, range 0-31.
        /// </summary>
        public byte byFunctionInstance
        {
            get { return Convert.ToByte((_ulName >> 35) & 0x1F); }
            set
            {
                if (byFunctionInstance != value)
                {
                    _ulName = _ulName & 0xFFFFFF07FFFFFFFF;
                    ulName |= ((UInt64)value) << 35;
                    NotifyPropertyChanged("byFunctionInstance");
                }
            }
        }
        /// <summary>
        /// Bits 32-34 of the NAME, range 0-7. For example, setting 5 on a zero NAME gives 5
        /// &lt;&lt; 32 = 0x500000000.
        /// </summary>
        public byte byECUInstance
        {
            get { return Convert.ToByte((_ulName >> 32) & 0x7); }
            set
            {
                if (byECUInstance != value)
                {
                    _ulName = _ulName & 0xFFFFFFF8FFFFFFFF;
                    ulName |= ((UInt64)value) << 32;
                    NotifyPropertyChanged("byECUInstance");
                }
            }
        }
        /// <summary>
        /// Bits 21-31 of the NAME, an 11-bit value in the range 0-2047, so it needs UInt16 rather
        /// than byte.
        /// </summary>
        public UInt16 usManufacturerCode
        {
            get { return Convert.ToUInt16((_ulName >> 21) & 0x7FF); }
            set
            {
                if (usManufacturerCode != value)
                {
                    _ulName = _ulName & 0xFFFFFFFF001FFFFF;
                    ulName |= ((UInt64)value) << 21;
                    NotifyPropertyChanged("usManufacturerCode");
                }
            }
        }
        /// <summary>
        /// Bits 0-20 of the NAME, range 0-0x1FFFFF. The setter clears the low 21 bits and ORs the
        /// value in without shifting.
        /// </summary>
        public UInt32 uiIdentityNumber
        {
            get { return Convert.ToUInt32(_ulName & 0x1FFFFF); }
            set
            {
                if (uiIdentityNumber != value)
                {
                    _ulName = _ulName & 0xffffffffFFE00000;
                    ulName |= value;
                    NotifyPropertyChanged("uiIdentityNumber");
                }
            }
        }
        #endregion

        #region DisplayData
        /// <summary>
        /// Combo-box items pairing each industry-group code with a localized label. Codes 6 and 7
        /// share the same text. The list is created once, so the label texts are fixed at first
        /// access.
        /// </summary>
        public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<byte, string>> IndustryGroupList
        {
            get
            {
                if (_IndustryGroupList == null)
                {
                    // generate list for ComboDataBinding (Description)
                    _IndustryGroupList = new List<KeyValuePair<byte, string>>();
                    _IndustryGroupList.Add(new System.Collections.Generic.KeyValuePair<byte, string>(0, "0: " + Strings.IndustryGroup0));
                    _IndustryGroupList.Add(new System.Collections.Generic.KeyValuePair<byte, string>(1, "1: " + Strings.IndustryGroup1));
                    _IndustryGroupList.Add(new System.Collections.Generic.KeyValuePair<byte, string>(2, "2: " + Strings.IndustryGroup2));
                    _IndustryGroupList.Add(new System.Collections.Generic.KeyValuePair<byte, string>(3, "3: " + Strings.IndustryGroup3));
                    _IndustryGroupList.Add(new System.Collections.Generic.KeyValuePair<byte, string>(4, "4: " + Strings.IndustryGroup4));
                    _IndustryGroupList.Add(new System.Collections.Generic.KeyValuePair<byte, string>(5, "5: " + Strings.IndustryGroup5));
                    _IndustryGroupList.Add(new System.Collections.Generic.KeyValuePair<byte, string>(6, "6: " + Strings.IndustryGroup67));
                    _IndustryGroupList.Add(new System.Collections.Generic.KeyValuePair<byte, string>(7, "7: " + Strings.IndustryGroup67));
                }
                return _IndustryGroupList;
            }
        }
        #endregion


        /// <summary>
        /// Copies each host parameter that exists into its property. The IEC value is turned into a
        /// number or bool first, and the parameter's write right becomes the matching *CtrlEnabled
        /// flag. Properties whose parameter is missing keep their current values.
        /// </summary>
        public override void LoadData(IConnector con)
        {
            // Any exception is shown to the user through the message service instead of being
            // thrown. Properties already set before the failure keep their new values.
            try
            {
                AccessRight right;
                IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                object value = null;
                TypeClass typeClass = TypeClass.BINARY64;

                // A null connector or parameter set makes LoadData do nothing, leaving every
                // property unchanged.
                if (con != null && con.HostParameterSet != null)
                {
                    #region Address
                    if (con.HostParameterSet.Contains(J1939Constants.ECU_PREFERRED_ADDRESS))
                    {
                        IParameter parAddress = con.HostParameterSet.GetParameter(J1939Constants.ECU_PREFERRED_ADDRESS);
                        // GetInteger returns a boxed value; Convert.ToByte then narrows it to the
                        // 8-bit address.
                        converterFromIEC.GetInteger(parAddress.Value, out value, out typeClass);
                        byAddress = Convert.ToByte(value);

                        right = parAddress.GetAccessRight(false);
                        // The control stays editable only when the parameter grants write access.
                        bAddressCtrlEnabled = (right & AccessRight.arWrite) != 0 ? true : false;
                    }
                    #endregion
                    #region LocalDevice
                    if (con.HostParameterSet.Contains(J1939Constants.ECU_LOCALDEVICE))
                    {
                        IParameter localDevice = con.HostParameterSet.GetParameter(J1939Constants.ECU_LOCALDEVICE);
                        bLocalDevice = converterFromIEC.GetBoolean(localDevice.Value);

                        right = localDevice.GetAccessRight(false);
                        bLocalDeviceCtrlEnabled = (right & AccessRight.arWrite) != 0 ? true : false;
                    }
                    #endregion
                    #region Name
                    if (con.HostParameterSet.Contains(J1939Constants.ECU_NAME))
                    {
                        IParameter parName = con.HostParameterSet.GetParameter(J1939Constants.ECU_NAME);
                        converterFromIEC.GetInteger(parName.Value, out value, out typeClass);
                        // The NAME goes through the ulName setter. All bit-field properties read
                        // from it, but only "ulName" is raised here, not the individual field
                        // names.
                        ulName = Convert.ToUInt64(value);

                        right = parName.GetAccessRight(false);
                        bNameCtrlEnabled = (right & AccessRight.arWrite) != 0 ? true : false;
                    }
                    #endregion
                    #region SupervisionData
                    // Supervision starts as supported. It is then switched off if the enabled
                    // parameter is missing or not writable, or if the lifetime parameter is
                    // missing, so both parameters must exist for the checkbox to be active.
                    bECUSupervisionCheckboxEnabled = true;
                    if (con.HostParameterSet.Contains(J1939Constants.ECU_SUPERVISION_ENABLED))
                    {
                        IParameter parEnabled = con.HostParameterSet.GetParameter(J1939Constants.ECU_SUPERVISION_ENABLED);
                        // Goes through the bECUSupervisionEnabled setter, which also refreshes
                        // bECULifeTimeEnabled.
                        bECUSupervisionEnabled = converterFromIEC.GetBoolean(parEnabled.Value);

                        right = parEnabled.GetAccessRight(false);
                        bECUSupervisionCheckboxEnabled = (right & AccessRight.arWrite) != 0 ? true : false;
                    }
                    else
                        bECUSupervisionCheckboxEnabled = false;
                    if (con.HostParameterSet.Contains(J1939Constants.ECU_SUPERVISION_LIFETIME))
                    {
                        IParameter parLifeTime = con.HostParameterSet.GetParameter(J1939Constants.ECU_SUPERVISION_LIFETIME);
                        converterFromIEC.GetInteger(parLifeTime.Value, out value, out typeClass);
                        // The lifetime is narrowed to 32 bits, matching the BINARY32 type SaveData
                        // writes.
                        uiLifeTime = Convert.ToUInt32(value);

                        right = parLifeTime.GetAccessRight(false);
                    }
                    else
                        bECUSupervisionCheckboxEnabled = false;
                    #endregion
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message);
            }
        }
        /// <summary>
        /// Writes each property back to its host parameter only if that parameter exists. Values
        /// are formatted by a converter set to hexadecimal display. Errors are reported through the
        /// message service as in LoadData.
        /// </summary>
        public override void SaveData(IConnector con)
        {
            try
            {
                // The converter is created once per save and used for every parameter below.
                IConverterToIEC converterIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

                if (con != null && con.HostParameterSet != null)
                {
                    #region address
                    if (con.HostParameterSet.Contains(J1939Constants.ECU_PREFERRED_ADDRESS))
                        con.HostParameterSet.GetParameter(J1939Constants.ECU_PREFERRED_ADDRESS).Value = converterIEC.GetInteger(byAddress, TypeClass.BINARY8);
                    #endregion
                    #region LocalDevice
                    if (con.HostParameterSet.Contains(J1939Constants.ECU_LOCALDEVICE))
                        con.HostParameterSet.GetParameter(J1939Constants.ECU_LOCALDEVICE).Value = converterIEC.GetBoolean(bLocalDevice);
                    // Runs whenever the parameter set is present, even if ECU_LOCALDEVICE is
                    // absent, passing the current bLocalDevice to the device object.
                    J1939Helper.SetFBInstance(con.GetDeviceObject(), bLocalDevice);
                    #endregion
                    #region Name
                    if (con.HostParameterSet.Contains(J1939Constants.ECU_NAME))
                        con.HostParameterSet.GetParameter(J1939Constants.ECU_NAME).Value = converterIEC.GetInteger(ulName, TypeClass.BINARY64);
                    #endregion
                    #region SupervisionData
                    if (con.HostParameterSet.Contains(J1939Constants.ECU_SUPERVISION_ENABLED))
                        con.HostParameterSet.GetParameter(J1939Constants.ECU_SUPERVISION_ENABLED).Value = converterIEC.GetBoolean(bECUSupervisionEnabled);
                    if (con.HostParameterSet.Contains(J1939Constants.ECU_SUPERVISION_LIFETIME))
                    {
                        var parameter = con.HostParameterSet.GetParameter(J1939Constants.ECU_SUPERVISION_LIFETIME);
                        // The lifetime value is always written.
                        parameter.Value = converterIEC.GetInteger(uiLifeTime, TypeClass.BINARY32);
                        (parameter as IParameter4).SetDownload(bECUSupervisionEnabled);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message);
            }

        }

        /// <summary>
        /// Parameter changes with an Id of 0x1000000 or above never reload this page. All lower Ids
        /// are left to the base class to decide.
        /// </summary>
        public override bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            if (e.Parameter.Id >= 0x1000000L)
                return false;
            return base.CheckReload(sender, e);
        }
    }
}
