/*
 * Keeps the Sercos III configuration of the primary project consistent while it is edited and
 * built. Once the object manager, language model manager and device manager exist, Init hooks
 * object add, modify and removing events and the compile event. On compile or modification,
 * GetSlaveData gathers every slave's Sercos and topological address under a master into
 * hashtables, and ShowErrors turns duplicates into warnings. A newly inserted slave gets unused
 * addresses written into its host parameters. Changed slaves and modules are queued by
 * SetEndCompound and handled by EndActions, right away or once the undo manager finishes a
 * compound action, undo or redo; EndActions rebuilds a slave's connection parameters through
 * GenerateConnections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorSercos3.SCI;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Utilities;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    [SystemInterface("PELTELOR.ElreVia.DeviceEditorSercos3.ISercos3Notification")]
    [TypeGuid("{FD7AAA9C-BE87-44ee-B36F-DF6BECF27733}")]
    public partial class Sercos3Notification : ISercos3Notification
    {
        #region Interface Implementation

        /// <summary>
        /// Guards Init so the event handlers are attached only once, even if both the constructor
        /// and OnSystemInstanceCreated reach it.
        /// </summary>
        private bool _bInitialized = false;
        /// <summary>
        /// Static so the static AddMessage and ClearMessages can reach it. It stays null until Init
        /// runs, and then both methods fall back to the general message storage.
        /// </summary>
        private static IDeviceManager _deviceManager = null;
        /// <summary>
        /// Cache of SercosSlaveData keyed by slave object GUID. GetSlaveData adds an entry the
        /// first time it meets a slave and reuses it later. OnObjectModified removes a slave's
        /// entry so the next scan reads its parameters again; no other code here removes entries.
        /// </summary>
        private Hashtable _htSercosData = new Hashtable();
        /// <summary>
        /// Maps a topological address that more than one slave uses to a comma-separated list of
        /// their device names. GetSlaveData rebuilds it on each scan and ShowErrors turns each
        /// entry into one warning.
        /// </summary>
        private Hashtable _htDoubleTopologicalAddress = new Hashtable();
        /// <summary>
        /// For each duplicated topological address, the GUID of the second slave found with it,
        /// which is the slave the warning message points to.
        /// </summary>
        private Hashtable _htDoubleTopologicalObjectGuid = new Hashtable();
        /// <summary>
        /// Maps each topological address seen in the current scan to the name of the first slave
        /// that used it; it is the lookup GetUnusedTopologicalAddress scans for gaps.
        /// </summary>
        private Hashtable _htTopologicalAddress = new Hashtable();
        /// <summary>
        /// Same as the topological duplicate table, but for Sercos addresses: address to "first,
        /// second, third…" device names.
        /// </summary>
        private Hashtable _htDoubleSercosAddress = new Hashtable();
        /// <summary>
        /// For each duplicated Sercos address, the GUID of the second slave found with it;
        /// ShowErrors attaches the warning to that object.
        /// </summary>
        private Hashtable _htDoubleSercosObjectGuid = new Hashtable();
        /// <summary>
        /// Maps each Sercos address in the current scan to the first slave name using it;
        /// GetUnusedSercosAddress searches it for a free address.
        /// </summary>
        private Hashtable _htSercosAddress = new Hashtable();
        /// <summary>
        /// Set by GetSlaveData from the master's communication version parameter. In classic mode
        /// topological addresses are neither collected nor assigned. If the parameter is missing or
        /// does not parse, the value from the previous scan is kept.
        /// </summary>
        private bool _bClassicAddressMode = false;

        /// <summary>
        /// Undo manager of the project last passed to SetEndCompound. EndActions uses it to open
        /// and close its compound action and to detach the handlers SetEndCompound attached.
        /// </summary>
        private IUndoManager2 _undoMgr = null;
        /// <summary>
        /// True while queued work is waiting for the undo manager or EndActions is running. It
        /// keeps the undo handlers from being attached twice and stops nested SetEndCompound calls
        /// from starting another EndActions.
        /// </summary>
        private bool _bUndoActive = false;
        /// <summary>
        /// Queue of object GUIDs, each with its project handle, that EndActions must check. Keying
        /// by GUID makes repeated queuing of the same object a no-op.
        /// </summary>
        private SortedList<Guid, int> _guidList = new SortedList<Guid, int>();
        /// <summary>
        /// Records whether the queued work arose during undo or redo; EndActions then does not open
        /// a compound action of its own.
        /// </summary>
        private bool _bIsInUndoRedo = false;

        // - CTOR -------------------------------------------------------------------------------

        public Sercos3Notification()
        {
            // All three system instances are needed by Init and the handlers, so initialize now
            // only if they exist; otherwise wait for each new system instance and try again.
            if (CheckForObjectManager() && CheckForLanguageModelManager() && CheckForDeviceManager())
            {
                Init();
            }
            else
            {
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += new EventHandler(OnSystemInstanceCreated);
            }
        }

        /// <summary>
        /// Called for every system instance created until all three required ones are available; it
        /// then initializes and detaches itself.
        /// </summary>
        void OnSystemInstanceCreated(object sender, EventArgs e)
        {
            if (CheckForObjectManager() && CheckForLanguageModelManager() && CheckForDeviceManager())
            {
                Init();
                // Removing a freshly created delegate works because delegates for the same method
                // and target compare equal.
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -= new EventHandler(OnSystemInstanceCreated);
            }
        }

        /// <summary>
        /// Each of these three checks asks the instance factory by the interface's full type name,
        /// the same key Init and GetSystemInstance use.
        /// </summary>
        bool CheckForObjectManager()
        {
            return ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(typeof(IObjectManager).FullName);
        }

        bool CheckForLanguageModelManager()
        {
            return ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(typeof(ILanguageModelManager).FullName);
        }

        bool CheckForDeviceManager()
        {
            return ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(typeof(IDeviceManager).FullName);
        }

        void Init()
        {
            // A second call returns at once, so handlers are never attached twice.
            if (_bInitialized)
                return;
            _bInitialized = true;

            // Modify, add and removing events drive the address checks, auto-addressing and
            // connection rebuilding; BeforeCompile runs the duplicate check when an application is
            // built.
            SystemInstances.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
            SystemInstances.ObjectMgr.ObjectAdded += new ObjectEventHandler(ObjectMgr_ObjectAdded);
            SystemInstances.ObjectMgr.ObjectRemoving += new ObjectCancelEventHandler(ObjectMgr_ObjectRemoving);
            SystemInstances.LanguageModelMgr.BeforeCompile += new CompileEventHandler(OnCompile);

            // The device manager decides where messages are stored; see AddMessage.
            _deviceManager = (IDeviceManager)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IDeviceManager).FullName);
        }

        /// <summary>
        /// Scans the stub's properties in order and uses the first one that carries device
        /// identification or explicit-connector data. It sets bIsType to whether that type equals
        /// iType and returns true. If no such property exists it returns false and leaves bIsType
        /// untouched. Callers start bIsType at true, so a device stub without such a property is
        /// treated as a match and the later type check on the real object decides.
        /// </summary>
        public static bool CheckDeviceProperties(IMetaObjectStub mos, ref bool bIsType, int iType)
        {
            foreach (IObjectProperty p in mos.Properties)
            {
                if (p is IDeviceProperty && (p as IDeviceProperty).DeviceIdentification != null)
                {
                    bIsType = (p as IDeviceProperty).DeviceIdentification.Type == iType;
                    return true;
                }

                if (p is IExplicitConProperty)
                {
                    bIsType = (p as IExplicitConProperty).ModuleType == iType;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the host object that contains the specified object.
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="ObjectGuid"></param>
        /// <returns>IMetaObjectStub of the host object</returns>
        internal static IMetaObjectStub GetHostStub(int nProjectHandle, Guid ObjectGuid)
        {
            // An empty GUID or an object missing from the project yields null.
            if (ObjectGuid != Guid.Empty)
            {
                if (SystemInstances.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
                {
                    IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
                    // Follows parent links up to the object with no parent; that root object is
                    // treated as the host. For example, a module under a slave under a master
                    // resolves to the master's top ancestor.
                    while (stub.ParentObjectGuid != Guid.Empty)
                        stub = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid);

                    return stub;
                }
            }
            return null;
        }

        public void CheckData(Guid applicationGuid)
        {
            // A negative handle means there is no usable primary project, so nothing is checked.
            int iProjHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;

            if (iProjHandle < 0)
                return;
            // Every device object whose own host equals this host is a candidate; if the
            // application has no host, no object matches and the loop does nothing.
            IMetaObjectStub host = GetHostStub(iProjHandle, applicationGuid);

            // Goes through every object of the primary project, because the objects of one host
            // are not listed directly.
            foreach (Guid guid in SystemInstances.ObjectMgr.GetAllObjects(iProjHandle))
            {
                bool bData = true;
                IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(iProjHandle, guid);
                if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                {
                    IMetaObjectStub hostLocal = GetHostStub(iProjHandle, guid);
                    // Compares hosts by GUID, so only devices in the same device tree as the
                    // application are checked.
                    if (hostLocal != null && host != null && hostLocal.ObjectGuid == host.ObjectGuid)
                    {
                        // bData stays true unless the stub's first device property names another
                        // type; the real object is checked again below.
                        CheckDeviceProperties(stub, ref bData, Sercos3Constants.SERCOSMASTER_TYPE);
                        if (bData)
                        {
                            // the application with the Sercos master was found, now do the checks
                            ClearMessages(guid);

                            // The stub check can pass for stubs without device properties, so the
                            // object is loaded and its identification type checked once more.
                            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(iProjHandle, guid);
                            if (typeof(IDeviceObject).IsAssignableFrom(meta.Object.GetType()))
                            {
                                IDeviceObject dev = (IDeviceObject)meta.Object;
                                if (dev.DeviceIdentification.Type == Sercos3Constants.SERCOSMASTER_TYPE)
                                {
                                    // Order matters: GetSlaveData fills the duplicate tables that
                                    // ShowErrors reads next. The cross-configuration check then
                                    // runs on the same master.
                                    GetSlaveData(dev);
                                    ShowErrors(meta.ObjectGuid);

                                    Sercos3CrossConfigHelper.CheckCCSettings(dev);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the address tables for one master from its direct sub-objects. Cached slaves
        /// reuse their stored addresses; new slaves are read from their first connector's host
        /// parameters and cached. Each address goes into the single-use table the first time and
        /// into the duplicate tables from the second time on. Topological addresses are collected
        /// only outside classic mode and when neither the global setting nor the master hides them.
        /// Returns early for non-master devices or when there is no valid project.
        /// </summary>
        private void GetSlaveData(IDeviceObject masterdevice)
        {
            bool bHideTopAddress = false;
            if (masterdevice.DeviceIdentification.Type != Sercos3Constants.SERCOSMASTER_TYPE)
                return;
            int iProjectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            if (iProjectHandle < 0)
                return;
            // True makes the master hide topological addresses, so they are left out of the scan
            // just like in classic mode.
            bHideTopAddress = Sercos3ConfigHelper.TopologyAddressByIndex(masterdevice);
            // Every master connector with a communication version parameter is read; a value of 0
            // switches to classic mode and any other number switches it off. A value that fails to
            // parse is ignored.
            foreach (IConnector con in masterdevice.Connectors)
            {
                if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERCOMVERSION))
                {
                    string str = ((IDataElement)con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERCOMVERSION)).Value;
                    try
                    {
                        ulong ulMasterCom = ulong.Parse(str);
                        if (ulMasterCom == 0)   // classic address mode
                            _bClassicAddressMode = true;
                        else
                            _bClassicAddressMode = false;
                    }
                    catch { }
                }
            }
            // The address tables describe only this master, so they are emptied each time; the
            // slave cache in _htSercosData is kept across calls.
            _htDoubleTopologicalAddress.Clear();
            _htTopologicalAddress.Clear();
            _htDoubleSercosAddress.Clear();
            _htSercosAddress.Clear();
            _htDoubleTopologicalObjectGuid.Clear();
            _htDoubleSercosObjectGuid.Clear();

            // Only direct children of the master are counted as slaves here.
            foreach (Guid guid in masterdevice.MetaObject.SubObjectGuids)
            {
                uint uiOldSercosAddress = 0;
                // Cached slave: its stored addresses are counted without reading parameters again.
                if (_htSercosData.ContainsKey(guid))
                {
                    SercosSlaveData slaveData = (SercosSlaveData)_htSercosData[guid];
                    uiOldSercosAddress = slaveData.uiSercosAddress;
                    // Worked example: slaves A, B and C all at address 5 give _htSercosAddress[5]
                    // = "A", _htDoubleSercosAddress[5] = "A, B, C" and
                    // _htDoubleSercosObjectGuid[5] = B's GUID, because only the second occurrence
                    // creates the duplicate entry and later ones append names.
                    if (!_htSercosAddress.Contains(uiOldSercosAddress))
                        _htSercosAddress.Add(uiOldSercosAddress, slaveData.stDeviceName);
                    else
                    {
                        if (_htDoubleSercosAddress.ContainsKey(uiOldSercosAddress) == false)
                        {
                            _htDoubleSercosAddress.Add(uiOldSercosAddress, _htSercosAddress[uiOldSercosAddress]);
                            _htDoubleSercosObjectGuid.Add(uiOldSercosAddress, guid);
                        }
                        _htDoubleSercosAddress[uiOldSercosAddress] = _htDoubleSercosAddress[uiOldSercosAddress] + ", " + slaveData.stDeviceName;
                    }

                    // Topological addresses are counted only outside classic mode and when neither
                    // the global setting nor this master hides them; the same rule applies to
                    // uncached slaves below.
                    if (!_bClassicAddressMode && !SercosIIIAdaption.HideTopologyAddress && !bHideTopAddress)
                    {
                        uiOldSercosAddress = slaveData.uiTopologicalAddress;
                        if (!_htTopologicalAddress.Contains(uiOldSercosAddress))
                            _htTopologicalAddress.Add(uiOldSercosAddress, slaveData.stDeviceName);
                        else
                        {
                            if (_htDoubleTopologicalAddress.ContainsKey(uiOldSercosAddress) == false)
                            {
                                _htDoubleTopologicalAddress.Add(uiOldSercosAddress, _htTopologicalAddress[uiOldSercosAddress]);
                                _htDoubleTopologicalObjectGuid.Add(uiOldSercosAddress, guid);
                            }
                            _htDoubleTopologicalAddress[uiOldSercosAddress] = _htDoubleTopologicalAddress[uiOldSercosAddress] + ", " + slaveData.stDeviceName;
                        }
                    }
                }
                else
                {
                    // Slave not yet cached: the object is loaded and its addresses are parsed from
                    // the first connector's host parameters.
                    IMetaObject meta = null;
                    meta = SystemInstances.ObjectMgr.GetObjectToRead(iProjectHandle, guid);
                    if (meta != null && typeof(IDeviceObject).IsAssignableFrom(meta.Object.GetType()))
                    {
                        IDeviceObject dev = (IDeviceObject)meta.Object;
                        IConnector con = dev.Connectors[0];
                        SercosSlaveData slaveData = new SercosSlaveData();
                        slaveData.stDeviceName = meta.Name;
                        // The entry is put into the cache under the slave's GUID before the
                        // addresses are parsed.
                        _htSercosData.Add(guid, slaveData);

                        if (dev != null && dev.Connectors.Count > 0)
                        {
                            if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS))
                            {
                                string stValue = ((IDataElement)con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS)).Value;
                                // Null or empty values are skipped; a value that does not parse as
                                // an unsigned integer is swallowed, so that slave is not counted
                                // for the Sercos address.
                                if ((stValue != null) && (stValue != ""))
                                {
                                    try
                                    {
                                        uint uiValue = uint.Parse(stValue);
                                        slaveData.uiSercosAddress = uiValue;
                                        if (!_htSercosAddress.Contains(uiValue))
                                            _htSercosAddress.Add(uiValue, meta.Name);
                                        else
                                        {
                                            if (_htDoubleSercosAddress.ContainsKey(uiValue) == false)
                                            {
                                                _htDoubleSercosAddress.Add(uiValue, _htSercosAddress[uiValue]);
                                                _htDoubleSercosObjectGuid.Add(uiValue, guid);
                                            }
                                            _htDoubleSercosAddress[uiValue] = _htDoubleSercosAddress[uiValue] + ", " + meta.Name;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }

                            // The nested checks are the same as the topological rule used for
                            // cached slaves above.
                            if (!_bClassicAddressMode)
                                if (!SercosIIIAdaption.HideTopologyAddress && !bHideTopAddress)
                                {
                                    if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS))
                                    {
                                        string stValue = ((IDataElement)con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS)).Value;
                                        if ((stValue != null) && (stValue != ""))
                                        {
                                            try
                                            {
                                                // Same counting rule as for Sercos addresses,
                                                // applied to the topological tables.
                                                uint uiValue = uint.Parse(stValue);
                                                slaveData.uiTopologicalAddress = uiValue;
                                                if (!_htTopologicalAddress.Contains(uiValue))
                                                    _htTopologicalAddress.Add(uiValue, meta.Name);
                                                else
                                                {
                                                    if (_htDoubleTopologicalAddress.ContainsKey(uiValue) == false)
                                                    {
                                                        _htDoubleTopologicalAddress.Add(uiValue, _htTopologicalAddress[uiValue]);
                                                        _htDoubleTopologicalObjectGuid.Add(uiValue, guid);
                                                    }
                                                    _htDoubleTopologicalAddress[uiValue] = _htDoubleTopologicalAddress[uiValue] + ", " + meta.Name;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                    }
                                }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns ioapplication in term of host device.
        /// </summary>
        /// <param name="hostGuid"></param>
        /// <returns></returns>
        internal static Guid GetIoApplication(Guid hostGuid)
        {
            // Without a primary project there is nothing to look up and Guid.Empty is returned.
            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                int iProjectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                IMetaObjectStub deviceStub = GetHostStub(iProjectHandle, hostGuid);
                if (deviceStub != null)
                {
                    // The host device's driver info supplies the I/O application. Guid.Empty is
                    // returned when the host, the object or a driver info of the needed interface
                    // is missing.
                    IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(deviceStub.ProjectHandle, deviceStub.ObjectGuid);
                    if (meta != null && meta.Object is IDeviceObject2)
                    {
                        IDriverInfo5 drvInfo = (meta.Object as IDeviceObject2).DriverInfo as IDriverInfo5;
                        if (drvInfo != null)
                            return ((IDriverInfo2)drvInfo).IoApplication;
                    }
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Same GUID as the class's TypeGuid attribute; AddMessage and ClearMessages pass it as the
        /// message source so only this component's messages are touched.
        /// </summary>
        static Guid TypeGuid = new Guid("{FD7AAA9C-BE87-44ee-B36F-DF6BECF27733}");

        /// <summary>
        /// With a device manager that stores messages, each message is filed under the host's I/O
        /// application, the host and this type GUID. Otherwise all messages go to one Sercos
        /// message category shared by every host.
        /// </summary>
        internal static void AddMessage(Guid hostGuid, IMessage message)
        {
            if (_deviceManager is IDeviceManagerMessageStorage)
                (_deviceManager as IDeviceManagerMessageStorage).AddMessage(GetIoApplication(hostGuid), hostGuid, TypeGuid, message);
            else
                SystemInstances.MessageStorage.AddMessage(Sercos3MessageCategory.Instance, message);
        }

        /// <summary>
        /// Mirrors AddMessage. With the fallback storage the whole Sercos category is cleared, not
        /// only this host's messages.
        /// </summary>
        internal static void ClearMessages(Guid hostGuid)
        {
            if (_deviceManager is IDeviceManagerMessageStorage)
                (_deviceManager as IDeviceManagerMessageStorage).ClearMessages(GetIoApplication(hostGuid), hostGuid, TypeGuid);
            else
                SystemInstances.MessageStorage.ClearMessages(Sercos3MessageCategory.Instance);
        }

        /// <summary>
        /// Reports every duplicate in both duplicate tables as one warning each. It relies on
        /// GetSlaveData having just run for this host's master.
        /// </summary>
        private void ShowErrors(Guid hostGuid)
        {
            // With no duplicates left, any earlier warnings for this host are cleared.
            if (_htDoubleTopologicalAddress.Count == 0 && _htDoubleSercosAddress.Count == 0)
                ClearMessages(hostGuid);
            if (_htDoubleTopologicalAddress.Count > 0)
            {
                foreach (DictionaryEntry de in _htDoubleTopologicalAddress)
                {
                    try
                    {
                        // Keys were stored as boxed uint values, so this unboxing cast must use
                        // uint; another key type would throw and be swallowed by the catch below.
                        uint sercosAddress = (uint)de.Key;
                        // Message text is the localized duplicate text with the address, then the
                        // names collected for it, for example "… 5 : A, B, C".
                        string str = string.Format(strings.ErrorTopologicalAddressDouble, sercosAddress);
                        str += " : " + de.Value;
                        Guid objectGuid = Guid.Empty;
                        if (_htDoubleTopologicalObjectGuid.Contains(sercosAddress))
                            objectGuid = (Guid)_htDoubleTopologicalObjectGuid[sercosAddress];
                        // The message points to the second slave found with the address, or to no
                        // object when none was recorded.
                        Sercos3Message message = new Sercos3Message(str, Severity.Warning, objectGuid, 0);
                        AddMessage(hostGuid, message);
                    }
                    catch { }
                }
            }
            if (_htDoubleSercosAddress.Count > 0)
            {
                foreach (DictionaryEntry de in _htDoubleSercosAddress)
                {
                    try
                    {
                        uint sercosAddress = (uint)de.Key;
                        string str = string.Format(strings.ErrorSercosAddressDouble, sercosAddress);
                        str += " : " + de.Value;
                        Guid objectGuid = Guid.Empty;
                        if (_htDoubleSercosObjectGuid.Contains(sercosAddress))
                            objectGuid = (Guid)_htDoubleSercosObjectGuid[sercosAddress];
                        Sercos3Message message = new Sercos3Message(str, Severity.Warning, objectGuid, 0);
                        AddMessage(hostGuid, message);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Climbs the parent chain starting at the slave's parent. It returns the first ancestor
        /// that is an explicit connector of master type (as that connector's device object), a
        /// device of master type, or a device whose identification type is 4096. Returns null once
        /// it reaches an object with no parent or a parent cannot be read; an exception on one
        /// ancestor is swallowed and the climb continues upward.
        /// </summary>
        public IDeviceObject GetMasterDevice(IDeviceObject slavedevice)
        {
            IMetaObject meta = slavedevice.MetaObject;
            while (meta != null)
            {
                if (meta.ParentObjectGuid == Guid.Empty)
                    break;
                meta = SystemInstances.ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ParentObjectGuid);
                if (meta != null)
                {
                    IDeviceObject dev = null;
                    try
                    {
                        if (meta.Object is IExplicitConnector)
                        {
                            IExplicitConnector con = meta.Object as IExplicitConnector;
                            if (con != null && con.ModuleType == Sercos3Constants.SERCOSMASTER_TYPE)
                            {
                                dev = con.GetDeviceObject();
                                return dev;
                            }
                        }
                        if (meta.Object is IDeviceObject)
                        {
                            dev = meta.Object as IDeviceObject;
                            if (dev != null && dev.DeviceIdentification.Type == Sercos3Constants.SERCOSMASTER_TYPE)
                                return dev;
                            // A device of identification type 4096 is returned whether or not any
                            // of its connectors is of master type.
                            if (dev != null && dev.DeviceIdentification.Type == 4096)
                            {
                                foreach (IConnector con in dev.Connectors)
                                    if (con.ModuleType == Sercos3Constants.SERCOSMASTER_TYPE)
                                        return dev;
                                return dev;
                            }
                        }
                    }
                    catch { }
                }
            }

            return (null);
        }

        /// <summary>
        /// Returns an unused sercos address in the hardware setup.
        /// </summary>
        /// <param name="slavedevice">The slave device whose configuration dialog is referencing this address.</param>
        /// <returns></returns>
        public uint GetUnusedSercosAddress(IDeviceObject slavedevice)
        {
            try
            {
                // The tables are refreshed from the slave's master first; if no master is found or
                // the scan throws, the tables from the previous scan are used.
                IDeviceObject master = GetMasterDevice(slavedevice);
                if (master != null)
                    GetSlaveData(master);
            }
            catch { }
            // The added slave's own address is among those gathered, so a search for a free
            // address is done whenever a duplicate exists or another slave holds an address.
            // Otherwise 1 is returned. The scan covers 1 to 65535, and if every address is taken
            // it also falls back to 1.
            if (_htDoubleSercosAddress.Count > 0 || _htSercosAddress.Count > 1)
            {
                // Worked example: with addresses 1, 2 and 4 in use, the scan returns 3.
                for (uint uiCounter = 1; uiCounter <= 65535; uiCounter++)
                {
                    if (!_htSercosAddress.ContainsKey(uiCounter))
                        return uiCounter;
                }
            }
            return 1;
        }

        /// <summary>
        /// Returns an unused topological address in the hardware setup.
        /// </summary>
        /// <param name="slavedevice">The slave device whose configuration dialog is referencing this address.</param>
        /// <returns></returns>
        public uint GetUnusedTopologicalAddress(IDeviceObject slavedevice)
        {
            // Works like GetUnusedSercosAddress, on the topological tables; if the scan skipped
            // topological addresses, the table is empty and 1 is returned.
            try
            {
                IDeviceObject master = GetMasterDevice(slavedevice);
                if (master != null)
                    GetSlaveData(master);
            }
            catch { }
            // Worked example: with topological addresses 1 and 3 in use, the scan returns 2.
            if (_htDoubleTopologicalAddress.Count > 0 || _htTopologicalAddress.Count > 1)
            {
                for (uint uiCounter = 1; uiCounter <= 65535; uiCounter++)
                {
                    if (!_htTopologicalAddress.ContainsKey(uiCounter))
                        return uiCounter;
                }
            }
            return 1;
        }

        void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            // Only objects of the primary project are handled.
            if (SystemInstances.Engine.Projects.PrimaryProject == null || e.ProjectHandle != SystemInstances.Engine.Projects.PrimaryProject.Handle)
                return;

            // Runs before the undo check, so connection rebuilding is queued even when the object
            // comes back through undo or redo.
            CheckModuleChange(e.ProjectHandle, e.ObjectGuid);

            // Auto Assign SercosAddress / Topological Address on Insert for a new slave
            try
            {
                // Auto-addressing is skipped during undo and redo so restored address values are
                // not overwritten.
                IUndoManager undo = SystemInstances.ObjectMgr.GetUndoManager(e.ProjectHandle);
                if (undo != null)
                {
                    if (undo.InRedo || undo.InUndo)
                        return;
                }
                // slave object was insert 
                IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
                if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                {
                    bool bData = true;
                    // bData starts true, so a stub without device properties still reaches the
                    // real type check below.
                    CheckDeviceProperties(stub, ref bData, Sercos3Constants.SERCOSSLAVE_TYPE);
                    if (bData)
                    {
                        // The global setting turns automatic addressing off completely.
                        if (SercosIIIAdaption.SuppressAutomaticAddressing)
                            return;
                        // the guid belongs to a slave device
                        IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
                        if (meta != null && typeof(IDeviceObject).IsAssignableFrom(meta.Object.GetType()))
                        {
                            IDeviceObject dev = (IDeviceObject)meta.Object;
                            if (dev.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE)
                            {
                                // Pasted slaves keep their copied addresses, and slaves created by
                                // a PLCopen XML import keep the imported ones.
                                if (e is ObjectAddedEventArgs && (e as ObjectAddedEventArgs).PastedObject != null)
                                    return;
                                if (_deviceManager != null && _deviceManager is IDeviceManager5 && (_deviceManager as IDeviceManager5).IsPLCOpenXMLImport)
                                    return;

                                IDeviceObject master = GetMasterDevice(dev);
                                // Decides, as in GetSlaveData, whether this master hides
                                // topological addresses.
                                bool bHideTopAddress = Sercos3ConfigHelper.TopologyAddressByIndex(master);

                                // Each call rescans the master's slaves, which already include the
                                // new slave, so the free-address search sees its current address
                                // too.
                                uint uiTopAddress = GetUnusedTopologicalAddress(dev);
                                uint uiSercosAddress = GetUnusedSercosAddress(dev);
                                // The object is checked out once per connector that has either
                                // address parameter; each checkout writes the addresses into every
                                // matching connector of the writable copy.
                                foreach (IConnector con in dev.Connectors)
                                {
                                    if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS) || con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS))
                                    {
                                        IMetaObject meta_temp = null;
                                        try
                                        {
                                            // GetObjectToModify returns a writable copy; changes
                                            // take effect only when SetObject commits it in the
                                            // finally block.
                                            meta_temp = SystemInstances.ObjectMgr.GetObjectToModify(meta.ProjectHandle, meta.ObjectGuid);
                                            if (meta_temp != null && meta_temp.IsToModify && meta_temp.Object is IDeviceObject)
                                            {
                                                IDeviceObject dev_temp = (IDeviceObject)meta_temp.Object;
                                                foreach (IConnector con_temp in dev_temp.Connectors)
                                                {
                                                    IParameter param = null;
                                                    if (con_temp.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS))
                                                    {
                                                        param = con_temp.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS);
                                                        if (param != null)
                                                            param.Value = uiSercosAddress.ToString();
                                                    }
                                                    // The topological address is only written outside
                                                    // classic mode and when the master does not hide it;
                                                    // with the global hide setting the parameter is
                                                    // removed from the slave instead.
                                                    if (!_bClassicAddressMode && !bHideTopAddress && con_temp.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS))
                                                    {
                                                        if (!SercosIIIAdaption.HideTopologyAddress)
                                                        {
                                                            param = con_temp.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS);
                                                            if (param != null)
                                                                param.Value = uiTopAddress.ToString();
                                                        }
                                                        else
                                                        {
                                                            con_temp.HostParameterSet.RemoveParameter(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch { }
                                        finally
                                        {
                                            // In finally, so an object checked out for
                                            // modification is always handed back and committed,
                                            // even after an exception in the loop above.
                                            if (meta_temp != null && meta_temp.IsToModify)
                                                SystemInstances.ObjectMgr.SetObject(meta_temp, true, null);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }

        }

        void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // Only changes in the primary project are handled.
            if (SystemInstances.Engine.Projects.PrimaryProject == null || e.ProjectHandle != SystemInstances.Engine.Projects.PrimaryProject.Handle)
                return;

            // Queues connection rebuilding first, before the address check below reads the object.
            CheckModuleChange(e.ProjectHandle, e.ObjectGuid);

            // Dropping the cached entry makes the next GetSlaveData read this slave's possibly
            // changed addresses.
            if (_htSercosData.Contains(e.ObjectGuid))
                _htSercosData.Remove(e.ObjectGuid);

            // Rechecks duplicates for the whole device tree the changed object belongs to.
            CheckData(e.ProjectHandle, e.ObjectGuid);
        }

        /// <summary>
        /// Checks the Sercos configuration below the host of the given object again.
        /// </summary>
        private void CheckData(int nProjectHandle, Guid objectGuid)
        {
            // The object may already be gone, in which case no check runs.
            if (SystemInstances.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
                CheckData(objectGuid);
        }

        void ObjectMgr_ObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            if (SystemInstances.Engine.Projects.PrimaryProject == null || e.ProjectHandle != SystemInstances.Engine.Projects.PrimaryProject.Handle)
                return;

            // Queues rebuilding for the affected slave or master children while the object still
            // exists and can be read.
            CheckModuleChange(e.ProjectHandle, e.ObjectGuid);
        }

        /// <summary>
        /// Works out which objects need their connections rebuilt after a change to a Sercos device
        /// and queues them through SetEndCompound. Objects that do not exist or are not device
        /// objects are ignored.
        /// </summary>
        private void CheckModuleChange(int nProjectHandle, Guid ObjectGuid)
        {
            if (SystemInstances.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
            {
                IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
                if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                {
                    bool bData = true, bData2 = true, bData3 = true;

                    CheckDeviceProperties(stub, ref bData, Sercos3Constants.SERCOSMASTER_TYPE);
                    CheckDeviceProperties(stub, ref bData2, Sercos3Constants.SERCOSSLAVE_TYPE);
                    CheckDeviceProperties(stub, ref bData, Sercos3Constants.SERCOSMODUL_TYPE);
                    if (bData || bData2 || bData3)
                    {
                        // the guid belongs to a slave device or slave-module, now get all related guids

                        IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, ObjectGuid);

                        if (meta != null && typeof(IDeviceObject).IsAssignableFrom(meta.Object.GetType()))
                        {
                            IDeviceObject dev = (IDeviceObject)meta.Object;

                            // A module, or a slave identified as a module, queues its parent; a
                            // plain slave queues itself; a master queues each direct child.
                            if ((dev.DeviceIdentification.Type == Sercos3Constants.SERCOSMODUL_TYPE)
                                || ((dev.DeviceIdentification is IModuleIdentification) && (dev.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE)))
                            {
                                SetEndCompound(nProjectHandle, meta.ParentObjectGuid);

                                return;
                            }
                            else if (dev.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE)
                            {
                                SetEndCompound(nProjectHandle, meta.ObjectGuid);
                            }
                            else if (dev.DeviceIdentification.Type == Sercos3Constants.SERCOSMASTER_TYPE)
                            {
                                foreach (Guid subGuid in meta.SubObjectGuids)
                                {
                                    SetEndCompound(nProjectHandle, subGuid);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues one object and decides when EndActions runs. Inside a compound action, undo or
        /// redo, EndActions is deferred to the undo manager's events. Otherwise it runs at once,
        /// unless a run is already pending or in progress, in which case the object only joins the
        /// queue.
        /// </summary>
        private void SetEndCompound(int iProjectHandle, Guid ObjectGuid)
        {
            // Taken fresh on each call, so EndActions works with the undo manager of the project
            // queued most recently.
            _undoMgr = SystemInstances.ObjectMgr.GetUndoManager(iProjectHandle) as IUndoManager2;

            // Duplicates are ignored; each object is processed once per EndActions run.
            if (_guidList.ContainsKey(ObjectGuid) == false)
            {
                _guidList.Add(ObjectGuid, iProjectHandle);
            }
            // beim undo/redo funktioniert aufgrund der notification kein undo/redo
            if (_undoMgr != null)
                if (_undoMgr.InCompoundAction || _undoMgr.InRedo || _undoMgr.InUndo)
                {
                    // Remembers whether this is undo or redo, so EndActions can avoid opening its
                    // own compound action during it.
                    _bIsInUndoRedo = _undoMgr.InUndo | _undoMgr.InRedo;
                    if (!_bUndoActive)	// only add once
                    {
                        // Any of these events finishes the pending work; EndActions detaches them
                        // again.
                        _undoMgr.AfterEndCompoundAction += new EventHandler(_undoMgr_AfterEndCompoundAction);
                        _undoMgr.ActionUndone += new UndoEventHandler(_undoMgr_ActionUndone);
                        _undoMgr.ActionRedone += new UndoEventHandler(_undoMgr_ActionRedone);
                    }
                    // Work is now pending; later calls only add to the queue until EndActions
                    // clears the flag.
                    _bUndoActive = true;
                    return;
                }

            // not in compound or not in undo/redo -> End directly
            if (!_bUndoActive)
            {
                // The flag makes calls reached while EndActions runs, for example through its own
                // object changes, only enqueue and not start a second run.
                _bUndoActive = true;
                try
                {
                    EndActions();
                }
                finally
                {
                    // Reset in finally, so the next change can start a new run even if EndActions
                    // threw.
                    _bUndoActive = false;
                }
            }
        }

        /// <summary>
        /// Each of these three handlers processes the queue once the undo manager finishes its
        /// action.
        /// </summary>
        void _undoMgr_AfterEndCompoundAction(object sender, EventArgs e)
        {
            EndActions();
        }

        void _undoMgr_ActionUndone(object sender, UndoEventArgs e)
        {
            EndActions();
        }

        void _undoMgr_ActionRedone(object sender, UndoEventArgs e)
        {
            EndActions();
        }

        private void EndActions()
        {
            // Snapshot of the flag, since nested SetEndCompound calls during the loop can change
            // the field.
            bool bInUndoRedoLocal = _bIsInUndoRedo;
            try
            {
                if(_guidList.Count > 0)
                {
                    // Detached before this method opens and closes its own compound action, so
                    // ending that action does not call EndActions again.
                    _undoMgr.AfterEndCompoundAction -= new EventHandler(_undoMgr_AfterEndCompoundAction);
                    
                    // Outside undo and redo, all changes of this run are grouped into one compound
                    // action, so the user undoes them in one step.
                    if (!bInUndoRedoLocal)
                        _undoMgr.BeginCompoundAction("SercosEndAction");

                    foreach (KeyValuePair<Guid, int> kvp in _guidList)
                    {
                        IMetaObject metaO = null;
                        bool bModify = true;
                        // If an editor is open for the object, the change goes through the editor
                        // so its own copy does not overwrite the stored object later.
                        IEditor[] editors = SystemInstances.Engine.EditorManager.GetEditors(kvp.Value, kvp.Key);
                        IEditor editorGood = null;
                        if (editors != null && editors.Length > 0)
                            editorGood = editors[0];

                        if (editorGood == null)
                        {
                            try
                            {
                                // Queued objects may have been deleted in the meantime; they are
                                // skipped.
                                if (SystemInstances.ObjectMgr.ExistsObject(kvp.Value, kvp.Key))
                                {
                                    metaO = SystemInstances.ObjectMgr.GetObjectToRead(kvp.Value, kvp.Key);
                                    IDeviceObject myClone = null;

                                    // CheckConnections builds a clone with regenerated
                                    // connections; the stored object is only changed when the
                                    // clone differs from it.
                                    if (CheckConnections(metaO.Object as IDeviceObject, out myClone) == true)
                                    {
                                        metaO = SystemInstances.ObjectMgr.GetObjectToModify(kvp.Value, kvp.Key);

                                        if (metaO != null)
                                        {
                                            // Where supported, the stored object is swapped for
                                            // the already regenerated clone; otherwise connections
                                            // are regenerated in place on the writable copy.
                                            if (metaO is IMetaObject2)
                                                (metaO as IMetaObject2).ReplaceObject(myClone as IObject);
                                            else
                                                GenerateConnections(metaO.Object as IDeviceObject);
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                // On failure the checked-out object is still handed back, but with
                                // false so it is not marked as modified.
                                bModify = false;
                            }
                            finally
                            {
                                if (metaO != null && metaO.IsToModify)
                                    SystemInstances.ObjectMgr.SetObject(metaO, bModify, editorGood);
                            }
                        }
                        else
                        {
                            // if the current slave is in an open outdated editor, we must save it so that it doesnt overwrite it again
                            IDeviceEditorFrame dev = editorGood as IDeviceEditorFrame;
                            if (dev != null)
                            {
                                IDeviceObject myClone = null;
                                // The device object is first fetched with false for the
                                // comparison; only when a difference is found is it fetched with
                                // true, regenerated and the editor saved.
                                IDeviceObject deviceObject = dev.GetDeviceObject(false);
                                if (CheckConnections(deviceObject, out myClone) == true)
                                {
                                    deviceObject = dev.GetDeviceObject(true);
                                    if (deviceObject != null)
                                    {
                                        GenerateConnections(deviceObject);
                                    }
                                    editorGood.Save(true);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            finally
            {
                // In finally, so the compound action is ended even when processing throws; during
                // undo or redo it is skipped.
                if (!bInUndoRedoLocal && _undoMgr != null)
                    _undoMgr.EndCompoundAction();
            }
            // The queue is emptied and the pending flag reset only when a run was marked active;
            // both the direct and the deferred path set the flag before calling.
            if (_bUndoActive)
            {
                _guidList.Clear();
                _bUndoActive = false;
            }

            // Detaches the undo and redo handlers attached by SetEndCompound; the next deferred
            // run attaches them again.
            if (_undoMgr != null)
            {
                _undoMgr.ActionUndone -= new UndoEventHandler(_undoMgr_ActionUndone);
                _undoMgr.ActionRedone -= new UndoEventHandler(_undoMgr_ActionRedone);
            }
        }

        // this function checks if the slave is just a clone to see if connections needs to be set
        internal static bool CheckConnections(IDeviceObject slaveDevice, out IDeviceObject newDeviceObject)
        {
            // Clones the slave's meta object, regenerates connections on the clone and compares
            // the clone with the original connector by connector and host parameter by index. Any
            // difference in identifier, bit size or value, a different parameter count, or an
            // exception makes it return true. It returns false with a null clone when the clone is
            // not a device object.
            bool bSave = false;
            newDeviceObject = null;

            IMetaObject clone = slaveDevice.MetaObject.Clone() as IMetaObject;
            if ((clone != null) && (clone.Object is IDeviceObject))
            {
                newDeviceObject = clone.Object as IDeviceObject;
                GenerateConnections(newDeviceObject);
                try
                {
                    // Connectors are matched by position, so the clone must keep the same
                    // connector order as the original.
                    for (int iCounter = 0; iCounter < slaveDevice.Connectors.Count; iCounter++)
                    {
                        IConnector con1 = slaveDevice.Connectors[iCounter];
                        IConnector con2 = newDeviceObject.Connectors[iCounter];
                        if (con1.HostParameterSet.Count == con2.HostParameterSet.Count)
                        {
                            for (int iCounter2 = 0; iCounter2 < con1.HostParameterSet.Count; iCounter2++)
                            {
                                IDataElement de1 = con1.HostParameterSet[iCounter2];
                                IDataElement de2 = con2.HostParameterSet[iCounter2];
                                // Identifier and bit size are checked first; a change there means
                                // the parameter layout itself differs.
                                if ((de1.Identifier != de2.Identifier) || (de1.GetBitSize() != de2.GetBitSize()))
                                {
                                    bSave = true;
                                    break;
                                }
                                if (de1.Value != de2.Value)
                                {
                                    bSave = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            bSave = true;
                            break;
                        }
                    }
                }
                catch
                {
                    // A comparison that fails, for example on a connector index the clone lacks,
                    // is treated as a difference so the object is rebuilt.
                    bSave = true;
                }
            }
            return bSave;
        }

        // This is an importer to import a slave module to translate all the data in the module
        // to a device object.
        internal static void GenerateConnections(IDeviceObject slaveDevice)
        {
            // Rebuilds a slave's connection, safety-connection, Phase2 and I/O mapping parameters
            // from the data the SCI exporter gathers for it. Devices without a slave-type
            // connector are left as they are. For each slave connector, entries beyond the new
            // connection count are removed, existing ones are updated and missing ones created.
            // IDN 1101 and 1830 items are rewritten into the Phase2 parameter set.
            if (slaveDevice == null)
                return;

            bool bOnlyCrossConfiguration = true;

            // If no connector is of slave type, the device only carries cross-configuration data
            // and nothing is generated.
            foreach (IConnector con in slaveDevice.Connectors)
            {
                if (con.ModuleType == Sercos3Constants.SERCOSSLAVE_TYPE)
                {
                    bOnlyCrossConfiguration = false;
                    break;
                }
            }

            if (bOnlyCrossConfiguration)
            {
                return;
            }

            // The exporter supplies the master and the slave data from which the connections are
            // computed.
            ConfigExportSCIXML exp = new ConfigExportSCIXML();

            IDeviceObject master = exp.GetMasterDevice(slaveDevice.MetaObject.ObjectGuid);

            masterType m = new masterType();

            exp.GetMasterSettings(master, m);

            // The slave data lists the connections, the SCP types, the safety connections and the
            // IEC module IDs the rest of the method uses.
            Sercos3SlaveData s = exp.GetSlaveData(slaveDevice, false);
            bool bFixedConfig = false;
            // Fixed configuration applies if any SCP type, masked with SCP_MASK, equals
            // SCP_FIXCFG.
            foreach (uint uiScp in s.scptypes)
            {
                if ((uiScp & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_FIXCFG)
                {
                    bFixedConfig = true;
                    break;
                }
            }
            Sercos3XMLFileHelper xml = null;
            // The XML helper is created only when the slave has IEC module IDs; otherwise it stays
            // null.
            if (s.liIecModIds.Count > 0)
                xml = new Sercos3XMLFileHelper(slaveDevice);
            exp.GenerateSlaveConnections(s, bFixedConfig, true, xml);
            // Every slave-type connector is rewritten; other connectors keep their parameters.
            foreach (IConnector con in slaveDevice.Connectors)
            {
                if (con.ModuleType == Sercos3Constants.SERCOSSLAVE_TYPE)
                {
                    {
                        IParameterSet2 ps = null;
                        IStringTable st = null;
                        IParameter param = null;
                        try
                        {
                            // If the host parameter set does not support the needed interface, the
                            // cast throws and ps and st stay null.
                            ps = (IParameterSet2)(IParameterSet)con.HostParameterSet;
                            st = ps.StringTable;
                        }
                        catch { }

                        // All generated parameters are placed in a "Connections" section, created
                        // if absent.
                        IParameterSection2 sectConsumer = SectionHelper.GetOrCreateSection(ps, null, "Connections");

                        // The connection count parameter is reused if present, otherwise created
                        // as a WORD.
                        if (ps.Contains(Sercos3Constants.NUMBEROFCONNECTIONS))
                        {
                            param = ps.GetParameter(Sercos3Constants.NUMBEROFCONNECTIONS);
                        }
                        else
                        {
                            IStringRef sr;
                            IStringRef srname = st.CreateStringRef("", "", "Number of Connections");
                            sr = st.CreateStringRef("", "", "");
                            param = ps.AddParameter(Sercos3Constants.NUMBEROFCONNECTIONS, srname, sr, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:WORD", sectConsumer);
                        }
                        if (param != null)
                        {
                            uint uiNbrOfConnections;
                            uint.TryParse(param.Value, out uiNbrOfConnections);

                            // Worked example: a stored count of 5 and 3 new connections remove the
                            // connection and connection-list entries at indexes 3 and 4, and the
                            // count becomes 3.
                            if ((ulong)uiNbrOfConnections > (ulong)s.connections.Count)
                            {
                                for (uint uiCounter = (uint)s.connections.Count; uiCounter < uiNbrOfConnections; uiCounter++)
                                {
                                    if (ps.Contains(Sercos3Constants.FIRSTCONNECTION + uiCounter))
                                        ps.RemoveParameter(Sercos3Constants.FIRSTCONNECTION + uiCounter);
                                    if (ps.Contains(Sercos3Constants.FIRSTCONNECTIONLIST + uiCounter))
                                        ps.RemoveParameter(Sercos3Constants.FIRSTCONNECTIONLIST + uiCounter);
                                }
                            }
                            param.Value = s.connections.Count.ToString();
                        }

                        // Reads the connection parameters as stored before this rewrite; their
                        // lengths are reused for IDN 1101 below.
                        List<SMPConnection> connections = LoadConnections(con);
                        SCPType scpMaster = null;
                        // The master's SCP entry is only needed when safety connections exist and
                        // the stored connection count differs from the new one.
                        if (s.liSafetyConnection.Count > 0 && connections.Count != s.connections.Count)
                        {

                            if (xml.SCPType != null && xml.SCPType.Length > 0)
                                scpMaster = xml.SCPType[0];
                        }
                        // Copy the connection settings which are not calculated 
                        int iSMPContainerCounter = 0;
                        // Walks the SMP containers of the master's SCP entry in order, one per
                        // connection that takes its length from there.
                        int iIESSCounter = 0;
                        // Collects the IDN 1101 and 1830 items that go into the Phase2 parameter
                        // set.
                        List<IDNITEM> liSercosIDN = new List<IDNITEM>();
                        foreach (connection conn in s.connections)
                        {
                            bool bCons = true;     // true is Consumer, false = Producer

                            // A producer address of "65535" marks the connection as a producer
                            // (bCons false); any other value makes it a consumer.
                            if (conn.producer.SERCOSaddress == "65535")
                                bCons = false;
                            param = null;

                            // Each connection owns the parameter at FIRSTCONNECTION plus its
                            // index; it is created as a StructConnection if missing. If creation
                            // fails, param stays null and the sub-elements are skipped.
                            if (ps.Contains((uint)(Sercos3Constants.FIRSTCONNECTION + iSMPContainerCounter)))
                            {
                                param = ps.GetParameter((uint)(Sercos3Constants.FIRSTCONNECTION + iSMPContainerCounter));
                            }
                            else
                            {
                                IStringRef sr;
                                IStringRef srname = st.CreateStringRef("", "", "Connections " + (iSMPContainerCounter + 1));
                                sr = st.CreateStringRef("", "", "");
                                try
                                {
                                    param = ps.AddParameter((uint)(Sercos3Constants.FIRSTCONNECTION + iSMPContainerCounter), srname, sr, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "localTypes:StructConnection", sectConsumer);
                                }
                                catch
                                {
                                }
                            }
                            if (param != null)
                            {
                                if (param.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_TELEGRAMTYPE))
                                {
                                    string stValue;
                                    // Telegram type is "2" for a consumer and "1" for a producer.
                                    if (bCons)
                                        stValue = "2";
                                    else
                                        stValue = "1";
                                    param.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_TELEGRAMTYPE].Value = stValue;
                                }
                                if (param.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONNECTIONINSTANCE))
                                {
                                    param.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONNECTIONINSTANCE].Value = "16#FFFF";
                                }
                                if (param.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONSETUP))
                                {
                                    string stValue;
                                    // A consumer takes the producer's setup word, a producer that
                                    // of its first consumer, written as a hex IEC literal such as
                                    // 16#8001.
                                    if (bCons)
                                        stValue = "16#" + conn.producer.setup.ToString("X");
                                    else
                                        stValue = "16#" + conn.consumerCollection[0].setup.ToString("X");
                                    param.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONSETUP].Value = stValue;
                                }
                                if (param.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONNBR))
                                {
                                    // Connection instance, connection number, producer cycle time,
                                    // allowed data losses and assigned connection are written with
                                    // the same kind of literal; only the setup, length and
                                    // assigned connection vary per connection.
                                    param.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONNBR].Value = "0";
                                }
                                if (param.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONLENGTH))
                                {
                                    // Length starts as the computed data length and is then
                                    // overridden. A stored connection whose list contains the
                                    // binary form of an IDN 1101 entry supplies its stored length.
                                    // Failing that, the master's next SMP container supplies its
                                    // maximum length plus 2.
                                    uint uiLength = conn.actualDataLength;
                                    idnListType idnList = null;
                                    EIDN iidn = new EIDN();
                                    // The IDN list comes from the producer if it has entries,
                                    // otherwise from the first consumer.
                                    if (conn.producer.idnList.Count > 0)
                                        idnList = conn.producer.idnList;
                                    else
                                        idnList = conn.consumerCollection[0].idnList;

                                    bool bFind1101 = false;
                                    foreach (SMPConnection con1101 in connections)
                                    {
                                        foreach (uint uiConValue in con1101.liConnections)
                                        {
                                            foreach (String stIDN in idnList)
                                            {
                                                iidn.Parse(stIDN);
                                                if (uiConValue == iidn.Bin)
                                                {
                                                    if (iidn.uiIDN == Sercos3Constants.IDN1101)
                                                    {
                                                        uiLength = con1101.uiLengthOfConnection;
                                                        conn.actualDataLength = uiLength;
                                                        bFind1101 = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    if (bFind1101 == false)
                                    {
                                        foreach (String stIDN in idnList)
                                        {
                                            iidn.Parse(stIDN);
                                            if (iidn.uiIDN == Sercos3Constants.IDN1101)
                                                if (scpMaster != null && scpMaster is SubDeviceTypeSCP)
                                                {
                                                    SubDeviceTypeSCP sdt = scpMaster as SubDeviceTypeSCP;
                                                    if (sdt.Classes != null && sdt.Classes.SercosMessagingProtocol != null)
                                                        if (sdt.Classes.SercosMessagingProtocol.Container.Length > iIESSCounter)
                                                        {
                                                            SCP_SMP_StructureTypeContainer sm = sdt.Classes.SercosMessagingProtocol.Container[iIESSCounter];
                                                            // Worked example: a container with a maximum length
                                                            // of 20 gives a connection length of 22, and the
                                                            // next such connection uses the following container.
                                                            conn.actualDataLength = uiLength = sm.MaxLengthOfContainer + 2;
                                                            iIESSCounter++;
                                                            break;
                                                        }
                                                }
                                        }
                                    }

                                    foreach (String stIDN in idnList)
                                    {
                                        iidn.Parse(stIDN);
                                        if (iidn.uiIDN == Sercos3Constants.IDN1101)
                                        {
                                            // Builds the IDN 1101 value from the connection length
                                            // minus 2. Bytes 0–1 and 2–3 each hold that number as
                                            // low and high byte, followed by zero bytes. For a
                                            // length of 22 the 24-byte value starts 14 00 14 00.
                                            uint u1101Length = conn.actualDataLength - 2;
                                            byte[] byData1101 = new byte[u1101Length + 2 + 2];
                                            byData1101[0] = (byte)u1101Length;
                                            byData1101[1] = (byte)(u1101Length >> 8);
                                            byData1101[2] = (byte)u1101Length;
                                            byData1101[3] = (byte)(u1101Length >> 8);
                                            string stValue = SercosPropritaryParameterSet.ConvertArrayToString(byData1101, DisplayMode.Hex);
                                            // One IDN 1101 item per connection, named with the
                                            // IDN's structure instance.
                                            string stName = string.Format("ListSmpContainer_S_0_1101_{0}_1", iidn.uiSI);
                                            liSercosIDN.Add(AddIDNItem(Sercos3Constants.IDN1101, iidn.uiSI, 1, (uint)byData1101.Length, stName, stValue));
                                            break;
                                        }
                                    }
                                    // The length sub-element gets the final length, taken from a
                                    // stored connection, from the master's SMP container or from
                                    // the computed length.
                                    param.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONLENGTH].Value = uiLength.ToString();
                                }
                                // A sub-element named literally "ConLength" is set separately from
                                // actualDataLength, which the code above may also have updated.
                                if (param.SubElements.Contains("ConLength"))
                                {
                                    IDataElement de = param.SubElements["ConLength"];
                                    de.Value = conn.actualDataLength.ToString();
                                }
                                if (param.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_PRODUCERCYCLETIME))
                                {
                                    param.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_PRODUCERCYCLETIME].Value = "0";
                                }
                                if (param.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_ALLOWEDDATALOSSES))
                                {
                                    param.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_ALLOWEDDATALOSSES].Value = "16#FFFF";
                                }
                                if (param.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_ASSIGNEDCONNECTION))
                                {
                                    string stValue;
                                    if (bCons)
                                        stValue = "16#" + conn.producer.assignedConnectionCapability.ToString("X");
                                    else
                                        stValue = "16#" + conn.consumerCollection[0].assignedConnectionCapability.ToString("X");
                                    param.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_ASSIGNEDCONNECTION].Value = stValue;
                                }
                            }

                            param = null;

                            // Any old connection list is always removed; it is recreated below
                            // only when the setup condition holds.
                            if (ps.Contains((uint)(Sercos3Constants.FIRSTCONNECTIONLIST + iSMPContainerCounter)))
                            {
                                ps.RemoveParameter((uint)(Sercos3Constants.FIRSTCONNECTIONLIST + iSMPContainerCounter));
                            }

                            // The list is built when bit 15 of the producer's or first consumer's
                            // setup word is set and bit 4 is clear. For example 0x8001 & 0x8010
                            // gives 0x8000 and builds the list, while 0x8011 gives 0x8010 and does
                            // not.
                            if ((conn.producer.setup & 0x8010) == 0x8000 || (conn.consumerCollection.Count > 0 && ((conn.consumerCollection[0].setup & 0x8010) == 0x8000)))
                            {
                                idnListType idnList = null;
                                if (conn.producer.idnList.Count > 0)
                                    idnList = conn.producer.idnList;
                                else
                                    idnList = conn.consumerCollection[0].idnList;

                                if (idnList.Count > 0)
                                {
                                    if (param == null)
                                    {
                                        // The array is sized to the IDN count; three IDNs give
                                        // "std:ARRAY[0..2] OF DWORD".
                                        string stDataTyp = string.Format("std:ARRAY[0..{0}] OF DWORD", idnList.Count > 0 ? idnList.Count - 1 : 0);
                                        {
                                            IStringRef sr;
                                            IStringRef srname = st.CreateStringRef("", "", "ConnectionList " + (iSMPContainerCounter + 1));
                                            sr = st.CreateStringRef("", "", "");
                                            param = ps.AddParameter((uint)(Sercos3Constants.FIRSTCONNECTIONLIST + iSMPContainerCounter), srname, sr, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, stDataTyp, sectConsumer);
                                        }
                                    }
                                    if (param != null)
                                    {
                                        if (idnList.Count > 0)
                                        {
                                            // The value is written as an IEC array literal of each
                                            // IDN's binary form in hex, for example "[16#…,16#…]".
                                            StringBuilder sb = new StringBuilder();
                                            sb.Append("[");
                                            bool bFirst = true;
                                            foreach (string stIdn in idnList)
                                            {
                                                if (!bFirst)
                                                    sb.Append(",");
                                                EIDN iDNconEIDN = new EIDN();
                                                iDNconEIDN.Parse(stIdn);
                                                sb.Append("16#" + iDNconEIDN.Bin.ToString("X"));
                                                bFirst = false;
                                            }
                                            sb.Append("]");
                                            param.Value = sb.ToString();
                                        }
                                    }
                                }
                            }
                            // The index advances for every connection, so parameter indexes match
                            // positions in s.connections.
                            iSMPContainerCounter++;
                        }

                        // An existing safety count parameter is removed if there are no safety
                        // connections, but param still refers to it so the else branch below can
                        // read the old count. A missing one is created as UDINT only when safety
                        // connections exist.
                        if (ps.Contains((uint)Sercos3Constants.NUMBEROFSAFETYCONNECTIONSSMP))
                        {
                            param = ps.GetParameter((uint)Sercos3Constants.NUMBEROFSAFETYCONNECTIONSSMP);
                            if (s.liSafetyConnection.Count == 0)
                                ps.RemoveParameter((uint)Sercos3Constants.NUMBEROFSAFETYCONNECTIONSSMP);
                        }
                        else if (s.liSafetyConnection.Count > 0)
                        {
                            IStringRef sr;
                            IStringRef srname = st.CreateStringRef("", "", "Number of Safety Connections SMP");
                            sr = st.CreateStringRef("", "", "");
                            param = ps.AddParameter((uint)Sercos3Constants.NUMBEROFSAFETYCONNECTIONSSMP, srname, sr, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:UDINT", sectConsumer);
                        }

                        // The helper works on this connector's Phase2 parameters and I/O mapping.
                        Sercos3ConfigHelper h = new Sercos3ConfigHelper(con);
                        // Insert/Modify Safety Connections to the IPS (FirstSafetyConnectionsSMP)
                        if (s.liSafetyConnection.Count > 0)
                        {
                            if (param != null)
                            {
                                uint uiNbrOfConnections;
                                uint.TryParse(param.Value, out uiNbrOfConnections);
                                // Surplus safety-connection entries are trimmed as for normal
                                // connections: an old count of 4 with 2 safety connections removes
                                // indexes 2 and 3.
                                if ((ulong)uiNbrOfConnections > (ulong)s.liSafetyConnection.Count)
                                {
                                    for (uint uiCounter = (uint)s.liSafetyConnection.Count; uiCounter < uiNbrOfConnections; uiCounter++)
                                    {
                                        if (ps.Contains((uint)Sercos3Constants.FIRSTSAFETYCONNECTIONSSMP + uiCounter))
                                            ps.RemoveParameter((uint)Sercos3Constants.FIRSTSAFETYCONNECTIONSSMP + uiCounter);
                                    }
                                }
                                param.Value = s.liSafetyConnection.Count.ToString();
                            }

                            int iSafetyConnection = 0;
                            foreach (SafetyConnectionSMP scmp in s.liSafetyConnection)
                            {
                                param = null;

                                // Each safety connection owns the parameter at
                                // FIRSTSAFETYCONNECTIONSSMP plus its index, created as
                                // Struct_SAFETY_CONNECTION_SMP if missing; if creation fails, its
                                // sub-elements are skipped.
                                if (ps.Contains((uint)(Sercos3Constants.FIRSTSAFETYCONNECTIONSSMP + iSafetyConnection)))
                                {
                                    param = ps.GetParameter((uint)(Sercos3Constants.FIRSTSAFETYCONNECTIONSSMP + iSafetyConnection));
                                }
                                else
                                {
                                    IStringRef sr;
                                    IStringRef srname = st.CreateStringRef("", "", "Safety Connection SMP " + (iSafetyConnection + 1));
                                    sr = st.CreateStringRef("", "", "");
                                    try
                                    {
                                        param = ps.AddParameter((uint)(Sercos3Constants.FIRSTSAFETYCONNECTIONSSMP + iSafetyConnection), srname, sr, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "localTypes:Struct_SAFETY_CONNECTION_SMP", sectConsumer);
                                    }
                                    catch
                                    {
                                    }
                                }
                                if (param != null)
                                {
                                    if (param.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_SMPSESSIONIECMODID))
                                    {
                                        param.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_SMPSESSIONIECMODID].Value = scmp.uiIecModId.ToString();
                                    }
                                    // Each of the four sessions is written into its own
                                    // sub-structure by SaveSmpSession.
                                    SaveSmpSession(param, Sercos3DeviceDescriptionConverter.SERCOS_SMPSESSIONCYCLICIN, scmp.CyclicIn);
                                    SaveSmpSession(param, Sercos3DeviceDescriptionConverter.SERCOS_SMPSESSIONCYCLICOUT, scmp.CyclicOut);
                                    SaveSmpSession(param, Sercos3DeviceDescriptionConverter.SERCOS_SMPSESSIONACYCLICIN, scmp.AcyclicIn);
                                    SaveSmpSession(param, Sercos3DeviceDescriptionConverter.SERCOS_SMPSESSIONACYCLICOUT, scmp.AcyclicOut);
                                }
                                // The IDN 1830 items are generated only when bSmpIO is false. Each
                                // safety connection gets subindex iSafetyConnection, with elements 1 to 8
                                // in a fixed order. Element 1 takes its value from CyclicIn, while
                                // elements 3 and 4 take theirs from CyclicOut, matching the out
                                // and in labels.
                                if (!s.bSmpIO)
                                {
                                    string stValue;
                                    stValue = SercosPropritaryParameterSet.ConvertArrayToString(BitConverter.GetBytes(scmp.CyclicIn.uiContainerIDN), DisplayMode.Hex);
                                    liSercosIDN.Add(AddIDNItem(Sercos3Constants.IDN1830, (uint)iSafetyConnection, 1, 4, "Cyclic SMP container (out)", stValue));
                                    stValue = SercosPropritaryParameterSet.ConvertArrayToString(BitConverter.GetBytes(scmp.CyclicIn.uiSessionId), DisplayMode.Hex);
                                    liSercosIDN.Add(AddIDNItem(Sercos3Constants.IDN1830, (uint)iSafetyConnection, 2, 2, "Cyclic SMP Session ID (out)", stValue));
                                    // The list values are wrapped by CreateIDNList in a size and
                                    // usage header; the uint overload gives 8 bytes, the ushort
                                    // overload 6 bytes, matching the sizes passed.
                                    stValue = CreateIDNList(scmp.CyclicOut.uiContainerIDN);
                                    liSercosIDN.Add(AddIDNItem(Sercos3Constants.IDN1830, (uint)iSafetyConnection, 3, 8, "List of cyclic SMP containers (in)", stValue));
                                    stValue = CreateIDNList(scmp.CyclicOut.uiSessionId);
                                    liSercosIDN.Add(AddIDNItem(Sercos3Constants.IDN1830, (uint)iSafetyConnection, 4, 6, "List of cyclic SMP Session IDs (in)", stValue));
                                    stValue = CreateIDNList(scmp.AcyclicOut.uiContainerIDN);
                                    liSercosIDN.Add(AddIDNItem(Sercos3Constants.IDN1830, (uint)iSafetyConnection, 5, 8, "List of UCM SMP containers (in)", stValue));
                                    stValue = CreateIDNList(scmp.AcyclicOut.uiSessionId);
                                    liSercosIDN.Add(AddIDNItem(Sercos3Constants.IDN1830, (uint)iSafetyConnection, 6, 6, "List of UCM SMP Session IDs (in)", stValue));
                                    stValue = CreateIDNList(scmp.AcyclicIn.uiContainerIDN);
                                    liSercosIDN.Add(AddIDNItem(Sercos3Constants.IDN1830, (uint)iSafetyConnection, 7, 8, "List of UCM SMP containers (out)", stValue));
                                    stValue = CreateIDNList(scmp.AcyclicIn.uiSessionId);
                                    liSercosIDN.Add(AddIDNItem(Sercos3Constants.IDN1830, (uint)iSafetyConnection, 8, 6, "List of UCM SMP Session IDs (out)", stValue));
                                }
                                iSafetyConnection++;
                            }

                            // save the part in Phase2 parameter set
                            ArrayList liPhase2 = h.GetParametersPhase2();
                            ArrayList liRes = new ArrayList();
                            foreach (IDNITEM item in liPhase2)
                            {
                                if ((item.EIDN.uiIDN != Sercos3Constants.IDN1830) && (item.EIDN.uiIDN != Sercos3Constants.IDN1101))
                                    liRes.Add(item);
                            }
                            liRes.AddRange(liSercosIDN);
                            h.SaveParametersPhase2(con, liRes);
                        }
                        else
                        {
                            // No safety connections: the old count in the removed count parameter
                            // tells how many safety entries to delete. An old value of 2 removes
                            // indexes 0 and 1; a value that does not parse removes nothing.
                            if (param != null)
                            {
                                uint uiNbrOfConnections;
                                uint.TryParse(param.Value, out uiNbrOfConnections);
                                for (uint uiCounter = 0; uiCounter < uiNbrOfConnections; uiCounter++)
                                {
                                    if (ps.Contains((uint)Sercos3Constants.FIRSTSAFETYCONNECTIONSSMP + uiCounter))
                                        ps.RemoveParameter((uint)Sercos3Constants.FIRSTSAFETYCONNECTIONSSMP + uiCounter);
                                }
                            }

                            // Any stored IDN 1830 and 1101 items are dropped. The parameter set is
                            // only saved if there was at least one of them, so an unchanged set is
                            // not written.
                            ArrayList liPhase2 = h.GetParametersPhase2();
                            ArrayList liRes = new ArrayList();
                            bool bOnlyCrossConfig = true;
                            foreach (IDNITEM item in liPhase2)
                            {
                                if ((item.EIDN.uiIDN != Sercos3Constants.IDN1830) && (item.EIDN.uiIDN != Sercos3Constants.IDN1101))
                                    liRes.Add(item);
                                else
                                    bOnlyCrossConfig = false;
                            }
                            if (!bOnlyCrossConfig)
                                h.SaveParametersPhase2(con, liRes);
                        }
                        // Insert/Modify connections to the IPS (FirstConnectionsSMP)
                        ArrayList liModulDef = new ArrayList();
                        connections = LoadConnections(con);
                        // Module diagnosis adds one function group per 8 diagnosis bits. For
                        // example 20 bits give input channels of width 8, 8 and 4.
                        if (s.bModuleDiagnosis)
                        {
                            for (int iCnt = (int)s.uiNumberDiagnosisBits, i = 0; i < iCnt; i += 8)
                            {
                                FunctionGroupItem f = new FunctionGroupItem();
                                f.stName = "Module Diagnosis";
                                f.PDIn.uiChannelNbr = 1;
                                int iRest = iCnt - i;
                                f.PDIn.uiChannelWidth = (ushort)(iRest > 8 ? 8 : iRest);
                                f.PDIn.stDataType = string.Empty;
                                liModulDef.Add(f);
                            }
                        }
                        // The same definition list drives both the output and the input mapping.
                        h.CreateIOMapping(con, liModulDef, ChannelType.Output);
                        h.CreateIOMapping(con, liModulDef, ChannelType.Input);
                    }
                }
            }
        }

        /// <summary>
        /// Create a Structure which represents a IDN list with one element.
        /// </summary>
        /// <param name="uiData"></param>
        /// <returns></returns>
        internal static string CreateIDNList(uint uiData)
        {
            // Returns an IDN list with one 4-byte element. Bytes 0–1 hold the size 4 and bytes 2–3
            // the usage 4, each as low byte first. Bytes 4–7 hold the value in BitConverter's
            // machine byte order. On a little-endian machine, 0x12345678 gives 04 00 04 00 78 56
            // 34 12 before hex conversion.
            byte[] byData = new byte[2 + 2 + 4];
            byData[0] = 4; // Size
            byData[2] = 4; // Usage
            byte[] bySize = BitConverter.GetBytes(uiData);
            bySize.CopyTo(byData, 4);
            string stValue = SercosPropritaryParameterSet.ConvertArrayToString(byData, DisplayMode.Hex);

            return stValue;
        }

        /// <summary>
        /// Two-byte version of the list above: size and usage are 2, and the value takes bytes 4–5,
        /// giving 6 bytes in all.
        /// </summary>
        internal static string CreateIDNList(ushort uiData)
        {
            byte[] byData = new byte[2 + 2 + 2];
            byData[0] = 2; // Size
            byData[2] = 2; // Usage
            byte[] bySize = BitConverter.GetBytes(uiData);
            bySize.CopyTo(byData, 4);
            string stValue = SercosPropritaryParameterSet.ConvertArrayToString(byData, DisplayMode.Hex);

            return stValue;
        }

        /// <summary>
        /// Create an IDNITEM
        /// </summary>
        /// <param name="uiIDN"></param>
        /// <param name="uiSI"></param>
        /// <param name="uiSE"></param>
        /// <param name="uiSize"></param>
        /// <param name="stName"></param>
        /// <param name="stValue"></param>
        /// <returns></returns>
        internal static IDNITEM AddIDNItem(uint uiIDN, uint uiSI, uint uiSE, uint uiSize, string stName, string stValue)
        {
            // Builds a writable Phase2 item for one IDN element. The data type is a byte array
            // sized uiSize, so 4 gives "ARRAY [0..3] OF BYTE", and the value is stored as given.
            IDNITEM item = new IDNITEM();
            item.EIDN = new EIDN();
            item.EIDN.uiIDN = uiIDN;
            item.EIDN.uiSI = uiSI;
            item.EIDN.uiSE = uiSE;
            item.bIsWritable = true;
            item.stDataType = string.Format("ARRAY [0..{0}] OF BYTE", uiSize - 1);
            item.ulSize = uiSize;
            item.stName = stName;
            item.stValue = stValue;
            return item;
        }

        /// <summary>
        /// Reads an IEC integer literal from a sub-element, for example "16#FFFF" gives 65535. A
        /// missing or empty sub-element, a literal the converter rejects, or a value outside the
        /// ushort range all yield 0.
        /// </summary>
        internal static ushort ParseSubElement16(IParameter param, string stIdentifier)
        {
            object objVal;
            TypeClass tcVal;
            IConverterFromIEC conf = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
            if (param.SubElements.Contains(stIdentifier))
            {
                string stValue = param.SubElements[stIdentifier].Value;
                if (!string.IsNullOrEmpty(stValue))
                {
                    try
                    {
                        conf.GetInteger(stValue, out objVal, out tcVal);
                        return Convert.ToUInt16(objVal);
                    }
                    catch { }
                }
            }
            return 0;
        }

        /// <summary>
        /// Same as ParseSubElement16 with a uint range; failures also yield 0, so a stored 0 cannot
        /// be told apart from a missing value.
        /// </summary>
        internal static uint ParseSubElement32(IParameter param, string stIdentifier)
        {
            object objVal;
            TypeClass tcVal;
            IConverterFromIEC conf = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
            if (param.SubElements.Contains(stIdentifier))
            {
                string stValue = param.SubElements[stIdentifier].Value;
                if (!string.IsNullOrEmpty(stValue))
                {
                    try
                    {
                        conf.GetInteger(stValue, out objVal, out tcVal);
                        return Convert.ToUInt32(objVal);
                    }
                    catch { }
                }
            }
            return 0;
        }

        /// <summary>
        /// Reads the stored connections of a connector. The count comes from the connection count
        /// parameter; a missing, empty or invalid count gives an empty list. Indexes whose
        /// connection parameter is missing are skipped, so the list can be shorter than the count
        /// and positions may not match indexes.
        /// </summary>
        internal static List<SMPConnection> LoadConnections(IConnector con)
        {
            List<SMPConnection> ci = new List<SMPConnection>();
            IParameter param;

            uint uiNbrOfConnections = 0;
            if (con.HostParameterSet.Contains(Sercos3Constants.NUMBEROFCONNECTIONS))
            {
                param = con.HostParameterSet.GetParameter(Sercos3Constants.NUMBEROFCONNECTIONS);
                if (!string.IsNullOrEmpty(param.Value))
                    uint.TryParse(param.Value, out uiNbrOfConnections);
            }

            for (uint uiConCounter = 0; uiConCounter < uiNbrOfConnections; uiConCounter++)
            {
                if (con.HostParameterSet.Contains(Sercos3Constants.FIRSTCONNECTION + uiConCounter))
                {
                    SMPConnection connection = new SMPConnection();
                    param = con.HostParameterSet.GetParameter(Sercos3Constants.FIRSTCONNECTION + uiConCounter);

                    // The parameter ID is kept so each entry can be traced back to its stored
                    // parameter.
                    connection.lParameterID = Sercos3Constants.FIRSTCONNECTION + uiConCounter;
                    connection.uiTelegrampType = ParseSubElement32(param, Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_TELEGRAMTYPE);
                    connection.uiConnectionInstance = ParseSubElement16(param, Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONNECTIONINSTANCE);
                    connection.uiConnectionSetup = ParseSubElement16(param, Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONSETUP);
                    connection.uiConnectionNumber = ParseSubElement16(param, Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONNBR);
                    connection.uiLengthOfConnection = ParseSubElement16(param, Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONLENGTH);
                    connection.uiProducerCycleTime = ParseSubElement32(param, Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_PRODUCERCYCLETIME);
                    connection.uiAllowedDataLosses = ParseSubElement16(param, Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_ALLOWEDDATALOSSES);
                    connection.uiAssignedConnection = ParseSubElement16(param, Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_ASSIGNEDCONNECTION);

                    // The connection list, if present and not empty, is parsed into the binary IDN
                    // values used for the IDN 1101 match in GenerateConnections.
                    if (con.HostParameterSet.Contains(Sercos3Constants.FIRSTCONNECTIONLIST + uiConCounter))
                    {
                        param = con.HostParameterSet.GetParameter(Sercos3Constants.FIRSTCONNECTIONLIST + uiConCounter);
                        if (!string.IsNullOrEmpty(param.Value))
                        {
                            connection.liConnections.AddRange(Sercos3ConfigHelper.GetArrayValues(param.Value));
                        }
                    }
                    ci.Add(connection);
                }
            }

            return ci;
        }

        /// <summary>
        /// Reads one safety session sub-structure and returns null when the sub-element is missing.
        /// SessionID is parsed as a plain decimal number and becomes 0 if that fails. ContainerIDN
        /// is read as an IEC integer literal and is left at its default if conversion fails.
        /// </summary>
        static internal SafetySMPSession LoadSmpSession(IParameter param, string stSubElement)
        {
            SafetySMPSession ses = null;
            IDataElement de = param.SubElements[stSubElement];
            if (de != null)
            {
                ses = new SafetySMPSession();
                IDataElement deSub = de.SubElements["SessionID"];
                if (deSub != null)
                {
                    ushort.TryParse(deSub.Value, out ses.uiSessionId);
                }
                deSub = de.SubElements["ContainerIDN"];
                if (deSub != null)
                {
                    try
                    {
                        IConverterFromIEC conf = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
                        object oval;
                        TypeClass tcVal;
                        conf.GetInteger(deSub.Value, out oval, out tcVal);
                        ses.uiContainerIDN = Convert.ToUInt32(oval);
                    }
                    catch { }
                }
            }
            return ses;
        }

        /// <summary>
        /// Counterpart of LoadSmpSession. The session ID is written as a plain decimal number,
        /// which LoadSmpSession can parse back. The container IDN is written through the IEC
        /// converter set to hex display as a UDINT literal. Missing sub-elements are skipped.
        /// </summary>
        static internal void SaveSmpSession(IParameter param, string stSubElement, SafetySMPSession session)
        {
            IDataElement de = param.SubElements[stSubElement];
            if (de != null)
            {
                IDataElement deSub = de.SubElements["SessionID"];
                if (deSub != null)
                {
                    deSub.Value = session.uiSessionId.ToString();
                }
                IConverterToIEC conf = SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hex);
                deSub = de.SubElements["ContainerIDN"];
                if (deSub != null)
                {
                    deSub.Value = conf.GetInteger(session.uiContainerIDN, TypeClass.UDInt);
                }
            }
        }

        /// <summary>
        /// Runs the duplicate-address check for the application being compiled, so warnings are up
        /// to date at each build.
        /// </summary>
        private void OnCompile(object sender, CompileEventArgs e)
        {
            CheckData(e.ApplicationGuid);
        }

        #endregion
    }
}
