/*
 * Stores an application's settings and answers questions about where it sits in the project.
 * Persisted fields hold memory sizes, dynamic memory, the firm and product codes, the X.509 data,
 * the boot settings and the network variable list. Other answers are derived through the meta
 * object, which is attached after construction: the parent application, the device, the target
 * settings and the dotted application name. Most of these give Guid.Empty, null or an empty string
 * until the meta object is set. The language model is built from the network variable users found
 * directly below the application.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.TaskConfig;

#endregion

namespace PELTELOR.ElreVia.ApplicationObject
{
	/// <summary>
	/// The application object: the node below a PLC logic (or another application) that holds the
	/// application's variable lists, task configuration and libraries, and carries its download
	/// settings (memory sizes, dynamic memory, encryption, boot application).
	/// </summary>
	[TypeGuid("{639B491F-5557-464c-AF91-1471BAC9F549}")]
	[StorageVersion("3.3.0.0")]
	public class ApplicationObject : GenericObject2, IApplicationObject9, IOnlineApplicationObject9, IObject, ILanguageModelProvider, IStructuredLanguageModelProvider
	{
		/// <summary>
		/// The firm code that stands for simple encryption; any other non-zero firm code names the
		/// dongle that encrypts the download.
		/// </summary>
		public const uint ELREVIA_FIRMCODE = 1;

		/// <summary>
		/// Returned both by the static NamespaceGuid and by the instance Namespace property.
		/// </summary>
		private static readonly Guid GUID_APPLICATIONNAMESPACE = new Guid("{5A1D9E4C-0B62-4E7B-9F3A-6C2E8D41B7A5}");

		/// <summary>
		/// Each persisted field carries its storage key and a StorageVersion, and is copied deeply
		/// when the object is duplicated.
		/// </summary>
		[DefaultSerialization("NetVarGVLGuid"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private Guid _netVarGVLGuid = Guid.Empty;

		/// <summary>
		/// Stays null until BootApplicationSettings is first read, which then creates it.
		/// </summary>
		[DefaultSerialization("BootApplicationSettings"), StorageVersion("3.3.0.20"), DefaultDuplication(DuplicationMethod.Deep)]
		private BootApplicationSettings _bootApplicationSettings;

		[DefaultSerialization("TargetInputSize"), StorageVersion("3.5.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private int _nTargetInputSize;

		[DefaultSerialization("TargetOutputSize"), StorageVersion("3.5.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private int _nTargetOutputSize;

		[DefaultSerialization("TargetMemorySize"), StorageVersion("3.5.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private int _nTargetMemorySize;

		[DefaultSerialization("TargetStaticSize"), StorageVersion("3.5.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private int _nTargetStaticSize;

		[DefaultSerialization("OverrideTargetMemorySizes"), StorageVersion("3.5.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private bool _bOverrideTargetMemorySizes;

		/// <summary>-1: no dynamic memory.</summary>
		[DefaultSerialization("SizeForDynamicMemory"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private int _nSizeForDynamicMemory = -1;

		[DefaultSerialization("DownloadApplicationContent"), StorageVersion("3.5.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private bool _bDownloadApplicationContent;

		[DefaultSerialization("FirmCode"), StorageVersion("3.5.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private uint _uiFirmCode;

		[DefaultSerialization("ProductCode"), StorageVersion("3.5.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private uint _uiProductCode;

		/// <summary>null: no X.509 encryption.</summary>
		[DefaultSerialization("EncryptedDownloadX509Thumbprints"), StorageVersion("3.5.10.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private string[] _x509Thumbprints;

		[DefaultSerialization("SignDownloadWithX509Certificate"), StorageVersion("3.5.10.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private bool _bSignDownloadWithX509Certificate;

		[DefaultSerialization("StopParentAppsOnException"), StorageVersion("3.5.10.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private bool _bStopParentAppsOnException;

		/// <summary>
		/// Not persisted and set from outside through MetaObject. Members that go through the
		/// project check it or rely on DeviceGuid, which checks it.
		/// </summary>
		private IMetaObject _metaObject;

		#region Statics

		public static Guid NamespaceGuid
		{
			get { return GUID_APPLICATIONNAMESPACE; }
		}

		/// <summary>
		/// Tells whether the text is a valid application name (an identifier). Usable before the
		/// object exists.
		/// </summary>
		public static bool CheckIdentifier(string stText)
		{
			// A positive count from Match counts as an identifier; no token at the start gives
			// false.
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, true, true, true, true);
			IToken token;
			return scanner.Match(TokenType.Identifier, true, out token) > 0;
		}

		#endregion

		#region IObject

		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set { _metaObject = value; }
		}

		public Guid Namespace
		{
			get { return NamespaceGuid; }
		}

		public IEmbeddedObject[] EmbeddedObjects
		{
			// The application has no embedded objects and no id generator of its own.
			get { return null; }
		}

		public IUniqueIdGenerator UniqueIdGenerator
		{
			get { return null; }
		}

		public virtual bool CanRename
		{
			get { return true; }
		}

		public bool CheckName(string stName)
		{
			return CheckIdentifier(stName);
		}

		public void HandleRenamed()
		{
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			// The object has no text content, so both text lookups always return null.
			return null;
		}

		public string GetPositionText(long nPosition)
		{
			return null;
		}

		public virtual bool AcceptsParentObject(IObject parentObject)
		{
			// The parent and child rules are shared in Common, and derived classes can override
			// them.
			return Common.AcceptsParentObject(parentObject);
		}

		public virtual bool AcceptsChildObject(Type childObjectType)
		{
			return Common.AcceptsChildObject(childObjectType);
		}

		public virtual int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return Common.CheckRelationships(parentObject, childObjects);
		}

		#endregion

		#region IApplicationObject, IOnlineApplicationObject

		public Guid ApplicationGuid
		{
			// Guid.Empty until the meta object is attached.
			get { return _metaObject == null ? Guid.Empty : _metaObject.ObjectGuid; }
		}

		/// <summary>The application this one is nested in; Guid.Empty for a top application.</summary>
		public Guid ParentApplicationGuid
		{
			get
			{
				// The search starts at the parent, so the application never finds itself. An
				// application with no application above it gets Guid.Empty.
				if (_metaObject == null || _metaObject.ParentObjectGuid == Guid.Empty)
					return Guid.Empty;
				IMetaObjectStub mos = Common.GetParentOfType<IApplicationObject>(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
				return mos == null ? Guid.Empty : mos.ObjectGuid;
			}
		}

		/// <summary>The device above the application; Guid.Empty when there is none.</summary>
		public virtual Guid DeviceGuid
		{
			get
			{
				if (_metaObject == null)
					return Guid.Empty;
				// Unlike the parent application search, this one starts at the object's own Guid.
				IMetaObjectStub mos = Common.GetParentOfType<IDeviceObject>(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
				return mos == null ? Guid.Empty : mos.ObjectGuid;
			}
		}

		public string Name
		{
			get { return ApplicationName; }
		}

		/// <summary>
		/// The name the runtime knows the application by: a nested application is named after its
		/// parent, e.g. "App.SubApp".
		/// </summary>
		public string ApplicationName
		{
			get
			{
				// Recursive through the parent's ApplicationName. For example, "C" below "B" below
				// "A" gives "A.B.C". If the parent object is not an IApplicationObject4, only the
				// own name is returned.
				if (_metaObject == null)
					return string.Empty;
				string stName = _metaObject.Name;
				Guid parentGuid = ParentApplicationGuid;
				if (parentGuid != Guid.Empty)
				{
					IApplicationObject4 parent = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, parentGuid).Object as IApplicationObject4;
					if (parent != null)
						return parent.ApplicationName + "." + stName;
				}
				return stName;
			}
		}

		public INetVarTargetSettings NetVarTargetSettings
		{
			get
			{
				IDeviceObject device = GetDeviceObject();
				// A new settings wrapper is made on every read; there is none without a device.
				return device == null ? null : new NetVarTargetSettings(device);
			}
		}

		public bool StopParentAppsOnException
		{
			get { return _bStopParentAppsOnException; }
			set { _bStopParentAppsOnException = value; }
		}

		/// <summary>Made from the device's defaults the first time it is asked for.</summary>
		public IBootApplicationSettings BootApplicationSettings
		{
			get
			{
				// Made from the device found at the first read; a later change of the device does
				// not remake it.
				if (_bootApplicationSettings == null)
					_bootApplicationSettings = new BootApplicationSettings(GetDeviceObject());
				return _bootApplicationSettings;
			}
		}

		public bool TargetSupportsBootApplicationOnDownload
		{
			// Needs only target settings for the device, with no flag checked.
			get { return GetTargetSettings() != null; }
		}

		public bool TargetSupportsBootApplicationOnOnlineChange
		{
			get
			{
				ITargetSettings settings = GetTargetSettings();
				// Both flags must be true: the target supports online change, and it supports the
				// boot project on online change.
				return settings != null && LocalTargetSettings.OnlineChangeSupported.GetBoolValue(settings)
					&& LocalTargetSettings.SupportBootProjectOnOnlineChange.GetBoolValue(settings);
			}
		}

		#endregion

		#region Download settings

		/// <summary>The Guid of the global variable list that holds the network variables.</summary>
		public Guid NetVarGVLGuid
		{
			get { return _netVarGVLGuid; }
			set { _netVarGVLGuid = value; }
		}

		public int TargetInputSize
		{
			get { return _nTargetInputSize; }
			set { _nTargetInputSize = value; }
		}

		public int TargetOutputSize
		{
			get { return _nTargetOutputSize; }
			set { _nTargetOutputSize = value; }
		}

		public int TargetMemorySize
		{
			get { return _nTargetMemorySize; }
			set { _nTargetMemorySize = value; }
		}

		public int TargetStaticSize
		{
			get { return _nTargetStaticSize; }
			set { _nTargetStaticSize = value; }
		}

		public bool OverrideTargetMemorySizes
		{
			get { return _bOverrideTargetMemorySizes; }
			set { _bOverrideTargetMemorySizes = value; }
		}

		public bool AllowUserDefinedStaticSize
		{
			get
			{
				ITargetSettings settings = GetTargetSettings();
				return settings != null && LocalTargetSettings.StaticAreaAllowUserDefinedSize.GetBoolValue(settings);
			}
		}

		public int SizeForDynamicMemory
		{
			get { return _nSizeForDynamicMemory; }
			set { _nSizeForDynamicMemory = value; }
		}

		public bool DownloadApplicationContent
		{
			get { return _bDownloadApplicationContent; }
			set { _bDownloadApplicationContent = value; }
		}

		public uint FirmCode
		{
			get { return _uiFirmCode; }
			set { _uiFirmCode = value; }
		}

		public uint ProductCode
		{
			get { return _uiProductCode; }
			set { _uiProductCode = value; }
		}

		public bool SimpleEncryption
		{
			// Firm code 1 is simple encryption, 0 is none, and any other value, e.g. 7, counts as
			// EncryptedDownload.
			get { return _uiFirmCode == ELREVIA_FIRMCODE; }
		}

		public bool EncryptedDownload
		{
			get { return _uiFirmCode != 0 && !SimpleEncryption; }
		}

		public bool EncryptedDownloadWithX509Certificates
		{
			// Both null and an empty array mean no X.509 encryption.
			get { return _x509Thumbprints != null && _x509Thumbprints.Length > 0; }
		}

		public IList<string> EncryptedDownloadX509Thumbprints
		{
			// Returns the stored array itself, or null, without a copy.
			get { return _x509Thumbprints; }
		}

		/// <summary>null switches the X.509 encryption off.</summary>
		public void SetEncryptedDownloadX509Thumbprints(string[] thumbprints)
		{
			_x509Thumbprints = thumbprints;
		}

		public bool SignDownloadWithX509Certificate
		{
			get { return _bSignDownloadWithX509Certificate; }
			set { _bSignDownloadWithX509Certificate = value; }
		}

		/// <summary>The target settings of the application's device; null without a device.</summary>
		public ITargetSettings GetTargetSettings()
		{
			IDeviceObject device = GetDeviceObject();
			if (device == null)
				return null;
			// Target settings are looked up by the device's identification, not by the device
			// object.
			return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
		}

		/// <summary>The runtime version the device's target settings name; 0.0.0.0 when unknown.</summary>
		public Version GetRuntimeVersion()
		{
			ITargetSettings settings = GetTargetSettings();
			Version version;
			if (settings != null && Version.TryParse(LocalTargetSettings.Version.GetStringValue(settings), out version))
				return version;
			return new Version(0, 0, 0, 0);
		}

		private IDeviceObject GetDeviceObject()
		{
			// DeviceGuid is empty when the meta object is missing, so the meta object is set
			// whenever the lookup below runs.
			Guid deviceGuid = DeviceGuid;
			if (deviceGuid == Guid.Empty)
				return null;
			return APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, deviceGuid).Object as IDeviceObject;
		}

		#endregion

		#region Network variables

		/// <summary>
		/// The library that implements the protocol, as the device's target settings name it; null
		/// when they name none.
		/// </summary>
		internal INetVarLibrary InsertLibrary(string stProtocol)
		{
			NetVarTargetSettings nwts = NetVarTargetSettings as NetVarTargetSettings;
			// An empty library name from the target settings counts as no library for the
			// protocol.
			if (nwts == null || nwts.GetLibrary(stProtocol) == string.Empty)
				return null;
			return new NetVarLibrary(stProtocol, nwts, _metaObject);
		}

		/// <summary>
		/// The application's network variable users: each variable list below it with enabled
		/// network variable properties sends, each network variable list receives what the list it
		/// names sends.
		/// </summary>
		private List<NetVarObject> GetNetVarObjects()
		{
			var objects = new List<NetVarObject>();
			INetVarTargetSettings nwts = NetVarTargetSettings;
			// Only direct sub-objects are scanned, and the meta object must already be set.
			foreach (Guid guid in _metaObject.SubObjectGuids)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, guid);
				// A variable list with enabled network variable properties is a sender (true). A
				// network variable list is a receiver (false) that takes its properties from its
				// sender list.
				if (typeof(IGVLObject2).IsAssignableFrom(mos.ObjectType))
				{
					IGVLObject2 gvl = (IGVLObject2)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, guid).Object;
					if (gvl.NetVarProperties != null && gvl.NetVarProperties.Enabled)
						objects.Add(new NetVarObject(this, guid, gvl.NetVarProperties, true, nwts));
				}
				else if (typeof(INVLObject).IsAssignableFrom(mos.ObjectType))
				{
					INVLObject nvl = (INVLObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, guid).Object;
					// A receiver that names no sender, or whose sender no longer exists, is
					// skipped.
					if (nvl.SenderGVLGuid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(mos.ProjectHandle, nvl.SenderGVLGuid))
						continue;
					// The named object may not be a variable list, so `as` is used and a mismatch
					// is skipped.
					IGVLObject2 gvl = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, nvl.SenderGVLGuid).Object as IGVLObject2;
					if (gvl != null && gvl.NetVarProperties != null && gvl.NetVarProperties.Enabled)
						objects.Add(new NetVarObject(this, guid, gvl.NetVarProperties, false, nwts));
				}
			}
			return objects;
		}

		#endregion

		#region ILanguageModelProvider

		/// <summary>
		/// The application's own language model; with network variables it holds the global
		/// variable list that declares them.
		/// </summary>
		public virtual string GetLanguageModel()
		{
			// The network variable scan needs the project handle, so a detached object cannot
			// build a model.
			if (_metaObject == null)
				throw new InvalidOperationException("This object does not belong to a meta object.");
			StringWriter sw = new StringWriter();
			XmlTextWriter xmlwriter = new XmlTextWriter(sw);
			List<NetVarObject> netVarObjects = GetNetVarObjects();
			// Without network variables the model is just an empty language-model element, with
			// the application's Guid as its application-id.
			if (netVarObjects.Count == 0)
			{
				xmlwriter.WriteStartElement("language-model");
				xmlwriter.WriteAttributeString("application-id", XmlConvert.ToString(_metaObject.ObjectGuid));
				xmlwriter.WriteEndElement();
			}
			else
			{
				NetVarLanguageModel netVarLanguageModel = new NetVarLanguageModel(this, false);
				foreach (NetVarObject netVarObject in netVarObjects)
					netVarLanguageModel.AddObject(netVarObject);
				netVarLanguageModel.AddLanguageModel(xmlwriter);
			}
			// Closing flushes the XML writer, so the StringWriter holds the complete text before
			// it is read.
			xmlwriter.Close();
			return sw.ToString();
		}

		public virtual ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
		{
			string stLanguageModel = GetLanguageModel();
			// A derived GetLanguageModel may return null or empty; that gives no model here.
			if (string.IsNullOrEmpty(stLanguageModel))
				return null;
			// The builder must implement ILanguageModelBuilder3, or the cast throws
			// InvalidCastException.
			return ((ILanguageModelBuilder3)lmbuilder).CreateLanguageModelOfXml(stLanguageModel, null);
		}

		#endregion
	}
}
