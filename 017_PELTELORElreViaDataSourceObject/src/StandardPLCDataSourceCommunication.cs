namespace PELTELOR.ElreVia.DataSourceObject
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using System;
    using System.Xml.Serialization;
    using PELTELOR.ElreVia.VisualObject;

    ///<summary>
	/// Standard datasource object class for a PLC
	///</summary>
	[TypeGuid("{09D08F60-26C6-4dc5-A969-A2CB8ED8BD9F}")]
    [StorageVersion("3.3.0.0")]
    public class StandardPLCDataSourceCommunication : GenericObject2, IDataSourceCommunication, IPlcDataSourceCommunication3, IDataSourceCommunicationWithCredentials2
    {
        #region fields
        /// <summary>Obsolete, only read from older projects; replaced by _addressSource</summary>
        [DefaultSerialization("SearchForDevice")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [Obsolete("Use _addressSource instead")]
		private bool _bSearchForDevice = false;

        /// <summary>
        /// The serialization keys in DefaultSerialization are what stored projects contain;
        /// renaming a key leaves old projects without that value.
        /// </summary>
        [DefaultSerialization("TargetType")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
		private int _nTargetType = 0;

        [DefaultSerialization("SearchFlags")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
		private uint _uiNetworkScanFlags = 0;

        [DefaultSerialization("LoginDevice")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
		private bool _bLoginToDevice = false;

        [DefaultSerialization("UpdateInStopMode")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
		private bool _bUpdateWhileStopped = false;

		/// <summary>
		/// Not serialized directly; these two enums are stored as long through the
		/// SerializeNetworkLocation and SerializeLoginType properties.
		/// </summary>
		private NetworkLocationType _nwLocationType;
		private LoginType _loginType;

        /// <summary>Has to be false by default, otherwise the upgrade from _bSearchForDevice in AfterDeserialize is skipped</summary>
        [DefaultSerialization("AddrTypeValid")]
		[StorageVersion("3.4.1.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Deep)]
		private bool _bNewAddressTypeValid = false;

        [DefaultSerialization("TcpAddr")]
        [StorageVersion("3.5.4.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _tcpAddress = null;

        [DefaultSerialization("TargetAddr")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
		private string _stAddress = string.Empty;

        [DefaultSerialization("CyclicTime")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
		private int _iCycleTime = 200;

        [DefaultSerialization("ServiceBufferSize")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
		private int _serviceBufferSize = 20000;

        [DefaultSerialization("InitCommBufSize")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
		private int _initCommBufSize = 50000;

        [DefaultSerialization("NodeName")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
		private string _stNodeName = string.Empty;

        [DefaultSerialization("TargetId")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
		private string _stTargetId = string.Empty;

        [DefaultSerialization("TargetVersion")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
		private string _stTargetVersion = string.Empty;

        [DefaultSerialization("NetworkChildOf")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
		private string _stNetworkChildOf = string.Empty;

        [DefaultSerialization("NetworkLocationType")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private long SerializeNetworkLocation
        {
            // Enum values are cast through int, so any stored number outside the enum still loads
            // as an undefined enum value.
            get { return (int)_nwLocationType; }
            set { _nwLocationType = (NetworkLocationType)value; }
        }

        [DefaultSerialization("LoginType")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private long SerializeLoginType
        {
            get { return (int)_loginType; }
            set { _loginType = (LoginType)value; }
        }

        [DefaultSerialization("AddrType")]
        [StorageVersion("3.4.1.0")]
        [StorageDefaultValue((long)PlcCommAddressDerivation.UseNetworkScanInRuntime)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private long SerializeAddressSourceType
        {
            get { return (int)_addressSource; }
            set { _addressSource = (PlcCommAddressDerivation)value; }
        }

        [DefaultSerialization("Credentials")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private Credentials _credentials = new Credentials();

        private PlcCommAddressDerivation _addressSource = PlcCommAddressDerivation.UseNetworkScanInRuntime;
        #endregion
        #region BeforeSerialize
        /// <summary>
        /// this code is called directly before serialization
        /// set new fields which can replace settings
        /// 
        /// In this case set the valid flag for the new separate addressing settings 
        /// so that when reloading from an older version the _newAddressTypeValid will be remaining false,
        /// so in this case the upgrade settings are applied 
        /// </summary>
        public override void BeforeSerialize()
        {
            base.BeforeSerialize();

            // Only projects written by this version or later carry AddrTypeValid as true; a
            // project saved before the flag existed loads it as false, which triggers the address
            // upgrade.
            _bNewAddressTypeValid = true;
        }
        #endregion

        #region AfterDeserialize

        ///<summary>Is called after every deserialize</summary>
		///<remarks>
		/// In this case convert the login type depending if credentials or runtime related credentails
		/// will be used.
		///
		/// If there are exists a new addressing valid flag 
		/// the upgrade from searching or static adressing is skipped, cause
		/// response from the new addressing representation
		///</remarks>
        public override void AfterDeserialize()
        {
			if (_bLoginToDevice)
			{
				// An older project that logged in to the device is mapped to runtime credentials,
				// and the old flag is cleared so the conversion happens only once.
				_loginType = LoginType.UseRuntimeCredentials;
				_bLoginToDevice = false;
			}

			// The old search flag is read only when the stored address type is not known to be
			// valid; otherwise the loaded AddrType already holds the user's choice.
			if (!_bNewAddressTypeValid)
			{
				//Upgrade from old search or adress modes to new separate representation
				if (_bSearchForDevice)
				{
					_addressSource = PlcCommAddressDerivation.UseNetworkScanAtProjectCreate;
				}
				else
				{
					_addressSource = PlcCommAddressDerivation.UseTargetAddress;
				}
			}
        }
        #endregion
        #region construktor
        ///<summary>
		/// Default constructor 
		///</summary>
		public StandardPLCDataSourceCommunication()
		{
            // The address source is set here, and the constructor that takes an address leaves it
            // at the field default, which is the same value.
            this.SerializeAddressSourceType = (long)PlcCommAddressDerivation.UseNetworkScanInRuntime;
		}

		///<summary>Construktor. Connect to Controller
		///</summary>
		///<param name="stTargetAddr">Target address (see standard PLC configuration user manual)</param>
		public StandardPLCDataSourceCommunication(string stTargetAddr)
		{
			_stAddress = stTargetAddr;
		}
        #endregion

        #region IPlcDataSourceCommunication3 Members

        /// <summary>
        /// property for target address 
        /// </summary>
        public string TargetAddress
        {
            get { return _stAddress; }
            set { _stAddress = value; }
        }

        /// <summary>
        /// property for NetworkScan-NodeName 
        /// </summary>
        public string NetworkScanNodeName
        {
            get { return _stNodeName; }
            set { _stNodeName = value; }
        }

        /// <summary>
        /// property for TargetType of found device after NetworkScan
        /// </summary>
        public int NetworkScanTargetType
        {
            get { return _nTargetType; }
            set { _nTargetType = value; }
        }

        /// <summary>
        /// property to represent TargetId of found device after NetworkScan
        /// </summary>
        public string NetworkScanTargetId
        {
            get { return _stTargetId; }
            set { _stTargetId = value; }
        }

        /// <summary>
        /// Property to numeric representation of TargetId of found device after NetworkScan
        /// </summary>
        public UInt32 TargetIdAsNumber
        {
            get
            {
                try
                {
                    // Expects four hex digits, a space, four hex digits, e.g. "1234 5678" gives
                    // 0x12345678. Any other length or layout, or a non-hex digit, gives 0.
                    if (this._stTargetId.Length == 9 && this._stTargetId.IndexOf(' ') == 4)
                    {	
                        byte tb0 = byte.Parse(this._stTargetId.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                        byte tb1 = byte.Parse(this._stTargetId.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                        byte tb2 = byte.Parse(this._stTargetId.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                        byte tb3 = byte.Parse(this._stTargetId.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                        return (((UInt32)tb0) << 24) | (((UInt32)tb1) << 16) | (((UInt32)tb2) << 8) | tb3;
                    }
                    else
                    {
                        return 0;
                    }
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// property to represent TargetVersion of found device after NetworkScan
        /// </summary>
        public string NetworkScanTargetVersion
        {
            get { return _stTargetVersion; }
            set { _stTargetVersion = value; }
        }

        /// <summary>
        /// Property to numeric representation string TargetVersion of found device after NetworkScan
        /// </summary>
        public UInt32 TargetVersionAsNumber
        {
            get
            {
                try
                {
                    string[] stVersions = this._stTargetVersion.Split('.');
                    byte tb0 = byte.Parse(stVersions[0]);
                    byte tb1 = byte.Parse(stVersions[1]);
                    byte tb2 = byte.Parse(stVersions[2]);
                    byte tb3 = byte.Parse(stVersions[3]);
                    return (((UInt32)tb0) << 24) | (((UInt32)tb1) << 16) | (((UInt32)tb2) << 8) | tb3;
                }
                catch
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// property for network scan flags
        /// </summary>
        public PlcCommNetworkScanSearchTypeFlags NetworkScanFlags
        {
            get { return (PlcCommNetworkScanSearchTypeFlags)_uiNetworkScanFlags; }
            set
            {
                // Setting the flags also recomputes the network location; the location has no
                // setter of its own and is changed only here or on load.
                _uiNetworkScanFlags = (UInt32)value;
                // Location flag
                if ((value & PlcCommNetworkScanSearchTypeFlags.UseNetworkLocationDevice) != 0)
                {
                    // Plc must be direct child of device with address
                    _nwLocationType = NetworkLocationType.DirectChildOfAddress;
                    // Plc could be direct child of device with address or this can be yourself
                    if ((value & PlcCommNetworkScanSearchTypeFlags.UseCurrentDeviceAsNetworkLocation) != 0)
                        _nwLocationType = NetworkLocationType.DirectChildOfPlcOrAddress;
                }
                else
                {
                    _nwLocationType = NetworkLocationType.DirectChildOfPlc;
                }
            }
        }

        /// <summary>
        /// property for cyclic search time
        /// </summary>
        public int CycleTime
        {
            get { return _iCycleTime; }
            set { _iCycleTime = value; }
        }

        /// <summary>
        /// property for service buffer size
        /// </summary>
        public int ServiceBufferSize
        {
            get { return _serviceBufferSize; }
            set { _serviceBufferSize = value; }
        }

        /// <summary>
        /// property for initial communication buffer size
        /// </summary>
        public int InitialCommBufferSize
        {
            get { return _initCommBufSize; }
            set { _initCommBufSize = value; }
        }


		/// <summary>
		/// gets the possible plc locations 
		/// </summary>
		public NetworkLocationType NetworkLocation
		{
			get { return _nwLocationType; }
		}

		/// <summary>
		/// property for parent node (may be node name or target id or target address)
		/// </summary>
        public string NetworkScanChildOf
		{
			get { return _stNetworkChildOf; }
			set { _stNetworkChildOf = value; }
		}

        /// <summary>
        /// property for search type 
        /// </summary>
        public bool SearchByNetworkLocation
        {
            // Tests the two flag bits 0x30 on the raw value, so it stays true if either bit is
            // set, independent of how the location was derived.
            get { return (((uint)this.NetworkScanFlags & 0x30) != 0); }
        }

		/// <summary>
		/// property for updating while the plc is stopped
		/// </summary>
		public bool UpdateWhileInStop
		{
			set { _bUpdateWhileStopped = value; }
			get { return _bUpdateWhileStopped; }
		}

        #endregion

        #region IPlcDataSourceCommunication3 Members

        /// <summary>
        /// gets an array with the possible search types 
        /// </summary>
        /// <value>search types</value>
        public string[] PossibleSearchTypes
		{
            get
            {
                // The order of these strings is the order shown to the user, so it must stay in
                // step with the values they are mapped to.
                return new string[] { Strings.FirstFoundDevice, Strings.ExactlyFoundDevice };
            }
        }

        /// <summary>
        /// gets the different login types
        /// </summary>
        /// <value>strings. That strings can be used for a combobox for instance</value>
        public string[] PossibleLoginTypes
        {
            get
            {
                return new string[]
                    {
                        Strings.LoginUsingCredentials_Text,
                        Strings.LoginUsingRuntimeCredentials_Text
                    };
            }
        }

		/// <summary>
		/// credentials
		/// </summary>
        public Credentials Credentials
		{
            get { return _credentials; }
		}

		/// <summary>
		/// gets the possible network locations of plc as combobox strings
		/// </summary>
		internal String[] PossibleNetworkLocationTypes
		{
			// The order follows DirectChildOfPlc, DirectChildOfAddress, DirectChildOfPlcOrAddress,
			// matching the three cases set by NetworkScanFlags.
			get { return new String[] {Strings.DirectChildOfPlc, Strings.DirectChildOfAddress, Strings.DirectChildOfPlcOrAddress }; }
        }
        #endregion

        #region IDataSourceCommunication Members

        /// <summary>
        /// property for target address 
        /// </summary>
		public string Address
		{
			// Alias for TargetAddress, so both interfaces read and write the same field.
			get { return TargetAddress; }
			set { TargetAddress = value; }
		}

        /// <summary>
        /// property for initial communication buffer size
        /// </summary>
		public int CommunicationBufferSize
		{
			// Alias for InitialCommBufferSize; the service buffer size is a separate value.
			get { return InitialCommBufferSize; }
			set { InitialCommBufferSize = value; }
		}

        #endregion

        #region IDataSourceCommunicationWithCredentials2 Members

        /// <summary>
        /// property for login type
        /// </summary>
        public LoginType LoginType
        {
            get { return _loginType; }
            set { _loginType = value; }
        }

        /// <summary>
        /// property for username 
        /// </summary>
        public string Username
        {
            get { return _credentials.UserName; }
            set { _credentials.UserName = value; }
        }

        /// <summary>
        /// property for password 
        /// </summary>
        public string Password
        {
            // Write only; reading the password goes through GetPassword so the access check cannot
            // be bypassed through the property.
            set { _credentials.Password = value; }
        }

        /// <summary>
        /// The derivation algorithm type used to found 
        /// the plc address at runtime and create or update
        /// the data source communication.
        /// </summary>
        public PlcCommAddressDerivation AddressDerivationType
        {
            get { return _addressSource; }
            set { _addressSource = value; }
        }

        /// <summary>
        /// Returns the password; the caller must hold the password access key flag.
        /// </summary>
        /// <returns></returns>
        public string GetPassword()
        {
            // The check runs before the password is read, so a caller without the key flag never
            // receives it.
            CodeAccessSecurity.AssertCallerHasKeyFlag("PasswordAccess");
            return _credentials.Password;
        }

        /// <summary>
        /// tcp connection path (network URI)
        /// </summary>
        public string TCPConnectionIPAddressAndPort
        {
            get { return _tcpAddress; }
            set { _tcpAddress = value; }
        }
        #endregion
    }
}
