/*
 * Holds the description of one device as a storable object: the addresses of the device and its
 * parent, an ident, a name, type and vendor names, a property table, and block-driver, gateway,
 * runtime, encryption and OEM data. Ident, addresses, name and type name have no setters, so
 * within this class only the constructor assigns them. The remaining values have setters.
 * Enum-typed properties are kept in fixed-width integer fields and cast on every read and write.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.OnlineManager
{
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{99B1D16D-0343-4882-AA7D-B9A9B8AF03E2}")]
	public class DeviceDescription : GenericObject2, ITargetDescription4
	{
		public ITargetIdent Ident
		{
			get { return _ident; }
		}

		public IDeviceAddress Address
		{
			get { return _addrDevice; }
		}

		public IDeviceAddress ParentAddress
		{
			get { return _addrParent; }
		}

		public string Name
		{
			get { return _stName; }
		}

		/// <summary>
		/// Returns the live table rather than a copy, so entries a caller adds or removes change
		/// this description's properties directly.
		/// </summary>
		public Hashtable Properties
		{
			get { return _properties; }
		}

		/// <summary>
		/// The initializer creates an empty ident, but both constructors then assign their ident
		/// argument over it. The parameterless constructor passes null, so Ident is null after that
		/// construction.
		/// </summary>
		[DefaultSerialization("Ident")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		protected ITargetIdent _ident = new TargetIdent();

		[DefaultSerialization("DeviceAddress")]
		[StorageVersion("3.3.0.0")]
		protected IDeviceAddress _addrDevice;

		[DefaultSerialization("ParentAddress")]
		[StorageVersion("3.3.0.0")]
		protected IDeviceAddress _addrParent;

		[DefaultSerialization("Name")]
		[StorageVersion("3.3.0.0")]
		protected string _stName;

		[DefaultSerialization("Properties")]
		[StorageVersion("3.3.0.0")]
		protected Hashtable _properties = new Hashtable();
		
		[DefaultSerialization("TypeName")]
		[StorageVersion("3.3.0.0")]
		protected string _stTypeName;

		[DefaultSerialization("VendorName")]
		[StorageVersion("3.3.0.0")]
		protected string _stVendorName;

		[DefaultSerialization("LockToCache")]
		[StorageVersion("3.3.0.0")]
		protected bool _bLockToCache;

		/// <summary>
		/// The block driver type is kept in one byte and BlockDriver casts to and from
		/// BlockDriverType, so only enum values that fit in 0..255 come back unchanged.
		/// </summary>
		[DefaultSerialization("BlockDriver")]
		[StorageDefaultValue((byte)0)]
		[StorageVersion("3.4.2.0")]
		protected byte _byBlockDriverType;
		
		[DefaultSerialization("BlockDriverAddress")]
		[StorageDefaultValue("")]
		[StorageVersion("3.4.2.0")]
		protected string _stBlockDriverAddress = string.Empty;

		[DefaultSerialization("RtsMaxChannels")]
		[StorageVersion("3.5.10.0")]
		[StorageDefaultValue(UInt32.MinValue)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private UInt32 _uiRtsMaxChannels;

		[DefaultSerialization("SerialNumber")]
		[StorageVersion("3.5.10.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _stSerialNumber = string.Empty;

		[DefaultSerialization("Flags")]
		[StorageVersion("3.5.10.0")]
		[StorageDefaultValue(UInt32.MinValue)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private UInt32 _uiFlags;

		[DefaultSerialization("ByteOrder")]
		[StorageVersion("3.5.10.0")]
		[StorageDefaultValue(Byte.MinValue)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Byte _byByteOrder;

		/// <summary>
		/// Gateway and runtime block drivers are stored as Int16, unlike _byBlockDriverType.
		/// GatewayBlockDriver and RuntimeBlockDriver convert with plain casts and do no range
		/// check.
		/// </summary>
		[DefaultSerialization("RuntimeBlockDriver")]
		[StorageVersion("3.5.10.0")]
		[StorageDefaultValue((short)0)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Int16 _sRuntimeBlockDriver;

		[DefaultSerialization("GatewayBlockDriver")]
		[StorageVersion("3.5.10.0")]
		[StorageDefaultValue((short)0)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Int16 _sGatewayBlockDriver;

		[DefaultSerialization("GwRtsNsVersion")]
		[StorageVersion("3.5.10.0")]
		[StorageDefaultValue((short)0)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Int16 _sGwRtsNsVersion;

		[DefaultSerialization("GwClientGwVersion")]
		[StorageVersion("3.5.10.0")]
		[StorageDefaultValue(UInt32.MinValue)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private UInt32 _uiGwClientGwVersion;
		
		/// <summary>
		/// Holds the caller's array reference, and it is null until SetOemData supplies one.
		/// AccessOemData returns the same reference, so changes to that array are shared with this
		/// description.
		/// </summary>
		[DefaultSerialization("OemData")]
		[StorageVersion("3.5.10.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private byte[] _data;

		[DefaultSerialization("RuntimeEncryptionSupport")]
		[StorageVersion("3.5.10.0")]
		[StorageDefaultValue(0u)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private UInt32 _uiRuntimeEncryptionSupport;

		#region Constructors
		/// <summary>
		/// Chains to the full constructor with null addresses and ident and with empty name, type
		/// and vendor strings.
		/// </summary>
		public DeviceDescription() : this(null, null, null, "", "", "") 
		{
			_stBlockDriverAddress = string.Empty;
			_stSerialNumber = string.Empty;
		}

		/// <summary>
		/// Stores the references as given, with no null checks or copies. The block-driver address
		/// and serial number start as empty strings rather than null.
		/// </summary>
		public DeviceDescription(IDeviceAddress addrDevice, IDeviceAddress addrParent, TargetIdent ident, string stName, string stTypeName, string stVendorName)
		{
			_addrDevice = addrDevice;
			_stName = stName;
			_stTypeName = stTypeName;
			_addrParent = addrParent;
			_stVendorName = stVendorName;
			_ident = ident;
			_stBlockDriverAddress = string.Empty;
			_byBlockDriverType = 0;
			_stSerialNumber = string.Empty;
		}
		#endregion

		#region ITargetDescription3 Members

		public BlockDriverType BlockDriver
		{
			get
			{
				return (BlockDriverType)_byBlockDriverType;
			}
			set
			{
				_byBlockDriverType = (byte)value;
			}
		}

		public string BlockDriverAddress
		{
			get
			{
				return _stBlockDriverAddress;
			}
			set
			{
				_stBlockDriverAddress = value;
			}
		}

		#endregion

		#region ITargetDescription2 Members

		public bool LockToCache
		{
			get
			{
				return _bLockToCache;
			}
			set
			{
				_bLockToCache = value;
			}
		}

		public string VendorName
		{
			get
			{
				return _stVendorName;
			}
			set
			{
				_stVendorName = value;
			}
		}

		/// <summary>
		/// Has no setter, so in this class only the constructor assigns the type name.
		/// </summary>
		public string TypeName
		{
			get
			{
				return _stTypeName;
			}
		}
		#endregion 

		#region ITargetDescription Members

		public string SerialNumber
		{
			get { return _stSerialNumber; }
			set { _stSerialNumber = value; }
		}

		public UInt32 RtsMaxChannels
		{
			get { return _uiRtsMaxChannels; }
			set { _uiRtsMaxChannels = value; }
		}

		public UInt32 Flags
		{
			get { return _uiFlags; }
			set { _uiFlags = value; }
		}

		public byte ByteOrder
		{
			get { return _byByteOrder; }
			set { _byByteOrder = value; }
		}

		public Int16 GwRtsNsVersion
		{
			get { return _sGwRtsNsVersion; }
			set { _sGwRtsNsVersion = value; }
		}

		public UInt32 GwClientGwVersion
		{
			get { return _uiGwClientGwVersion; }
			set { _uiGwClientGwVersion = value; }
		}

		public BlockDriverType GatewayBlockDriver
		{
			get { return (BlockDriverType)_sGatewayBlockDriver; }
			set { _sGatewayBlockDriver = (Int16)value; }
		}

		public BlockDriverType RuntimeBlockDriver
		{
			get { return (BlockDriverType)_sRuntimeBlockDriver; }
			set { _sRuntimeBlockDriver = (Int16)value; }
		}

		/// <summary>
		/// Stored in _uiRuntimeEncryptionSupport as UInt32. The value passes through plain casts
		/// and is not checked against the defined RuntimeEncryptionSupport members.
		/// </summary>
		public RuntimeEncryptionSupport Encryption
		{
			get { return (RuntimeEncryptionSupport)_uiRuntimeEncryptionSupport; }
			set { _uiRuntimeEncryptionSupport = (UInt32)value; }
		}

		public byte[] AccessOemData()
		{
			return _data;
		}

		public void SetOemData(byte[] data)
		{
			_data = data;
		}

		#endregion
	}
}
