/*
 * Ties a data source object to a PLC application and keeps its application GUID, communication
 * settings, flags and language-model GUIDs as serialized fields. Derived providers supply the
 * language-model helpers and driver names, and the base class calls them during code generation.
 * Devices and their applications are offered to the user as a tree of source nodes. Choosing an
 * application node through ProviderSource stores its GUID and rebuilds the communication settings
 * from the owning device's address. Generic calls are routed here: GetMissingDependencies is
 * answered locally, and events go to an optional extension provider. Credentials holds a user name
 * and a password that is stored only as ciphertext with a fresh salt and IV.
 */
using System;
using System.Xml;
using System.Diagnostics;
using System.Security.Cryptography;   
using System.Text;                    
using System.IO;                    
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DataSourceObject.CodeGeneration;
using PELTELOR.ElreVia.DataSourceObject.Obsolete;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Base;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;

namespace PELTELOR.ElreVia.DataSourceObject
{
    /// <summary>
    /// Abstract base for PLC data source providers; derived classes supply TypeName, the item list,
    /// the protocol and driver names, and the two language-model helper factories.
    /// </summary>
    [StorageVersion("3.3.0.0")]
    public abstract class StandardPLCDataSourceProviderBase : GenericObject2, IDataSourceObjectWithFlags
    {
        /// <summary>
        /// Bit set of DataSourceObjectFlags; it starts empty in the constructor and is persisted
        /// through FlagsForSerialization.
        /// </summary>
        private DataSourceObjectFlags _flags;
        /// <summary>
        /// Can be null when the environment does not create an extension provider, and then
        /// RaiseEvent, AttachToEvent and DetachFromEvent throw NotImplementedException.
        /// </summary>
        private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

        /// <summary>
        /// Function names recognised by IsFunctionAvailable and CallFunction.
        /// </summary>
        private static class GenericMethods
        {
            public const string GetMissingDependencies = "GetMissingDependencies";
        }
        internal static class Names
        {
            public const string InitFb = "InitProvider";
            public const string InitFbMyInit = "Initialize";
            public const string InitFbMyInitDataSource = "InitializeDataSource";
            public const string InitFbGuidKey = "{78DA3743-18E7-4359-AB12-9B9F67022146}";
        }

        /// <summary>
        /// Supplies the entry names _lmGuids is built with: the init GUID key and the two
        /// initialize names from Names.
        /// </summary>
        private class DataSourceProviderLMMEntryProvider : ILanguageModelGuidEntryProvider
        {
            public string[] EntryNames
            {
                get
                {
                    return new string[] { 
                        Names.InitFbGuidKey, Names.InitFbMyInit, Names.InitFbMyInitDataSource};
                }
            }
        }

        /// <summary>
        /// Flags start empty, and the extension provider is requested once per instance and kept
        /// for all event calls.
        /// </summary>
        public StandardPLCDataSourceProviderBase()
        {
            _flags = DataSourceObjectFlags.None;
            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
        }
        public abstract string TypeName { get; }

        #region Flags-Handling
        /// <summary>
        /// Persists _flags as a long, but both directions go through int, so only the low 32 bits
        /// are stored and read back.
        /// </summary>
        [DefaultSerialization("Flags")]
        [StorageVersion("3.3.1.10")]
        [StorageDefaultValue(0L)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected long FlagsForSerialization
        {
            get { return (int)_flags; }
            set { _flags = (DataSourceObjectFlags)(int)value; }
        }

        /// <summary>
        /// True if any bit of flag is set; for a combined mask A|B with only A set it still returns
        /// true.
        /// </summary>
        public bool HasFlag(DataSourceObjectFlags flag)
        {
            return (_flags & flag) != 0;
        }

        /// <summary>
        /// True ORs the bits in and false clears exactly those bits, leaving all others unchanged.
        /// </summary>
        public void SetFlag(DataSourceObjectFlags flag, bool value)
        {
            if (value)
            {
                _flags |= flag;
                return;
            }
            _flags &= ~flag;
        }
        #endregion

        #region Name & Icon for Device Object

        /// <summary>
        /// Backed by the serialized _stDeviceName, which starts as an empty string.
        /// </summary>
        public virtual string QualifiedName
        {
            get
            {
                return _stDeviceName;
            }
            set
            {
                _stDeviceName = value;
            }
        }
        [DefaultSerialization("DeviceName")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        protected string _stDeviceName = String.Empty;
        #endregion
        #region Icon for Device Object

        /// <summary>
        /// Always the shared device icon unless a derived class overrides it.
        /// </summary>
        public virtual Icon Icon { get { return DeviceProviderSourceNode.DEVICE_SOURCE_ICON; } }

        #endregion

        #region ConfigPageProvider

        public virtual DataSourceStructuredProvider StructuredView { get { return DataSourceStructuredProvider.Both; } }
        public abstract IDataSourceItem[] GetItems(bool bStructuredView);
        public virtual IDataSourceEditorPage CreateCommunicationPage(IEditor editor) { return new StandardPLCDataSourceCommunicationEditor(editor); }

        #endregion

        #region CodeGeneration

        /// <summary>
        /// Requires MetaObject to have been set first; the derived textual helper writes the
        /// snippet and returns its success flag.
        /// </summary>
        public virtual bool AddLanguageModelSnippet(XmlWriter xmlwriter)
        {
            Debug.Assert(_metaObject != null, "_metaObject != null");
            return CreateTextualLanguageModelHelper(xmlwriter).CreateSnippet();
        }

        /// <summary>
        /// Both arguments are checked before the container is built, and the derived helper's
        /// Generate then does all the work.
        /// </summary>
        public virtual void AddLanguageModelContent(ILanguageModel languageModel, ILanguageModelBuilder3 lmBuilder)
        {
            if (languageModel == null)
            {
                throw new ArgumentNullException("languageModel");
            }
            if (lmBuilder == null)
            {
                throw new ArgumentNullException("lmBuilder");
            }
            var theLanguageModelContainer = new LanguageModelContainer(languageModel, new LanguageModelHelper(lmBuilder));
            var helpGeneration = CreateLanguageModelHelper(theLanguageModelContainer);
            Debug.Assert(helpGeneration != null, "helpGeneration != null");
            helpGeneration.Generate();            
        }

        internal abstract ProviderLanguageModel CreateLanguageModelHelper(LanguageModelContainer lmContainer);

        internal abstract ProviderLanguageModel_Textual CreateTextualLanguageModelHelper(XmlWriter xmlwriter);

        public abstract string ProtocolIdentifier { get; }
        internal abstract string DriverTypeName { get; }
        internal abstract string DriverInitTypeNameBase { get; }
        internal abstract string DriverInitTypeConstantName { get; }

        /// <summary>
        /// Exposes the serialized _lmGuids instance itself, so callers share its state with this
        /// provider.
        /// </summary>
        internal LanguageModelGuidHelper LMGuids
        {
            get { return _lmGuids; }
        }

        #endregion

        #region App Guid und Communication
        /// <summary>
        /// Empty until a provider source is assigned, and reset to Empty when ProviderSource is set
        /// to null.
        /// </summary>
        [DefaultSerialization("AppGuid")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        protected Guid _gdApplication = Guid.Empty;

        [DefaultSerialization("LMGuids")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        protected LanguageModelGuidHelper _lmGuids = new LanguageModelGuidHelper(new DataSourceProviderLMMEntryProvider());

        /// <summary>
        /// Replaced as a whole by SetDefaultCommunication, so callers holding the old instance
        /// through _Communication keep a detached object.
        /// </summary>
        [DefaultSerialization("Communication")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        protected StandardPLCDataSourceCommunication _communication = new StandardPLCDataSourceCommunication();

        /// <summary>
        /// Any exception while finding the owning device or its address is swallowed, leaving an
        /// empty address; _communication is always replaced, even when no device is found.
        /// </summary>
        private void SetDefaultCommunication(int nProjectHandle, Guid gdApp)
        {
            string stAddress = String.Empty;
            try
            {
                IMetaObjectStub mosDevice = Utilities.GetOwningDevice(nProjectHandle, gdApp);
                if (mosDevice != null)
                {
                    stAddress = Utilities.GetDeviceCommAddress(mosDevice);
                }

            }
            catch
            {
            }
            _communication = new StandardPLCDataSourceCommunication(stAddress);

        }
        #endregion

        #region RepositoryCallbacks

        /// <summary>
        /// Returns null when the connected application exists in MetaObject's project; otherwise it
        /// returns one message. Null means nothing is missing, and
        /// GenericCallGetMissingDependencies passes it on unchanged.
        /// </summary>
        public virtual string[] GetMissingDependencies()
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(MetaObject.ProjectHandle, ApplicationGuid))
                return new string[] { Strings.ConnectedApplicationNotExistingWithoutResult };
            return null;
        }

        #endregion

        #region GenericCall-Generic Interface

        /// <summary>
        /// Forwards to the extension provider, and throws NotImplementedException when none was
        /// created.
        /// </summary>
        public virtual void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public virtual void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public virtual void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Only GetMissingDependencies is reported; CallFunction throws for every other name.
        /// </summary>
        public virtual bool IsFunctionAvailable(string stFunction)
        {
            if (stFunction == GenericMethods.GetMissingDependencies)
                return true;
            return false;
        }

        public virtual XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            if (stFunction == GenericMethods.GetMissingDependencies)
            {
                return GenericCallGetMissingDependencies(functionData);
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// For two missing items this builds &lt;result&gt; with two &lt;missingdependency&gt;
        /// children holding their texts; it returns null rather than an empty document when nothing
        /// is missing.
        /// </summary>
        private XmlDocument GenericCallGetMissingDependencies(XmlDocument param)
        {
            string[] arstMissing = GetMissingDependencies();
            if (arstMissing == null)
                return null;

            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("result"));
            foreach (var stMissing in arstMissing)
            {
                var node = doc.CreateElement("missingdependency");
                node.InnerText = stMissing;
                doc.DocumentElement.AppendChild(node);
            }
            return doc;
        }

        #endregion

        #region IDocumentHandler Members

        /// <summary>
        /// Inserts the driver library into the application that owns the new object, then takes the
        /// default address derivation type from the owning device's target settings.
        /// </summary>
        public virtual void ObjectCreated(int nProjectHandle, Guid gdObject)
        {
            TryAddDriverLibrary(nProjectHandle, Common.GetApplicationGuid(nProjectHandle, gdObject));

            Targetsettings ts = new Targetsettings(Utilities.GetOwningDevice(nProjectHandle, gdObject));
            _communication.AddressDerivationType = ts.DefaultStdPlcCommunicationType;
        }

        /// <summary>
        /// Both names are virtual so derived providers can insert a different driver library
        /// through TryAddDriverLibrary.
        /// </summary>
        protected virtual string LibraryDisplayName
        {
            get
            {
                return Common.DriverLibraryToUse;
            }
        }
        protected virtual string LibraryPlaceholderName
        {
            get { return "StandardMonitoringDataServer"; }
        }

        protected void TryAddDriverLibrary(int nProjectHandle, Guid gdApplication)
        {
            LibraryUtility.TryToInsertDriverLibrary(nProjectHandle, gdApplication, LibraryPlaceholderName, LibraryDisplayName);
        }
        #endregion

        public override string ToString()
        {
            return TypeName;
        }

        #region Helperfunctions
        /// <summary>
        /// Climbs from the application to the root and keeps only the names of application and
        /// device objects. The list is reversed so the root comes first: device PLC, then an
        /// application App, then a sub-application Sub gives "PLC.App.Sub", and other objects in
        /// between are skipped.
        /// </summary>
        internal string GetApplicationPath(int nProjectHandle, Guid gdApplication)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApplication);
            Debug.Assert(mos != null);
            List<string> astParts = new List<string>();
            while (mos != null)
            {
                if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType) || typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                    astParts.Add(mos.Name);
                if (mos.ParentObjectGuid != Guid.Empty)
                    mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                else
                    mos = null;
            }
            astParts.Reverse();
            return string.Join(".", astParts.ToArray());
        }
        /// <summary>
        /// The object's direct parent must be a visible application: it must not implement
        /// IHiddenObject and no hidden-object adorner may hide it. From there the method climbs to
        /// the first visible device ancestor, and it returns Guid.Empty if either step fails.
        /// </summary>
        protected Guid GetOwnDevice(int nProjectHandle, Guid guidObject)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
            Debug.Assert(mos != null);
            Debug.Assert(mos.ParentObjectGuid != Guid.Empty);
            mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid);
            Debug.Assert(mos != null);
            if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType) && !typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType)
&& !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)))
            {
                IMetaObjectStub mosDevice = null;
                while (mos.ParentObjectGuid != Guid.Empty)
                {
                    mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid);
                    Debug.Assert(mos != null);
                    if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) && !typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType)
                    && !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)))
                    {
                        mosDevice = mos;
                        break;
                    }
                }
                if (mosDevice != null)
                    return mosDevice.ObjectGuid;
            }
            return Guid.Empty;
        }
        #endregion

        /// <summary>
        /// Setting this directly changes only the GUID; unlike AssignProviderSource it does not
        /// rebuild the communication settings.
        /// </summary>
        public Guid ApplicationGuid
        {
            get { return _gdApplication; }
            set { _gdApplication = value; }
        }


        /// <summary>
        /// Always looks the application up in the primary project rather than in MetaObject's
        /// project, and returns "&lt;unknown&gt;" when it is not there.
        /// </summary>
        internal string ApplicationName
        {
            get
            {

                if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, _gdApplication))
                {
                    return APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, _gdApplication).Name;
                }
                else
                {
                    return "<unknown>";
                }
            }
        }
        /// <summary>
        /// Starts from the device found by GetOwnDevice and keeps only devices whose target
        /// settings support ProtocolIdentifier. Each kept device becomes a node already filled with
        /// its application subtree.
        /// </summary>
        public virtual IDataSourceProviderSourceNode[] GetPossibleProviderSources(int nProjectHandle, Guid guidObject)
        {
            List<IDataSourceProviderSourceNode> lsNode = new List<IDataSourceProviderSourceNode>();
            IEnumerable<IMetaObjectStub> arMos = Utilities.GetAllPlcLogicDevices(nProjectHandle, GetOwnDevice(nProjectHandle, guidObject), true);
            foreach (IMetaObjectStub mosDevice in arMos)
            {
                Targetsettings settings = new Targetsettings(mosDevice);
                if (!settings.IsProtocolSupported(this.ProtocolIdentifier))
                    continue;
                lsNode.Add(new DeviceProviderSourceNode(mosDevice, true));
            }
            return lsNode.ToArray();

        }

        /// <summary>
        /// Write-only: null clears the application GUID but keeps the communication settings. Any
        /// node that is not a selectable ApplicationProviderSourceNode throws ArgumentException, so
        /// device nodes, which are never selectable, are always rejected.
        /// </summary>
        public virtual IDataSourceProviderSourceNode ProviderSource
        {
            set
            {
                if (value == null)
                {
                    _gdApplication = Guid.Empty;
                    return;
                }
                if (!value.Selectable || !(value is ApplicationProviderSourceNode))
                    throw new ArgumentException("ProviderSource");
                ApplicationProviderSourceNode appNode = (ApplicationProviderSourceNode)value;
                AssignProviderSource(appNode.ProjectHandle, appNode.ApplicationGuid);
            }
        }

        /// <summary>
        /// The GUID is stored first, and the communication settings are then rebuilt from that
        /// application's owning device.
        /// </summary>
        protected void AssignProviderSource(int nProjectHandle, Guid gdApplication)
        {
            _gdApplication = gdApplication;
            SetDefaultCommunication(nProjectHandle, gdApplication);
        }

        /// <summary>
        /// Set by the host; AddLanguageModelSnippet asserts it, and GetMissingDependencies and
        /// GetOwningAppGuidOfDataserver read its project handle and parent.
        /// </summary>
        private IMetaObject _metaObject;
        public IMetaObject MetaObject { get { return _metaObject; } set { _metaObject = value; } }

        public StandardPLCDataSourceCommunication _Communication { get { return _communication; } }


        /// <summary>
        /// Appends the version only when it is above 1: with base name X, version 1 gives "X" and
        /// version 3 gives "X3".
        /// </summary>
        internal virtual string DriverInitTypeName
        {
            get
            {
                int nNumner = DriverInitVersion;
                return string.Format(DriverInitTypeNameBase + "{0}", nNumner > 1 ? nNumner.ToString() : String.Empty);
            }
        }

        internal virtual int DriverInitVersion
        {
            get
            {

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0) && _communication.UpdateWhileInStop)
                    return 4;

                if (CompilerVersions.GE_V35_2)
                    return 3;

                if (_communication.LoginType != LoginType.Passwort)
                    return 3;

                if (_communication.AddressDerivationType == PlcCommAddressDerivation.ApplicationAdr)
                    return 2;

                return 1;
            }

        }

        /// <summary>
        /// Climbs parents from MetaObject and returns the first application ancestor, or Guid.Empty
        /// when none exists; it throws when MetaObject is unset.
        /// </summary>
        protected Guid GetOwningAppGuidOfDataserver()
        {
            if (_metaObject == null)
                throw new InvalidOperationException("No Metaobject");

            int nProjectHandle = _metaObject.ProjectHandle;

            Guid guidParent = _metaObject.ParentObjectGuid;
            while (guidParent != Guid.Empty)
            {
                IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidParent);
                if (typeof(IApplicationObject).IsAssignableFrom(mosParent.ObjectType))
                {
                    return mosParent.ObjectGuid;
                }
                else
                {
                    // next parent 
                    guidParent = mosParent.ParentObjectGuid;
                }
            }
            return Guid.Empty;
        }


    }

    /// <summary>
    /// Tree node for a device; it is never selectable, and its children are the applications under
    /// its PLC logic object.
    /// </summary>
    internal class DeviceProviderSourceNode : DataSourceProviderSourceNodeBase
    {
        /// <summary>
        /// Loaded once when the type is first used, and serves as the fallback icon here and in
        /// StandardPLCDataSourceProviderBase.Icon.
        /// </summary>
        internal static readonly Icon DEVICE_SOURCE_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(DeviceProviderSourceNode), "PELTELOR.ElreVia.DataSourceObject.Resources.DeviceSmall.ico");

        private Guid _objectGuid;
        private int _nProjectHandle;

        public DeviceProviderSourceNode(IMetaObjectStub mosDev, bool bFillChildren)
        {
            if (mosDev == null)
                throw new ArgumentNullException("mosDev");
            // The frame's icon for the object is preferred, and the embedded device icon is used
            // only when the frame returns null.
            Icon iconDev =  APEnvironment.Engine.Frame.GetIconForObject(mosDev,false);
            Icon = iconDev != null ? iconDev : DEVICE_SOURCE_ICON;
            Name = mosDev.Name;
            _objectGuid = mosDev.ObjectGuid;
            _nProjectHandle = mosDev.ProjectHandle;
            if (bFillChildren)
                FillChildren();
        }

        public override bool Selectable { get { return false; } }

        /// <summary>
        /// A device without a PLC logic child gets no children; otherwise each sub-application
        /// becomes a recursively filled node.
        /// </summary>
        private void FillChildren()
        {
            IMetaObjectStub mosPlc = FindPlcLogicObject();
            if (mosPlc == null)
                return;
            IEnumerable<IMetaObjectStub> mosApps = Utilities.GetSubApplications(mosPlc.ProjectHandle, mosPlc.ObjectGuid);
            foreach (IMetaObjectStub mosApp in mosApps)
            {
                Add(new ApplicationProviderSourceNode(mosApp, true));
            }
        }

        /// <summary>
        /// Searches direct children only and returns the first whose type implements
        /// IPlcLogicObject.
        /// </summary>
        private IMetaObjectStub FindPlcLogicObject()
        {
            IMetaObjectStub mosDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
            foreach (Guid guidChild in mosDevice.SubObjectGuids)
            {
                IMetaObjectStub mosChild = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, guidChild);
                if (typeof(PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject).IsAssignableFrom(mosChild.ObjectType))
                {
                    return mosChild;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Selectable tree node for an application that carries the project handle and GUID
    /// ProviderSource needs. Children are built recursively with bFillChildren set, so the whole
    /// sub-application tree is built at construction.
    /// </summary>
    internal class ApplicationProviderSourceNode : DataSourceProviderSourceNodeBase
    {
        internal static readonly Icon APPLICATION_SOURCE_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(ApplicationProviderSourceNode), "PELTELOR.ElreVia.DataSourceObject.Resources.ApplicationSmall.ico");

        private Guid _objectGuid;
        private int _nProjectHandle;

        public ApplicationProviderSourceNode(IMetaObjectStub mosApp, bool bFillChildren)
        {
            if (mosApp == null)
                throw new ArgumentNullException("mosApp");
            Icon iconApp = APEnvironment.Engine.Frame.GetIconForObject(mosApp,false);
            Icon = iconApp != null ? iconApp : APPLICATION_SOURCE_ICON;
            Name = mosApp.Name;
            _objectGuid = mosApp.ObjectGuid;
            _nProjectHandle = mosApp.ProjectHandle;
            if (bFillChildren)
                FillChildren();
        }

        public override bool Selectable { get { return true; } }
        public Guid ApplicationGuid { get { return _objectGuid; } }
        public int ProjectHandle { get { return _nProjectHandle; } }

        private void FillChildren()
        {
            IEnumerable<IMetaObjectStub> mosApps = Utilities.GetSubApplications(_nProjectHandle, _objectGuid);
            foreach (IMetaObjectStub mosApp in mosApps)
            {
                Add(new ApplicationProviderSourceNode(mosApp, true));
            }
        }
    }

    /// <summary>
    /// Serializes a user name and the password's ciphertext, salt and IV; the plain password is
    /// never stored.
    /// </summary>
    [TypeGuid("{7B43EC19-115A-46b0-AD89-DDA7E33D6094}")]
    [StorageVersion("3.3.0.0")]
    public class Credentials : GenericObject2
    {
        [DefaultSerialization("Username")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _stUserName = string.Empty;

        public Credentials() { }
        /// <summary>
        /// A null user name throws here, and a null password throws in the Password setter.
        /// </summary>
        public Credentials(string stUserName, string stPassword)
        {
            if (stUserName == null)
                throw new System.ArgumentNullException("stUserName");
            _stUserName = stUserName;
            Password = stPassword;
        }

        /// <summary>
        /// Character table and index values read only by CreateRijndael to build its passphrase.
        /// </summary>
        private static readonly char[] s_cData = {'P','L','A','C','E','H','O','L','D','R'};
        private static int VarDummy0 = 0;
        private static int VarDummy1 = 1;

        private static uint s_Magic1
        {
            get { return (uint)(2884190769L + VarDummy0); }
        }

        private static uint s_Magic2
        {
            get
            {
                return (uint)(2884190769L * VarDummy1);
            }
        }

        private static uint s_Magic3
        {
            get
            {
                return (uint)(4067872054L * VarDummy1 + VarDummy0);
            }
        }

        /// <summary>
        /// Ciphertext of the UTF-8 password; each Password set replaces it together with _btSalt
        /// and _btIV.
        /// </summary>
        [DefaultSerialization("PasswordCrypted")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private byte[] _btPWData;

        /// <summary>
        /// Random 16-byte salt for key derivation; the key cannot be rebuilt without this exact
        /// value.
        /// </summary>
        [DefaultSerialization("PasswordSalt")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private byte[] _btSalt;

        [DefaultSerialization("PasswordIV")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private byte[] _btIV;

        /// <summary>
        /// One generator shared by all instances, used for salts and IVs.
        /// </summary>
        private static readonly RandomNumberGenerator RNG = new RNGCryptoServiceProvider();//create only once
        private static readonly Encoding s_Encoding = Encoding.UTF8;

        /// <summary>
        /// Get and set the password. When accessed, the encrypted password data
        /// is decrypted and returned as String. The password will be encrypted
        /// when set.
        /// </summary>
        /// <returns>the password as String</returns>
        /// <exception cref="ArgumentNullException">Password is set to null</exception>
        internal string Password
        {
            get
            {
                // When any of the three arrays is missing, meaning no password was ever set, the
                // getter returns an empty string instead of decrypting.
                if (_btIV == null || _btSalt == null || _btPWData == null)
                {
                    return string.Empty;
                }

                SymmetricAlgorithm d = null;
                ChunkedMemoryStream ms = null;
                CryptoStream cs = null;

                try
                {
                    // Rebuilds the key from the stored salt and IV, so it matches the one used
                    // when the password was set.
                    d = CreateRijndael();

                    ms = new ChunkedMemoryStream(_btPWData);
                    cs = new CryptoStream(ms, d.CreateDecryptor(), CryptoStreamMode.Read);

                    int nCount;
                    byte[] arBuf = new byte[128];
                    ChunkedMemoryStream outMs = new ChunkedMemoryStream();

                    // Reads plaintext in 128-byte chunks until the CryptoStream reports 0, which
                    // happens after the padding is removed.
                    while ((nCount = cs.Read(arBuf, 0, arBuf.Length)) != 0)
                        outMs.Write(arBuf, 0, nCount);

                    return s_Encoding.GetString(outMs.ToArray());
                }
                finally
                {
                    // The algorithm and streams are cleaned up even when decryption throws; the
                    // exception itself still reaches the caller.
                    if (d != null)
                        d.Clear();
                    if (cs != null)
                        cs.Close();
                    if (ms != null)
                        ms.Close();
                }
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("Password");
                }

                // A fresh salt and IV on every set means the same password gives different
                // ciphertext each time. They must be assigned before CreateRijndael, which reads
                // them.
                _btSalt = GetRandomBytes(16);
                _btIV = GetRandomBytes(16);

                SymmetricAlgorithm d = null;
                ChunkedMemoryStream ms = null;
                CryptoStream cs = null;

                try
                {
                    d = CreateRijndael();

                    ms = new ChunkedMemoryStream();
                    cs = new CryptoStream(ms, d.CreateEncryptor(), CryptoStreamMode.Write);
                    var arPlace = s_Encoding.GetBytes(value);
                    cs.Write(arPlace, 0, arPlace.Length);
                }
                finally
                {
                    if (d != null)
                        d.Clear();
                    if (cs != null)
                        cs.Close();
                    if (ms != null)
                        ms.Close();
                }
                // Read after the finally block, because closing the CryptoStream writes the last
                // padded block. With PKCS7 and 16-byte blocks, a 3-byte password becomes 16 bytes
                // and a 16-byte one becomes 32.
                _btPWData = ms.ToArray();
            }
        }
        public string UserName
        {
            set
            {
                if (_stUserName == null)
                {
                    throw new System.ArgumentNullException("UserName");
                }
                _stUserName = value;
            }
            get { return _stUserName; }
        }

        /// <summary>
        /// Fills a new array of nCount bytes from the shared generator.
        /// </summary>
        private byte[] GetRandomBytes(int nCount)
        {
            var btRandom = new byte[nCount];
            RNG.GetBytes(btRandom);
            return btRandom;
        }

        /// <summary>
        /// Builds a fixed passphrase from s_cData and turns it into a 256-bit key with the
        /// instance's salt. Encryption and decryption therefore agree only when _btSalt and _btIV
        /// are unchanged between them.
        /// </summary>
        private SymmetricAlgorithm CreateRijndael()
        {
            var stPassword = String.Empty;
            stPassword += s_cData[s_Magic1 ^ s_Magic2];
            stPassword += s_cData[(s_Magic2 ^ s_Magic1) + 1];
            stPassword += s_cData[(byte)(s_Magic3 - s_Magic2)];
            stPassword += s_cData[(byte)(s_Magic3 - s_Magic1) - 1];

            stPassword += s_cData[7];
            stPassword += s_cData[8];

            uint nIndex = 0;

            for (int i = 0; i < 3; i++)
            {
                nIndex += (byte)(s_Magic3 - s_Magic1);
            }

            // The sum of three equal byte values is reduced modulo 4, so nIndex is always between
            // 0 and 3.
            nIndex %= 4;

            stPassword += s_cData[nIndex];
            stPassword += s_cData[((nIndex * 2) % 4) + (s_Magic1 ^ s_Magic2)];
            stPassword += s_cData[((byte)(s_Magic3 - s_Magic1) * 2) - VarDummy1];

            stPassword += s_cData[(byte)(s_Magic3 - s_Magic2) + (s_Magic1 ^ s_Magic2) + VarDummy1];

            // The key comes from PasswordDeriveBytes using SHA256 with 1000 iterations; 32 bytes
            // of it form the 256-bit key.
            var key = new PasswordDeriveBytes(stPassword, _btSalt, "SHA256", 1000);
            var Rijndael = System.Security.Cryptography.Rijndael.Create(); 
            Rijndael.KeySize = 256; 

            Rijndael.Key = key.GetBytes(32); 
            Rijndael.Padding = PaddingMode.PKCS7;

            // The IV must match the default 128-bit block size, which the 16 bytes made by the
            // setter do.
            Rijndael.IV = _btIV;

            return Rijndael;
        }
    }
}
