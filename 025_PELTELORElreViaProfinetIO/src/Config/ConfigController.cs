/*
 * Keeps a cache of PN configuration trees, one per master device, and keeps each tree in line with
 * the project as devices are plugged, updated, moved or edited. Device-manager update events are
 * handled in pairs: the updating handler stores a snapshot of the master, slave or module config,
 * and the updated handler restores it and then clears it. Project-structure changes mark cached
 * nodes for reload or modification, RefreshPNConfig rebuilds those nodes, and ProcessChanges2
 * writes corrections inside one undo compound action. These corrections are slot numbers, IO info,
 * FB invocations, identification, logical mapping and station names. The flags inUpdate,
 * preparingUpdate, inSubDeviceUpdate and transActionStarted stop the handlers from processing
 * changes that this class makes itself. ValidateConfig and OnCompile check the cached configs and
 * post the errors to message storage.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.CodeGeneration.LogicalDeviceData;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.ProfinetIO.IM;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    [SystemInterface("PELTELOR.ElreVia.ProfinetIO.Config.IConfigController")]
    [TypeGuid("{F5DD0250-DC02-4906-B025-DBC3BC450B27}")]
    public partial class ConfigController : IConfigController
    {
        /// <summary>
        /// Holds the same value as the TypeGuid attribute. OnCompile passes it as the owner key
        /// when it clears and adds messages in the device manager's message storage, so a compile
        /// removes only the messages this class posted.
        /// </summary>
        public static readonly Guid TypeGuid = new Guid("{F5DD0250-DC02-4906-B025-DBC3BC450B27}");

        /// <summary>
        /// Holds the first instance that was constructed. OnDeviceUpdating reads MasterGuids
        /// through GetInstance, so it always uses this first instance's buffer, even when another
        /// instance receives the event.
        /// </summary>
        static ConfigController systemInstance = null;

        /// <summary>
        /// Guards the deferred Init in OnSystemInstanceCreated, because SystemInstanceCreated can
        /// fire several times after the four required instances exist. The direct Init call in the
        /// constructor does not read or set this flag.
        /// </summary>
        private bool _bInitialized = false;
        /// <summary>
        /// Returns null until some ConfigController has been constructed.
        /// </summary>
        internal static ConfigController GetInstance()
        {
            return systemInstance;
        }
    
        /// <summary>
        /// Runs Init at once if the object manager, language model manager, engine and device
        /// manager are all registered. Otherwise it subscribes to SystemInstanceCreated, so Init
        /// runs when the last of the four appears.
        /// </summary>
        public ConfigController()
        {
            // SystemInstance is the first instance of the class (0..1)
            if (systemInstance == null)
            {
                // Only the first instance is stored here. A later instance keeps this reference
                // unchanged but still runs its own Init and subscriptions.
                systemInstance = this;
            }
            

            // check, if all neccesseary system instances are available
            if (CheckForSystemInstances())
            {
                Init();
            }
            else
            {
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated+=new EventHandler(OnSystemInstanceCreated);
            }
        }
        
        /// <summary>
        /// Runs each time any system instance is created. Until all four required instances exist
        /// it does nothing and stays subscribed. The first time the check passes, it runs Init once
        /// and then detaches itself.
        /// </summary>
        private void OnSystemInstanceCreated(object sender, EventArgs e)
        {
            if (CheckForSystemInstances())
            {
                // init after the last essential instance was created
                if (!_bInitialized)
                {
                    Init();
                    _bInitialized = true;
                }
                // A new delegate built on the same target and method compares equal to the one
                // added in the constructor, so this removes that subscription.
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -= new EventHandler(OnSystemInstanceCreated);
            }
        }

        /// <summary>
        /// Init dereferences all four of these instances, so Init must not run until this returns
        /// true. The &amp;&amp; chain stops at the first instance that is missing.
        /// </summary>
        private bool CheckForSystemInstances()
        {
            return
                ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(typeof(IObjectManager).FullName) &&
                ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(typeof(ILanguageModelManager).FullName) &&
                ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(typeof(IEngine).FullName) &&
                ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(typeof(IDeviceManager).FullName);
        }



        /// <summary>
        /// Assigned only in Init, so it is null before Init has run. Every handler and the buffers
        /// depend on it.
        /// </summary>
        IDeviceManager deviceManager;
        public IDeviceManager DeviceManager
        {
            get { return deviceManager; }
        }

        /// <summary>
        /// Created in Init only when the device manager instance is non-null.
        /// </summary>
        ConfigManager configManager;
        internal ConfigManager ConfigManager
        {
            get { return configManager; }
        }
        /// <summary>
        /// A device buffer filtered by CheckIsMaster. Its DeviceGuids define which keys pnConfigs
        /// may hold: ReloadPNConfigs loads an entry for each master guid and drops any key that is
        /// missing from this buffer.
        /// </summary>
        IDeviceManagerBuffer masterGuids;

        /// <summary>
        /// A device buffer filtered by CheckIsPNSlaveDevice. ProcessChanges2 checks it to collect
        /// GSD slave devices whose child nodes changed, so their slot numbers can be adjusted.
        /// </summary>
        IDeviceManagerBuffer pnSlaveDeviceGuids;
        public IDeviceManagerBuffer MasterGuids
        {
            get { return masterGuids; }
            set { masterGuids = value; }
        }

        public IDeviceManagerBuffer PNSlaveDeviceGuids
        {
            get { return pnSlaveDeviceGuids; }
            set { pnSlaveDeviceGuids = value; }
        }

        /// <summary>
        /// Created in Init. OnPrimaryProjectSwitched calls its Init again when the new project
        /// contains at least one master.
        /// </summary>
        ManufacturerIDData manufacturerID;
        internal ManufacturerIDData ManufacturerID
        {
            get { return manufacturerID; }
            set { manufacturerID = value; }
        }

        /// <summary>
        /// Snapshots that OnDeviceUpdating captures for its three cases: master, slave and module.
        /// OnDeviceUpdated tests them in this order, acts on the first one that is non-null, and
        /// then clears all three.
        /// </summary>
        private PNIOConfig _config;
        private SlaveConfig _slaveConfig;
        private ModuleConfig _moduleConfig;

        /// <summary>
        /// A second handler for the same update events. It is subscribed after this class's own
        /// handlers, so multicast invocation calls it after them for each event.
        /// </summary>
        private UpdateProfinetIO updateIO = new UpdateProfinetIO();
        /// <summary>
        /// Set while OnDeviceUpdated restores a snapshot. The plug handlers and ProjectChanged skip
        /// their work while it is set, so the structural changes made by the restore are not
        /// processed a second time.
        /// </summary>
        bool inUpdate = false;
        /// <summary>
        /// Set when OnDeviceUpdating has stored a snapshot. While it is set, OnDeviceUpdating
        /// captures nothing new, and OnDeviceUpdated uses it to decide that a restore is pending.
        /// </summary>
        bool preparingUpdate = false;
        /// <summary>
        /// Set only around the nested UpdateDevdesc call for a slave. Both update handlers ignore
        /// the events raised during that call, so a nested update neither overwrites nor consumes
        /// the outer snapshot.
        /// </summary>
        bool inSubDeviceUpdate = false;
        /// <summary>
        /// Maps a master device's object guid to its loaded config tree. It is cleared on project
        /// switch and by forced reloads, and is otherwise kept in step with masterGuids by
        /// ReloadPNConfigs.
        /// </summary>
        Dictionary<Guid, PNIOConfig> pnConfigs = new Dictionary<Guid, PNIOConfig>();

        /// <summary>
        /// The project structure of the current primary project whose Changed event is subscribed.
        /// OnPrimaryProjectSwitched keeps it so it can detach the handler before attaching to the
        /// next project.
        /// </summary>
        private IProjectStructure ps = null;
        /// <summary>
        /// True only while ProcessChanges2 holds an open compound undo action. ProjectChanged
        /// returns at once while it is set, so the writes made by the adjustment pass do not start
        /// another pass.
        /// </summary>
        private bool transActionStarted = false;

        /// <summary>
        /// Wires the class to its event sources. The project-load subscription is made only if the
        /// object manager implements IObjectManager6. The two device buffers are created from the
        /// device manager. The update handlers are attached only when
        /// GsdmlDeviceDescriptionConverter.createPNIO2 is true; without them, no snapshot is ever
        /// captured.
        /// </summary>
        private void Init()
        {
            IObjectManager6 om6 = ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IObjectManager).FullName) as IObjectManager6;
            if ((object)om6 != null)
            {
                // When the primary project finishes loading, the cache is rebuilt with a forced
                // reload and then validated.
                om6.ProjectLoadFinished += new ProjectLoadFinishedEventHandler(objectManager_ProjectLoadFinished);
            }
            // Before each compile, OnCompile rebuilds the cache and posts config errors for the
            // application being compiled.
            SystemInstances.LanguageModelMgr.BeforeCompile += new CompileEventHandler(OnCompile);
            this.deviceManager = (IDeviceManager)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IDeviceManager).FullName);
            this.masterGuids = deviceManager.CreateDeviceBuffer(CheckIsMaster);
            this.pnSlaveDeviceGuids = deviceManager.CreateDeviceBuffer(CheckIsPNSlaveDevice);

            // A project switch moves the ProjectChanged subscription to the new project's
            // structure and clears the cache.
            SystemInstances.Engine.Projects.AfterPrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
            if (this.deviceManager != null)
            {
                deviceManager.DevicePlugged += OnDevicePlugged;
                deviceManager.DevicePlugging += OnDevicePlugging;
                if (GsdmlDeviceDescriptionConverter.createPNIO2)
                {
                    deviceManager.DeviceUpdated += OnDeviceUpdated;
                    deviceManager.DeviceUpdating += OnDeviceUpdating;
                    // These are the same events hooked just above. Because they are subscribed
                    // later, updateIO's handlers run after this class's snapshot and restore
                    // handlers.
                    deviceManager.DeviceUpdated += updateIO.OnDeviceUpdated;
                    deviceManager.DeviceUpdating += updateIO.OnDeviceUpdating;
                }
                

                this.configManager = new ConfigManager(deviceManager);
            }
            this.ManufacturerID = new ManufacturerIDData();
        }

        /// <summary>
        /// Requires a primary project to exist. The handlers compare each event's project handle
        /// with this value, so events from any other open project are ignored.
        /// </summary>
        private static int PrimaryProjectHandle
        {
            get { return SystemInstances.Engine.Projects.PrimaryProject.Handle; }
        }

        /// <summary>
        /// Collects the errors of one compile run. OnCompile clears it before it checks, so it
        /// never holds errors from an earlier compile.
        /// </summary>
        List<CompileError> compileErrors = new List<CompileError>();
        /// <summary>
        /// The guid of the device that the connector's device is plugged in below by this
        /// connector, or Guid.Empty.
        /// </summary>
        private static Guid GetParentDeviceGuid(IConnector connector)
        {
            // Returns Guid.Empty in two cases: when there is no parent device, and when the
            // connector is not marked as used. Callers treat Empty as "this connector is not
            // attached".
            IDeviceObject parent = ConfigManager.GetParentDevice(connector);
            if (parent == null || !ConfigManager.CheckChildConnectorUsed(connector))
                return Guid.Empty;
            return parent.MetaObject.ObjectGuid;
        }

        /// <summary>
        /// Records the application of the last compile. OnCompile uses it as the key for clearing
        /// and adding messages.
        /// </summary>
        private Guid applicationGuid = Guid.Empty;

        /// <summary>
        /// Runs before a device is replaced. It decides whether a PNIO 2.0 relation is about to be
        /// lost and, if so, stores a snapshot for OnDeviceUpdated. There are three cases: a master
        /// whose PNIO 2.0 master status differs between the event's identification and the current
        /// object; a slave under a PNIO 2.0 master whose child connector is not in PNIO 2.0 config;
        /// and a module under a PNIO 2.0 slave whose connector is not in PNIO 2.0 config.
        /// </summary>
        internal void OnDeviceUpdating(object sender, DeviceCancelEventArgs e)
        {
            Guid iGuid = e.ObjectGuid;
            int handle = e.ProjectHandle;


            // Nothing is captured in three cases: for another project, while a snapshot is already
            // pending, or during a nested sub-device update. This keeps the first snapshot until
            // it has been restored.
            if (PrimaryProjectHandle == handle && !preparingUpdate && !inSubDeviceUpdate)
            {
                // If the project contains no masters, there is no PN configuration to preserve,
                // and the update goes ahead unchanged.
                if (GetInstance().MasterGuids.DeviceGuids.Count > 0)
                {
                    UpdateManager2 um = new UpdateManager2();
                    um.DeviceManager = this.DeviceManager;

                    if (GetInstance().MasterGuids.DeviceGuids.Contains(iGuid))
                    {
                        // Master DeviceUpdating
                        bool oldDeviceIsPNIO2Master = ConfigManager.CheckIsPNIO2Master(e.DeviceIdentification);

                        IDeviceManagerInfo updateInfo = DeviceManager.CreateInfo(handle, iGuid);
                        bool newDeviceIsPNIO2Master = ConfigManager.CheckIsPNIO2Master(updateInfo);
                         // Acts only when the event's identification counts as a PNIO 2.0 master
                         // and the info built from the existing object does not. Any other
                         // combination leaves preparingUpdate false.
                         if (oldDeviceIsPNIO2Master && !newDeviceIsPNIO2Master)
                        {
                            //Changing Device Type from IO 2.0 to IO
                            //Reimport Subdevice Description

                            // Save Master Config and reset connections if necessary
                            preparingUpdate = true;
                            // This master snapshot is restored by RestoreConfig in OnDeviceUpdated
                            // once the device has been replaced.
                            _config = configManager.LoadUpdateConfig(updateInfo);
                            
                            // Each slave without a PNIO 2.0 connector has its description checked
                            // in the repository, and a re-import is tried if the check fails. A
                            // slave is updated in place only when one of these yields a PNIO 2.0
                            // description. A slave whose device ID is missing from the repository
                            // is skipped.
                            foreach (SlaveConfig slave in _config.slaveDevices)
                            {
                                if (!um.CheckHasPNIO2Connector(handle, slave))
                                {
                                    //Check if system atatus of sub device is PN2.0
                                    IDeviceRepository repo = UpdateManager2.GetDeviceRepository();
                                    IDeviceDescription dev = repo.GetDevice(slave.deviceID);
                                    if (dev != null)
                                    {
                                        bool isPNIO2Device = um.CheckIsPNIO2Devdesc(slave.deviceID, dev);
                                        if (!isPNIO2Device)
                                        {
                                            // The result of the re-import replaces the earlier
                                            // negative check, so a successful re-import leads to
                                            // the devdesc update below.
                                            isPNIO2Device = um.TryReImport(handle, slave, true);
                                        }

                                        if (isPNIO2Device)
                                        {
                                            // The nested update raises its own Updating and
                                            // Updated events. This flag makes both handlers ignore
                                            // them, and the finally block clears it even if
                                            // UpdateDevdesc throws.
                                            inSubDeviceUpdate = true;
                                            try
                                            {
                                                UpdateManager2.UpdateDevdesc(handle, slave.guid, slave.deviceID);
                                            }
                                            finally
                                            {
                                                inSubDeviceUpdate = false;
                                            }
                                        }
                                    }
                                    
                                }

                                
                            }
                        }
                    }
                    else
                    {
                        // A device that is not a master is checked in two separate ways, first as
                        // a slave and then as a module. Both checks can store a snapshot, and if
                        // both do, OnDeviceUpdated restores only the slave one.
                        IDeviceManagerInfo updateInfo = DeviceManager.CreateInfo(handle, iGuid);

                        IConnector con = ConfigManager.GetSlaveChildConnector(updateInfo);

                        // A slave is captured only when it has a slave child connector that is not
                        // yet in PNIO 2.0 config and its parent is a PNIO 2.0 master.
                        if (con != null && !ConfigManager.CheckPNIO2Config(con))
                        {
                            IDeviceManagerInfo parent = DeviceManager.GetParent(con);
                            bool dmIsPNIO2Master = ConfigManager.CheckIsPNIO2Master(parent);

                            if (dmIsPNIO2Master)
                            {
                                //Changing Device Type in IO-2.0-Master, but Slave not PN2.0
                                //or no PN2.0 connection 
                                preparingUpdate = true;
                                _slaveConfig = ConfigManager.LoadSlaveConfig(updateInfo);
                                // The position of the slave under its master is stored so the
                                // restore can place it again. Its modules are loaded into the
                                // snapshot as well, so they can be restored with it.
                                _slaveConfig.deviceIndex = ConfigManager.GetDeviceIndex(parent, updateInfo.ObjectGuid);
                                _slaveConfig.moduleDevices = ConfigManager.LoadModules(updateInfo);
                            }
                        }

                        IConnector moduleCon = ConfigManager.GetModuleChildConnector(updateInfo);

                        if (moduleCon != null && !ConfigManager.CheckPNIO2Config(moduleCon))
                        {
                            IDeviceManagerInfo slaveDevice = DeviceManager.GetParent(moduleCon);
                            IConnector slaveCon = ConfigManager.GetSlaveChildConnector(slaveDevice);
                            // The module is captured only when its parent slave has a slave
                            // connector and that connector is in PNIO 2.0 config. A missing
                            // connector counts as not PNIO 2.0.
                            bool slaveIsPNIO2 = (slaveCon != null && ConfigManager.CheckPNIO2Config(slaveCon));
                            if (slaveIsPNIO2)
                            {
                                preparingUpdate = true;
                                _moduleConfig = ConfigManager.LoadModule(updateInfo);
                                _moduleConfig.deviceIndex = ConfigManager.GetDeviceIndex(slaveDevice, updateInfo.ObjectGuid);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the node and all of its descendants in depth-first pre-order. Example: A with
        /// children B (which has child C) and D gives A, B, C, D.
        /// </summary>
        private List<IPSNode> GetChildrenRecursive(IPSNode node)
        {
            List<IPSNode> child = new List<IPSNode>();
            child.Add(node);
            foreach (IPSNode item in node.GetNodes()) 
            {
                child.AddRange(GetChildrenRecursive(item));
            }
            return child;
        }

        private void AbortUpdate(DeviceCancelEventArgs e)
        {
        }

        /// <summary>
        /// Runs after a device has been replaced and restores whichever snapshot OnDeviceUpdating
        /// stored. It acts only for the primary project and only when a snapshot is pending.
        /// </summary>
        internal void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            int handle = e.ProjectHandle;

            if (PrimaryProjectHandle == handle)
            {
                // Events raised during a nested sub-device update are ignored here, so they cannot
                // consume the outer snapshot before the outer update finishes.
                if (preparingUpdate && !inSubDeviceUpdate)
                {
                    // inUpdate is set during the restore and cleared again in the finally block.
                    inUpdate = true;
                    try
                    {
                        if (_config != null)
                        {
                            Guid iGuid = e.ObjectGuid;
                            UpdateManager2 um = new UpdateManager2();
                            um.DeviceManager = this.DeviceManager;

                            IDeviceManagerInfo updateInfo = DeviceManager.CreateInfo(handle, iGuid);
                            // Every PN master parent connector of the replaced master is checked.
                            // For each one now in PNIO 2.0 config, each snapshot slave gets a PNIO
                            // 2.0 child connector that is not attached to a parent made active.
                            // RestoreConfig then re-attaches the slaves using the saved config.
                            IList<IConnector> cons = updateInfo.FindConnectors(ConnectorTypes.PN_Master, ConnectorRole.Parent);
                            foreach (IConnector con in cons)
                            {
                                if (ConfigManager.CheckPNIO2Config(con))
                                {
                                    //reset active connectors in slave device
                                    foreach (SlaveConfig slave in _config.slaveDevices)
                                    {
                                        IDeviceManagerInfo slaveDev = DeviceManager.CreateInfo(handle, slave.guid);
                                        IList<IConnector> slaveConnectors = slaveDev.FindConnectors(ConnectorTypes.PN2_Slave, ConnectorRole.Child);
                                        foreach (IConnector slaveCon in slaveConnectors)
                                        {
                                            // Only connectors whose GetParentDeviceGuid is Empty,
                                            // meaning not attached, are switched to active. A
                                            // connector that is already attached is left as it is.
                                            if (ConfigManager.CheckPNIO2Config(slaveCon)
                                                && GetParentDeviceGuid(slaveCon) == Guid.Empty)
                                            {
                                                IDeviceManager3 dm3 = DeviceManager as IDeviceManager3;
                                                if (dm3 != null)
                                                {
                                                    dm3.ChangeActiveChildConnector(handle, slave.guid, slaveCon.ConnectorId);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            //restore config
                            um.RestoreConfig(handle, iGuid, _config);
                        }
                        else if (_slaveConfig != null)
                        {
                            //restore subconfig
                            UpdateManager2 um = new UpdateManager2();
                            um.DeviceManager = this.DeviceManager;
                            // The slave branch works on the guid saved in the snapshot, not on the
                            // event's object guid. It makes each PNIO 2.0 child connector of that
                            // slave active, then applies the saved slave config together with the
                            // event's identification.
                            IDeviceManagerInfo updateInfo = DeviceManager.CreateInfo(handle, _slaveConfig.guid);
                            IList<IConnector> cons = updateInfo.FindConnectors(ConnectorTypes.PN2_Slave, ConnectorRole.Child);
                            foreach (IConnector con in cons)
                            {
                                if (ConfigManager.CheckPNIO2Config(con))
                                {
                                    IDeviceManager3 dm3 = DeviceManager as IDeviceManager3;
                                    if (dm3 != null)
                                    {
                                        dm3.ChangeActiveChildConnector(handle, _slaveConfig.guid, con.ConnectorId);
                                    }
                                }
                            }
                            um.UpdateSlaveConfig(handle, _slaveConfig, e.DeviceIdentification);
                        }
                        else if (_moduleConfig != null)
                        {
                            //restore subconfig
                            IDeviceManagerInfo updateInfo = DeviceManager.CreateInfo(handle, _moduleConfig.guid);
                            IList<IConnector> cons = updateInfo.FindConnectors(ConnectorTypes.PN2_Module, ConnectorRole.Child);
                            foreach (IConnector con in cons)
                            {
                                // This condition is the opposite of the master branch: a module
                                // connector is made active only when it is in PNIO 2.0 config and
                                // already attached to a parent device.
                                if (ConfigManager.CheckPNIO2Config(con) && GetParentDeviceGuid(con) != Guid.Empty)
                                {
                                    IDeviceManager3 dm3 = DeviceManager as IDeviceManager3;
                                    if (dm3 != null)
                                    {
                                        dm3.ChangeActiveChildConnector(handle, _moduleConfig.guid, con.ConnectorId);
                                    }
                                }
                            }
                            UpdateManager2 um = new UpdateManager2();
                            um.DeviceManager = this.DeviceManager;
                            um.UpdateModuleConfig(handle, _moduleConfig, e.DeviceIdentification);
                        }
                    }
                    finally
                    {
                        // The snapshots and flags are cleared even if the restore throws.
                        // Otherwise preparingUpdate would stay set and block every later capture.
                        _config = null;
                        _slaveConfig = null;
                        _moduleConfig = null;
                        preparingUpdate = false;
                        inUpdate = false;
                    }
                }
            }
        }




 
        private void OnDevicePlugging(object sender, DeviceCancelEventArgs e)
        {
            if (PrimaryProjectHandle == e.ProjectHandle)
            {
                if (!inUpdate)
                {
                    IDeviceManagerInfo info = e.DeviceIdentification;
                }
            }
        }

        /// <summary>
        /// When a device is plugged into the primary project and no restore is running, the cache
        /// is brought up to date with a non-forced reload. The node for the plugged object's parent
        /// is then marked for reload, so the next refresh rebuilds it.
        /// </summary>
        private void OnDevicePlugged(object sender, DeviceEventArgs e)
        {
            int handle = e.ProjectHandle;
            Guid iGuid = e.ObjectGuid;
            if (PrimaryProjectHandle == handle)
            {
                if (!inUpdate)
                {
                    ReloadPNConfigs(handle, false);

                    //handle plugging of fieldbus interface
                    IMetaObjectStub child = SystemInstances.ObjectMgr.GetMetaObjectStub(handle, iGuid);
                    // FindPNDevice searches the guid index of each cached config. If the parent
                    // belongs to no cached config, the result is null and nothing is marked.
                    PNIODevice pnDevice = FindPNDevice(child.ParentObjectGuid);
                    if (pnDevice != null)
                    {
                        pnDevice.reload = true;
                    }

                    var info = e.DeviceIdentification;
                }
            }
        }

        /// <summary>
        /// Reacts only to the primary project. The forced reload clears the cache first, so stale
        /// entries left from another project are dropped before validation. Any exception is
        /// swallowed, so a failure here does not disturb project loading.
        /// </summary>
        private void objectManager_ProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            if (SystemInstances.Engine.Projects.PrimaryProject != null
                && e.ProjectHandle == SystemInstances.Engine.Projects.PrimaryProject.Handle)
            {
                try
                {
                    ReloadPNConfigs(e.ProjectHandle, true);
                    ValidateConfig(e.ProjectHandle);
                }
                catch
                {
                    //Just validate configs. No need to handle exception.
                }
            }
        }

        /// <summary>
        /// A null new project changes nothing. Otherwise the Changed handler moves from the old
        /// structure to the new one and the cache is cleared. Both steps happen only when the
        /// object manager implements IObjectManager8.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (newProject != null)
            {
                if (this.ps != null)
                {
                    this.ps.Changed -= ProjectChanged;
                }

                IObjectManager8 om8 = ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IObjectManager).FullName) as IObjectManager8;
                if (om8 != null)
                {
                    this.ps = om8.GetProjectStructure(newProject.Handle);
                    this.ps.Changed += ProjectChanged;
                    // The cache is cleared here, but not reloaded. The next reload, plug event or
                    // project change refills it from the new project's masters.
                    pnConfigs.Clear();
                }

                if (this.masterGuids.DeviceGuids.Count > 0)
                {
                    this.ManufacturerID.Init();
                }
            }
        }

        /// <summary>
        /// Filters project-structure changes down to the ones that affect PN and hands them to
        /// ProcessChanges2, then validates. It does nothing while an adjustment transaction or a
        /// restore is running.
        /// </summary>
        private void ProjectChanged(object sender, PELTELOR.ElreVia.Core.Objects.PSChangedEventArgs e)
        {
            if (transActionStarted)
            {
                return;
            }
            if (!inUpdate && SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                int handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                // gather changes that are related to PNIO (filter changes that are in IDeviceObject)
                IPSChange[] pnChanges = Array.FindAll(e.Changes,
                    delegate(IPSChange match) { // System.Predicate<IPSChange>
                        // Renames are always excluded. Device-object changes are kept whatever
                        // their project, while explicit-connector changes are kept only when they
                        // belong to the primary project. The handle check sits inside the
                        // connector branch only.
                        return match.Action != PSChangeAction.Rename && (typeof(IDeviceObject).IsAssignableFrom(match.AffectedNode.ObjectType) 
                            || (typeof(IExplicitConnector).IsAssignableFrom(match.AffectedNode.ObjectType)
                            && match.AffectedNode.ProjectHandle == handle));
                    });

                //process modifications
                try
                {
                    if (pnChanges.Length > 0)
                    {
                        // An error during adjustment is reported through the message service and
                        // is not rethrown. Validation still runs afterwards.
                        ProcessChanges2(handle, pnChanges);
                    }
                }
                catch (Exception e1)
                {
                    SystemInstances.MessageService.Error("Error adjusting config: " + e1.Message, "Exception.AdjustConfig");
                }
                try
                {
                    //validate configs
                    ValidateConfig(handle);
                }
                catch
                {
                    //Just validate configs. No need to handle exception.
                }
            }
        }

        /// <summary>
        /// Validate Config and show error messages
        /// </summary>
        /// <param name="projectHandle"></param>
        private void ValidateConfig(int projectHandle)
        {
            // All PN category messages are removed before any are added, so the list shows only
            // the errors of the configs cached now. An empty cache leaves the list empty.
            SystemInstances.MessageStorage.ClearMessages(ProfinetMessageCategory.Instance);
            foreach (KeyValuePair<Guid,PNIOConfig> entry in pnConfigs)
            {
                PNIOConfig pnConfig = entry.Value;
                List<CompileError> configErrors = configManager.CheckPNConfig(projectHandle, pnConfig);
                foreach (CompileError error in configErrors)
                {
                    SystemInstances.MessageStorage.AddMessage(ProfinetMessageCategory.Instance, error);
                }
            }
        }

        /// <summary>
        /// Adjust config after modifications
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="changes"></param>
        private void ProcessChanges2(int projectHandle, IPSChange[] changes)
        {
            // Reloads the cache first, so masters inserted by this change are present before the
            // changes are classified. The returned list holds the masters loaded in this call and
            // is used to flag new masters for initialization.
            List<Guid> listOfChangedConfig = ReloadPNConfigs(projectHandle, false);

            List<IPSChange> meaningfulChanges = new List<IPSChange>();
            List<Guid> pnSlaveDeviceObjectGuids = new List<Guid>();

            foreach (IPSChange change in changes)
            {
                if (CheckChange(change))
                {
                    meaningfulChanges.Add(change);

                    // needInit is set only for an Insert of a master that was just loaded.
                    // InitMaster runs later only if the refresh also marks that config
                    // checkReload.
                    if (change.Action == PSChangeAction.Insert && listOfChangedConfig.Contains(change.AffectedNode.ObjectGuid))
                    {
                        PNIOConfig pnConfig = null;
                        if (pnConfigs.TryGetValue(change.AffectedNode.ObjectGuid, out pnConfig))
                        {
                            pnConfig.needInit = true;
                        }
                    }
                }
                else
                {
                    //PnSlavedevicechanges
                    if (pnSlaveDeviceGuids.DeviceGuids.Count > 0)
                    {
                        IPSNode parent = change.AffectedNode.ParentNode;
                        if (parent != null)
                        {
                            if (pnSlaveDeviceGuids.DeviceGuids.Contains(parent.ObjectGuid))
                            {
                                if (!pnSlaveDeviceObjectGuids.Contains(parent.ObjectGuid))
                                {
                                    pnSlaveDeviceObjectGuids.Add(parent.ObjectGuid);
                                }
                            }
                        }
                    }
                }
            }

            bool masterChanged = false;
            // The loop runs over a copy of the dictionary, because RefreshPNConfig can assign
            // pnConfigs[guid] to a new config. Changing an entry while enumerating the live
            // dictionary would throw.
            foreach (KeyValuePair<Guid, PNIOConfig> entry in new Dictionary<Guid, PNIOConfig>(this.pnConfigs))
            {
                PNIOConfig pnConfig = entry.Value;
                // Reload all config objects that were changed
                if (RefreshPNConfig(projectHandle, pnConfig))
                {
                    masterChanged = true;
                }
            }

            // Objects are written only when a refresh reported a change or a GSD slave device was
            // affected. Otherwise no undo action is opened.
            if (masterChanged || pnSlaveDeviceObjectGuids.Count > 0)
            {
                IUndoManager undoMgr = SystemInstances.ObjectMgr.GetUndoManager(projectHandle);
                // All writes are grouped into one undo step. transActionStarted is set so the
                // structure changes they raise are ignored. The finally block clears the flag and
                // ends the action even if an adjustment throws.
                undoMgr.BeginCompoundAction("PN Update");
                this.transActionStarted = true;
                try
                {
                    // adjust the loaded config
                    if (masterChanged)
                    {
                        foreach (KeyValuePair<Guid, PNIOConfig> entry in pnConfigs)
                        {
                            // handle logical mapping and station name
                            PNIOConfig pnConfig = entry.Value;
                            // needInit is cleared before InitMaster runs, so the station-name
                            // initialization happens at most once for each freshly reloaded
                            // master.
                            if (pnConfig.checkReload && pnConfig.needInit)
                            {
                                pnConfig.needInit = false;
                                InitMaster(projectHandle, pnConfig);
                            }

                            // The master's swapping setting is used for every IO-info check and
                            // update in its slaves, modules and submodules.
                            bool swappingEnabled = pnConfig.masterConfig.createSwappingInfo;

                            foreach (SlaveConfig slave in pnConfig.slaveDevices)
                            {
                                // A flag set on the master passes down to each slave, and the
                                // slave's own flags are reset once read. Example: master
                                // checkReload true and slave flags false gives checkReload true
                                // for this slave, and both slave flags end up false.
                                bool checkReload = pnConfig.checkReload || slave.checkReload;
                                bool checkModified = pnConfig.checkModified || slave.checkModified;
                                slave.checkReload = false;
                                slave.checkModified = false;

                                SlaveIdentification identData = null;
                                bool initIdentification = false;
                                // Initial identification is built only for a slave that is not yet
                                // initialized. A null result means there is nothing to write.
                                if (!slave.isInitialized)
                                {
                                    identData = ConfigManager.CreateInitialSlaveIdentification(pnConfig.masterConfig, pnConfig.slaveDevices, slave);
                                    initIdentification = (identData != null);
                                }

                                //core config for pn_io 2.0
                                bool updateIOInfo = false;
                                bool updateFBInvocation=false;
                                // IO info and FB invocation are checked only for PNIO 2.0 slaves,
                                // and only when the slave was reloaded or modified in this pass.
                                if (slave.isPNIO2)
                                {
                                    if (checkReload || checkModified)
                                    {
                                        IDeviceManagerInfo deviceManagerInfo = DeviceManager.CreateInfo(projectHandle, slave.guid);
                                        IConnector con =  ConfigManager.GetSlaveChildConnector(deviceManagerInfo);
                                        if (!ConfigManager.CheckIOInfo(con,swappingEnabled))
                                        {
                                            updateIOInfo = true;
                                        }
                                        if (!ConfigManager.CheckFB(con as IConnector2, pnConfig.masterConfig.requiredLib, pnConfig.masterConfig.slaveFB, slave.deviceName))
                                        {
                                            updateFBInvocation = true;
                                        }
                                    }
                                }

                                // Logical mapping is checked only for nodes that were reloaded or
                                // modified, and is adjusted when their mapped-device list and
                                // mappingPossible disagree.
                                bool adjustLogicalMapping = (checkReload || checkModified) && CheckAdjustLogialMapping(slave);

                                // adjust config items
                                if (adjustLogicalMapping || initIdentification || updateIOInfo || updateFBInvocation)
                                {
                                    // The object is fetched for modification, and SetObject in the
                                    // finally block always hands it back. modified is true only
                                    // when the connector was found and the writes were applied.
                                    IMetaObject moToModify = null;
                                    bool modified = false;
                                    try
                                    {
                                        moToModify = SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, slave.guid);
                                        IDeviceManagerInfo info = DeviceManager.CreateInfo(moToModify.Object);
                                        IConnector con = ConfigManager.GetSlaveChildConnector(info);
                                        if (con != null)
                                        {
                                            if (initIdentification)
                                            {
                                                // The new identification is written to the slave
                                                // connector, and the object is marked initialized in
                                                // the same modification.
                                                SlaveData.UpdateSlaveIdentification(con,identData);
                                                DeviceInitStatus.MarkInitialized(moToModify);
                                            }
                                            if (updateIOInfo)
                                            {
                                                ConfigManager.UpdateIOInfo(con, swappingEnabled);
                                            }
                                            if (adjustLogicalMapping)
                                            {
                                                AdjustLogicalMapping(slave, moToModify, con);
                                            }
                                            if (updateFBInvocation)
                                            {
                                                ConfigManager.UpdateFB(con as IConnector2, pnConfig.masterConfig.requiredLib, pnConfig.masterConfig.slaveFB, slave.deviceName);
                                            }
                                            modified = true;
                                        }
                                    }
                                    finally
                                    {
                                        SystemInstances.ObjectMgr.SetObject(moToModify, modified);
                                    }
                                }

                                //Modules
                                foreach (ModuleConfig module in slave.moduleDevices)
                                {
                                    bool checkReloadModule = checkReload || module.checkReload;
                                    bool checkModifiedModule = checkModified || module.checkModified;
                                    module.checkReload = false;
                                    module.checkModified = false;

                                    // The slot number is checked only on reload. The target is
                                    // slave.slots[deviceIndex] when the index is in range, and
                                    // deviceIndex + 1 otherwise. Example: slots {1,3,5} with
                                    // deviceIndex 2 gives 5, and deviceIndex 4 also gives 5 (4 +
                                    // 1). A write is needed only when the target differs from the
                                    // module's current slotNumber.
                                    bool checkSlotNumber = false;
                                    int number = 0;
                                    if (checkReloadModule)
                                    {
                                        if (module.deviceIndex < slave.slots.Length)
                                        {
                                            number = slave.slots[module.deviceIndex];
                                            checkSlotNumber = (number != module.module.slotNumber);
                                        }
                                        else
                                        {
                                            number = module.deviceIndex + 1;
                                            checkSlotNumber = (number != module.module.slotNumber);
                                        }
                                    }
                                    //core config for pn_io 2.0
                                    updateIOInfo = false;
                                    if (module.isPNIO2)
                                    {
                                        if (checkReloadModule || checkModifiedModule)
                                        {
                                            IDeviceManagerInfo deviceManagerInfo = DeviceManager.CreateInfo(projectHandle, module.guid);
                                            IConnector con = ConfigManager.GetModuleChildConnector(deviceManagerInfo);
                                            if (!ConfigManager.CheckIOInfo(con, swappingEnabled))
                                            {
                                                updateIOInfo = true;
                                            }
                                        }
                                    }
                                    adjustLogicalMapping = (checkReloadModule || checkModifiedModule) && CheckAdjustLogialMapping(module);

                                    // adjust config items
                                    if (checkSlotNumber || updateIOInfo || adjustLogicalMapping)
                                    {
                                        IMetaObject moToModify = null;
                                        bool modified = false;
                                        try
                                        {
                                            moToModify = SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, module.guid);
                                            IDeviceManagerInfo info = DeviceManager.CreateInfo(moToModify.Object);
                                            IConnector con = ConfigManager.GetModuleChildConnector(info);
                                            if (con != null)
                                            {
                                                if (checkSlotNumber)
                                                {
                                                    // GetModuleChildConnector || master slot number should be changed by the Update-Function
                                                    ModuleData.UpdateSlotNumber(con, number);
                                                }
                                                if (updateIOInfo)
                                                {
                                                    ConfigManager.UpdateIOInfo(con, swappingEnabled);
                                                }
                                                if (adjustLogicalMapping)
                                                {
                                                    AdjustLogicalMapping(module, moToModify, con);
                                                }
                                                modified = true;
                                            }
                                        }
                                        finally
                                        {
                                            SystemInstances.ObjectMgr.SetObject(moToModify, modified);
                                        }
                                    }


                                    //Submodules
                                    foreach (SubmoduleConfig submodule in module.submoduleDevices)
                                    {
                                        // A flag set on the module passes down to each submodule
                                        // in the same way as from slave to module, and the
                                        // submodule's own flags are reset once read.
                                        bool checkReloadSubmodule = checkReloadModule || submodule.checkReload;
                                        bool checkModifiedSubmodule = checkModifiedModule || submodule.checkModified;
                                        submodule.checkReload = false;
                                        submodule.checkModified = false;

                                        // The subslot target is module.subslots[deviceIndex] when
                                        // the index is in range, and deviceIndex + 1 otherwise.
                                        // Example: subslots {1,2} with deviceIndex 1 gives 2, and
                                        // deviceIndex 3 gives 4. Nothing is written unless the
                                        // target differs from the current subslotNumber.
                                        bool checkSubslotNumber = false;
                                        int subslotNumber = 0;
                                        if (checkReloadSubmodule)
                                        {
                                            if (submodule.deviceIndex < module.subslots.Length)
                                            {
                                                subslotNumber = module.subslots[submodule.deviceIndex];
                                                checkSubslotNumber = (subslotNumber != submodule.submodule.subslotNumber);
                                            }
                                            else
                                            {
                                                subslotNumber = submodule.deviceIndex + 1;
                                                checkSubslotNumber = (subslotNumber != submodule.submodule.subslotNumber);
                                            }
                                        }
                                        //core config for pn_io 2.0
                                        updateIOInfo = false;
                                        if (submodule.isPNIO2)
                                        {
                                            if (checkReloadSubmodule || checkModifiedSubmodule)
                                            {
                                                IDeviceManagerInfo deviceManagerInfo = DeviceManager.CreateInfo(projectHandle, submodule.guid);
                                                IConnector con = ConfigManager.GetSubmoduleChildConnector(deviceManagerInfo);
                                                if (!ConfigManager.CheckIOInfo(con, swappingEnabled))
                                                {
                                                    updateIOInfo = true;
                                                }
                                            }
                                        }
                                        adjustLogicalMapping = (checkReloadSubmodule || checkModifiedSubmodule) && CheckAdjustLogialMapping(submodule);

                                        // adjust config items
                                        if (checkSubslotNumber || updateIOInfo || adjustLogicalMapping)
                                        {
                                            // The submodule is fetched and handed back in the same
                                            // way as slaves and modules, so each modified object
                                            // is returned through SetObject with its modified
                                            // flag.
                                            IMetaObject moToModify = null;
                                            bool modified = false;
                                            try
                                            {
                                                moToModify = SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, submodule.guid);
                                                IDeviceManagerInfo info = DeviceManager.CreateInfo(moToModify.Object);
                                                IConnector con = ConfigManager.GetSubmoduleChildConnector(info);
                                                if (con != null)
                                                {
                                                    if (checkSubslotNumber)
                                                    {
                                                        SubModuleData2.UpdateSubslotNumber(con, subslotNumber);
                                                    }
                                                    if (updateIOInfo)
                                                    {
                                                        ConfigManager.UpdateIOInfo(con, swappingEnabled);
                                                    }
                                                    if (adjustLogicalMapping)
                                                    {
                                                        AdjustLogicalMapping(submodule, moToModify, con);
                                                    }
                                                    modified = true;
                                                }
                                            }
                                            finally
                                            {
                                                SystemInstances.ObjectMgr.SetObject(moToModify, modified);
                                            }
                                        }
                                    } //submodules
                                } //modules
                            } //slaves
                        } //master
                        
                    }

                    //Update GSD-Slaves
                    foreach (Guid deviceObjectGuid in pnSlaveDeviceObjectGuids)
                    {
                        // GSD slave devices are adjusted inside the same undo action, and this
                        // runs even when no master config changed.
                        IDeviceManagerInfo info = DeviceManager.CreateInfo(projectHandle, deviceObjectGuid);
                        DeviceData data = new DeviceData(DeviceManager);
                        data.AdjustSlotNumbers(info);
                    } //GSD-Devices
                }
                finally
                {
                    this.transActionStarted = false;
                    undoMgr.EndCompoundAction();
                }
            }
        }

        /// <summary>
        /// Initialize Master (Station Name, Mapping)
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="pnConfig"></param>
        private void InitMaster(int projectHandle, PNIOConfig pnConfig)
        {
            //Get all devices branch of certain PLC
            Guid plcGuid = ConfigManager.GetPLCGuid(projectHandle, pnConfig.guid);
            // Collects every cached master that belongs to the same PLC as this master, together
            // with their slaves. The generated station name can then be checked against all of
            // them.
            List<IPNIODevice> slaveDevs = new List<IPNIODevice>();
            List<Guid> pnConfigKeys = new List<Guid>(pnConfigs.Keys);
            PNIOConfig checkConfig;
            foreach (Guid configKey in pnConfigKeys)
            {
                checkConfig = pnConfigs[configKey];
                Guid refPLCGuid = ConfigManager.GetPLCGuid(projectHandle, checkConfig.guid);
                if (refPLCGuid == plcGuid)
                {
                    slaveDevs.Add(checkConfig);
                    slaveDevs.AddRange(checkConfig.slaveDevices);
                }
            }

            //handle master station name
            string stationName = ConfigManager.CreateStationName(pnConfig.guid, slaveDevs);

            // The station name is updated only when both the generated name and the current name
            // are non-empty and they differ ignoring case. Example: a current name "plc" and a
            // generated "PLC" cause no update.
            if (!String.IsNullOrEmpty(stationName) && 
                !String.IsNullOrEmpty(pnConfig.masterConfig.StationName) &&
                !pnConfig.masterConfig.StationName.Equals(stationName,StringComparison.OrdinalIgnoreCase))
            {
                configManager.UpdateMasterStationName(projectHandle, pnConfig.guid, stationName);
            }
        }

        /// <summary>
        /// Walks master, slaves, modules and submodules in that order. A node marked reload is
        /// replaced by a freshly loaded one and gets checkReload. A node marked modified is
        /// reloaded in place, has its modified flag cleared, and gets checkModified. Returns true
        /// if any node was marked either way.
        /// </summary>
        private bool RefreshPNConfig(int projectHandle, PNIOConfig pnConfig)
        {
            bool changed = false;
            // indexChanged is set when a node at any level is reloaded, or when the master is
            // modified. Modifying only a slave, module or submodule updates data in place and
            // leaves the guid index as it is.
            bool indexChanged = false;

            Guid iGuid = pnConfig.guid;

            // PNIOConfig
            if (pnConfig.reload)
            {
                changed = true;
                indexChanged = true;
                IDeviceManagerInfo deviceManagerInfo = this.DeviceManager.CreateInfo(projectHandle, pnConfig.guid);
                PNIOConfig newConfig = ConfigManager.LoadUpdateConfig(deviceManagerInfo);
                // needInit is carried over to the new object, so the flag set in ProcessChanges2
                // survives the replacement.
                newConfig.needInit = pnConfig.needInit;
                pnConfig = newConfig;
                // The dictionary entry is replaced, so the cache holds the new tree. The slave
                // loop below then walks the new config's slaves.
                this.pnConfigs[iGuid] = pnConfig;
                pnConfig.checkReload = true;
            }
            else if (pnConfig.modified)
            {
                changed = true;
                indexChanged = true;
                pnConfig.modified = false;
                IDeviceManagerInfo deviceManagerInfo = DeviceManager.CreateInfo(projectHandle, pnConfig.guid);
                IConnector connector = ConfigManager.GetMasterConnector(deviceManagerInfo);
                pnConfig.masterConfig = MasterData.LoadMasterConfig(connector);
                pnConfig.isPNIO2 = ConfigManager.CheckIsPNIO2Master(deviceManagerInfo);
                pnConfig.checkModified = true;
            }
            // SlaveConfig
            for (int i = 0; i < pnConfig.slaveDevices.Count; i++)
            {
                SlaveConfig slaveConfig = pnConfig.slaveDevices[i];
                if (slaveConfig.reload)
                {
                    changed = true;
                    indexChanged = true;
                    IDeviceManagerInfo master = DeviceManager.CreateInfo(projectHandle, pnConfig.guid);
                    IDeviceManagerInfo info = DeviceManager.CreateInfo(projectHandle, slaveConfig.guid);
                    SlaveConfig newConfig = ConfigManager.LoadSlaveConfig(info);
                    // The new slave's position is taken from the master info. The module
                    // slot-number check in ProcessChanges2 reads slave.slots using this kind of
                    // deviceIndex.
                    newConfig.deviceIndex = ConfigManager.GetDeviceIndex(master, info.ObjectGuid);
                    newConfig.moduleDevices = ConfigManager.LoadModules(info);
                    pnConfig.slaveDevices[i] = newConfig;
                    // slaveConfig is reassigned, so the module loop below walks the modules of the
                    // newly loaded slave, not the replaced one.
                    slaveConfig = newConfig;
                    slaveConfig.checkReload = true;
                }
                else if (slaveConfig.modified)
                {
                    changed = true;
                    slaveConfig.modified = false;
                    IDeviceManagerInfo info = DeviceManager.CreateInfo(projectHandle, slaveConfig.guid);
                    IConnector connector = ConfigManager.GetSlaveChildConnector(info);
                    ConfigManager.ReloadSlaveData(info,connector, slaveConfig);
                    slaveConfig.checkModified = true;
                }
                // ModuleConfig
                for (int j = 0; j < slaveConfig.moduleDevices.Count; j++)
                {
                    ModuleConfig moduleConfig = slaveConfig.moduleDevices[j];
                    if (moduleConfig.reload)
                    {
                        changed = true;
                        indexChanged = true;
                        IDeviceManagerInfo master = DeviceManager.CreateInfo(projectHandle, slaveConfig.guid);
                        IDeviceManagerInfo info = DeviceManager.CreateInfo(projectHandle, moduleConfig.guid);
                        ModuleConfig newConfig = ConfigManager.LoadModule(info);
                        newConfig.deviceIndex = ConfigManager.GetDeviceIndex(master, info.ObjectGuid);
                        slaveConfig.moduleDevices[j] = newConfig;
                        // moduleConfig is reassigned, so the submodule loop walks the newly loaded
                        // module's submodules.
                        moduleConfig = newConfig;
                        moduleConfig.checkReload = true;
                    }
                    else if (moduleConfig.modified)
                    {
                        changed = true;
                        moduleConfig.modified = false;
                        IDeviceManagerInfo info = DeviceManager.CreateInfo(projectHandle, moduleConfig.guid);
                        IConnector connector = ConfigManager.GetModuleChildConnector(info);
                        ConfigManager.ReloadModuleData(connector, moduleConfig);
                        ConfigManager.ReloadLogicalDeviceInfo(info, moduleConfig);
                        moduleConfig.checkModified = true;
                    }
                    // SubmoduleConfig
                    for (int k = 0; k < moduleConfig.submoduleDevices.Count; k++)
                    {
                        SubmoduleConfig submoduleConfig = moduleConfig.submoduleDevices[k];
                        if (submoduleConfig.reload)
                        {
                            changed = true;
                            indexChanged = true;
                            IDeviceManagerInfo master = DeviceManager.CreateInfo(projectHandle, moduleConfig.guid);
                            IDeviceManagerInfo info = DeviceManager.CreateInfo(projectHandle, submoduleConfig.guid);
                            SubmoduleConfig newConfig = ConfigManager.LoadSubmodule(info);
                            newConfig.deviceIndex = ConfigManager.GetDeviceIndex(master, info.ObjectGuid);
                            moduleConfig.submoduleDevices[k] = newConfig;
                            submoduleConfig = newConfig;
                            submoduleConfig.checkReload = true;
                        }
                        else if (submoduleConfig.modified)
                        {
                            changed = true;
                            submoduleConfig.modified = false;
                            IDeviceManagerInfo info = DeviceManager.CreateInfo(projectHandle, submoduleConfig.guid);
                            IConnector connector = ConfigManager.GetSubmoduleChildConnector(info);
                            ConfigManager.ReloadSubmoduleData(connector, submoduleConfig);
                            ConfigManager.ReloadLogicalDeviceInfo(info, submoduleConfig);
                            submoduleConfig.checkModified = true;
                        }
                    }
                }
            }

            // update class indices
            if (indexChanged)
            {
                // Rebuilds the config's guid index after nodes were replaced, so FindPNDevice and
                // FindPNConfigByDevice find the new objects.
                pnConfig.UpdateIndex();
            }
            return changed;
        }



        /// <summary>
        /// Check change for important change like replacing or deleting device
        /// </summary>
        /// <param name="change"></param>
        /// <returns></returns>
        private bool CheckChange(IPSChange change)
        {
            Guid iGuid = change.AffectedNode.ObjectGuid;
            PSChangeAction action = change.Action;
            bool returnValue = false;

            // check for what was changed
            if (action == PSChangeAction.Modify)
            {
                //modify content of affected object
                PNIODevice pnDevice = FindPNDevice(iGuid);
                if (pnDevice != null)
                {
                    pnDevice.modified = true;
                    returnValue = true;
                }
            }
            else if ((action == PSChangeAction.Delete) ||
                (action == PSChangeAction.Insert) ||
                (action == PSChangeAction.Move))
            {
                // change parent
                IPSNode parent = change.AffectedNode.ParentNode;
                if (parent != null)
                {
                    PNIODevice parentPNDevice = FindPNDevice(parent.ObjectGuid);
                    if (parentPNDevice != null)
                    {
                        parentPNDevice.reload = true;
                        returnValue = true;
                    }
                }

                if ((action == PSChangeAction.Insert) ||
                    (action == PSChangeAction.Move))
                {
                    //self
                    PNIODevice selfPNDevice = FindPNDevice(iGuid);
                    if (selfPNDevice != null)
                    {
                        selfPNDevice.reload = true;
                        returnValue = true;
                    }
                }

                if (change.Action == PSChangeAction.Move)
                {
                    // For Move actions the change is treated as an IPSMove, so its old parent can
                    // be read.
                    IPSMove move = change as IPSMove;
                    IPSNode oldParent = move.OldParentNode;
                    if (oldParent != null)
                    {
                        PNIODevice pnOldDevice = FindPNDevice(oldParent.ObjectGuid);
                        if (pnOldDevice != null)
                        {
                            pnOldDevice.reload = true;
                            returnValue = true;
                        }
                    }
                }
            }
            return returnValue;
        }



        /// <summary>
        /// With force, the cache is cleared first. Then a config is loaded for each master guid
        /// that is not cached yet, and every cached guid that is no longer a master is dropped.
        /// Example: cache {M1,M2} and masters {M2,M3} load M3, remove M1 and return [M3]. A forced
        /// reload returns every master.
        /// </summary>
        private List<Guid> ReloadPNConfigs(int projectHandle, bool force)
        {
            List<Guid> loadedList = new List<Guid>();

            if (force)
            {
                pnConfigs.Clear();
            }
            // Master
            foreach (Guid moduleGuid in masterGuids.DeviceGuids)
            {
                //First load PNIOConfig to pnConfigs;
                //  so that DevideEditorPlug can access the project structure 
                //  (has to be done outside the transaction)
                if (!pnConfigs.ContainsKey(moduleGuid))
                {
                    IDeviceManagerInfo info = DeviceManager.CreateInfo(projectHandle, moduleGuid);
                    PNIOConfig pnConfig = ConfigManager.LoadUpdateConfig(info);
                    pnConfigs[moduleGuid] = pnConfig;
                    loadedList.Add(moduleGuid);
                }
            }
            // Remove unused pn configs
            List<Guid> copy = new List<Guid>(pnConfigs.Keys);
            foreach (Guid key in copy)
            {
                if (!masterGuids.DeviceGuids.Contains(key))
                {
                    pnConfigs.Remove(key);
                }
            }
            
            return loadedList;
        }

        /// <summary>
        /// Adjust logical adress range for fail safe modules that are mapped
        /// </summary>
        /// <param name="pnDevice"></param>
        /// <param name="meta"></param>
        /// <param name="con"></param>
        /// <returns>size has changed</returns>
        private bool AdjustLogicalMapping(PNIODevice pnDevice, IMetaObject meta, IConnector con)
        {
            // Loads the safety configs of the mapped devices from the connector, then lets the
            // config manager adjust the mapping. The inverse of mappingPossible is passed, and the
            // return value is passed on to the caller.
            int handle = meta.ProjectHandle;
            List<ExternalConverter.Config.SafetyConfig> safetyConfigs = ConfigManager.LoadSafetyConfigs(handle, con, pnDevice.mappedDevices);
            return configManager.AdjustLogicalMapping(meta.Object as IDeviceObject, con, !pnDevice.mappingPossible, safetyConfigs);
        }

        /// <summary>
        /// Check if device offers logical mapping but should not go via CSP mapping editor
        /// or if device does not offer logical mapping but forward to the CSP mapping editor is active
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        private bool CheckAdjustLogialMapping(PNIODevice device)
        {
            // True when exactly one of two things holds: the device has mapped devices, or mapping
            // is possible. Examples: 2 mapped with mappingPossible false gives true; 0 mapped with
            // mappingPossible true gives true; 2 mapped with true, or 0 with false, gives false.
            return device.mappedDevices.Count > 0 && !device.mappingPossible
                || device.mappedDevices.Count == 0 && device.mappingPossible;
        }

        private PNIODevice FindPNDevice(Guid changeGuid)
        {
            // Returns the first matching node found across the cached configs, or null if the guid
            // is in none of their indices. The result is only as current as the last UpdateIndex.
            foreach (KeyValuePair<Guid,PNIOConfig> entry in pnConfigs)
            {
                PNIOConfig config = entry.Value;
                PNIODevice result = null;
                if (config.index.TryGetValue(changeGuid, out result))
                {
                    return result;
                }
            }
            return null;
        }

        internal PNIOConfig FindPNConfigByDevice(int projectHandle, Guid objectGuid)
        {
            // The non-forced reload adds masters created since the last reload, so their devices
            // can be found here.
            ReloadPNConfigs(projectHandle, false);

            foreach (KeyValuePair<Guid, PNIOConfig> entry in pnConfigs)
            {
                PNIOConfig config = entry.Value;

                PNIODevice device = null;
                if (config.index.TryGetValue(objectGuid, out device))
                {
                    return config;
                }
            }
            return null;
        }


        /// <summary>
        /// Check if device is profinet master
        /// </summary>
        /// <param name="deviceInfo"></param>
        /// <returns></returns>
        private bool CheckIsMaster(IDeviceManagerInfo deviceInfo)
        {
            // Used as the filter of the master buffer: a device counts as a master when it has at
            // least one PN master parent connector.
            return deviceInfo.FindConnectors(ConnectorTypes.PN_Master, ConnectorRole.Parent).Count > 0;
        }

        /// <summary>
        /// Check if device is profinet slavedeviceprovider (GSD devices).
        /// </summary>
        /// <param name="deviceInfo"></param>
        /// <returns></returns>
        private bool CheckIsPNSlaveDevice(IDeviceManagerInfo deviceInfo)
        {
            // Used as the filter of the slave-device buffer: a device counts when it has at least
            // one PN slave-provider parent connector.
            return deviceInfo.FindConnectors(ConnectorTypes.PNSlave_Provider, ConnectorRole.Parent).Count > 0;
        }

        /// <summary>
        /// Before each compile, replaces this class's messages for the compiled application. It
        /// finds the application's PLC, clears the old messages, rebuilds the cache with a forced
        /// reload, checks the configs of masters under that same PLC, and posts each error under
        /// its master's guid. Nothing is posted if the device manager lacks message storage.
        /// </summary>
        private void OnCompile(object sender, CompileEventArgs e)
        {
            
            try
            {
                //Get master handle for the current application
                IProject project = SystemInstances.Engine.Projects.PrimaryProject;
                if (project == null)
                {
                    return;
                }
                Guid plcGuid = ConfigManager.GetPLCGuid(project.Handle, e.ApplicationGuid);

                IDeviceManagerMessageStorage mMsgStorage = DeviceManager as IDeviceManagerMessageStorage;
                if (mMsgStorage != null)
                {
                    applicationGuid = e.ApplicationGuid;
                    mMsgStorage.ClearMessages(applicationGuid, ConfigController.TypeGuid);
                    compileErrors.Clear();
                    if (SystemInstances.Engine.Projects.PrimaryProject != null)
                    {
                        int handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                        try
                        {
                            // A failed reload is swallowed, so the checks run over whatever the
                            // cache holds after the failure.
                            ReloadPNConfigs(handle, true);
                        }
                        catch
                        {
                            //Just validate configs. No need to handle exception.
                        }
                        foreach (Guid masterGuid in masterGuids.DeviceGuids)
                        {
                            // Masters belonging to another PLC are skipped, so a compile reports
                            // errors only for its own application's devices.
                            if (ConfigManager.GetPLCGuid(project.Handle, masterGuid) == plcGuid)
                            {
                                PNIOConfig pnConfig = null;
                                if (pnConfigs.TryGetValue(masterGuid, out pnConfig))
                                {
                                    compileErrors.AddRange(configManager.CheckPNConfig(handle, pnConfig));
                                }
                            }
                        }
                    }
                    foreach (CompileError error in compileErrors)
                    {
                        mMsgStorage.AddMessage(applicationGuid, error.MasterGuid, ConfigController.TypeGuid, error);
                    }
                }
            }
            catch (Exception e1)
            {
                // An error anywhere in the check is reported through the message service and does
                // not abort the compile.
                SystemInstances.MessageService.Error("Error validating config: " + e1.Message, "ErrorValidateOnCompile");
            }
        }

    }

}
