/*
 * Keeps CANopen device configuration consistent by reacting to object-manager, device-manager,
 * repository and language-model events of the host environment. Additions and plug-ins go through
 * InitCANopenDevice, which assigns node IDs, imports DCF data, aligns config versions and resolves
 * PDO COB-ID clashes. Device updates are handled in two steps: OnDeviceUpdating snapshots SDOs and
 * supported functions into fields, and OnDeviceUpdated merges that snapshot back into the new
 * configuration. Edits are queued per object GUID in _dictObjects through SetEndCompound and
 * processed by EndActions, either right away or once the undo manager finishes its compound
 * action, undo or redo. Before compiling, the class checks stack and config versions of matching
 * managers and publishes a CAN_Errors language model built from text handed to
 * UpdateLanguageModel.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety;
using PELTELOR.ElreVia.DeviceEditorCANbus.MathFunctions;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Registered as a system instance that needs initialization, so its event subscriptions are
	/// made in OnAllSystemInstancesAvailable rather than in the constructor; the static
	/// SystemInstance refers to the last constructed instance.
	/// </summary>
	[TypeGuid("{294FCCBE-2B09-4941-9F55-C875A6340B9A}")]
    [SystemInterface(Interface = "PELTELOR.ElreVia.DeviceEditorCANbus.ICANNotification")]
	public class CANNotification : ICANNotification, ILanguageModelProvider, ISystemInstanceRequiresInitialization
	{
		#region fields

		/// <summary>
		/// Kinds of pending work recorded per object in _dictObjects; EndActions acts only on
		/// RemoteDeviceChange and ModuleChange, while CanbusChange and ManagerChange only cause the
		/// object to be visited and the final settings check to run.
		/// </summary>
		internal enum EndCompoundType
		{
			CanbusChange,
			ManagerChange,
			RemoteDeviceChange,
            ModuleChange
		}

        /// <summary>
        /// Assigned in the constructor, so it stays null until an instance has been created and is
        /// then overwritten by each later construction.
        /// </summary>
        private static CANNotification _SystemInstance = null;
        /// <summary>
        /// Buffer of devices that carry a CANopen manager connector, filled by the IsMaster
        /// predicate; it is created in OnAllSystemInstancesAvailable, and OnCompile and
        /// OnTaskConfigChanged read its DeviceGuids, so those handlers need that initialization to
        /// have run first.
        /// </summary>
        private static IDeviceManagerBuffer canMasterBuffer;
        /// <summary>
        /// A value of -1 means no pending project; SetEndCompound, OnCompile and
        /// UpdateLanguageModel set it, and EndActions resets it to -1 after a deferred run;
        /// EndActions skips object processing while it is -1.
        /// </summary>
        private int _iProjectHandle = -1;
        private Guid _ObjectGuid = Guid.Empty;
        /// <summary>
        /// Text placed as the body of the CAN_Errors POU, or inside VAR_GLOBAL for older compilers,
        /// by GetLanguageModel; an empty value means UpdateLanguageModel does not publish a model
        /// at all.
        /// </summary>
        private string _stCanErrors = string.Empty;
        private Guid _applicationGuid = Guid.Empty;
        /// <summary>
        /// Fixed object id under which the CAN_Errors language model is removed and put again, so
        /// each UpdateLanguageModel call replaces the previous model instead of adding a second
        /// one.
        /// </summary>
        private Guid _CanErrorGuid = new Guid("{5D5310B8-0EC8-4990-90AE-6F893F655342}");
        /// <summary>
        /// Pending change kinds per object GUID; SetEndCompound adds each kind at most once per
        /// object, and EndActions copies and clears the dictionary before processing it.
        /// </summary>
        private Dictionary<Guid, List<EndCompoundType>> _dictObjects = new Dictionary<Guid, List<EndCompoundType>>();
        /// <summary>
        /// Subscriber lists for the two public events, kept through WeakMulticastDelegate and
        /// invoked with an object array of sender and arguments.
        /// </summary>
        private WeakMulticastDelegate _ehAutoPDOMappingGeneration;
        private WeakMulticastDelegate _ehImplicitSDOGeneration;
        /// <summary>
        /// Captured in OnDeviceUpdating and read in OnDeviceUpdated to drop node guarding and
        /// heartbeat parameters that the new device description no longer supports.
        /// </summary>
        private SupportedFunctions _SupportedFunctionsBeforeUpdate;
        /// <summary>
        /// SDO list of the remote device as it was before a device update; null until
        /// OnDeviceUpdating captures it, and cleared after OnDeviceUpdated has merged it.
        /// </summary>
        private List<ODObject> _lSDOListBeforeUpdate;
        /// <summary>
        /// Keys, built as (index &lt;&lt; 16) + subindex, of explicit create-all SDOs whose
        /// pre-update value differed from the description default; UpdateSDOList keeps those user
        /// values instead of resetting them.
        /// </summary>
        private HashSet<UInt32> _hsCreateAllSDOsValueChanged;
        /// <summary>
        /// Set while this class itself writes to devices, so OnObjectModified and the rename
        /// handler ignore those writes and do not queue further end-compound work for them.
        /// </summary>
        private bool _bChangeActive = false;
        
        private static Version s_ver3205 = new Version("3.2.0.5");
        private static Version s_ver3520 = new Version("3.5.2.0");
        
		#endregion

        /// <summary>
        /// Records the new instance as the shared SystemInstance; no event hookup happens here.
        /// </summary>
        public CANNotification()
        {
            _SystemInstance = this;
        }

        public static CANNotification SystemInstance
        {
            get
            {
                return _SystemInstance;
            }
        }

		#region ISystemInstanceRequiresInitialization Members

		/// <summary>
		/// Subscribes to every event this class handles and creates the manager device buffer; this
		/// must run before any handler that reads canMasterBuffer fires.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
            APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(ObjectMgr_ObjectRemoved);
            APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(ObjectMgr_ObjectAdded);
            APEnvironment.ObjectMgr.ObjectAdding += new ObjectAddingEventHandler(ObjectMgr_ObjectAdding);
            APEnvironment.DeviceMgr.DevicePlugged += new DeviceEventHandler(DeviceMgr_DevicePlugged);
			APEnvironment.ObjectMgr.ObjectRenamed += new ObjectRenamedEventHandler(ObjectMgr_ObjectRenamed);
            APEnvironment.LanguageModelMgr.BeforeCompile += new CompileEventHandler(OnCompile);
            APEnvironment.LanguageModelMgr.TaskConfigChanged += new CompileEventHandler(OnTaskConfigChanged);
            APEnvironment.ObjectMgr.ProjectLoadFinished += new ProjectLoadFinishedEventHandler(ObjectMgr_ProjectLoadFinished);
            canMasterBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(new Predicate<IDeviceManagerInfo>(IsMaster));
            APEnvironment.DeviceMgr.DeviceUpdating += new DeviceCancelEventHandler(OnDeviceUpdating);
            APEnvironment.DeviceMgr.DeviceUpdated += new DeviceEventHandler(OnDeviceUpdated);
            APEnvironment.DeviceRepository.DescriptionInstalled += new DescriptionEventHandler(devicerepos_DescriptionInstalled);
            APEnvironment.DeviceRepository.DescriptionUpdated += new DescriptionEventHandler(devicerepos_DescriptionInstalled);
		}

		/// <summary>
		/// Reacts only when a CAN module really changes its name and no change of this class is
		/// running: it clears the cached object dictionary, queues a ModuleChange for the parent
		/// remote device and reloads that parent's open editors, so they show data rebuilt from the
		/// renamed module.
		/// </summary>
		private void ObjectMgr_ObjectRenamed(object sender, ObjectRenamedEventArgs e)
		{
            if(_bChangeActive == false && CANHelper.GetCANopenDeviceType(e.ProjectHandle, e.ObjectGuid) == CANopenDeviceType.CAN_MODULE && e.OldName != e.NewName)
            {
                IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
                if(metaStub != null)
                {
                    EDSBuffer.ClearObjectDictionary();
                    SetEndCompound(metaStub.ProjectHandle, metaStub.ParentObjectGuid, EndCompoundType.ModuleChange);
                    IEditor[] editorList = APEnvironment.Engine.EditorManager.GetEditors(metaStub.ProjectHandle, metaStub.ParentObjectGuid);
                    if(editorList != null)
                    {
                        foreach(IEditor ed in editorList)
                        {
                            ed.Reload();
                        }
                    }
                }
            }
		}

		#endregion

		#region EventHandling


		/// <summary>
		/// A plugged device gets the same initialization as a newly added object; events without a
		/// device identification are ignored.
		/// </summary>
		private void DeviceMgr_DevicePlugged(object sender, DeviceEventArgs e)
		{
            
            if (e != null && e.DeviceIdentification != null)
            {
                InitCANopenDevice(e.ProjectHandle, e.ObjectGuid);
            }
            
		}
        #endregion

        #region Properties


        internal static IDeviceManagerBuffer MasterBuffer
        {
            get
            {
                return canMasterBuffer;
            }
        }

        #endregion

        #region AutoPDOMapping
        /// <summary>
        /// Lets external subscribers edit the PDO list of an automatic mapping: the list is
        /// converted to IPDO, the event is raised, and the caller's list is refilled in place from
        /// the edited copy, so additions, removals and changes made by subscribers reach the
        /// caller; without subscribers the list is left untouched.
        /// </summary>
        internal virtual void OnAutoPDOMappingGeneration(IMetaObject metaDevice, List<PDO> pdoList, PDOType eType)
        {
            if (_ehAutoPDOMappingGeneration != null)
            {
                List<IPDO> pdoList2 = pdoList.ConvertAll<IPDO>(PDO2.PDOToPDO2).ToList();
                AutoPDOMappingGenerationEventArgs e = new AutoPDOMappingGenerationEventArgs(metaDevice, pdoList2, eType);
                _ehAutoPDOMappingGeneration.Invoke(new object[] { this, e });
                
                pdoList.Clear();
                pdoList.AddRange(pdoList2.ConvertAll<PDO>(PDO2.IPDOToPDO));
            }
        }

        /// <summary>
        /// Public event for editing automatically generated PDO mappings; handlers are combined
        /// into and removed from _ehAutoPDOMappingGeneration.
        /// </summary>
        public event EventHandler<AutoPDOMappingGenerationEventArgs> AutoPDOMappingGeneration
        {
            add
            {
                _ehAutoPDOMappingGeneration = WeakMulticastDelegate.CombineUnique(_ehAutoPDOMappingGeneration, value);
            }
            remove
            {
                _ehAutoPDOMappingGeneration = WeakMulticastDelegate.Remove(_ehAutoPDOMappingGeneration, value);
            }
        }
        #endregion

        #region ImplicitSDOGeneration
        /// <summary>
        /// Same round trip as OnAutoPDOMappingGeneration for implicitly generated SDOs: convert to
        /// ISDO, raise the event, then clear and refill the caller's list with the converted
        /// result.
        /// </summary>
        internal virtual void OnImplicitSDOGenerating(IMetaObject metaDevice, List<ODObject> sdoObjects)
        {
            if (_ehImplicitSDOGeneration != null)
            {
                List<ISDO> sdoList2 = sdoObjects.ConvertAll<ISDO>(SDO.ODObjectToSDO);
                ImplicitSDOGenerationEventArgs e = new ImplicitSDOGenerationEventArgs(metaDevice, sdoList2);
                _ehImplicitSDOGeneration.Invoke(new object[] { this, e });

                sdoObjects.Clear();
                sdoObjects.AddRange(sdoList2.ConvertAll<ODObject>(SDO.ISDOToODObject));
            }
        }

        /// <summary>
        /// Public event for editing implicitly generated SDOs; handlers are combined into and
        /// removed from _ehImplicitSDOGeneration.
        /// </summary>
        public event EventHandler<ImplicitSDOGenerationEventArgs> ImplicitSDOGeneration
        {
            add
            {
                _ehImplicitSDOGeneration = WeakMulticastDelegate.CombineUnique(_ehImplicitSDOGeneration, value);
            }
            remove
            {
                _ehImplicitSDOGeneration = WeakMulticastDelegate.Remove(_ehImplicitSDOGeneration, value);
            }
        }
        #endregion

        /// <summary>
        /// Handles both the installed and the updated description events, clearing EDSBuffer so
        /// later reads use the new device description.
        /// </summary>
        void devicerepos_DescriptionInstalled(object sender, DeviceRepositoryEventArgs e)
        {
			EDSBuffer.Clear();
        }

        #region DeviceUpdate

        /// <summary>
        /// Second half of a device update, run after OnDeviceUpdating has stored the old supported
        /// functions and SDO list in fields. For remote devices it removes the ID-mismatch flag,
        /// drops parameters for functions the new description no longer supports, updates the slave
        /// config version, rebuilds the PDO mapping, notifies the safety handling for safety
        /// devices and merges the SDO list. For CAN modules it queues a ModuleChange for the parent
        /// device.
        /// </summary>
        void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            CANopenDeviceType type = CANHelper.GetCANopenDeviceType(e.ProjectHandle, e.ObjectGuid);
            if (type == CANopenDeviceType.CANOPEN_REMOTEDEVICE || type == CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE)
            {
                IMetaObject metaRemoteDevice = null;
                try
                {
                    // Suppresses OnObjectModified for the writes below, so they do not queue
                    // another end-compound pass for this device.
                    _bChangeActive = true;

                    metaRemoteDevice = APEnvironment.ObjectMgr.GetObjectToModify(e.ProjectHandle, e.ObjectGuid);
                    if (metaRemoteDevice != null)
                    {
                        IDeviceObject remoteDevice = metaRemoteDevice.GetDeviceObject();
                        IConnector remoteDeviceConnector = remoteDevice.GetRemoteDeviceConnector();
                        SupportedFunctions supportedFunctions = remoteDevice.GetSupportedFunctions();
                        // The flag was added by OnDeviceUpdating when the device IDs differed;
                        // once the update has completed it is removed again.
                        if (remoteDeviceConnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_UPDATE_ID_MISMATCH))
                        {
                                remoteDeviceConnector.HostParameterSet.RemoveParameter(CANConstants.CAN_DEVICE_UPDATE_ID_MISMATCH);
                        }
                        // The node guarding parameter is removed only if the device supported node
                        // guarding before the update, no longer does, and the parameter exists;
                        // the heartbeat check below follows the same rule.
                        if (_SupportedFunctionsBeforeUpdate.bNodeguarding && !supportedFunctions.bNodeguarding && 
                            remoteDeviceConnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
                        {
                            remoteDeviceConnector.HostParameterSet.RemoveParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
                        }
                        if(_SupportedFunctionsBeforeUpdate.bHeartbeatProducing && !supportedFunctions.bHeartbeatProducing && 
                            remoteDeviceConnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
                        {
                            remoteDeviceConnector.HostParameterSet.RemoveParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME);
                        }
                        // Order matters: the slave config is brought up to date first, then the
                        // PDO mapping is rebuilt, and the EDS helper returned from that rebuild is
                        // reused to merge the SDO list.
                        CANConfigVersionManager.UpdateSlaveConfig(remoteDevice);
                        EDSFileHelper helper = UpdatePDOConfiguration(remoteDevice);
                        if (type == CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE)
                        {
                            CANopenSafetyEvents.OnSafetyDeviceUpdated(remoteDevice.MetaObject);
                        }
                        UpdateSDOList(remoteDevice, helper);
                    }
                }
                catch
                {
                }
                finally
                {
                    // Commits the device only if it was actually opened for modification;
                    // exceptions from the update are swallowed by the empty catch above, so
                    // whatever was changed before a failure is still committed.
                    if (metaRemoteDevice != null && metaRemoteDevice.IsToModify)
                    {
                        APEnvironment.ObjectMgr.SetObject(metaRemoteDevice, true, null);
                    }
                    _bChangeActive = false;
                }
                // The snapshot is used by only one update; clearing it prevents a later update
                // from merging stale SDOs.
                if (_lSDOListBeforeUpdate != null)
                {
                    _lSDOListBeforeUpdate.Clear();
                }
            }
            else if (type == CANopenDeviceType.CAN_MODULE)
            {
                // Module updates do not touch the module itself; the parent remote device is
                // queued so EndActions rebuilds its PDO mapping.
                IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
                SetEndCompound(metaStub.ProjectHandle, metaStub.ParentObjectGuid, EndCompoundType.ModuleChange);
            }
        }

        /// <summary>
        /// Rebuilds both PDO directions of a device from its stored config: the helper created with
        /// true is processed first, then the one with false, each loading, recreating the IO
        /// mapping and saving back to the remote device connector. The shared EDS helper is
        /// returned so the caller can build the object dictionary without reading the description
        /// again.
        /// </summary>
        private static EDSFileHelper UpdatePDOConfiguration(IDeviceObject device)
        {
            IConnector remoteDeviceConnector = device.GetRemoteDeviceConnector();
            EDSFileHelper EDSHelper = new EDSFileHelper(device.MetaObject);
            PDOHelper PDOHelperRead = new PDOHelper(true, device, EDSHelper);
            PDOHelperRead.LoadPDOFromConfig();
            PDOHelperRead.CreateIOMapping(remoteDeviceConnector);
            PDOHelperRead.SaveToConfig(remoteDeviceConnector);

            PDOHelper PDOHelperWrite = new PDOHelper(false, device, EDSHelper);
            PDOHelperWrite.LoadPDOFromConfig();
            PDOHelperWrite.CreateIOMapping(remoteDeviceConnector);
            PDOHelperWrite.SaveToConfig(remoteDeviceConnector);
            return EDSHelper;
        }

        /// <summary>
        /// Merges the pre-update SDO snapshot with the SDOs generated for the new description and
        /// saves the result. Old implicit entries are dropped, user-defined entries from the
        /// snapshot win over new entries with the same index and subindex, new non-implicit entries
        /// are appended, and new implicit entries are put at the front. With the create-all option,
        /// explicit entries are then aligned with the create-all list of the new object dictionary.
        /// </summary>
        private void UpdateSDOList(IDeviceObject device, EDSFileHelper EDSHelper)
        {
            List<ODObject> lSDOList;
            // This helper reads the SDO list of the current device; that list is kept in lSDOList
            // and the helper's own list is then replaced with the snapshot, which is merged and
            // saved.
            SDOHelper SDOHelperWrite = new SDOHelper(device, true, false,true, new EDSFileHelper(device.MetaObject));
            lSDOList = SDOHelperWrite.SDOList;
            ObjectDictionary od = EDSHelper.CreateObjectDirectory();
            try
            {
                if (_lSDOListBeforeUpdate != null)
                {
                    SDOHelperWrite.SDOList = _lSDOListBeforeUpdate;
                }
                else
                {
                    // Without a snapshot, for example when OnDeviceUpdating did not reach the
                    // capture step, the merge starts from an empty list and only the newly
                    // generated SDOs remain.
                    SDOHelperWrite.SDOList = new List<ODObject>();
                }

                // Entries are first collected and removed afterwards because a List cannot be
                // changed while it is being enumerated.
                List<ODObject> lRemoveSDOsTemp = new List<ODObject>();
                foreach (ODObject sdo in SDOHelperWrite.SDOList)
                {
                    if (sdo.eSDOType == SDOType.Implicit)
                    {
                        lRemoveSDOsTemp.Add(sdo);
                    }
                }
                foreach (ODObject sdo in lRemoveSDOsTemp)
                {
                    SDOHelperWrite.SDOList.Remove(sdo);
                }
                lRemoveSDOsTemp.Clear();
                HashSet<uint> hsExplicitSDOs = new HashSet<uint>();
                foreach (ODObject sdo in SDOHelperWrite.SDOList)
                {
                    if (sdo.eSDOType == SDOType.UserDefined)
                    {
                        // Key for a user-defined entry: index shifted into the upper 16 bits plus
                        // subindex, so index 0x1017 with subindex 2 gives 0x10170002.
                        hsExplicitSDOs.Add((sdo.uiIndex << 16) + sdo.usSubIndex);
                    } 
                }
                foreach (ODObject sdo in lSDOList)
                {
                    if (sdo.eSDOType == SDOType.Implicit)
                    {
                        lRemoveSDOsTemp.Add(sdo);
                    }
                    else if (!hsExplicitSDOs.Contains((sdo.uiIndex << 16) + sdo.usSubIndex))
                    {
                        SDOHelperWrite.SDOList.Add(sdo);
                    }
                }
                // New implicit SDOs go to the front of the list in the order in which they were
                // generated.
                SDOHelperWrite.SDOList.InsertRange(0, lRemoveSDOsTemp);


                CANConfigurationManager configManager = new CANConfigurationManager();
                GeneralParameters genericParams = new GeneralParameters();
                configManager.ReadGeneralParameters(device, out genericParams);
                // With the create-all option, explicit entries missing from the new create-all
                // list are removed, explicit entries found there take their name from the object
                // dictionary, and any create-all entry not yet present is appended.
                if (genericParams.bCreateAllSDOs)
                {
                    List<ODObject> lCreateAllSDOs = SDOHelper.GetCreateAllSDOList(od);

                    HashSet<UInt32> explSDOs = new HashSet<uint>();
                    List<ODObject> lRemoveSDOs = new List<ODObject>();
                    foreach (ODObject sdo in lCreateAllSDOs)
                    {
                        explSDOs.Add((sdo.uiIndex << 16) + sdo.usSubIndex);
                    }
                    foreach (ODObject sdo in SDOHelperWrite.SDOList)
                    {
                        if (sdo.eSDOType == SDOType.Explicit)
                        {
                            if (!explSDOs.Contains((sdo.uiIndex << 16) + sdo.usSubIndex))
                            {
                                lRemoveSDOs.Add(sdo);
                            }
                            else
                            {
                                ODObject explSDO = od.GetObject((int)sdo.uiIndex, (byte)sdo.usSubIndex);
                                if (explSDO != null)
                                {
                                    sdo.sName = explSDO.sName;
                                    // Type and value are reset from the dictionary when the data
                                    // type changed or when the user had not changed the value; for
                                    // example, an entry whose key is in
                                    // _hsCreateAllSDOsValueChanged and whose type is unchanged
                                    // keeps its old value.
                                    if (explSDO.eDataType != sdo.eDataType || !_hsCreateAllSDOsValueChanged.Contains((sdo.uiIndex << 16) + sdo.usSubIndex))
                                    {
                                        sdo.eDataType = explSDO.eDataType;
                                        sdo.sValue = explSDO.sValue;
                                    }
                                }
                            }
                        }
                    }
                    foreach (ODObject sdo in lCreateAllSDOs)
                    {
                        // Duplicates are detected by index and subindex only, so an existing entry
                        // with the same address blocks the create-all entry whatever its type.
                        if (SDOHelperWrite.SDOList.Exists(sdo2 => (sdo2.uiIndex == sdo.uiIndex && sdo2.usSubIndex == sdo.usSubIndex)) == false)
                        {
                            SDOHelperWrite.SDOList.Add(sdo);
                        }
                    }
                    // Removal happens after the scan above, which enumerates the same list.
                    foreach (ODObject sdo in lRemoveSDOs)
                    {
                        SDOHelperWrite.SDOList.Remove(sdo);
                    }
                }
            }
            catch
            {
            }

            // Runs even if the merge threw, because the empty catch above falls through; it then
            // saves the list in the state the merge had reached.
            SDOHelperWrite.GenerateAndSaveSDOs();
        }

        /// <summary>
        /// First half of a device update, run before the new description is applied. For remote
        /// devices it flags a device ID mismatch, captures supported functions, the SDO list and
        /// the keys of user-changed create-all values into fields for OnDeviceUpdated, then erases
        /// the SDOs. For managers it checks and converts the configuration version, cancelling the
        /// update when the user declines or a conversion fails.
        /// </summary>
        private void OnDeviceUpdating(object sender, DeviceCancelEventArgs e)
        {
            CANopenDeviceType type = CANHelper.GetCANopenDeviceType(e.ProjectHandle, e.ObjectGuid);
            if (type == CANopenDeviceType.CANOPEN_REMOTEDEVICE || type == CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE)
            {
                // Resetting both snapshots first ensures OnDeviceUpdated never sees data from an
                // earlier update if this capture fails.
                _lSDOListBeforeUpdate = null;
                _hsCreateAllSDOsValueChanged = new HashSet<uint>();

                IMetaObject metaRemoteDevice = null;
                try
                {
                    _bChangeActive = true;

                    metaRemoteDevice = APEnvironment.ObjectMgr.GetObjectToModify(e.ProjectHandle, e.ObjectGuid);
                    if (metaRemoteDevice != null)
                    {
                        IDeviceObject remoteDevice = metaRemoteDevice.GetDeviceObject();

                        // When the new identification has a different CANopen device ID, a BOOL
                        // parameter set to TRUE and excluded from download marks the mismatch; it
                        // is added only once and removed again in OnDeviceUpdated.
                        if (!CANHelper.CompareCANopenDeviceID(remoteDevice.DeviceIdentification.Id, e.DeviceIdentification.Id))
                        {
                            IConnector remoteDeviceConnector = remoteDevice.GetRemoteDeviceConnector();
                            if (!remoteDeviceConnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_UPDATE_ID_MISMATCH))
                            {
                                IParameter4 newParam = remoteDeviceConnector.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_UPDATE_ID_MISMATCH, CANConstants.CAN_PARAMETER_UPDATE_ID_MISMATCH, AccessRight.None, AccessRight.None, ChannelType.None, "std:BOOL") as IParameter4;
                                newParam.Value = "TRUE";
                                newParam.SetDownload(false);
                            }
                        }
                        _SupportedFunctionsBeforeUpdate = remoteDevice.GetSupportedFunctions();
                        EDSFileHelper EDSHelper = new EDSFileHelper(remoteDevice.MetaObject);
                        SDOHelper SDOHelperRead = new SDOHelper(remoteDevice, true, true, true, EDSHelper);
                        // Snapshot of the SDOs before erasing; OnDeviceUpdated merges it into the
                        // new configuration.
                        _lSDOListBeforeUpdate = SDOHelperRead.SDOList;

                        CANConfigurationManager configManager = new CANConfigurationManager();
                        GeneralParameters genericParams = new GeneralParameters();
                        configManager.ReadGeneralParameters(remoteDevice, out genericParams);

                        // With the create-all option, every explicit SDO whose current value
                        // differs from the create-all default is recorded by key, so the merge
                        // after the update keeps these user values.
                        if (genericParams.bCreateAllSDOs)
                        {
                            ObjectDictionary od = EDSHelper.CreateObjectDirectory();
                            List<ODObject> lCreateAllSDOs = SDOHelper.GetCreateAllSDOList(od);

                            if (od != null)
                            {
                                foreach (ODObject sdo in _lSDOListBeforeUpdate)
                                {
                                    // The try covers one entry at a time, so a value that cannot
                                    // be read skips only that SDO.
                                    try
                                    {
                                        if (sdo.eSDOType == SDOType.Explicit)
                                        {
                                            ODObject createAllSDO = lCreateAllSDOs.Find(sdo2 => (sdo2.uiIndex == sdo.uiIndex && sdo2.usSubIndex == sdo.usSubIndex));
                                            if (createAllSDO != null)
                                            {
                                                bool bChanged = false;
                                                // Signed types are compared as int and all others as
                                                // uint, both reading offset 0; for example a stored
                                                // value of 500 against a default of 1000 marks the
                                                // key as changed.
                                                if (sdo.IsSignedType)
                                                {
                                                    int iValue = sdo.GetIntValue(0);
                                                    int createAllValue = createAllSDO.GetIntValue(0);
                                                    bChanged = iValue != createAllValue;
                                                }
                                                else
                                                {
                                                    uint uiValue = sdo.GetUintValue(0);
                                                    uint createAllValue = createAllSDO.GetUintValue(0);
                                                    bChanged = uiValue != createAllValue;
                                                }
                                                if (bChanged)
                                                {
                                                    _hsCreateAllSDOsValueChanged.Add((sdo.uiIndex << 16) + sdo.usSubIndex);
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                        // Erases the SDOs after the snapshot was taken; the new list is built from
                        // the snapshot in OnDeviceUpdated.
                        SDOHelperRead.EraseSDOs(false, null);

                        // If the parent manager creates bit channels, the remote device is
                        // switched to do so as well when it supports the flag; it is never
                        // switched off here.
                        IDeviceObject11 managerDevice11 = remoteDevice.GetCanOpenManagerDevice() as IDeviceObject11;
                        if (managerDevice11 != null && managerDevice11.CreateBitChannels && remoteDevice is IDeviceObject11)
                        {
                            (remoteDevice as IDeviceObject11).CreateBitChannels = true;
                        }
                    }
                    // The finally block still runs after this return and after the one in catch,
                    // committing the device and clearing _bChangeActive.
                    return;
                }
                catch
                {
                    return;
                }
                finally
                {
                    if (metaRemoteDevice != null && metaRemoteDevice.IsToModify)
                    {
                        APEnvironment.ObjectMgr.SetObject(metaRemoteDevice, true, null);
                    }
                    _bChangeActive = false;
                }
            }
            else if (type == CANopenDeviceType.CANOPEN_MANAGER)
            {
                IObjectFactory factory = APEnvironment.CreateDeviceObjectFactory();
                // Builds a temporary device object from the incoming identification only to ask
                // which config version it requires; the project handle and an empty GUID are
                // passed as strings.
                Version requiredVersion = CANConfigVersionManager.GetRequiredConfigVersion(factory.Create(e.DeviceIdentification.Type.ToString(),
                                                                                                            e.DeviceIdentification.Id,
                                                                                                            e.DeviceIdentification.Version,
                                                                                                            "",
                                                                                                            "0",
                                                                                                            e.ProjectHandle.ToString(),
                                                                                                            Guid.Empty.ToString()) as IDeviceObject);
                Version configVersion = CANConfigVersionManager.GetConfigVersion(e.ObjectGuid);

                // Nothing happens when the required and current config versions are equal.
                if (requiredVersion != configVersion)
                {
                    if (requiredVersion == new Version(3, 5, 0, 0) && configVersion > new Version(3, 5, 0, 0) && APEnvironment.MessageService.Prompt(Strings.DowngradeWarning3500, PromptChoice.YesNo, PromptResult.No, MessageKeys.DowngradeWarning3500) == PromptResult.No)
                    {
                        e.Cancel(new Exception(Strings.ChangesUndone));
                        return;
                    }

                    // A required version above the newest one known here also needs confirmation,
                    // and No cancels.
                    if (requiredVersion > CANConfigVersionManager.LATEST_CONFIG_VERSION && APEnvironment.MessageService.Prompt(string.Format(Strings.UnknownConfigVersion, requiredVersion), PromptChoice.YesNo, PromptResult.No, MessageKeys.UnknownConfigVersion) == PromptResult.No)
                    {
                        e.Cancel(new Exception(Strings.ChangesUndone));
                        return;
                    }

                    // update to 3.5.1.0 is required
                    if (requiredVersion >= new Version(3, 5, 1, 0) && CANConfigVersionManager.CheckVersionProfile(new Version(3, 5, 1, 0)) == false)
                    {
                        if (APEnvironment.MessageService.Prompt(Strings.UpdateStorageFormat, PromptChoice.YesNo, PromptResult.Yes, MessageKeys.UpdgradeStorageFormat) == PromptResult.Yes)
                        {
                            APEnvironment.ObjectMgr.ForceUpgradeStorageProfile(e.ProjectHandle);
                        }
                        else
                        {
                            e.Cancel(new Exception(Strings.ChangesUndone));
                            return;
                        }
                    }

                    // A current configuration newer than the latest known version cannot be
                    // converted, so the update is cancelled without a prompt.
                    if(configVersion > CANConfigVersionManager.LATEST_CONFIG_VERSION)
                    {
                        e.Cancel(new Exception(Strings.NoSupportedConfigVersion));
                        return;
                    }
                    else if (requiredVersion != configVersion)
                    {
                        // The required version is stored first; if the conversion then fails, both
                        // the required and the current version are set back to the old value
                        // before the update is cancelled, with the conversion's own message when
                        // it returned one.
                        _bChangeActive = true;
                        if (CANConfigVersionManager.SetRequiredVersion(e.ObjectGuid, requiredVersion, e.ProjectHandle) == false)
                        {
                            e.Cancel(new Exception(Strings.ChangesUndone));
                            return;
                        }

                        string sMessage = String.Empty;
                        if (CANConfigVersionManager.ConvertConfiguration(e.ObjectGuid, configVersion, requiredVersion, out sMessage) == false)
                        {
                            CANConfigVersionManager.SetRequiredVersion(e.ObjectGuid, configVersion, e.ProjectHandle);
                            CANConfigVersionManager.SetVersion(e.ObjectGuid, configVersion, e.ProjectHandle);
                            if (!string.IsNullOrEmpty(sMessage))
                            {
                                e.Cancel(new Exception(sMessage));
                            }
                            else
                            {
                                e.Cancel(new Exception(Strings.ChangesUndone));
                            }
                        }
                        _bChangeActive = false;
                    }
                }
            }
        }
        #endregion

        #region CheckExistenceAndUpdateAutoConfig

		/// <summary>
		/// Predicate for the master buffer: a device counts as master if it has at least one
		/// CANopen manager connector in the device role.
		/// </summary>
		private bool IsMaster(IDeviceManagerInfo deviceInfo)
		{
            return deviceInfo.FindConnectors(CANConstants.CANOPEN_MANAGER, ConnectorRole.Device).Count > 0;
		}
        #endregion

        #region UpdateRemoteDeviceData
        /// <summary>
        /// When true, UpdateRemoteDeviceData returns without doing anything, so queued
        /// RemoteDeviceChange entries are consumed without effect.
        /// </summary>
        private bool _bDisableRemoteDeviceUpdate = false;

        /// <summary>
        /// Disables or enables the update of remote devices.
        /// </summary>
        public bool DisableRemoteDeviceUpdate
        {
            get
            {
                return _bDisableRemoteDeviceUpdate;
            }
            set
            {
                _bDisableRemoteDeviceUpdate = value;
            }
        }

        /// <summary>
        /// Brings a remote device in line with its node ID: it reads the node ID and the
        /// emergency-enable flag, recalculates COB IDs, regenerates the SDOs and records the node
        /// ID in the saved-node-ID parameter. EndActions calls it on a cloned device whose changes
        /// are committed afterwards.
        /// </summary>
        private void UpdateRemoteDeviceData(IDeviceObject remotedevice)
        {
            if (remotedevice == null || DisableRemoteDeviceUpdate)
            {
                return;
            }

            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            TypeClass tc = default(TypeClass);
            object obj = null;
            string value;
            uint nodeId = 0;
            bool bEmergencyEnabled = false;


            IConnector connector = remotedevice.GetRemoteDeviceConnector();
            if (connector == null)
            {
                return;
            }
            if (connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
            {
                value = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value;

                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        // The value is parsed as an IEC integer literal; a literal that cannot be
                        // parsed leaves nodeId at 0, which is then passed to the COB-ID check and
                        // saved.
                        converter.GetInteger(value, out obj, out tc);
                        nodeId = Convert.ToUInt32(obj);
                    }
                    catch
                    {
                    }
                }
            }

            if (connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EMERGENCY))
            {
                IParameter param = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
                if (param != null)
                {
                    // Reads the enable sub-element of the emergency parameter; TryParse leaves the
                    // flag false for any text other than a boolean literal.
                    value = param.SubElements[CANConstants.CAN_EMERGENCY_ENABLE].Value;
                    if (!string.IsNullOrEmpty(value))
                    {
                        Boolean.TryParse(value, out bEmergencyEnabled);
                    }
                }
            }
            CobIDHelper.CheckAndChangeCobIds(nodeId, false, bEmergencyEnabled, connector);


            {
                SDOHelper SDOHelperWrite = new SDOHelper(remotedevice, false, new EDSFileHelper(remotedevice.MetaObject));
                SDOHelperWrite.GenerateAndSaveSDOs();
                // The saved node ID is written as a decimal string; if the parameter does not
                // exist yet, it is created as a std:uint with download disabled.
                if (connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEIDSAVED))
                {
                    connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEIDSAVED).Value = nodeId.ToString();
                }
                else
                {
                    IParameter4 param = connector.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_NODEIDSAVED, CANConstants.CAN_PARAMETER_NODEIDSAVED, AccessRight.None, AccessRight.None, ChannelType.None, "std:uint") as IParameter4;
                    if (param != null)
                    {
                        param.SetDownload(false);
                        param.Value = nodeId.ToString();
                    }
                }
                return;
            }
        }
        #endregion

        #region ObjectTracking
        /// <summary>
        /// Queues every object modification not caused by this class; SetEndCompound ignores
        /// objects that are not CANopen devices.
        /// </summary>
        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (_bChangeActive == false)
            {
                SetEndCompound(e.ProjectHandle, e.ObjectGuid);
            }
            return;
        }

        /// <summary>
        /// Removing a CAN module queues a ModuleChange for its parent so the parent's PDO mapping
        /// is rebuilt without the module.
        /// </summary>
        private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (CANHelper.IsCANopenModule(e.MetaObject))
            {
                SetEndCompound(e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid, EndCompoundType.ModuleChange);
                return;
            }
        }

        #endregion

        #region ChangeHandling

        /// <summary>
        /// Rebuilds both PDO directions of a remote device after its modules changed: iteration 0
        /// uses the helper created with true, iteration 1 the one with false. With automatic
        /// mapping the PDO configuration is regenerated, otherwise the stored configuration is
        /// loaded and only the IO mapping is recreated.
        /// </summary>
        private void OnModuleConfigurationChanged(IMetaObject remotedevice)
        {
            IDeviceObject devRemoteDevice = remotedevice.GetDeviceObject();
            if(devRemoteDevice == null)
            {
                return;
            }
            try
            {
                _bChangeActive = true;

                EDSFileHelper EDSHelper = new EDSFileHelper(remotedevice);
                for (int i = 0; i < 2; i++)
                {
                    PDOHelper PDOHelper = new PDOHelper(i == 0, devRemoteDevice, EDSHelper);
                    if (PDOHelper.AutoPDOMappingEnabled)
                    {
                        PDOHelper.CreateAutoConfig(false, true);
                    }
                    else
                    {
                        PDOHelper.LoadPDOFromConfig();
                        PDOHelper.CreateIOMapping(devRemoteDevice.GetRemoteDeviceConnector());
                    }
                }
            }
            finally
            {
                _bChangeActive = false;
            }
        }
		#endregion ChangeHandling

		#region LanguageModelManagement

        /// <summary>
        /// Runs the full CANbus settings check once the primary project has loaded; other projects
        /// are ignored.
        /// </summary>
        private void ObjectMgr_ProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null || e.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
                return;
                   
            CheckCANbusSettings check = new CheckCANbusSettings();
            check.CheckData();
            check.Dispose();
        }
        
        private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            InitCANopenDevice(e.ProjectHandle, e.ObjectGuid);
        }

        private void ObjectMgr_ObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            try
            {
                if (typeof(IDeviceObject).IsAssignableFrom(e.Object.GetType()))
                {
                    IDeviceObject deviceObject = null;

                    if (e.Object is ISlotDeviceObject)
                    {
                        deviceObject = (e.Object as ISlotDeviceObject).GetDeviceObject();
                    }
                    else
                    {
                        deviceObject = e.Object as IDeviceObject;
                    }

                    if (deviceObject == null)
                    {
                        return;
                    }

                    if (deviceObject.DeviceIdentification.Type == CANConstants.CANOPEN_MANAGER)
                    {
                        Version requiredVersion = CANConfigVersionManager.GetRequiredConfigVersion(deviceObject);

                        if (requiredVersion > CANConfigVersionManager.LATEST_CONFIG_VERSION && APEnvironment.MessageService.Prompt(string.Format(Strings.UnknownConfigVersion, requiredVersion), PromptChoice.YesNo, PromptResult.No, MessageKeys.UnknownConfigVersion) == PromptResult.No)
                        {
                            e.Cancel(new Exception(Strings.ChangesUndone));
                            return;
                        }
                        if (requiredVersion >= new Version(3, 5, 1, 0) && CANConfigVersionManager.CheckVersionProfile(new Version(3,5,1,0)) == false)
                        {
                            if(APEnvironment.MessageService.Prompt(Strings.UpdateStorageFormat, PromptChoice.YesNo, PromptResult.Yes, MessageKeys.UpdgradeStorageFormat) == PromptResult.Yes)
                            {
                                APEnvironment.ObjectMgr.ForceUpgradeStorageProfile(e.ProjectHandle);
                            }
                            else
                            {
                                e.Cancel(new Exception(Strings.ChangesUndone));
                            }
                        }
                    }
                }            
            }
            catch
            {
            }

            return;
        }


        internal void OnAddingDevice(IDeviceObject device)
        {
        }
        /// <summary>
        /// Initializes a CANopen object after it was added or plugged. Modules queue a ModuleChange
        /// for their parent. Managers record their config version, round heartbeat and time
        /// producer values to multiples of the bus task cycle, and set the download flag of the
        /// parent's FDT block-access parameter. Remote devices get a matching config version, a
        /// node ID, DCF data when present, default settings and SDOs on first insertion, and COB-ID
        /// clashes resolved. Every exception is swallowed.
        /// </summary>
        internal void InitCANopenDevice(int nProjectHandle, Guid objectGuid)
        {
            try
            {
                CANopenDeviceType type = CANHelper.GetCANopenDeviceType(nProjectHandle, objectGuid);
                if (type == CANopenDeviceType.CAN_MODULE)
                {
                    IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                    SetEndCompound(nProjectHandle, metaStub.ParentObjectGuid, EndCompoundType.ModuleChange);
                }
                else if (type == CANopenDeviceType.CANOPEN_MANAGER || type == CANopenDeviceType.CANOPEN_REMOTEDEVICE || type == CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE)
                {
                    // The object is opened read-only here; each change below opens its own
                    // modifiable copy with GetObjectToModify and commits it with SetObject in a
                    // finally block.
                    IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
                    if (metaObject != null)
                    {
                        IDeviceObject device = metaObject.GetDeviceObject();
                        if (device == null)
                        {
                            return;
                        }

                        if (device.DeviceIdentification.Type == CANConstants.CANOPEN_MANAGER)
                        {
                            Version requiredVersion = CANConfigVersionManager.GetRequiredConfigVersion(device);
                            CANConfigVersionManager.SetVersion(objectGuid, requiredVersion, nProjectHandle);

                            // The bus task cycle is divided by 1000 before use; a result of 0
                            // turns off the heartbeat rounding and the time producer rounding
                            // below.
                            long busTaskCycle = CANHelper.GetBusTaskCycleTime(device as IDeviceObject2) / 1000;
                            IConnector connector = device.GetCANManagerConnector();
                            if (connector != null &&
                                connector.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATTIME) &&
                                connector.HostParameterSet.Contains(CANConstants.CAN_HEARTBEATENABLE))
                            {
                                string value;
                                bool bValue = false;
                                value = connector.HostParameterSet.GetParameter(CANConstants.CAN_HEARTBEATENABLE).Value;
                                if (!string.IsNullOrEmpty(value))
                                {
                                    Boolean.TryParse(value, out bValue);
                                }
                                // The heartbeat time is adjusted only when heartbeat is enabled
                                // and the value is not already a multiple of the cycle or is
                                // smaller than it.
                                if (bValue && busTaskCycle != 0)
                                {
                                    value = connector.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATTIME).Value;
                                    if (!string.IsNullOrEmpty(value))
                                    {
                                        long ivalue;
                                        Int64.TryParse(value, out ivalue);
                                        if (ivalue % busTaskCycle != 0 || busTaskCycle > ivalue)
                                        {
                                            // Rounds to the nearest multiple of the cycle and
                                            // casts the result to ushort: with a cycle of 10, a
                                            // value of 25 becomes (25 + 5) / 10 * 10 = 30 and 24
                                            // becomes 20.
                                            ivalue = (ushort)(((ivalue + busTaskCycle / 2) / busTaskCycle) * busTaskCycle);
                                            IMetaObject metaTemp = null;
                                            try
                                            {
                                                metaTemp = APEnvironment.ObjectMgr.GetObjectToModify(metaObject.ProjectHandle, metaObject.ObjectGuid);
                                                IDeviceObject deviceTemp = metaTemp.GetDeviceObject();
                                                if (deviceTemp != null)
                                                {
                                                    IConnector connectorTemp = deviceTemp.GetCANManagerConnector();
                                                    if (connectorTemp != null && connectorTemp.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATTIME))
                                                    {
                                                        connectorTemp.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATTIME).Value = ivalue.ToString();
                                                    }
                                                }
                                            }
                                            catch { }
                                            finally
                                            {
                                                if (metaTemp != null && metaTemp.IsToModify)
                                                {
                                                    APEnvironment.ObjectMgr.SetObject(metaTemp, true, null);
                                                }
                                            }
                                        }
                                    }
                                }

                                // The time producer interval uses the same rounding as the
                                // heartbeat, but regardless of whether the heartbeat is enabled.
                                if (connector.HostParameterSet.Contains(CANConstants.CAN_TIMEPRODUCERINTERVALL))
                                {
                                    value = connector.HostParameterSet.GetParameter(CANConstants.CAN_TIMEPRODUCERINTERVALL).Value;
                                    if (!string.IsNullOrEmpty(value))
                                    {
                                        long ivalue;
                                        Int64.TryParse(value, out ivalue);
                                        if (busTaskCycle != 0)
                                        {
                                            if (ivalue % busTaskCycle != 0 || busTaskCycle > ivalue)
                                            {
                                                // aufoder-abrunden auf BusTaskCycle-Vielfache
                                                ivalue = (ushort)(((ivalue + busTaskCycle / 2) / busTaskCycle) * busTaskCycle);
                                                IMetaObject metaTemp = null;
                                                try
                                                {
                                                    metaTemp = APEnvironment.ObjectMgr.GetObjectToModify(metaObject.ProjectHandle, metaObject.ObjectGuid);
                                                    IDeviceObject deviceTemp = metaTemp.GetDeviceObject();
                                                    if (deviceTemp != null)
                                                    {
                                                        IConnector connectorTemp = deviceTemp.GetCANManagerConnector();
                                                        if (connectorTemp != null && connectorTemp.HostParameterSet.Contains(CANConstants.CAN_TIMEPRODUCERINTERVALL))
                                                        {
                                                            connectorTemp.HostParameterSet.GetParameter(CANConstants.CAN_TIMEPRODUCERINTERVALL).Value = ivalue.ToString();
                                                        }
                                                    }
                                                }
                                                catch { }
                                                finally
                                                {
                                                    if (metaTemp != null && metaTemp.IsToModify)
                                                    {
                                                        APEnvironment.ObjectMgr.SetObject(metaTemp, true, null);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // The parent of the manager holds the FDT block-access parameter
                            // either directly as an explicit connector or on its CAN bus
                            // connector; in both cases the parameter is downloaded only when the
                            // manager is a DTM device.
                            IMetaObject managerMeta = null;
                            try
                            {
                                managerMeta = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, device.MetaObject.ParentObjectGuid);
                                if (managerMeta != null)
                                {
                                    if (managerMeta.Object is IExplicitConnector)
                                    {
                                        IExplicitConnector explConnector = managerMeta.Object as IExplicitConnector;
                                        if (explConnector.HostParameterSet != null && explConnector.HostParameterSet.Contains(CANConstants.CAN_CANBUS_FDTBLOCKACCESS))
                                        {
                                            IParameter4 parameter = explConnector.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_FDTBLOCKACCESS) as IParameter4;
                                            if (CANHelper.IsDTMDevice(device))
                                            {
                                                parameter.SetDownload(true);
                                            }
                                            else
                                            {
                                                parameter.SetDownload(false);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        IConnector busConnector = CANHelper.GetCANBusConnector(CANHelper.GetDeviceObject(managerMeta));
                                        if (busConnector != null && busConnector.HostParameterSet.Contains(CANConstants.CAN_CANBUS_FDTBLOCKACCESS))
                                        {
                                            IParameter4 parameter = busConnector.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_FDTBLOCKACCESS) as IParameter4;
                                            if (CANHelper.IsDTMDevice(device))
                                            {
                                                parameter.SetDownload(true);
                                            }
                                            else
                                            {
                                                parameter.SetDownload(false);
                                            }
                                        }
                                    }
                                }
                            }
                            catch { }
                            finally
                            {
                                if (managerMeta != null && managerMeta.IsToModify)
                                {
                                    APEnvironment.ObjectMgr.SetObject(managerMeta, true, null);
                                }
                            }
                        }

                        // Remote and safe remote devices: a device that already carries a saved
                        // node ID counts as edited, which decides whether defaults are applied,
                        // which version its config is assumed to have and whether the first-time
                        // node ID setup runs.
                        if (device.DeviceIdentification.Type == CANConstants.REMOTE_DEVICE || device.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE)
                        {
                            CheckCANbusSettings check = new CheckCANbusSettings();
                            EDSFileHelper EDSHelper = new EDSFileHelper(metaObject);
                            ICanEdsFile2 can = EDSHelper.EDSFile as ICanEdsFile2;

                            IConnector connector = device.GetRemoteDeviceConnector();
                            if (connector == null)
                            {
                                return;
                            }
                            Boolean bEdited = false;
                            bEdited = connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEIDSAVED);
                            byte nodeId = 0;
                            bool bDCF = false;
                            if (can != null)
                            {
                                bDCF = can.IsCANopenDCF;
                            }

                            Version version = CANConfigVersionManager.GetConfigVersion(device.GetCanOpenManagerDevice());
                            Version slaveVersion = new Version(3, 5, 0, 0);
                            if (bEdited)
                            {
                                slaveVersion = CANConfigVersionManager.GetConfigVersion(device);

                            }

                            if (version != slaveVersion)
                            {
                                CANConfigVersionManager.ConvertConfigOfSlave(objectGuid, slaveVersion, version, true);
                            }
                            else if (slaveVersion == new Version(3, 5, 1, 0))
                            {
                                if (CANConfigVersionManager.CheckConfigVersionParam(device) == false)
                                {
                                    CANConfigVersionManager.SetVersion(device.MetaObject.ObjectGuid, new Version(3, 5, 1, 0), nProjectHandle);
                                }
                            }

                            // For a DCF, the node ID from the file is kept unless it is 0, in
                            // which case an unused one is chosen; the device is renamed after the
                            // DCF node name made into a unique IEC identifier, modules from the
                            // DCF list are created as children, and the PDO IO mapping is rebuilt
                            // when the file has modules.
                            if (bDCF)
                            {
                                try
                                {
                                    // import of NodeId from DCF
                                    if (can.DCFGetNodeId() == 0)
                                    {
                                        nodeId = check.GetUnusedNodeId(device);
                                    }

                                    string sName = can.DCFGetNodeName();
                                    if (!String.IsNullOrEmpty(sName))
                                    {
                                        string sIdentifier = CANHelper.BuildIecIdentifier(sName);
                                        sName = CANHelper.CreateUniqueIdentifier(nProjectHandle, sIdentifier, CANHelper.GetHostStub(nProjectHandle, metaObject.ParentObjectGuid));
                                        APEnvironment.ObjectMgr.RenameObject(nProjectHandle, objectGuid, sName);
                                    }
                                    
                                    // checking module list (if any)
                                    if (can.DCFHasModuleList())
                                    {
                                        List<ushort> ltId = can.DCFGetModuleList();
                                        string[] sInterfaces = device.GetPossibleInterfacesForInsert(0);
                                        if (sInterfaces != null && sInterfaces.Length > 0)
                                        {
                                            IObjectFactory DeviceObjectFactory = APEnvironment.CreateDeviceObjectFactory();
                                            for (int i = 0; i < ltId.Count; i++)
                                            {
                                                // Each child module is created with the module
                                                // number minus one as a string, so module 1 in the
                                                // DCF list becomes "0"; children are inserted under
                                                // this device at position i.
                                                IDeviceObject childDevice = DeviceObjectFactory.Create(device.DeviceIdentification.Type.ToString(), device.DeviceIdentification.Id, device.DeviceIdentification.Version, (ltId[i] - 1).ToString()) as IDeviceObject;
                                                if (childDevice != null)
                                                {
                                                    string sIdentifier = CANHelper.BuildIecIdentifier(childDevice.DeviceInfo.Name);
                                                    sName = CANHelper.CreateUniqueIdentifier(nProjectHandle, sIdentifier, CANHelper.GetHostStub(nProjectHandle, metaObject.ParentObjectGuid));
                                                    Guid childGuid = APEnvironment.ObjectMgr.AddObject(nProjectHandle, metaObject.ObjectGuid, Guid.NewGuid(), childDevice, sName, i);
                                                    if (childGuid != Guid.Empty)
                                                    {
                                                        DeviceObjectFactory.ObjectCreated(nProjectHandle, childGuid);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    if (can.HasModules)
                                    {
                                        IMetaObject tempMeta = null;
                                        try
                                        {
                                            tempMeta = APEnvironment.ObjectMgr.GetObjectToModify(metaObject.ProjectHandle, metaObject.ObjectGuid);
                                            IDeviceObject deviceTemp = tempMeta.GetDeviceObject();
                                            if (deviceTemp != null)
                                            {
                                                PDOHelper PDOHelperRead = new PDOHelper(true, deviceTemp, EDSHelper);
                                                PDOHelperRead.LoadPDOFromConfig();
                                                PDOHelperRead.CreateIOMapping(deviceTemp.GetRemoteDeviceConnector());
                                                PDOHelper PDOHelperWrite = new PDOHelper(false, deviceTemp, EDSHelper);
                                                PDOHelperWrite.LoadPDOFromConfig();
                                                PDOHelperWrite.CreateIOMapping(deviceTemp.GetRemoteDeviceConnector());
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        finally
                                        {
                                            if (tempMeta != null && tempMeta.IsToModify)
                                            {
                                                APEnvironment.ObjectMgr.SetObject(tempMeta, true, null);
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                                // Without a DCF an unused node ID is always chosen, even for an
                                // edited device; it is written below only when no saved node ID
                                // exists.
                                nodeId = check.GetUnusedNodeId(device);
                            }

                            if (!bEdited)
                            {
                                // Only devices without a saved node ID get default settings, which
                                // avoids overwriting the configuration of an edited device.
                                check.SetDefaultSettings(metaObject, bDCF, version);
                            }

                            // First-time setup: writes the chosen node ID, recalculates COB IDs
                            // for non-DCF devices, records the saved node ID, creates all SDOs
                            // when that option is on and raises the safety-added event for safety
                            // devices.
                            if (!connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEIDSAVED))
                            {
                                IMetaObject tempMeta = null;
                                try
                                {
                                    tempMeta = APEnvironment.ObjectMgr.GetObjectToModify(metaObject.ProjectHandle, metaObject.ObjectGuid);
                                    IDeviceObject deviceTemp = tempMeta.GetDeviceObject();
                                    if (deviceTemp != null)
                                    {
                                        IConnector connectorTemp = deviceTemp.GetRemoteDeviceConnector();
                                        if (connectorTemp != null)
                                        {
                                            if (connectorTemp.HostParameterSet.Count > 0 && connectorTemp.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
                                            {
                                                string sID = connectorTemp.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value;
                                                // A nodeId of 0, meaning the DCF supplied its own,
                                                // leaves the node ID parameter as it is, and the
                                                // saved node ID then records that existing value.
                                                if (nodeId != 0)
                                                {
                                                    sID = nodeId.ToString();
                                                    connectorTemp.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value = sID;
                                                    bool bEmergencyEnabled = false;
                                                    if (connectorTemp.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EMERGENCY))
                                                    {
                                                        IParameter param = connectorTemp.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
                                                        if (param != null)
                                                        {
                                                            string value = param.SubElements[CANConstants.CAN_EMERGENCY_ENABLE].Value;
                                                            if (!string.IsNullOrEmpty(value))
                                                            {
                                                                Boolean.TryParse(value, out bEmergencyEnabled);
                                                            }
                                                        }
                                                    }


                                                    if (!bDCF)
                                                    {
                                                        CobIDHelper.CheckAndChangeCobIds(nodeId, false, bEmergencyEnabled, connectorTemp);
                                                    }
                                                }

                                                IParameter4 nodeIDSaved = connectorTemp.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_NODEIDSAVED, CANConstants.CAN_PARAMETER_NODEIDSAVED, AccessRight.None, AccessRight.None, ChannelType.None, "std:uint") as IParameter4;
                                                if (nodeIDSaved != null)
                                                {
                                                    nodeIDSaved.SetDownload(false);
                                                    nodeIDSaved.Value = sID;
                                                }

                                                GeneralParameters genericParams = new GeneralParameters();
                                                CANConfigurationManager configManager = new CANConfigurationManager();
                                                configManager.ReadGeneralParameters(deviceTemp, out genericParams);
                                                if (genericParams.bCreateAllSDOs)
                                                {
                                                    SDOHelper.CreateAllSDOs(deviceTemp, null, true);
                                                }
                                            }
                                            if (type == CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE)
                                            {
                                                CANopenSafetyEvents.OnSafetyDeviceAdded(tempMeta);
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    if (tempMeta != null && tempMeta.IsToModify)
                                    {
                                        APEnvironment.ObjectMgr.SetObject(tempMeta, true, null);
                                    }
                                }

                                // Without a DCF the new device's PDOs can clash with COB IDs
                                // already used under the manager, so all PDOs of the manager are
                                // scanned for invalid or duplicated COB IDs.
                                if (bDCF == false)
                                {
                                    IDeviceObject devMgr = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ParentObjectGuid).GetDeviceObject();
                                    if (devMgr != null)
                                    {
                                        List<PDO> listPDO = CobIDHelper.GetAllPDOCobID(devMgr, false);
                                        SortedList suggestedCobIDList = new SortedList();
                                        for (int i = 0; i < listPDO.Count; i++)
                                        {
                                            bool bCheck = false;
                                            PDO pdoEntry = listPDO[i];
                                            // Key in the suggestion list, made of the device name
                                            // and PDO index, for example "Dev_Index_16#1400" for a
                                            // device named Dev and index 1400.
                                            string sName = pdoEntry.stDeviceName + "_Index_16#" + pdoEntry.uiPDOIndex.ToString();

                                            // An enabled PDO with an invalid COB ID gets one
                                            // computed from its generic formula and node ID,
                                            // keeping only the low 15 bits; for example a computed
                                            // 0x40000181 becomes 0x181.
                                            if (CobIDHelper.CheckPDOCobID(pdoEntry.pdodata.uiCobID) == false && pdoEntry.Enabled == true)
                                            {
                                                UInt32 uiCobID = 0;
                                                bool errorHandling = COBIDFormulaParser.CalculateCOBID(pdoEntry.usNodeId, pdoEntry.stGenericCobID, out uiCobID);
                                                pdoEntry.pdodata.uiCobID = uiCobID & 0x7FFF;
                                                if (!suggestedCobIDList.ContainsValue(pdoEntry))
                                                {
                                                    suggestedCobIDList.Add(sName, pdoEntry);
                                                }
                                            }
                                            else
                                            {
                                                // Otherwise each later enabled PDO with the same COB
                                                // ID is added to the suggestion list, and the
                                                // current PDO is added too if at least one duplicate
                                                // was found.
                                                for (int j = i + 1; j < listPDO.Count; j++)
                                                {
                                                    PDO pdoEntry2 = listPDO[j];
                                                    string sName2 = pdoEntry2.stDeviceName + "_Index_16#" + pdoEntry2.uiPDOIndex.ToString();

                                                    if (pdoEntry2.pdodata.uiCobID == pdoEntry.pdodata.uiCobID && pdoEntry2.Enabled == true)
                                                    {
                                                        if (!suggestedCobIDList.ContainsValue(pdoEntry2))
                                                        {
                                                            suggestedCobIDList.Add(sName2, pdoEntry2);
                                                        }
                                                        bCheck = true;
                                                    }
                                                }
                                                if (bCheck == true && !suggestedCobIDList.ContainsValue(pdoEntry))
                                                {
                                                    suggestedCobIDList.Add(sName, pdoEntry);
                                                }
                                            }
                                        }
                                        if (suggestedCobIDList.Count > 0)
                                        {
                                            IMetaObject metaTemp = null;
                                            try
                                            {
                                                // The object dictionary may be null when no EDS
                                                // helper or dictionary is available, in which case
                                                // the read-only COB-ID check is skipped.
                                                ObjectDictionary od = EDSHelper?.CreateObjectDirectory();
                                                IConverterToIEC converterTemp = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.LibraryIECLiteral);
                                                metaTemp = APEnvironment.ObjectMgr.GetObjectToModify(metaObject.ProjectHandle, metaObject.ObjectGuid);
                                                IDeviceObject deviceTemp = metaTemp.GetDeviceObject();
                                                if (deviceTemp != null)
                                                {
                                                    foreach (PDO pdoEntry in suggestedCobIDList.Values)
                                                    {
                                                        // Only PDOs of the device being initialized are
                                                        // changed; clashing PDOs of other devices keep their
                                                        // COB IDs.
                                                        if (pdoEntry.stDeviceName == metaObject.Name)
                                                        {
                                                            if (od != null)
                                                            {
                                                                PDO readPDO = PDOHelper.ReadPDOFromEDS(od, pdoEntry.uiPDOIndex);
                                                                if (readPDO != null && readPDO.IsCOBIDReadonly == true)
                                                                {
                                                                    // A PDO whose COB ID the description marks read-only
                                                                    // ends the whole method here: the finally block
                                                                    // still commits what was written so far, but
                                                                    // remaining PDOs and the module rebuild below are
                                                                    // skipped.
                                                                    return;
                                                                }
                                                            }

                                                            CobIDHelper.FindSuggestedCobId(pdoEntry, listPDO);
                                                            pdoEntry.pdodata.uiCobID = pdoEntry.uiSuggestedCobID;

                                                            IConnector connectorTemp = deviceTemp.GetRemoteDeviceConnector();
                                                            if (connectorTemp != null)
                                                            {
                                                                // The new COB ID is written as an IEC DWORD literal
                                                                // to two parameters derived from the PDO index: base
                                                                // + 1 gets it quoted, and the COB-ID sub-element of
                                                                // the base parameter gets it plain; index 0x1400
                                                                // gives the base 0x1400000.
                                                                string sNewCobID = converterTemp.GetInteger(pdoEntry.pdodata.uiCobID, TypeClass.DWord);
                                                                long baseoffset = pdoEntry.uiPDOIndex * (long)0x1000;
                                                                if (connectorTemp.HostParameterSet.Contains(baseoffset + 1))
                                                                {
                                                                    connectorTemp.HostParameterSet.GetParameter(baseoffset + 1).Value = "'" + sNewCobID + "'";
                                                                }
                                                                if (connectorTemp.HostParameterSet.Contains(baseoffset))
                                                                {
                                                                    IParameter param = connectorTemp.HostParameterSet.GetParameter(baseoffset);
                                                                    if (param != null)
                                                                    {
                                                                        param.SubElements[CANConstants.CAN_PARAMETER_PDO_COBID].Value = sNewCobID;
                                                                    }
                                                                }
                                                            }

                                                        }
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                            finally
                                            {
                                                if (metaTemp != null && metaTemp.IsToModify)
                                                {
                                                    APEnvironment.ObjectMgr.SetObject(metaTemp, true, null);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // The modules of a newly inserted device with modules in its
                            // description get their PDO mapping built once; edited devices keep
                            // theirs.
                            if (can.HasModules && !bEdited)
                            {
                                OnModuleConfigurationChanged(metaObject);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Before compiling, each CAN manager whose PLC IO application matches the compiled one is
        /// checked: an incompatible stack and config version adds an error, and a stack with major
        /// version 0 adds a warning. For a non-empty application it then runs the full settings
        /// check, forwards its errors to the compile messages, updates compiler defines from the
        /// detected features and notifies the safety handling.
        /// </summary>
        private void OnCompile(object sender, CompileEventArgs e)
        {
            BeforeCompileEventArgs bcea = (BeforeCompileEventArgs) e;
            if (canMasterBuffer.DeviceGuids.Count > 0)
            {
                ICollection<Guid> matchingMasterDeviceGuids = new List<Guid>();
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    // The primary project handle is used for all lookups below; without a primary
                    // project the last stored handle stays in use.
                    _iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                }

                foreach (Guid masterDeviceGuuid in canMasterBuffer.DeviceGuids)
                {
                    if (CANHelper.GetIoApplicationGuid(CANHelper.GetPLCDevice(masterDeviceGuuid)).Equals(e.ApplicationGuid))
                    {
                        matchingMasterDeviceGuids.Add(masterDeviceGuuid);
                    }
                }

                if (matchingMasterDeviceGuids.Count > 0)
                {
                    string sMessage = string.Empty;
                    foreach (Guid deviceGuid in matchingMasterDeviceGuids)
                    {
                        Version required;
                        Version actual;
                        if (!CANConfigVersionManager.CheckVersion(deviceGuid, _iProjectHandle, e.ApplicationGuid, out required, out actual))
                        {
                            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectHandle, deviceGuid);
                            string name = string.Empty;
                            if (stub != null)
                            {
                                name = stub.Name;
                            }
                            if (actual != null)
                            {
                                string sTemp = string.Format(Strings.StackAndConfigVersionNotCompatible, actual, name);

                                bcea.AddMessage(new CANbusMessage(sTemp, Severity.Error));
                            }
                        }

                        // The unreleased-stack warning is independent of the compatibility check
                        // above, so one device can get both an error and a warning.
                        if (actual != null && actual.Major == 0)
                        {
                            string sTemp = string.Format(Strings.NoReleasedCANopenStack, actual);

                            bcea.AddMessage(new CANbusMessage(sTemp, Severity.Warning));
                        }
                    }
                    if (e.ApplicationGuid != Guid.Empty)
                    {
                        CheckCANbusSettings check = new CheckCANbusSettings();
                        check.CheckData(_iProjectHandle, e.ApplicationGuid, true);
                        check.Errors.ForEach(delegate(CANbusMessage msg) { bcea.AddMessage(msg); });
                        
                        CANCompilerHelper compiler = new CANCompilerHelper(_iProjectHandle, e.ApplicationGuid);
                        compiler.UpdateCompilerDefines(check.Features);
                        check.Dispose();

                        // SafetySlotModules
                        CANopenSafetyEvents.BeforeCompile(matchingMasterDeviceGuids, _iProjectHandle, e.ApplicationGuid);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the project, application and error text that GetLanguageModel reads, removes the
        /// previous CAN_Errors model and puts a new one only when the text is not empty.
        /// </summary>
        public void UpdateLanguageModel(int iProjectHandle, Guid app, string stLanguageModel)
        {
            _iProjectHandle = iProjectHandle;
            _applicationGuid = app;
            _stCanErrors = stLanguageModel;
            APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_iProjectHandle, _CanErrorGuid);
            if (!string.IsNullOrEmpty(_stCanErrors))
            {
                APEnvironment.LanguageModelMgr.PutLanguageModel(this, true);
            }
        }

        /// <summary>
        /// A task configuration change triggers the settings check only after project loading has
        /// finished and only when at least one manager exists.
        /// </summary>
        private void OnTaskConfigChanged(object sender, CompileEventArgs e)
        {
            if (CANHelper.ProjectLoadFinished)
            {
                if(canMasterBuffer.DeviceGuids.Count > 0)
                {
                    CheckCANbusSettings check = new CheckCANbusSettings();
                    check.CheckData();
                }
            }
        }

        #endregion


        #region LanguageModel
		#region Undo/Redo-Handling

		/// <summary>
		/// Maps the device type of a modified object to a change kind and queues it; objects that
		/// are not CANopen devices, and types other than bus, manager and remote device, are
		/// ignored.
		/// </summary>
		private void SetEndCompound(int iProjectHandle, Guid ObjectGuid)
		{
			CANopenDeviceType eDeviceType;
			EndCompoundType eLastChange = EndCompoundType.CanbusChange;

			eDeviceType = CANHelper.GetCANopenDeviceType(iProjectHandle, ObjectGuid);
			if (eDeviceType == CANopenDeviceType.NONE)
			{
				return;
			}
			switch (eDeviceType)
			{
				case CANopenDeviceType.CANBUS:
					eLastChange = EndCompoundType.CanbusChange;
					break;
				case CANopenDeviceType.CANOPEN_MANAGER:
					eLastChange = EndCompoundType.ManagerChange;
					break;
				case CANopenDeviceType.CANOPEN_REMOTEDEVICE:
				case CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE:
					eLastChange = EndCompoundType.RemoteDeviceChange;
					break;
				default:
					return;
			}

			SetEndCompound(iProjectHandle, ObjectGuid, eLastChange);
		}

		/// <summary>
		/// Queues a change kind for an object and decides when to process it. While the undo
		/// manager is inside a compound action, undo or redo, processing is deferred to its end
		/// events, which are subscribed only once per deferral period. Otherwise EndActions runs at
		/// once, with _bUndoActive guarding against a nested call.
		/// </summary>
		private void SetEndCompound(int iProjectHandle, Guid ObjectGuid, EndCompoundType compoundType)
		{
			_undoMgr = APEnvironment.ObjectMgr.GetUndoManager(iProjectHandle) as IUndoManager2;
			_iProjectHandle = iProjectHandle;

			List<EndCompoundType> lCompoundType = null;
			if (!_dictObjects.TryGetValue(ObjectGuid, out lCompoundType))
			{
				lCompoundType = new List<EndCompoundType>();
				lCompoundType.Add(compoundType);
				_dictObjects.Add(ObjectGuid, lCompoundType);
			}
			else if (!lCompoundType.Contains(compoundType))
			{
				lCompoundType.Add(compoundType);
			}
			if (_undoMgr != null)
			{
				if (_undoMgr.InCompoundAction || _undoMgr.InRedo || _undoMgr.InUndo)
				{
					if (!_bUndoActive)
					{
						_undoMgr.AfterEndCompoundAction += new EventHandler(_undoMgr_AfterEndCompoundAction);
						_undoMgr.ActionUndone += new UndoEventHandler(_undoMgr_ActionUndone);
						_undoMgr.ActionRedone += new UndoEventHandler(_undoMgr_ActionRedone);
					}
					_bUndoActive = true;
					return;
				}
			}
			// prevent recursive call by later endcompoundaction because of processing
			if (!_bUndoActive)
			{
				// Marking the run active before calling EndActions makes any SetEndCompound
				// triggered from inside it only queue its change instead of starting a second run.
				_bUndoActive = true;
				try
				{
					EndActions();
				}
				finally
				{
					_bUndoActive = false;
				}
			}
		}

        /// <summary>
        /// True from the moment processing is deferred or started until EndActions finishes; it
        /// prevents duplicate undo subscriptions and nested EndActions runs.
        /// </summary>
        bool _bUndoActive = false;
		IUndoManager2 _undoMgr;

		/// <summary>
		/// Each of the three undo-manager events processes the queued changes once the compound
		/// action, undo or redo has finished.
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

		/// <summary>
		/// Processes all queued changes. Each object's change list is rebuilt with ModuleChange
		/// first, so [RemoteDeviceChange, ModuleChange] becomes [ModuleChange, RemoteDeviceChange],
		/// and the queue is cleared before any work starts. Changes are applied to a clone of each
		/// existing object and committed only when the clone differs from the original; afterwards
		/// the settings check runs and the undo subscriptions are removed.
		/// </summary>
		private void EndActions()
		{
			// During a PLCopen XML import nothing is processed and the queued changes stay in
			// _dictObjects for a later run.
			if (APEnvironment.DeviceMgr.IsPLCOpenXMLImport)
			{
				return;
			}
			_bChangeActive = true;
			try
			{
				if (_iProjectHandle != -1 && _dictObjects.Count > 0)
				{
					Dictionary<Guid, List<EndCompoundType>> newObjects = new Dictionary<Guid, List<EndCompoundType>>();

					foreach (KeyValuePair<Guid, List<EndCompoundType>> de in _dictObjects)
					{
						List<EndCompoundType> lCompoundType = new List<EndCompoundType>();
						for (int iPos = 0; iPos < de.Value.Count; iPos++)
						{
							if (de.Value[iPos] == EndCompoundType.ModuleChange)
							{
								lCompoundType.Add(EndCompoundType.ModuleChange);
								break;
							}
						}
						for (int iPos = 0; iPos < de.Value.Count; iPos++)
						{
							if (!lCompoundType.Contains(de.Value[iPos]))
							{
								lCompoundType.Add(de.Value[iPos]);
							}
						}
						newObjects.Add(de.Key, lCompoundType);
					}
					// Clearing before processing means changes queued while the copy is processed
					// are kept for the next run instead of being lost.
					_dictObjects.Clear();
					foreach (KeyValuePair<Guid, List<EndCompoundType>> de in newObjects)
					{
						IMetaObject metaObject = null;
						Guid guidObject = de.Key;
						// Objects deleted since they were queued are skipped.
						if (APEnvironment.ObjectMgr.ExistsObject(_iProjectHandle, guidObject))
						{
							metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_iProjectHandle, guidObject);
							IMetaObject metaTemp = metaObject.Clone() as IMetaObject;
							if (metaObject != null)
							{
								IDeviceObject deviceTemp = CANHelper.GetDeviceObject(metaTemp);
								IDeviceObject device = CANHelper.GetDeviceObject(metaObject);
								if (deviceTemp != null && device != null)
								{
									foreach (EndCompoundType eCompoundType in de.Value)
									{
										switch (eCompoundType)
										{
											case EndCompoundType.RemoteDeviceChange:
												try
												{
													UpdateRemoteDeviceData(deviceTemp);
												}
												catch
												{
												}
												break;
											case EndCompoundType.ModuleChange:
												try
												{
													OnModuleConfigurationChanged(metaTemp);
												}
												catch
												{
												}
												break;
											default:
												break;
										}
									}
									// only commit if necessary
									DeviceObjectHelper.CommitOnChange(device, deviceTemp);
								}
							}
						}
					}
				}
				// The settings check runs on every pass, even when nothing was queued.
				CheckCANbusSettings checkSettings = new CheckCANbusSettings();
				checkSettings.CheckData();
                checkSettings.Dispose();
			}
			catch
			{
			}
			if (_bUndoActive)
			{
				_iProjectHandle = -1;
				_bUndoActive = false;
			}
			// Removing freshly created delegates works because delegates compare equal when target
			// and method match, so the earlier subscriptions are removed.
			if (_undoMgr != null)
			{
				_undoMgr.AfterEndCompoundAction -= new EventHandler(_undoMgr_AfterEndCompoundAction);
				_undoMgr.ActionUndone -= new UndoEventHandler(_undoMgr_ActionUndone);
				_undoMgr.ActionRedone -= new UndoEventHandler(_undoMgr_ActionRedone);
			}
			_bChangeActive = false;
		}
		#endregion

		#region LanguageModel Generation
		public string GetLanguageModel()
		{
			System.IO.StringWriter writer = new System.IO.StringWriter();
			System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter(writer);
			xmlWriter.WriteStartElement("language-model");
			xmlWriter.WriteAttributeString("application-id", System.Xml.XmlConvert.ToString(_applicationGuid));

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 5))
            {
                xmlWriter.WriteStartElement("pou");
                xmlWriter.WriteAttributeString("id", System.Xml.XmlConvert.ToString(_CanErrorGuid));
                string sName = "CAN_Errors";
                xmlWriter.WriteAttributeString("name", sName);

                string template = @"
                    {{attribute 'signature_flag' := '1073742080'}}
                    {{attribute 'pou_flag' := '32'}}
                    {{implicit}}
                    PROGRAM {0}
                    VAR
                    END_VAR
                    ";
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
                {
                    template = @"
                    {{attribute 'signature_flag' := '1073742080'}}
                    {{attribute 'pou_flag' := '32'}}
                    {{attribute 'force_precompile_checks'}}
                    {{implicit}}
                    PROGRAM {0}
                    VAR
                    END_VAR
                    ";
                }
                string tempItf = @"
{0}
";
                string sInterface = string.Format(template, sName);
                // The error text is placed between line breaks as the body of the POU.
                string sBody = string.Format(tempItf, _stCanErrors);

                xmlWriter.WriteElementString("interface", sInterface);
                xmlWriter.WriteElementString("body", sBody);

                // The first call closes the pou element and the second closes language-model.
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteStartElement("global-interface");
                xmlWriter.WriteAttributeString("id", System.Xml.XmlConvert.ToString(_CanErrorGuid));
                xmlWriter.WriteAttributeString("name", "CAN_Errors");

                string str = "VAR_GLOBAL\r\n   " + _stCanErrors.Replace("show_compile", "show_precompile") + "\r\n  END_VAR";
                xmlWriter.WriteElementString("interface", str);
                xmlWriter.WriteEndElement();
                // Closes language-model after the global-interface element has been closed above.
                xmlWriter.WriteEndElement();
            }
			xmlWriter.Close();

			return writer.ToString();
		}
        #endregion
        #endregion LanguageModel
	}
}
