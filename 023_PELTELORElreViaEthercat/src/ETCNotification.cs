/*
 * Keeps the EtherCAT configuration of a project consistent while devices, modules, logical devices
 * and task objects are added, changed, renamed, removed or re-described. The object-manager,
 * device-manager, project-structure and compile handlers sort each changed object into master,
 * slave, modular or safety work. Heavy work is not done at once: SetEndCompound queues one action
 * per object and per EndCompoundType in _dictObjects, and EndActions runs the queue either right
 * away or, while an undo compound, undo or redo is in progress, once the undo manager reports that
 * it has finished. The queued actions rebuild slot-dependent PDO and SDO data of modular couplers,
 * the PDOs and copy descriptors of safety nodes, manual FMMU data and task calls. Static buffers
 * of master, slave and logical devices are shared with static checks that post diagnostics.
 * OnAllSystemInstancesAvailable must run first, because it creates those buffers and registers
 * every handler.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Xml;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.EthercatModularDevice;
using PELTELOR.ElreVia.LibraryManagement;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TaskConfig;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat
{
	#region ETCNotification
	/// <summary>
	/// The class ETCNotification implements the interface IETCNotification
	/// </summary>
	/// 
	/// <remarks>
	/// <br/><b>Description</b><br/>
	/// Received device notifications from the Device Manager
	/// </remarks>
	///
	[TypeGuid("{F23B563B-A52C-4a43-96AC-16A42CD97D58}")]
	[SystemInterface("PELTELOR.ElreVia.Ethercat.IETCNotification2")]
	public class ETCNotification : IETCNotification2, IETCNotification, ISystemInstanceRequiresInitialization
	{
		private ModularDevice.ModularDeviceManager _modularDeviceManager;
		/// <summary>
		/// Device-manager buffers filtered by IsMaster, IsSlave and IsLogicalDevice. They are
		/// static so the static checks (CheckAliasFQuameVikAddress, the exposed properties) can
		/// reach them, and they stay null until OnAllSystemInstancesAvailable has run.
		/// </summary>
		private static IDeviceManagerBuffer _EtcMasterBuffer;
		private static IDeviceManagerBuffer _EtcSlaveBuffer;
		private static IDeviceManagerBuffer _logicalDeviceBuffer;
		/// <summary>
		/// Undo manager of the project last handed to SetEndCompound or CheckMasterRemoving;
		/// EndActions uses it to wrap modular updates in a compound action and to unhook its
		/// handlers afterwards.
		/// </summary>
		private IUndoManager2 _undoMgr;
		/// <summary>
		/// True while queued actions wait for the undo manager or while EndActions is running. It
		/// keeps the undo handlers from being subscribed twice and makes nested SetEndCompound
		/// calls only queue instead of re-entering EndActions.
		/// </summary>
		private bool _bUndoActive;
		/// <summary>
		/// Structure of the current primary project, whose Changed event is hooked; replaced
		/// whenever the primary project switches.
		/// </summary>
		private IProjectStructure _projectStructure;
		/// <summary>
		/// Re-entrancy guard for OnProjectStructureChanged, so changes caused by its own work are
		/// not processed again.
		/// </summary>
		private bool _inProjectStructureChanged;

		#region implementation of ISystemInstanceRequiresInitialization
		/// <summary>
		/// This function will be called when all system instances are
		/// available.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			//register Eventhandler
			APEnvironment.ObjectMgr.ObjectModificationRequested += new ObjectCancelEventHandler(ObjectMgr_ObjectModificationRequested);
			// ObjectModificationRequested above fires before a change and is handled with bRequest
			// true; the handlers registered here react after the change with bRequest false.
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
			APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(ObjectMgr_ObjectAdded);
			APEnvironment.ObjectMgr.ObjectRemoving += new ObjectCancelEventHandler(ObjectMgr_ObjectRemoving);
			APEnvironment.ObjectMgr.ObjectAdding += new ObjectAddingEventHandler(ObjectMgr_ObjectAdding);
			APEnvironment.ObjectMgr.ObjectRenamed += new ObjectRenamedEventHandler(ObjectMgr_ObjectRenamed);
			// Before every compile the EtherCAT global-variable language model of the compiled
			// application is handed to the language model manager.
			APEnvironment.LanguageModelMgr.BeforeCompile += new CompileEventHandler(OnCompile);
			// Loading the primary project triggers the master checks of its active application.
			APEnvironment.ObjectMgr.ProjectLoadFinished += new ProjectLoadFinishedEventHandler(ETCNotification_ProjectLoadFinished);
			// Switching the primary project moves the structure-change subscription to the new
			// project.
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);

			_modularDeviceManager = new ModularDevice.ModularDeviceManager();

			// Each predicate decides which devices a buffer holds; IsLogicalDevice reads the
			// object, so that buffer costs a read per candidate device.
			_EtcMasterBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(new Predicate<IDeviceManagerInfo>(IsMaster));
			_EtcSlaveBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(new Predicate<IDeviceManagerInfo>(IsSlave));
			_logicalDeviceBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(new Predicate<IDeviceManagerInfo>(IsLogicalDevice));

			//Register EventHandler DeviceUpdated
			APEnvironment.DeviceMgr.DeviceUpdated += new DeviceEventHandler(DeviceMgr_DeviceUpdated);
		}
		#endregion

		/// <summary>
		/// Reacts to an update of a master device. It walks all known slaves whose nearest master
		/// is that master. A first pass throws an ApplicationException when a modular slave (a
		/// connector of MODULE_TYPE_PARENT) has no installed device description, so the update
		/// stops before any slave is touched. Only when every modular slave is installed does the
		/// second pass recompute their modular data.
		/// </summary>
		void DeviceMgr_DeviceUpdated(object sender, DeviceEventArgs e)
		{
			// Updates of non-master devices are ignored here.
			if (_EtcMasterBuffer.DeviceGuids.Contains(e.ObjectGuid))
			{
				foreach (Guid nSlaveGuid in _EtcSlaveBuffer.DeviceGuids)
				{
					// GetMaster returns the slave itself or its nearest ancestor of MASTER_TYPE,
					// so this selects slaves lying anywhere below the updated master.
					IMetaObject masterMetaObject = ETCNotification.GetMaster(e.ProjectHandle, nSlaveGuid);
					if (masterMetaObject != null && masterMetaObject.ObjectGuid == e.ObjectGuid)
					{
						//Slave that was addes to an EtherCAT-Master
						IMetaObject slaveMetaObject = ((IObjectManager)APEnvironment.ObjectMgr).GetObjectToRead(e.ProjectHandle,nSlaveGuid);
						if (slaveMetaObject != null && slaveMetaObject.Object is IDeviceObject)
						{
							foreach (IConnector connector in (slaveMetaObject.Object as IDeviceObject).Connectors)
							{
								//Check modular device
								if (connector.ModuleType == ETCConstants.MODULE_TYPE_PARENT)
								{
									//Check installed
									if(APEnvironment.DeviceRepository.GetDevice((slaveMetaObject.Object as IDeviceObject).DeviceIdentification) == null)
										throw new ApplicationException(Strings.ErrorUpdateNotInstalledDevDesc);
								}
							}
						}
					}
				}

				// Second pass, reached only when the first pass threw nothing; it repeats the same
				// selection of slaves.
				foreach (Guid nSlaveGuid in _EtcSlaveBuffer.DeviceGuids)
				{
					IMetaObject masterMetaObject = ETCNotification.GetMaster(e.ProjectHandle, nSlaveGuid);
					if (masterMetaObject != null && masterMetaObject.ObjectGuid == e.ObjectGuid)
					{
						//Slave that was addes to an EtherCAT-Master
						IMetaObject slaveMetaObject = ((IObjectManager)APEnvironment.ObjectMgr).GetObjectToRead(e.ProjectHandle,nSlaveGuid);
						if (slaveMetaObject != null && slaveMetaObject.Object is IDeviceObject)
						{
							foreach (IConnector connector in (slaveMetaObject.Object as IDeviceObject).Connectors)
							{
								//Check modular device
								if (connector.ModuleType == ETCConstants.MODULE_TYPE_PARENT)
								{
									// bRequest is false, so the module objects may be rewritten;
									// the break makes a slave with several parent connectors
									// update only once.
									UpdateModularDeviceData(slaveMetaObject.Object as IDeviceObject, false);
									break;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Exports the master's configuration through EtherCATExportXML and converts each slave's
		/// InitCmds into ECatCmd objects keyed by slave GUID. A device that is not of MASTER_TYPE,
		/// or a failed export (null result or null slave map), yields an empty dictionary, never
		/// null.
		/// </summary>
		public IDictionary<Guid, IList<IECatCmd>> GetAllSlaveInitCommands(IDeviceObject master)
		{
			LDictionary<Guid, IList<IECatCmd>> dictInitCmds = new LDictionary<Guid, IList<IECatCmd>>();
			if(master.DeviceIdentification.Type == ETCConstants.MASTER_TYPE)
			{
				LDictionary<Guid, EtherCATConfigClass.EtherCATConfigConfigSlave> dictSlaves;
				EtherCATExportXML exportXML = new EtherCATExportXML();
				// Besides the configuration, Export hands back the per-slave configuration entries
				// through the out parameter, which drives the loop below.
				EtherCATConfigClass.EtherCATConfig etherCatInfo = exportXML.Export(master.MetaObject.ProjectHandle, master.MetaObject.ObjectGuid, out dictSlaves);
				if (etherCatInfo != null && dictSlaves != null)
				{
					foreach (KeyValuePair<Guid, EtherCATConfigClass.EtherCATConfigConfigSlave> kvp in dictSlaves)
					{
						// A fresh list per slave, so slaves never share command lists.
						IList<IECatCmd> listCmds = new LList<IECatCmd>();
						foreach(EtherCATConfigClass.ECatCmdType cmd in kvp.Value.InitCmds)
							listCmds.Add(new ECatCmd(cmd));

						dictInitCmds.Add(kvp.Key, listCmds);
					}
				}
			}
			return dictInitCmds;
		}

		/// <summary>
		/// Collects the init commands of one slave. It climbs from the slave to the root and, at
		/// every ancestor of MASTER_TYPE, exports that master and takes the InitCmds of each
		/// configuration slave whose Info.Name equals the slave's object name. The climb goes on
		/// past the first master, so every master ancestor contributes. With no master ancestor the
		/// list is empty.
		/// </summary>
		public IList<IECatCmd> GetSlaveInitCommands(IDeviceObject slave)
		{
			LList<IECatCmd> listCommands = new LList<IECatCmd>();
			IMetaObject slaveMeta = ((IObject)slave).MetaObject;
			// The loop moves to the parent before testing, so the slave object itself is never
			// treated as a master.
			while (slaveMeta.ParentObjectGuid != Guid.Empty)
			{
				slaveMeta = APEnvironment.ObjectMgr.GetObjectToRead(slaveMeta.ProjectHandle, slaveMeta.ParentObjectGuid);
				if (slaveMeta.Object is IDeviceObject && (slaveMeta.Object as IDeviceObject).DeviceIdentification.Type == ETCConstants.MASTER_TYPE)
				{
					EtherCATExportXML exportXML = new EtherCATExportXML();
					LDictionary<Guid, EtherCATConfigClass.EtherCATConfigConfigSlave> slaves;
					EtherCATConfigClass.EtherCATConfig config = exportXML.Export(slaveMeta.ProjectHandle,
						slaveMeta.ObjectGuid, out slaves);
					if (config != null)
					{
						foreach (EtherCATConfigClass.EtherCATConfigConfigSlave slaveXml in config.Config.Slave)
						{
							// Slaves are matched by object name; null entries in the exported
							// slave array are skipped.
							if (slaveXml != null && slaveXml.Info.Name == ((IObject)slave).MetaObject.Name)
							{
								foreach (EtherCATConfigClass.ECatCmdType cmd in slaveXml.InitCmds)
									listCommands.Add(new ECatCmd(cmd));
							}
						}
					}
				}
			}
			return listCommands;
		}

		/// <summary>
		/// Buffer of devices with a host connector of MASTER_TYPE; null before initialisation.
		/// </summary>
		static internal IDeviceManagerBuffer MasterBuffer
		{
			get { return _EtcMasterBuffer; }
		}

		/// <summary>
		/// A device counts as master when it has at least one host connector of MASTER_TYPE.
		/// </summary>
		private bool IsMaster(IDeviceManagerInfo deviceInfo)
		{
			return deviceInfo.FindConnectors(ETCConstants.MASTER_TYPE, ConnectorRole.Host).Count > 0;
		}

		static internal IDeviceManagerBuffer SlaveBuffer
		{
			get { return _EtcSlaveBuffer; }
		}

	
		/// <summary>
		/// A device counts as slave when a SLAVE_TYPE connector exists in either host or device
		/// role.
		/// </summary>
		private bool IsSlave(IDeviceManagerInfo deviceInfo)
		{
			return deviceInfo.FindConnectors(ETCConstants.SLAVE_TYPE, ConnectorRole.Host).Count > 0 || deviceInfo.FindConnectors(ETCConstants.SLAVE_TYPE, ConnectorRole.Device).Count > 0;
		}

		static internal IDeviceManagerBuffer LogicalDevices
		{
			get { return _logicalDeviceBuffer; }
		}
		
		/// <summary>
		/// Reads the object behind the buffer candidate; true only for ILogicalDevice objects whose
		/// IsLogical is set, so physical logical devices are left out.
		/// </summary>
		private bool IsLogicalDevice(IDeviceManagerInfo deviceInfo)
		{
			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(deviceInfo.ProjectHandle, deviceInfo.ObjectGuid);
			if (metaObject.Object is ILogicalDevice)
			{
				if ((metaObject.Object as ILogicalDevice).IsLogical)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Queues an action without additional data.
		/// </summary>
		private void SetEndCompound(int iProjectHandle, Guid ObjectGuid, EndCompoundType compoundType, bool bRequest)
		{
			SetEndCompound(iProjectHandle, ObjectGuid, compoundType, bRequest, null);
		}

		/// <summary>
		/// Queues compoundType for ObjectGuid in _dictObjects and then runs or defers the queue.
		/// Each object keeps at most one entry per action type: a repeated call with the same type
		/// changes nothing, and its additionaldata is dropped. For example, three MasterChange
		/// calls for one master inside one compound action leave one entry, which EndActions runs
		/// once.
		/// </summary>
		private void SetEndCompound(int iProjectHandle, Guid ObjectGuid, EndCompoundType compoundType, bool bRequest, object additionaldata)
		{
			// The undo manager and the project handle are taken from each call, so all queued
			// entries run against the handle set last.
			_undoMgr = APEnvironment.ObjectMgr.GetUndoManager(iProjectHandle) as IUndoManager2;
			_iProjectHandle = iProjectHandle;
			if (!_dictObjects.ContainsKey(ObjectGuid))
			{
				Dictionary<EndCompoundType, object> dictData = new Dictionary<EndCompoundType, object>();
				dictData.Add(compoundType, additionaldata);
				_dictObjects.Add(ObjectGuid, dictData);
			}
			else
			{
				Dictionary<EndCompoundType, object> dictData = null;
				// An existing entry keeps the additional data it was first queued with.
				if (_dictObjects.TryGetValue(ObjectGuid, out dictData) && !dictData.ContainsKey(compoundType))
					dictData.Add(compoundType, additionaldata);
			}
			if (_undoMgr != null)
			{
				// While a compound action, undo or redo is in progress the queue waits for the
				// undo manager's events, so actions see the final object state. The handlers are
				// subscribed only on the first deferral; later calls just add to the queue.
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
			// Outside undo work the queue runs immediately, unless EndActions is already running
			// or a deferral is pending, in which case the entry just waits in the queue.
			if (!_bUndoActive)
			{
				_bUndoActive = true;
				try { EndActions(bRequest); }
				finally { _bUndoActive = false; }
			}
		}
		/// <summary>
		/// Unhooks only when the old project is the one whose structure is hooked, then hooks the
		/// new primary project's structure; without the unhook the old structure would keep calling
		/// in.
		/// </summary>
		void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (oldProject != null && _projectStructure != null && oldProject.Handle == _projectStructure.ProjectHandle)
			{
				_projectStructure.Changed -= OnProjectStructureChanged;
				_projectStructure = null;
			}
			if (newProject != null)
			{
				_projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
				_projectStructure.Changed += OnProjectStructureChanged;
			}
		}

		/// <summary>
		/// Handles project-structure changes. It returns at once when nested, while
		/// SkipModifiedEvent is set, and for load or copy transactions. An added application
		/// triggers the task configuration check. An added or metadata-changed device queues
		/// MasterChange when it is a master and is always passed to the slave check CheckData.
		/// </summary>
		void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
		{
			if (_inProjectStructureChanged)
				return;
			if (_bSkipModifiedEvent)
				return;
			// Only PSChangedEventArgs3 carries a transaction context; plain arguments are always
			// processed.
			if (e is PSChangedEventArgs3)
			{
				if ((e as PSChangedEventArgs3).TransactionContext == TransactionContext.Load)
					return;
				else if ((e as PSChangedEventArgs3).TransactionContext == TransactionContext.Copy)
					return;
			}
			try
			{
				// Set before the loop so that changes caused by CheckTaskconfig, SetEndCompound or
				// CheckData and reported back through this event are ignored; reset in finally
				// even when a check throws.
				_inProjectStructureChanged = true;
				foreach (IPSChange change in e.Changes)
				{
					if(change.Action == PSChangeAction.Added && typeof(IApplicationObject).IsAssignableFrom(change.AffectedNode.ObjectType))
					{
						ETCGlobalVariable taskconfigInit = new ETCGlobalVariable();
						taskconfigInit.CheckTaskconfig(true, change.AffectedNode.ObjectGuid);
					}
					if (change.Action == PSChangeAction.Added || change.Action == PSChangeAction.MetaDataChanged)
					{
						if (typeof(IDeviceObject).IsAssignableFrom(change.AffectedNode.ObjectType))
						{
							int iProjectHandle = change.AffectedNode.ProjectHandle;
							Guid objectGuid = change.AffectedNode.ObjectGuid;
							IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, objectGuid);
							// The flag starts true and ETCHelper.CheckDeviceProperties decides it
							// from the stub and MASTER_TYPE, which avoids reading the full object
							// for most devices.
							bool bIsMaster = true;
							ETCHelper.CheckDeviceProperties(metaObjectStub, ref bIsMaster, ETCConstants.MASTER_TYPE);
							if (bIsMaster)
							{
								// The stub test is confirmed by reading the object and checking
								// DeviceIdentification.Type, so MasterChange is queued only for
								// real masters, with bRequest false.
								IMetaObject resultObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, objectGuid);
								if (resultObject != null)
								{
									if (typeof(IDeviceObject).IsAssignableFrom(resultObject.Object.GetType()) && (resultObject.Object as IDeviceObject).DeviceIdentification.Type == ETCConstants.MASTER_TYPE)
										SetEndCompound(iProjectHandle, objectGuid, EndCompoundType.MasterChange, false);
								}
							}
							// Runs for every added or changed device, master or not; CheckData
							// itself keeps only slaves.
							CheckData(iProjectHandle, objectGuid);
						}
					}
				}
			}
			finally
			{
				_inProjectStructureChanged = false;
			}
		}

		/// <summary>
		/// Only the primary project is checked; loads of other projects are ignored.
		/// </summary>
		private void ETCNotification_ProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null || e.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
				return;

			this.CheckData();
		}

		/// <summary>
		/// All three undo-manager events run the queue with bRequest false; EndActions unsubscribes
		/// all three in its finally block, so each deferral is served by exactly one event.
		/// </summary>
		void _undoMgr_AfterEndCompoundAction(object sender, EventArgs e)
		{
			EndActions(false);
		}

		void _undoMgr_ActionUndone(object sender, UndoEventArgs e)
		{
			EndActions(false);
		}

		void _undoMgr_ActionRedone(object sender, UndoEventArgs e)
		{
			EndActions(false);
		}

		/// <summary>
		/// Runs the queued actions. For each queued object that still exists and is a device or a
		/// task configuration, every queued action type is executed: MasterChange,
		/// LogicalDeviceChange, ModularChange or RemoveTaskCall. Exceptions are caught, and the
		/// finally block resets the pending state and unhooks the undo handlers whether the actions
		/// succeeded or not.
		/// </summary>
		void EndActions(bool bRequest)
		{
			try
			{
				// A handle of -1 or an empty queue means nothing is pending.
				if (_iProjectHandle != -1 && _dictObjects.Count > 0)
				{
					// The queue is copied so that actions which call SetEndCompound and add to
					// _dictObjects do not break this enumeration; entries added during the run are
					// removed by the Clear at the end together with the rest.
					Dictionary<Guid, Dictionary<EndCompoundType, object>> dictChange = new Dictionary<Guid, Dictionary<EndCompoundType, object>>();
					foreach (KeyValuePair<Guid, Dictionary<EndCompoundType, object>> kvp in _dictObjects)
					{
						dictChange.Add(kvp.Key, kvp.Value);
					}
					foreach (KeyValuePair<Guid, Dictionary<EndCompoundType, object>> kvp in dictChange)
					{
						Guid ObjectGuid = kvp.Key;
						// Objects deleted since they were queued are skipped.
						if (APEnvironment.ObjectMgr.ExistsObject(_iProjectHandle, ObjectGuid))
						{
							IMetaObject resultObject = APEnvironment.ObjectMgr.GetObjectToRead(_iProjectHandle, ObjectGuid);
							if (resultObject != null)
							{
								// Task configuration objects are accepted because RemoveTaskCall
								// entries are keyed by the task configuration, not by the master.
								if (typeof(IDeviceObject).IsAssignableFrom(resultObject.Object.GetType())
									|| typeof(ITaskConfigObject).IsAssignableFrom(resultObject.Object.GetType()))
								{
									foreach (KeyValuePair<EndCompoundType, object> kvpCompound in kvp.Value)
									{
										EndCompoundType compoundType = kvpCompound.Key;
										switch (compoundType)
										{
											// Re-checks the task configuration of the master, then
											// recomputes the manual FMMU configuration for every
											// connector whose autoconfig value has bit 0 clear.
											case EndCompoundType.MasterChange:
												IDeviceObject deviceObject = (IDeviceObject)resultObject.Object;
												if (deviceObject.DeviceIdentification.Type == ETCConstants.MASTER_TYPE)
												{
													ETCGlobalVariable taskconfigInit = new ETCGlobalVariable();
													taskconfigInit.CheckTaskconfig(true, resultObject.ObjectGuid);

													//if autoconfig is deactivated calculate manual fmmu config
													foreach (IConnector connector in deviceObject.Connectors)
													{
														// Connectors without the autoconfig parameter are
														// skipped.
														IParameter autoConfigParameter = (IParameter)connector.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG);
														if (autoConfigParameter != null)
														{
															int iValue;
															int.TryParse(autoConfigParameter.Value, out iValue);
															// Bit 0 clear means manual configuration. Example:
															// "2" gives 2 & 1 = 0, so the manual config is
															// computed; "3" gives 1 and is skipped. A value that
															// does not parse leaves 0, which also counts as
															// manual.
															if ((iValue & 1) == 0)
															{
																ETCHelper.CalcManualConfig(deviceObject.MetaObject, true);
															}
														}
													}
												}
												break;
											// The queued object is the safety node found by
											// GetMosEL6900; its PDOs and copy data are rebuilt.
											case EndCompoundType.LogicalDeviceChange:
												CalcSafetyNode(_iProjectHandle, ObjectGuid);
												break;
											// Opens the coupler for modification inside an undo
											// compound action and rebuilds its modular data with
											// the queued bRequest.
											case EndCompoundType.ModularChange:
												IMetaObject resultObjectModify = null;
												bool success = true;
												try
												{
													if (_undoMgr != null)
													{
														_undoMgr.BeginCompoundAction("UpdateModularDeviceData");
													}
													resultObjectModify = APEnvironment.ObjectMgr.GetObjectToModify(_iProjectHandle, ObjectGuid);
													if (resultObjectModify != null)
													{
														UpdateModularDeviceData(resultObjectModify.Object as IDeviceObject, bRequest);
													}
												}
												catch
												{
													success = false;
												}
												finally
												{
													if (resultObjectModify != null && resultObjectModify.IsToModify)
													{
														// Always commits the opened object; success is false
														// when the update threw, and the compound action is
														// closed in either case.
														APEnvironment.ObjectMgr.SetObject(resultObjectModify, success, null);
													}
													if (_undoMgr != null)
													{
														_undoMgr.EndCompoundAction();
													}
												}
												break;
											// The additional data is the stub of the removed
											// master, captured before it disappeared, and it is
											// passed on for removing its task calls.
											case EndCompoundType.RemoveTaskCall:
												ETCGlobalVariable portConfiguration = new ETCGlobalVariable();
												portConfiguration.RemoveTaskCalls(_iProjectHandle, ObjectGuid, kvpCompound.Value as IMetaObjectStub);
												break;
										}
									}

								}
							}
						}
					}
					// Reached only when the queue was processed without an exception escaping.
					_dictObjects.Clear();
				}
			}
			catch { }
			finally
			{
				// The handle is reset only when a deferral or run was active; _bUndoActive is
				// cleared so the next SetEndCompound can run or defer again.
				if (_bUndoActive)
				{
					_iProjectHandle = -1;
					_bUndoActive = false;
				}

				if (_undoMgr != null)
				{
					// Removing freshly created delegates works because delegates compare equal by
					// target and method.
					_undoMgr.AfterEndCompoundAction -= new EventHandler(_undoMgr_AfterEndCompoundAction);
					_undoMgr.ActionUndone -= new UndoEventHandler(_undoMgr_ActionUndone);
					_undoMgr.ActionRedone -= new UndoEventHandler(_undoMgr_ActionRedone);
				}
			}
		}

		/// <summary>
		/// A rename can change module names that feed PDO entry names, so it goes through the
		/// modular check.
		/// </summary>
		void ObjectMgr_ObjectRenamed(object sender, ObjectRenamedEventArgs e)
		{
			CheckModuleChange(e.ProjectHandle, e.ObjectGuid, false);
		}

		/// <summary>
		/// Decides whether a change to an object affects a modular coupler and queues ModularChange
		/// for the coupler. Three routes lead there: a slot object holding a MODULE_TYPE device
		/// queues its parent; a module device queues its parent unless the suppress hook vetoes it;
		/// and an adapter or other device with a MODULE_TYPE connector queues its parent when that
		/// parent has a host connector of MODULE_TYPE_PARENT. Nonexistent and non-device objects
		/// are ignored.
		/// </summary>
		private void CheckModuleChange(int nProjectHandle, Guid ObjectGuid , bool bRequest)
		{
			if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
			{
				IMetaObjectStub mosObjecttoAdd = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
				if (typeof(IDeviceObject).IsAssignableFrom(mosObjecttoAdd.ObjectType))
				{
					// The slot route does not return, so the device checks below still run; a
					// second queueing of the same parent for ModularChange is absorbed by
					// SetEndCompound.
					if (typeof(ISlotDeviceObject).IsAssignableFrom(mosObjecttoAdd.ObjectType))
					{
						IMetaObject slotMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, ObjectGuid);
						IDeviceObject moduleObject = (slotMetaObject.Object as ISlotDeviceObject).GetDeviceObject();
						if (moduleObject != null && (moduleObject.DeviceIdentification.Type == ETCConstants.MODULE_TYPE))
							SetEndCompound(nProjectHandle, slotMetaObject.ParentObjectGuid, EndCompoundType.ModularChange, bRequest);
					}
					bool bIsModule = true;
					bool bIsAdapter = false;
					ETCHelper.CheckDeviceProperties(mosObjecttoAdd, ref bIsModule, ETCConstants.MODULE_TYPE);
					ETCHelper.CheckUserDeviceProperties(mosObjecttoAdd, ref bIsAdapter);
					if(bIsModule || bIsAdapter)
					{
						IMetaObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, ObjectGuid);
						if (deviceObject != null && typeof(IDeviceObject).IsAssignableFrom(deviceObject.Object.GetType()))
						{
							IDeviceObject device = (IDeviceObject) deviceObject.Object;

							// Check if modular change is suppressed
							SuppressCallModularChange suppressDelegate = EtherCATAdaption.SuppressCallModularChange;
							if (suppressDelegate != null)
							{
								try
								{
									if (suppressDelegate(nProjectHandle, ObjectGuid, device.DeviceIdentification))
										return;
								}
								catch
								{
								}
							}

							// A module queues the device above it, the coupler whose slot data
							// depends on the module.
							if (device.DeviceIdentification.Type == ETCConstants.MODULE_TYPE)
							{
									SetEndCompound(nProjectHandle, deviceObject.ParentObjectGuid, EndCompoundType.ModularChange, bRequest);
							}
							else
							{
								// A device with several MODULE_TYPE connectors may queue its
								// parent once per connector; the duplicates collapse in
								// SetEndCompound.
								foreach (IConnector connector in device.Connectors)
								{
									if (connector.ModuleType == ETCConstants.MODULE_TYPE)
									{
										IMetaObject masterObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, deviceObject.ParentObjectGuid);
										if (masterObject != null && masterObject.Object is IDeviceObject)
										{
											foreach (IConnector masterConnector in (masterObject.Object as IDeviceObject).Connectors)
											{
												if (masterConnector.ConnectorRole == ConnectorRole.Host && masterConnector.ModuleType == ETCConstants.MODULE_TYPE_PARENT)
												{
													SetEndCompound(nProjectHandle, deviceObject.ParentObjectGuid, EndCompoundType.ModularChange, bRequest);
													break;
												}
											}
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
		/// When a slave or module is added or about to be removed and its master works with manual
		/// configuration (autoconfig bit 0 clear), queues MasterChange for the master so its manual
		/// FMMU configuration is recomputed. Skipped entirely while
		/// EtherCATAdaption.SkipFMMUCalculation is set.
		/// </summary>
		private void CheckManualConfig(int nProjectHandle, Guid ObjectGuid)
		{
			if (!EtherCATAdaption.SkipFMMUCalculation)
			{
				if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
				{
					IMetaObjectStub mosObjecttoAdd = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
					if (typeof(IDeviceObject).IsAssignableFrom(mosObjecttoAdd.ObjectType))
					{
						bool bIsSlave = true;
						bool bIsModule = true;
						ETCHelper.CheckDeviceProperties(mosObjecttoAdd, ref bIsSlave, ETCConstants.SLAVE_TYPE);
						ETCHelper.CheckDeviceProperties(mosObjecttoAdd, ref bIsModule, ETCConstants.MODULE_TYPE);
						if (bIsSlave || bIsModule)
						{
							// ETCHelper.GetConnectorMaster provides the master's connector; only a
							// connector of MASTER_TYPE leads further.
							IConnector connector = ETCHelper.GetConnectorMaster(ObjectGuid, nProjectHandle);
							if (connector != null && (connector.ModuleType == ETCConstants.MASTER_TYPE))
							{
								IParameter param = (IParameter)connector.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG);
								if (param != null)
								{
									int iValue;
									int.TryParse(param.Value, out iValue);
									// Same bit-0 rule as in EndActions: "0", "2" or an unparsable
									// value mean manual configuration.
									if ((iValue & 1) == 0)
									{
										this.SetEndCompound(nProjectHandle, connector.GetDeviceObject().MetaObject.ObjectGuid, EndCompoundType.MasterChange, false);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs before an object is added. A physical logical device of SLAVE_TYPE that already has
		/// mapped devices but MappingPossible false gets MappingPossible set on the object being
		/// added.
		/// </summary>
		void ObjectMgr_ObjectAdding(object sender, ObjectAddingEventArgs e)
		{
			if (e.Object is ILogicalDevice2)
			{
				ILogicalDevice2 logicalDevice = e.Object as ILogicalDevice2;
				if ((logicalDevice as IDeviceObject2).DeviceIdentification.Type == ETCConstants.SLAVE_TYPE && logicalDevice.IsPhysical && logicalDevice.MappedDevices.Count > 0 && !logicalDevice.MappingPossible)
				{
					logicalDevice.MappingPossible = true;
				}
			}
		}

		/// <summary>
		/// After an add only the modular and manual-configuration checks run; safety changes are
		/// picked up from the structure and modification events.
		/// </summary>
		void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
		{
			CheckModuleChange(e.ProjectHandle, e.ObjectGuid, false);
			CheckManualConfig(e.ProjectHandle, e.ObjectGuid);
		}

		/// <summary>
		/// These run before the removal, while the object and its ancestors can still be read;
		/// every check starts with ExistsObject for that reason.
		/// </summary>
		void ObjectMgr_ObjectRemoving(object sender, ObjectCancelEventArgs e)
		{
			CheckModuleChange(e.ProjectHandle, e.ObjectGuid, false);
			CheckManualConfig(e.ProjectHandle, e.ObjectGuid);
			CheckSafetyChange(e.ProjectHandle, e.ObjectGuid, false);
			CheckMasterRemoving(e.ProjectHandle, e.ObjectGuid);
		}

		/// <summary>
		/// Checks and does the alignment the given PDO type
		/// </summary>
		/// <param name="type">PDO type which has to be checked</param>
		/// <param name="arModulePdoItems">PDO items of a module</param>
		/// <param name="pdoGroup">Group of TPDO and RPDO</param>
		private static void DoAlignmentType(PDOTYPE type, System.Collections.ArrayList arModulePdoItems, ModulePdoGroup pdoGroup)
		{
			// Items are scanned until the group's own fill PDO (usRxPdo or usTxPdo) is found; its
			// presence means the list is already aligned, so a second call adds nothing.
			bool bPdoFound = false;
			uint uiSumBitSize = 0;
			int iSm = -1;
			foreach (PDOITEM pdoItem in arModulePdoItems)
			{
				if (type == PDOTYPE.RX)
				{
					if (pdoItem.uiIndex == pdoGroup.usRxPdo)
					{
						bPdoFound = true;
						break;
					}
				}
				else
				{
					if (pdoItem.uiIndex == pdoGroup.usTxPdo)
					{
						bPdoFound = true;
						break;
					}
				}

				// Bit sizes of all items of this direction before the fill PDO are summed; iSm
				// keeps the sync manager of the last such item, or -1 when there is none.
				if (pdoItem.Type == type)
				{
					iSm = pdoItem.iSm;
					foreach (PDOITEMENTRY pdoEntry in pdoItem.Entry)
					{
						uiSumBitSize += pdoEntry.uiSize;
					}
				}
			}
			// A group alignment of 0 disables padding.
			if (!bPdoFound)
			{
				uint uiAlignment = pdoGroup.uiAlignment;
				// alignment is in bytes and the sum in bits. Example: alignment 2 bytes is 16
				// bits; a sum of 20 bits leaves 20 % 16 = 4, so a filler entry of 16 - 4 = 12 bits
				// brings the total to 32.
				if (uiAlignment != 0 && (uiSumBitSize % (uiAlignment * 8)) != 0)
				{
					PDOITEM pdoItemToAlign = new PDOITEM();
					pdoItemToAlign.Type = type;
					if (type == PDOTYPE.RX)
						pdoItemToAlign.uiIndex = pdoGroup.usRxPdo;
					else
						pdoItemToAlign.uiIndex = pdoGroup.usTxPdo;
					PDOITEMENTRY entry = new PDOITEMENTRY();
					// The filler PDO carries the group's fill index, one unnamed entry of the
					// missing bits, and the sync manager found above.
					entry.uiSize = uiAlignment * 8 - (uiSumBitSize % (uiAlignment * 8));
					entry.sName = string.Empty;
					entry.sDataType = string.Empty;
					pdoItemToAlign.Entry.Add(entry);
					pdoItemToAlign.iSm = iSm;
					pdoItemToAlign.iExpectedSm = iSm;
					pdoItemToAlign.sName = string.Empty;
					pdoItemToAlign.iPdoEntryCount = 1;
					arModulePdoItems.Add(pdoItemToAlign);
				}
			}
		}

		/// <summary>
		/// RX is aligned before TX; each direction sums only its own items.
		/// </summary>
		private static void DoGroupAligment(ModulePdoGroup pdoGroup, System.Collections.ArrayList arModulePdoItems)
		{
			DoAlignmentType(PDOTYPE.RX, arModulePdoItems, pdoGroup);

			DoAlignmentType(PDOTYPE.TX, arModulePdoItems, pdoGroup);
		}

		/// <summary>
		/// Modules excluded from build are left out of slot numbering and PDO generation.
		/// </summary>
		internal static bool IsExcludedFromBuild(IMetaObject metaObject)
		{
			return (APEnvironment.LanguageModelMgr.IsExcludedFromBuild(metaObject.ProjectHandle, metaObject.ObjectGuid));
		}

		/// <summary>
		/// Rebuilds the PDO and SDO configuration of a modular coupler from the modules plugged
		/// into its host connectors. Module PDOs and SDOs get slot-dependent indexes, are grouped
		/// and padded per PDO group, merged with the coupler's own kept PDOs, and the mapping data
		/// of old entries is moved onto the new ones. The result is compared with the stored
		/// configuration and written only when it differs. With bRequest true the module objects
		/// themselves are not modified. Nothing happens for a null coupler or one whose device
		/// description is not installed.
		/// </summary>
		internal static void UpdateModularDeviceData(IDeviceObject couplerdevice, bool bRequest)
		{
			if (couplerdevice == null || APEnvironment.DeviceRepository.GetDevice(couplerdevice.DeviceIdentification) == null)
				return;

			// Init commands on slaves count as enabled when a master connector's configuration
			// version parses as uint and is at least 0x03050B00; in that mode module PDOs are
			// tagged per module and per-module offset parameters are written.
			bool bInitCommandsOnSlavesEnabled = false;
			IMetaObject master = ETCNotification.GetMaster(couplerdevice.MetaObject.ProjectHandle, couplerdevice.MetaObject.ObjectGuid);
			if (master != null && master.Object is IDeviceObject)
			{
				foreach (IConnector connector in (master.Object as IDeviceObject).Connectors)
				{
					IParameter p = connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_CONFIGVERSION);
					uint uiVersion;
					if(p != null && !string.IsNullOrEmpty(p.Value) && uint.TryParse(p.Value, out uiVersion) && uiVersion >= 0x03050B00)
					{
						bInitCommandsOnSlavesEnabled = true;
					}
				}
			}

			XMLFileHelper deviceHelper = new XMLFileHelper(couplerdevice);
			// pdoGroup stays null when the description defines no module PDO groups, and every
			// group alignment below is then skipped.
			List<ModulePdoGroup> pdoGroup = null;
			
			if( deviceHelper.HasModulePdoGroup() )
				pdoGroup = deviceHelper.ModulePdoGroup;
			
			LoadSavePDOData loadSavePdo = new LoadSavePDOData();
			ArrayList allPdoItems = new ArrayList();
			LList<SDOITEM> listSdoItems = new LList<SDOITEM>();
			SortedList<int, ArrayList> moduleArrayPdo = new SortedList<int, ArrayList>();
			IConnector masterConnector = null;
			uint uiSlotDataIndex = 0;
			uint uiNumberOfModules = 0;
			// Device-wide increments serve as defaults; each host connector may override them from
			// its own SlotData entry.
			uint uiSlotPdoIncrement = deviceHelper.SlotsData.uiSlotPdoIncrement;
			uint uiSlotGroupPdoIncrement = deviceHelper.SlotsData.uiSlotGroupPdoIncrement;
			uint uiSlotIndexIncrement = deviceHelper.SlotsData.uiSlotIndexIncrement;
			uint uiSlotGroupIndexIncrement = deviceHelper.SlotsData.uiSlotGroupIndexIncrement;
			uint uiSlotGroup = 0;
			uint uiSlotGroupMax = 0;
			// uint.MaxValue marks a slot without a group and is ignored. The per-group counter
			// array is sized max+1 so group numbers index it directly; groups 0 and 2 give a
			// length of 3.
			foreach (SlotData data in deviceHelper.SlotData)
			{
				if ((data.uiSlotGroup > uiSlotGroupMax) && (data.uiSlotGroup != uint.MaxValue))
					uiSlotGroupMax = data.uiSlotGroup;
			}
			uint[] uiNumberModulesInGroup = new uint[uiSlotGroupMax+1];
			bool bUsefsoe = false;
			bool bUsesCompleteAccess = false;
			bool bIsActivated = false;
			// One entry per slot: the module ident of each module, or 0 for a slot without
			// modules; it becomes the slot configuration download.
			LList<uint> listDownloadDeviceConfig = new LList<uint>();
			// Per module: whether its connector has any channel parameter, and whether any of its
			// PDOs disagrees with the module's logical flag; both decide below whether module
			// objects are rewritten.
			LDictionary<Guid, bool> dictContainsStandardVars = new LDictionary<Guid, bool>();
			LDictionary<Guid, bool> dictContainsNoLogicalStandardVars = new LDictionary<Guid, bool>();
			
			// Length of the slot list up to and including the last nonzero module ident, so
			// trailing empty slots are not downloaded.
			int iFoundModules = 0;
			foreach (IConnector connector in couplerdevice.Connectors)
			{
				// The connector that has host parameters is treated as the coupler's own parameter
				// connector (the last one wins). Its PDOs are loaded into allPdoItems, and
				// complete-access and slot-download flags are read from it; an unparsable value
				// leaves false.
				if (connector.HostParameterSet.Count > 0)
				{
					masterConnector = connector;
					if (connector.HostParameterSet.Contains(ETCConstants.ETC_COMPLETEACCESS))
					{
						IParameter param = connector.HostParameterSet.GetParameter(ETCConstants.ETC_COMPLETEACCESS);
						if(!string.IsNullOrEmpty(param.Value))
							bool.TryParse(param.Value, out bUsesCompleteAccess);
					}
					if (connector.HostParameterSet.Contains(ETCConstants.ETC_DOWNLOADSLOTCONFIG))
					{
						IParameter param = connector.HostParameterSet.GetParameter(ETCConstants.ETC_DOWNLOADSLOTCONFIG);
						if (!string.IsNullOrEmpty(param.Value))
							bool.TryParse(param.Value, out bUsefsoe);
					}
					loadSavePdo.LoadDataFromConfig(allPdoItems, connector);
				}

				// Every host connector is one slot, and uiSlotDataIndex pairs it with the SlotData
				// entry at the same position.
				if (connector.ConnectorRole == ConnectorRole.Host)
				{		
					// Modular PDO / SDO mapping from the XML file
					ushort uiAdditionalRxPdos = 0;
					ushort uiAdditionalTxPdos = 0;
					bool bFoundAdapterWithoutModules = false;
					if(deviceHelper.SlotData.Count > uiSlotDataIndex)
					{
						uiSlotPdoIncrement = deviceHelper.SlotData[(int)uiSlotDataIndex].uiSlotPdoIncrement;
						uiSlotGroupPdoIncrement = deviceHelper.SlotData[(int)uiSlotDataIndex].uiSlotGroupPdoIncrement;
						uiSlotIndexIncrement = deviceHelper.SlotData[(int)uiSlotDataIndex].uiSlotIndexIncrement;
						uiSlotGroupIndexIncrement = deviceHelper.SlotData[(int)uiSlotDataIndex].uiSlotGroupIndexIncrement;
						// Once a slot with a group is seen, group-based numbering stays on and
						// uiSlotGroup keeps the last group for later slots without one.
						if (deviceHelper.SlotData[(int)uiSlotDataIndex].uiSlotGroup != uint.MaxValue)
						{
							uiSlotGroup = deviceHelper.SlotData[(int)uiSlotDataIndex].uiSlotGroup;
							bIsActivated = true;
						}
						// A PDO increment of 0 is raised to 1 so consecutive modules never share
						// PDO indexes.
						if (uiSlotPdoIncrement == 0)
							uiSlotPdoIncrement = 1;
					}
					uiSlotDataIndex++;
					foreach (IAdapter adapter in connector.Adapters)
					{
						// An excluded module is not counted, but it still marks the slot as
						// occupied so no 0 is written for it.
						foreach(Guid guidModule in adapter.Modules)
						{
							IMetaObject moduleMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(couplerdevice.MetaObject.ProjectHandle, guidModule);
							if (IsExcludedFromBuild(moduleMetaObject))
							{
								bFoundAdapterWithoutModules = true;
								continue;
							}
							// uiNumberOfModules is the 1-based running module number across all
							// slots; the group counter counts modules within the current group.
							uiNumberOfModules++;
							uiNumberModulesInGroup[uiSlotGroup]++;
							if (moduleMetaObject != null && moduleMetaObject.Object is IDeviceObject)
							{
								IDeviceObject module = moduleMetaObject.Object as IDeviceObject;
								XMLFileHelper moduleHelper = new XMLFileHelper(module);
								moduleHelper.LoadSDOFromConfig();
								foreach (SDOITEM sdo in moduleHelper.GetSDOList)
								{
									// Slot-dependent SDO indexes are shifted per module. Without
									// groups: third module, increment 0x10, gives index + 2 × 0x10
									// = +0x20. With groups: group 1, group increment 0x100, second
									// module of the group gives +0x100 + 2 - 1 = +0x101.
									if (sdo.bDependsOnSlot || sdo.bDependsOnSlotGroup)
									{
										if (bIsActivated)
										{
											if (sdo.bDependsOnSlotGroup)
												sdo.uiIndex += (uiSlotGroup * uiSlotGroupIndexIncrement + uiNumberModulesInGroup[uiSlotGroup] - 1);
											else
												sdo.uiIndex += (uiSlotGroup * uiSlotIndexIncrement + uiNumberModulesInGroup[uiSlotGroup] - 1);
										}
										else
										{
											sdo.uiIndex += (uiNumberOfModules - 1) * uiSlotIndexIncrement;
										}
									}
									// Generated SDOs are marked read-only; that flag later
									// separates them from user SDOs when comparing and saving.
									sdo.bReadOnly = true;
									listSdoItems.Add(sdo);
								}
								// A single unmapped entry in the module's mapped devices makes all
								// its PDOs non-logical.
								ILogicalDevice moduleInterface = module as ILogicalDevice;
								bool logicalGvl = true;
								if (moduleInterface != null && moduleInterface.MappedDevices.Count > 0)
								{
									foreach (IMappedDevice mapped in moduleInterface.MappedDevices)
									{
										if (!mapped.IsMapped)
										{
											logicalGvl = false;
											break;
										}
									}
								}

								foreach (IConnector moduleConnector in module.Connectors)
								{		
									int iModuleSlotGroup = 0;
									uint uiModuleId = 0;
									uint uiClass = 0;
									// Only MODULE_TYPE connectors supply PDOs and module data.
									if (moduleConnector.ModuleType == ETCConstants.MODULE_TYPE)
									{
										// Read the data from the module
										if (moduleConnector.HostParameterSet.Contains(ETCConstants.ETC_MODULE_MODULECLASS))
										{
											IParameter param = (IParameter)moduleConnector.HostParameterSet.GetParameter(ETCConstants.ETC_MODULE_MODULECLASS);
											if (!string.IsNullOrEmpty(param.Value))
											{
												// Quotes are stripped and the value is converted
												// with the IEC converter; a failed conversion leaves
												// class 0.
												ConvertHelper.ConvertToUInt32(APEnvironment.LanguageModelMgr.GetConverterFromIEC(), param.Value.Replace("'", ""), out uiClass);
											}
										}
										if (moduleConnector.HostParameterSet.Contains(ETCConstants.ETC_MODULE_MODULEIDENT))
										{
											IParameter param = (IParameter)moduleConnector.HostParameterSet.GetParameter(ETCConstants.ETC_MODULE_MODULEIDENT);
											if (!string.IsNullOrEmpty(param.Value))
											{
												// A successfully converted ident is stored for this
												// slot and marks the slot occupied. iFoundModules
												// moves only on nonzero idents: idents [5, 0, 7, 0]
												// give 3.
												if(ConvertHelper.ConvertToUInt32(APEnvironment.LanguageModelMgr.GetConverterFromIEC(), param.Value, out uiModuleId))
												{
													listDownloadDeviceConfig.Add(uiModuleId);
													bFoundAdapterWithoutModules = true;
													if (uiModuleId > 0)
													{
														iFoundModules = listDownloadDeviceConfig.Count;
													}
												}
											}
										}
										if (moduleConnector.HostParameterSet.Contains(ETCConstants.ETC_MODULE_MODULEPDOGROUP))
										{
											IParameter param = (IParameter)moduleConnector.HostParameterSet.GetParameter(ETCConstants.ETC_MODULE_MODULEPDOGROUP);
											if (!string.IsNullOrEmpty(param.Value))
											{
												// The module's PDO group, default 0, becomes the
												// high part of the sort key.
												int.TryParse(param.Value, out iModuleSlotGroup);		
											}
										}

										// Load the PDOs of the module
										LoadSavePDOData loadSaveModulePdo = new LoadSavePDOData();
										ArrayList modulePdoArray = new ArrayList();
										loadSaveModulePdo.LoadDataFromConfig(modulePdoArray, moduleConnector);

										bool bContainsStandardVars = false;
										bool bIsLogicalModule = false;
										// A parameter with any channel type means standard
										// variables; an IParameter9 with LogicalParameter makes
										// the module logical.
										foreach (IParameter param in moduleConnector.HostParameterSet)
										{
											if (param.ChannelType != ChannelType.Invalid)
												bContainsStandardVars = true;

											if (param is IParameter9 && (param as IParameter9).LogicalParameter)
												bIsLogicalModule = true;
										}
										dictContainsStandardVars[guidModule] = bContainsStandardVars;

										// In init-command mode each PDO remembers its module so it
										// can later be written back to that module.
										if (bInitCommandsOnSlavesEnabled)
										{
											foreach (PDOITEM pdoItem in modulePdoArray)
											{
												pdoItem.moduleGuid = guidModule;
												pdoItem.bIsMDPModule = true;
											}
										}

										// PDO indexes move with the PDO increments, following the
										// same rules as the SDOs above.
										foreach (PDOITEM pdoItem in modulePdoArray)
										{
											pdoItem.uiModuleNumber = uiNumberOfModules;							
													
											// Special handling for slot index based PDOs
											if (pdoItem.bDependOnSlot || pdoItem.bDependOnSlotGroup)
											{
												if (pdoItem.Type == PDOTYPE.RX)
													uiAdditionalRxPdos++;
												else
													uiAdditionalTxPdos++;

												if (bIsActivated)
												{

													if (pdoItem.bDependOnSlotGroup)
														pdoItem.uiIndex += (uiSlotGroup * uiSlotGroupPdoIncrement + uiNumberModulesInGroup[uiSlotGroup] - 1);
													else
														pdoItem.uiIndex += (uiSlotGroup * uiSlotPdoIncrement + uiNumberModulesInGroup[uiSlotGroup] - 1);
												}
												else
												{
													pdoItem.uiIndex += (uiNumberOfModules - 1) * uiSlotPdoIncrement;
												}
											}

											// Modules whose ident or class equals one of the
											// listed values mark all their PDOs logical; otherwise
											// a PDO or entry name containing "fsoe" does.
											switch (uiModuleId)
											{
												case 190:
												case 195:
												case 290:
												case 790:
													pdoItem.bIsLogicalParameter = true;
													break;
											}
											switch (uiClass)
											{
												case 190:
												case 195:
												case 290:
												case 790:
													pdoItem.bIsLogicalParameter = true;
													break;
											}
											if (!pdoItem.bIsLogicalParameter)
											{
												if (pdoItem.sName.ToLowerInvariant().Contains("fsoe"))
												{
													pdoItem.bIsLogicalParameter = true;
												}
											}

											// Entries with index 0 are padding and keep their
											// index.
											foreach (PDOITEMENTRY pdoEntry in pdoItem.Entry)
											{
												if (pdoEntry.uiIndex != 0)
												{
													if (pdoEntry.bDependOnSlot || pdoEntry.bDependOnSlotGroup)
													{
														if (bIsActivated)
														{
															if (pdoEntry.bDependOnSlotGroup)
																pdoEntry.uiIndex += (uiSlotGroup * uiSlotGroupIndexIncrement + uiNumberModulesInGroup[uiSlotGroup] - 1);
															else
																pdoEntry.uiIndex += (uiSlotGroup * uiSlotIndexIncrement + uiNumberModulesInGroup[uiSlotGroup] - 1);
														}
														else
														{
															pdoEntry.uiIndex += (uiNumberOfModules - 1) * uiSlotIndexIncrement;
														}
													}
												}

												if (!string.IsNullOrEmpty(pdoEntry.sName) && pdoEntry.sName.ToLowerInvariant().Contains("fsoe"))
												{
													pdoItem.bIsLogicalParameter = true;
												}

												// Without init commands on slaves the module name
												// becomes a prefix: module "AI_1", entry "Value"
												// gives "AI_1 Value". Unnamed padding entries are
												// named "---".
												if (!bInitCommandsOnSlavesEnabled && pdoEntry.sName != string.Empty)
													pdoEntry.sName = moduleMetaObject.Name + " " + pdoEntry.sName;
												else if (pdoEntry.uiIndex == 0 && pdoEntry.usSubIndex == 0)
													pdoEntry.sName = "---";
											}
											// An unmapped logical mapping overrides every earlier
											// logical decision; any remaining disagreement with
											// the module's own flag is recorded.
											if (!logicalGvl)
											{
												pdoItem.bIsLogicalParameter = false;
											}
											if (pdoItem.bIsLogicalParameter != bIsLogicalModule)
											{
												dictContainsNoLogicalStandardVars[guidModule] = true;
											}
										}
										// Key = group << 16 plus module number, so the sorted list
										// orders by group, then by module. Group 1, module 3 gives
										// 65539.
										int iKey = (iModuleSlotGroup << 16) + (int)uiNumberOfModules;
										moduleArrayPdo.Add(iKey, modulePdoArray);
									}
								}
							}
						}
					}
					// A slot with neither module nor excluded module contributes 0.
					if (!bFoundAdapterWithoutModules)
					{
						listDownloadDeviceConfig.Add(0);
					}
				}
			}
			
			// The slot configuration download at object 0xF030 is generated only when the
			// coupler's download-slot-configuration parameter is true.
			if (bUsefsoe)
			{
				if (bUsesCompleteAccess)
				{
					// Do complete access SDO
					SDOITEM sdo = new SDOITEM();
					sdo.uiIndex = 0xF030;
					sdo.usSubIndex = 0;
					sdo.bCompleteAccess = true;
					sdo.bReadOnly = true;
					// Complete access: the first iFoundModules idents as 4-byte values in platform
					// byte order, packed into one SDO. Idents [5, 7] give 8 bytes.
					List<Byte> listByte = new System.Collections.Generic.List<byte>();
					for (int i = 0; i < iFoundModules; i++)
					{
						listByte.AddRange(BitConverter.GetBytes(listDownloadDeviceConfig[i]));
					}
					int iCompleteSize = 0;
					string sValue = ETCHelper.GetCompleteAccessData(listByte, 4, out iCompleteSize);
					sdo.sValue = sValue;
					sdo.uiSize = (uint)iCompleteSize;
					sdo.sName = "download slot cfg";
					listSdoItems.Add(sdo);
				}
				else
				{
					// Send each object separately
					
					// Clear complete F030
					SDOITEM sdo = new SDOITEM();
					sdo.uiIndex = 0xF030;
					sdo.usSubIndex = 0;
					sdo.bReadOnly = true;
					sdo.sValue = "0";
					sdo.uiSize = 8;
					sdo.sName = "clear slot cfg 0xf030 entries";
					listSdoItems.Add(sdo);

					if (iFoundModules > 0)
					{
						
						for (int ii = 0; ii < iFoundModules; ii++)
						{
							sdo = new SDOITEM();
							sdo.uiIndex = 0xF030;
							sdo.usSubIndex = (ushort)(ii + 1);
							sdo.bReadOnly = true;
							sdo.sValue = listDownloadDeviceConfig[ii].ToString();
							sdo.uiSize = 32;
							sdo.sName = "download slot cfg 0xf030 entry";
							listSdoItems.Add(sdo);
						}
						sdo = new SDOITEM();
						sdo.uiIndex = 0xF030;
						sdo.usSubIndex = 0;
						sdo.bReadOnly = true;
						// The count is the whole slot list: for [5, 0, 7, 0] with iFoundModules 3,
						// subindexes 1 to 3 get 5, 0 and 7 and subindex 0 gets 4.
						sdo.sValue = listDownloadDeviceConfig.Count.ToString();
						sdo.uiSize = 8;
						sdo.sName = "download slot cfg 0xf030 entry count";
						listSdoItems.Add(sdo);
					}
				}
			}

			// Module PDOs are copied in key order into one list, and padding is inserted when the
			// PDO group changes.
			ArrayList allPdoModuleItems = new ArrayList();
			int iOldSlotGroup = 0;
			for (int i = 0; i < moduleArrayPdo.Count; i++)
			{
				int iSlotGroup = moduleArrayPdo.Keys[i] >> 16;

				// Do for each slot group
				if (iOldSlotGroup != iSlotGroup && pdoGroup != null && pdoGroup.Count > iSlotGroup)
				{
					// At a group change the entry of the new group pads the items gathered so far;
					// iOldSlotGroup starts at 0, so modules of group 0 are padded only at the next
					// change or after the loop.
					DoGroupAligment(pdoGroup[iSlotGroup], allPdoModuleItems);
				}
				iOldSlotGroup = iSlotGroup;

				// Get all the subitems from the slot group
				foreach (PDOITEM pdoItem in moduleArrayPdo.Values[i])
				{
					PDOITEM pdoItemToClone = new PDOITEM();
					// Cloning leaves the per-module lists unchanged and resets bNoChannels on the
					// copy.
					pdoItemToClone.Clone(pdoItem);
					pdoItemToClone.bNoChannels = false;
					allPdoModuleItems.Add(pdoItemToClone);
				}
			}
			// For the last slot group
			if (pdoGroup != null && pdoGroup.Count > iOldSlotGroup)
			{
				// Pads for the last group after all modules have been added.
				DoGroupAligment(pdoGroup[iOldSlotGroup], allPdoModuleItems);
			}

			// All parameter edits are bracketed by BeginUpdate and an EndUpdate in finally, so the
			// set is closed even when an edit throws.
			if (masterConnector != null)
			{
				try 
				{ 
					((IParameterSet5)masterConnector.HostParameterSet).BeginUpdate();
	
					ArrayList tempPdoArray = new ArrayList();
					int iRxPdoCount = 0;
					int iTxPdoCount = 0;
					int iNoRxPdo = 0;
					int iNoTxPdo = 0;
					// The number of the coupler's own fixed PDOs comes from the parameters'
					// default values, not their current values.
					if (masterConnector.HostParameterSet.Contains(ETCConstants.ETC_NORXPDO))
					{
						int.TryParse(masterConnector.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).DefaultValue, out iNoRxPdo);
					}
					if (masterConnector.HostParameterSet.Contains(ETCConstants.ETC_NOTXPDO))
					{
						int.TryParse(masterConnector.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).DefaultValue, out iNoTxPdo);
					}

					// Splits the stored PDOs into the coupler's own, which are kept in
					// tempPdoArray, and those belonging to modules, which are dropped and
					// regenerated.
					foreach (PDOITEM pdoItem in allPdoItems)
					{
						bool bIsAffectedByModule = false;
						// Items written by an earlier run carry a stored flag that decides
						// directly.
						if (pdoItem.bOverwrittenByModuleDefined)
						{
							bIsAffectedByModule = pdoItem.bOverwrittenByModule;
						}
						else
						{
							// Otherwise a PDO in 0x1600–0x16FE or 0x1A00–0x1AFE counts as
							// module-owned when it has no entries or an entry indexed
							// 0x6000–0x7FFF or 0.
							if (pdoItem.uiIndex >= 0x1600 && pdoItem.uiIndex < 0x16FF ||
								pdoItem.uiIndex >= 0x1A00 && pdoItem.uiIndex < 0x1AFF)
							{
								if (pdoItem.Entry.Count == 0)
									bIsAffectedByModule = true;

								foreach (PDOITEMENTRY entryItem in pdoItem.Entry)
								{
									if (entryItem.uiIndex >= 0x6000 && entryItem.uiIndex < 0x8000
										|| entryItem.uiIndex == 0)
									{
										bIsAffectedByModule = true;
										break;
									}
								}
							}
							// Beyond the fixed count, further PDOs are module-owned too. With
							// iNoRxPdo 2, the first two kept RX PDOs stay and later RX ones are
							// dropped.
							if (!bIsAffectedByModule)
							{
								if (pdoItem.Type == PDOTYPE.RX && iNoRxPdo <= iRxPdoCount)
								{
									bIsAffectedByModule = true;
								}
								if (pdoItem.Type == PDOTYPE.TX && iNoTxPdo <= iTxPdoCount)
								{
									bIsAffectedByModule = true;
								}
							}
						}

						// Kept PDOs are numbered consecutively per direction from 0.
						if (!bIsAffectedByModule)
						{
							if (pdoItem.Type == PDOTYPE.RX)
								pdoItem.iConfigIndex = iRxPdoCount++;
							else
								pdoItem.iConfigIndex = iTxPdoCount++;
							tempPdoArray.Add(pdoItem);
						}
					}
					// Coupler-level group alignment applies to the kept PDOs; items carrying the
					// group's fill indexes are then given further config indexes.
					if (masterConnector.HostParameterSet.Contains(ETCConstants.ETC_MODULE_MODULEPDOGROUP))
					{
						IParameter paramPdoGroup = (IParameter)masterConnector.HostParameterSet.GetParameter(ETCConstants.ETC_MODULE_MODULEPDOGROUP);
						int iSlotGroup;
						if (!string.IsNullOrEmpty(paramPdoGroup.Value) && int.TryParse(paramPdoGroup.Value, out iSlotGroup)
							&& pdoGroup != null && pdoGroup.Count > iSlotGroup)
						{
							DoGroupAligment(pdoGroup[iSlotGroup], tempPdoArray);

							foreach(PDOITEM item in tempPdoArray)
							{
								if (item.uiIndex == pdoGroup[iSlotGroup].usRxPdo)
								{
									item.iConfigIndex = iRxPdoCount++;
								}
								if (item.uiIndex == pdoGroup[iSlotGroup].usTxPdo)
								{
									item.iConfigIndex = iTxPdoCount++;
								}
							}
						}
					}
					// When a module PDO has the same type and index as a stored PDO but a
					// different entry count, stored entries that no description entry matches by
					// index and subindex are appended to it.
					foreach (PDOITEM pdoItem in allPdoModuleItems)
					{
						foreach (PDOITEM pdoItemOriginal in allPdoItems)
						{
							if (pdoItem.Type == pdoItemOriginal.Type && pdoItem.uiIndex == pdoItemOriginal.uiIndex && pdoItem.Entry.Count != pdoItemOriginal.Entry.Count)
							{
								foreach (PDOITEMENTRY entry in pdoItemOriginal.Entry)
								{
									bool bAddEntry = true;
									foreach (PDOITEMENTRY entryModule in pdoItem.Entry)
									{
										if (entry.uiIndex == entryModule.uiIndex && entry.usSubIndex == entryModule.usSubIndex && entryModule.bEntryFromDevDesc)
										{
											bAddEntry = false;
											break;
										}
									}
									if (bAddEntry)
									{
										// A module whose PDO received stored entries is marked as
										// having no standard variables, which later forces its
										// module object to be rewritten.
										if (dictContainsStandardVars.ContainsKey(pdoItem.moduleGuid))
											dictContainsStandardVars[pdoItem.moduleGuid] = false;
									
										pdoItem.Entry.Add(entry);
										pdoItem.iPdoEntryCount++;
									}
								}
							}
						}
					}
					// Number of kept coupler PDOs, used below to tell whether the overall layout
					// stayed the same size.
					int iOldCount = tempPdoArray.Count;
					// Module PDOs are flagged as module-owned so the next run classifies them from
					// the flag; their numbering continues after the kept PDOs.
					foreach (PDOITEM pdoItem in allPdoModuleItems)
					{
						pdoItem.bOverwrittenByModule = true;
						pdoItem.bOverwrittenByModuleDefined = true;
						if (pdoItem.Type == PDOTYPE.RX)
							pdoItem.iConfigIndex = iRxPdoCount++;
						else
							pdoItem.iConfigIndex = iTxPdoCount++;
						int iPos = 0;
						// IEC addresses, mapped variables and comments move from a stored entry
						// with the same name to the new entry and are cleared on the old one, so
						// user mappings follow an entry by name.
						foreach (PDOITEMENTRY entry in pdoItem.Entry)
						{
							foreach (PDOITEM pdoItemCompare in allPdoItems)
							{
								if (pdoItem.Type == pdoItemCompare.Type)
								{
									int iPos2 = 0;
									foreach (PDOITEMENTRY entryCompare in pdoItemCompare.Entry)
									{
										if (entry != entryCompare && entryCompare.sName == entry.sName)
										{
											foreach (KeyValuePair<string, string> pair in entryCompare._dictIecAddress)
											{
												entry._dictIecAddress[pair.Key] = pair.Value;
											}
											foreach (KeyValuePair<string, string> pair in entryCompare._dictMappingVariable)
											{
												entry._dictMappingVariable[pair.Key] = pair.Value;
											}
											foreach (KeyValuePair<string, string> pair in entryCompare._dictComments)
											{
												entry._dictComments[pair.Key] = pair.Value;
											}
											entryCompare._dictMappingVariable.Clear();
											entryCompare._dictComments.Clear();
											entryCompare._dictIecAddress.Clear();
										}
										iPos2++;
									}
								}
							}
							iPos++;
						}
					}
					// A second transfer matches by index, subindex and position within the PDO, so
					// entries that changed name keep their mappings.
					foreach (PDOITEM allPdoItem in allPdoModuleItems)
					{
						int iPos = 0;
						foreach (PDOITEMENTRY entry in allPdoItem.Entry)
						{
							foreach (PDOITEM pdoItemCompare in allPdoItems)
							{
								if (allPdoItem.Type == pdoItemCompare.Type)
								{
									int iPos2 = 0;
									foreach (PDOITEMENTRY entryCompare in pdoItemCompare.Entry)
									{
										if (entry != entryCompare)
										{
											// Only applied when the module PDOs plus kept PDOs
											// equal the stored count, that is, when the layout
											// size is unchanged.
											if (((allPdoModuleItems.Count + iOldCount) == allPdoItems.Count)
												&& entryCompare.uiIndex == entry.uiIndex && entryCompare.usSubIndex == entry.usSubIndex
												&& iPos == iPos2)
											{
												foreach (KeyValuePair<string, string> pair in entryCompare._dictIecAddress)
												{
													entry._dictIecAddress[pair.Key] = pair.Value;
												}
												foreach (KeyValuePair<string, string> pair in entryCompare._dictMappingVariable)
												{
													entry._dictMappingVariable[pair.Key] = pair.Value;
												}
												foreach (KeyValuePair<string, string> pair in entryCompare._dictComments)
												{
													entry._dictComments[pair.Key] = pair.Value;
												}
												entryCompare._dictMappingVariable.Clear();
												entryCompare._dictComments.Clear();
												entryCompare._dictIecAddress.Clear();
											}
										}
										iPos2++;
									}
								}
							}
							iPos++;
						}
						// Module PDOs follow the kept coupler PDOs in the final list.
						tempPdoArray.Add(allPdoItem);
					}

					// The lists are compared by index in sorted order; a different count always
					// means a change.
					bool bPdoDeviceChanged = false;
					if (tempPdoArray.Count == allPdoItems.Count)
					{
						SortedList<uint, PDOITEM> sameOrder = new SortedList<uint, PDOITEM>();
						SortedList<uint, PDOITEM> sameOrderNew = new SortedList<uint, PDOITEM>();
						foreach (PDOITEM item in allPdoItems)
							sameOrder[item.uiIndex] = item;
						foreach (PDOITEM item in tempPdoArray)
							sameOrderNew[item.uiIndex] = item;
						for(int i = 0; i < sameOrder.Count && i < sameOrderNew.Count; i++)
						{
							if (!sameOrder.Values[i].IsEqual(sameOrderNew.Values[i]))
								bPdoDeviceChanged = true;
						}
					}
					else
						bPdoDeviceChanged = true;

					bool bSdoDeviceChanged = false;
					// SDOs are compared only when the PDOs are unchanged, because a PDO change
					// rewrites the SDOs anyway below.
					if (!bPdoDeviceChanged)
					{
						deviceHelper.LoadSDOFromConfig();
						ArrayList listAdditionalSdoList = new ArrayList();
						foreach (SDOITEM item in deviceHelper.GetSDOList)
						{
							// Stored read-only SDOs without a default value are the previously
							// generated ones and are compared position by position with the new
							// list.
							if (item.bReadOnly && string.IsNullOrEmpty(item.sDefaultValue))
								listAdditionalSdoList.Add(item);
						}
						if (listAdditionalSdoList.Count == listSdoItems.Count)
						{
							for (int i = 0; i < listAdditionalSdoList.Count && i < listSdoItems.Count; i++)
							{
								SDOITEM item1 = listAdditionalSdoList[i] as SDOITEM;
								SDOITEM item2 = listSdoItems[i];
								if (!item1.IsEqual(item2))
									bSdoDeviceChanged = true;
							}
						}
						else
							bSdoDeviceChanged = true;
					}

					// In init-command mode, unless this is a request, modules without standard
					// variables or with a logical mismatch get their own PDO copies written into
					// their module object, and the coupler PDOs are rewritten.
					if (bInitCommandsOnSlavesEnabled)
					{
						if (!bRequest)
						{
							foreach (KeyValuePair<Guid, bool> kvp in dictContainsStandardVars)
							{
								// Copies carry bIsMDPModule false when written to the module; the
								// module object is committed in finally even after an error.
								if (!kvp.Value || dictContainsNoLogicalStandardVars.ContainsKey(kvp.Key))
								{
									bPdoDeviceChanged = true;
									ArrayList listLogical = new ArrayList();
									foreach (PDOITEM pdoModule in tempPdoArray)
									{
										if (pdoModule.moduleGuid == kvp.Key)
										{
											PDOITEM pdoClone = new PDOITEM();
											pdoClone.Clone(pdoModule);
											pdoClone.bIsMDPModule = false;
											listLogical.Add(pdoClone);
										}
									}
									IMetaObject moduleMo= null;
									try
									{
										moduleMo = APEnvironment.ObjectMgr.GetObjectToModify(couplerdevice.MetaObject.ProjectHandle, kvp.Key);
										foreach (IConnector connector in (moduleMo.Object as IDeviceObject).Connectors)
										{
											LoadSavePDOData loadSavePdoData = new LoadSavePDOData();
											foreach (PDOITEM pdoItem in listLogical)
											{
												loadSavePdoData.AddAndUpdateEntries(listLogical, pdoItem, connector);
											}
										}
									}
									catch { }
									finally
									{
										if (moduleMo != null && moduleMo.IsToModify )
										{
											APEnvironment.ObjectMgr.SetObject(moduleMo, true, null);
										}
									}
								}
							}
						}

						// The per-module offset and marker parameters go into the "General"
						// section of the coupler connector, created when missing.
						IParameterSection2 section = null;
						IParameterSet2 parameterSet = null;
						IStringTable stringTable = null;
						try
						{
							parameterSet = (IParameterSet2)masterConnector.HostParameterSet;
							stringTable = parameterSet.StringTable;
						}
						catch
						{
						}
						section = SectionHelper.GetOrCreateSection(parameterSet, null, "General");

						if (section != null)
						{
							// Records, per module number, the bit offset of its first input (TX)
							// and first output (RX) PDO, in final list order. Coupler TX of 8
							// bits, module 1 TX of 16 bits and module 2 TX of 8 bits give inputs
							// [0, 8, 24].
							uint uiMaxModuleNumber = 0;
							foreach (PDOITEM pdoItem in tempPdoArray)
							{
								if (pdoItem.uiModuleNumber > uiMaxModuleNumber)
									uiMaxModuleNumber = pdoItem.uiModuleNumber;
							}
							uint[] arInputOffsets = new uint[uiMaxModuleNumber + 1];
							uint[] arOutputOffsets = new uint[uiMaxModuleNumber + 1];
							LList<uint> listInputModules = new LList<uint>();
							LList<uint> listOutputModules = new LList<uint>();
							uint uiInputOffset = 0;
							uint uiOutputOffset = 0;
							foreach (PDOITEM pdoItem in tempPdoArray)
							{
								if (pdoItem.Type == PDOTYPE.TX)
								{
									if (!listInputModules.Contains(pdoItem.uiModuleNumber))
									{
										listInputModules.Add(pdoItem.uiModuleNumber);
										arInputOffsets[pdoItem.uiModuleNumber] = uiInputOffset;
									}
								}
								else if (!listOutputModules.Contains(pdoItem.uiModuleNumber))
								{
									listOutputModules.Add(pdoItem.uiModuleNumber);
									arOutputOffsets[pdoItem.uiModuleNumber] = uiOutputOffset;
								}
								foreach (PDOITEMENTRY entry in pdoItem.Entry)
								{
									if (pdoItem.Type == PDOTYPE.TX)
										uiInputOffset += entry.uiSize;
									else
										uiOutputOffset += entry.uiSize;
								}
							}

							// The offset arrays are removed and re-added so their size follows the
							// current highest module number; none is added when no module is
							// numbered.
							parameterSet.RemoveParameter(ETCConstants.ETC_MDPINPUTSOFFSET);
							if (uiMaxModuleNumber > 0)
							{
								IStringRef emptyRef = stringTable.CreateStringRef("", "", "");
								IStringRef parameterRef = stringTable.CreateStringRef("", "", "MDP_InputOffsets");
								IParameter param = parameterSet.AddParameter(ETCConstants.ETC_MDPINPUTSOFFSET, parameterRef, emptyRef,
									AccessRight.Read, AccessRight.Read, ChannelType.Invalid, string.Format("std:ARRAY [0..{0}] OF UINT", uiMaxModuleNumber), section);
								param.Value = ConvertHelper.ConvertArrayToString(arInputOffsets, DisplayMode.Decimal);
							}
							parameterSet.RemoveParameter(ETCConstants.ETC_MDPOUTPUTSOFFSET);
							if (uiMaxModuleNumber > 0)
							{
								IStringRef emptyRef = stringTable.CreateStringRef("", "", "");
								IStringRef parameterRef = stringTable.CreateStringRef("", "", "MDP_OutputOffsets");
								IParameter param = parameterSet.AddParameter(ETCConstants.ETC_MDPOUTPUTSOFFSET, parameterRef, emptyRef,
									AccessRight.Read, AccessRight.Read, ChannelType.Invalid, string.Format("std:ARRAY [0..{0}] OF UINT", uiMaxModuleNumber), section);
								param.Value = ConvertHelper.ConvertArrayToString(arOutputOffsets, DisplayMode.Decimal);
							}
							// The ModularDevice marker is added once and kept.
							if (!masterConnector.HostParameterSet.Contains(ETCConstants.ETC_MODULARDEVICE))
							{
								IStringRef emptyRef = stringTable.CreateStringRef("", "", "");
								IStringRef parameterRef = stringTable.CreateStringRef("", "", "ModularDevice");
								IParameter param = parameterSet.AddParameter(ETCConstants.ETC_MODULARDEVICE, parameterRef, emptyRef,
									AccessRight.Read, AccessRight.Read, ChannelType.Invalid, "std:BOOL", section);
								param.Value = bool.TrueString;
							}
						}
					}
					else
					{
						// Without init-command mode, unless this is a request, every channel
						// parameter is removed from modules that have standard variables, and the
						// offset parameters and the marker are removed from the coupler.
						if (!bRequest)
						{
							foreach (KeyValuePair<Guid, bool> kvp in dictContainsStandardVars)
							{
								if (kvp.Value)
								{
									bPdoDeviceChanged = true;
									IMetaObject moduleMo = null;
									try
									{
										moduleMo = APEnvironment.ObjectMgr.GetObjectToModify(couplerdevice.MetaObject.ProjectHandle, kvp.Key);
										foreach (IConnector connector in (moduleMo.Object as IDeviceObject).Connectors)
										{
											int iParam = 0;
											// The index advances only when nothing was removed,
											// since a removal shifts the following parameters
											// down.
											while (iParam < connector.HostParameterSet.Count)
											{
												IParameter param = ((IDataElementCollection)connector.HostParameterSet)[iParam] as IParameter;
												if (param.ChannelType != ChannelType.Invalid)
													connector.HostParameterSet.RemoveParameter(param.Id);
												else
													iParam++;
											}
										}
									}
									catch { }
									finally
									{
										if (moduleMo != null && moduleMo.IsToModify)
										{
											APEnvironment.ObjectMgr.SetObject(moduleMo, true, null);
										}
									}
								}
							}
						}
						masterConnector.HostParameterSet.RemoveParameter(ETCConstants.ETC_MDPINPUTSOFFSET);
						masterConnector.HostParameterSet.RemoveParameter(ETCConstants.ETC_MDPOUTPUTSOFFSET);
						if (masterConnector.HostParameterSet.Contains(ETCConstants.ETC_MODULARDEVICE))
						{
							masterConnector.HostParameterSet.RemoveParameter(ETCConstants.ETC_MODULARDEVICE);
						}
					}

					// Writes only what changed: a PDO change replaces all coupler PDOs with the
					// final list, and any change rewrites the SDOs.
					if (bPdoDeviceChanged | bSdoDeviceChanged)
					{
						if (bPdoDeviceChanged)
						{
							loadSavePdo.DeleteAllPdos(masterConnector, allPdoItems);
							foreach (PDOITEM pdoItem in tempPdoArray)
							{
								// In init-command mode module PDOs are hidden from the mapping
								// view, while the coupler's own PDOs become MDP items and are
								// shown only when at least one entry is not padding.
								if (bInitCommandsOnSlavesEnabled)
								{
									if (pdoItem.bIsMDPModule)
									{
										pdoItem.bIsMappingVisable = false;
									}
									else
									{
										pdoItem.bIsMDPModule = true;
										bool bMappingVisable = true;
										foreach (PDOITEMENTRY entry in pdoItem.Entry)
											if (entry.uiIndex != 0 || entry.usSubIndex != 0)
												bMappingVisable = false;
										if (!bMappingVisable)
											pdoItem.bIsMappingVisable = true;
									}
								}
								loadSavePdo.AddPDOItem(tempPdoArray, pdoItem, masterConnector);
							}
						}

						// User SDOs (writable, or read-only with a default value) are kept, the
						// generated list is appended after them, and the result is saved.
						deviceHelper.LoadSDOFromConfig();
						if (listSdoItems.Count > 0 || deviceHelper.GetSDOList.Count > 0)
						{
							ArrayList listSdo = new ArrayList();
							foreach (SDOITEM item in deviceHelper.GetSDOList)
							{
								// This is the complement of the filter at the comparison above, so
								// generated SDOs are replaced rather than duplicated.
								if (!item.bReadOnly || !string.IsNullOrEmpty( item.sDefaultValue))
									listSdo.Add(item);
							}
							deviceHelper.GetSDOList.Clear();
							deviceHelper.GetSDOList.AddRange(listSdo);
							deviceHelper.GetSDOList.AddRange(listSdoItems);
							deviceHelper.SaveSDOToConfig();
						}
					}
				}
				finally
				{
					((IParameterSet5)masterConnector.HostParameterSet).EndUpdate();
				}
			}
		}

		/// <summary>
		/// Runs the slave editor's data check for a slave device, but only when no editor for that
		/// object is open; exceptions from the check are ignored.
		/// </summary>
		private void CheckData(int iProjectHandle, Guid ObjectGuid)
		{
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, ObjectGuid);
			if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
			{
				bool bIsSlave = true;
				ETCHelper.CheckDeviceProperties(metaObjectStub, ref bIsSlave, ETCConstants.SLAVE_TYPE);
				if (bIsSlave)
				{
					IMetaObject resultObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, ObjectGuid);
					if (resultObject != null && typeof(IDeviceObject).IsAssignableFrom(resultObject.Object.GetType()) && (resultObject.Object as IDeviceObject).DeviceIdentification.Type == ETCConstants.SLAVE_TYPE)
					{
						// Any open editor with the object's GUID counts as open.
						bool bOpen = false;
						foreach (IEditor editor in APEnvironment.Engine.EditorManager.GetEditors())
						{
							if (editor.ObjectGuid == ObjectGuid)
							{
								bOpen = true;
							}
						}
						if (!bOpen)
						{
							try
							{
								//Dont open and check the slave if it is already open
								EthercatSlaveEditorPage.CheckData(ObjectGuid, iProjectHandle);
							}
							catch
							{
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The boolean argument is passed through to PutLanguageModel as it stands.
		/// </summary>
		void OnCompile(object sender, CompileEventArgs e)
		{
			APEnvironment.LanguageModelMgr.PutLanguageModel(new ETCGlobalVariable(e.ApplicationGuid), true);
		}

		/// <summary>
		/// Validates one master and posts its diagnostics. It clears the master's messages, reads
		/// autoconfig, cycle time, MAC addresses, network names and sync mode from the master
		/// connector and the second-adapter settings from any connector, and then reports sync,
		/// cycle-time and missing-source errors. It also runs the duplicate address check over the
		/// master's slaves. Null or non-master devices are ignored.
		/// </summary>
		public static void CheckData(IDeviceObject masterdevice)
		{
			if (masterdevice != null && masterdevice.DeviceIdentification.Type == ETCConstants.MASTER_TYPE)
			{
				UInt32 uiMDA1 = 0;
				UInt32 uiMDA2 = 0;
				bool bSelectNetById = false;
				string sNetId = string.Empty;
				bool bSetSecond = false;
				bool bSelectNetById2 = false;
				bool bAutoConfig = false;

				long lCycleTime = 0;

				string sNetId2 = string.Empty;

				MacAddress macAddress = new MacAddress();


				//Clear all messages 
				ClearMessages(masterdevice.MetaObject.ObjectGuid);

				// Only the connector of MASTER_TYPE with parameters supplies the primary settings;
				// the second-adapter settings are read from whatever connector holds them.
				foreach (IConnector connector in masterdevice.Connectors)
				{
					if (connector.ModuleType == ETCConstants.MASTER_TYPE && connector.HostParameterSet.Count > 0)
					{
						if (connector.HostParameterSet.Contains(ETCConstants.ETC_AUTOCONFIG))
						{
							string autoConfig = connector.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG).Value;
							if (!string.IsNullOrEmpty(autoConfig))
							{
								int iValue;
								int.TryParse(autoConfig, out iValue);
								// Here any nonzero autoconfig value counts as automatic, unlike
								// the bit-0 test used for manual FMMU configuration.
								bAutoConfig = iValue != 0;
							}
						}

						if(connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_CYCLETIME))
							long.TryParse(connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_CYCLETIME).Value, out lCycleTime);
						
						if (connector.HostParameterSet.Contains(ETCConstants.ETC_MACADR1))
						{
							string sValue = connector.HostParameterSet.GetParameter(ETCConstants.ETC_MACADR1).Value;
							if (sValue != null && sValue != "")
							{
								uint.TryParse(sValue, out uiMDA1);
							}
						}
						if (connector.HostParameterSet.Contains(ETCConstants.ETC_MACADR2))
						{
							string sValue = connector.HostParameterSet.GetParameter(ETCConstants.ETC_MACADR2).Value;
							if (sValue != null && sValue != "")
							{
								uint.TryParse(sValue, out uiMDA2);
							}
						}
						if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_NETWORKNAME))
						{
							string sValue = connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_NETWORKNAME).Value;
							if (!string.IsNullOrEmpty(sValue))
							{
								sNetId = sValue.Replace("\"", "").Replace("'", "");
							}
						}
						if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SELECTNETWORKBYNAME))
						{
							string sValue = connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SELECTNETWORKBYNAME).Value;
							if (!string.IsNullOrEmpty(sValue))
							{
								Boolean.TryParse(sValue, out bSelectNetById);
							}
						}
						if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCMODE))
						{
							IParameter param = connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCMODE);
							if (!string.IsNullOrEmpty(param.Value))
							{
								uint uiSyncMode;
								uint.TryParse(param.Value, out uiSyncMode);
								// Sync mode 2 requires the connector, as IIoProvider, to pass
								// ETCHelper.CheckExternalSyncMode; otherwise an error is posted.
								if (uiSyncMode == 2)
								{
									if (!ETCHelper.CheckExternalSyncMode(connector as IIoProvider))
									{
										string sMessage = Strings.ErrorNoExternalSync;
										sMessage = masterdevice.DeviceInfo.Name + " : " + sMessage;
										EtherCATMessage message = new EtherCATMessage(sMessage, Severity.Error, masterdevice.MetaObject.ObjectGuid);
										AddMessage(masterdevice.MetaObject.ObjectGuid, message);
									}
								}
							}
						}
					}
					// The second-adapter values are read only when that adapter is enabled; a
					// failed parse leaves it disabled.
					if(connector.HostParameterSet.Contains(ETCConstants.ETC_ENABLESECONDADAPTER))
					{
						bool.TryParse(connector.HostParameterSet.GetParameter(ETCConstants.ETC_ENABLESECONDADAPTER).Value, out bSetSecond);

						if (bSetSecond)
						{
							if (connector.HostParameterSet.Contains(ETCConstants.ETC_SECONDMACADR))
							{
								string sMacId = connector.HostParameterSet.GetParameter(ETCConstants.ETC_SECONDMACADR).Value;
								if(!string.IsNullOrEmpty(sMacId))
								{
									macAddress.SetMacAddress(PrmDataUtil.ConvertStringToArray(sMacId, 6));
								}
							}
							if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SECONDSELECTNETWORKBYNAME))
							{
								string sId = connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SECONDSELECTNETWORKBYNAME).Value;
								if(!string.IsNullOrEmpty(sId))
								{
									Boolean.TryParse(sId, out bSelectNetById2);
								}
							}
							if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SECONDNETWORKNAME))
							{
								string sId = connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SECONDNETWORKNAME).Value;
								if(!string.IsNullOrEmpty(sId))
								{
									sNetId2 = sId.Replace("'", "").Replace("\"", "");
								}
							}
						}
					}
				}

				// Duplicate station alias, address and IP checks run for slaves of this master
				// only, and optional-device warnings are issued when autoconfig is off.
				CheckAliasFQuameVikAddress(masterdevice.MetaObject.ProjectHandle, masterdevice.MetaObject.ObjectGuid, bAutoConfig);

				// The bus cycle time comes from the device's GetBusTaskCycleTime extension
				// function, called with an empty Input document and parsed as Int32. Error when
				// the bus time exceeds the task cycle, or when both are nonzero and the task cycle
				// is not a multiple of it: bus 1000 with cycle 4000 passes, 2500 fails (remainder
				// 500), and 500 fails the first test.
				if (!EtherCATAdaption.SkipTaskCycleTimeChecks && masterdevice is IGenericInterfaceExtensionProvider && (masterdevice as IGenericInterfaceExtensionProvider).IsFunctionAvailable("GetBusTaskCycleTime"))
				{
					XmlDocument document = new XmlDocument();
					document.AppendChild(document.CreateElement("Input"));
					long iResult =  System.Xml.XmlConvert.ToInt32((masterdevice as IGenericInterfaceExtensionProvider).CallFunction("GetBusTaskCycleTime", document).DocumentElement.InnerText);
					bool bError = false;
					if(iResult > lCycleTime)
						bError = true;
					if(!bError && iResult != 0 && lCycleTime != 0 && lCycleTime % iResult != 0)
						bError = true; 
					if (bError)
					{
						string sMessage = Strings.ErrorTaskCycleTime;
						sMessage = masterdevice.DeviceInfo.Name + " : " + sMessage;
						EtherCATMessage message = new EtherCATMessage(sMessage, Severity.Error, masterdevice.MetaObject.ObjectGuid);
						AddMessage(masterdevice.MetaObject.ObjectGuid, message);
					}
				}

				// Warning when no MAC is set and selection by name is off, or when selection by
				// name is on with an empty name; MAC halves 0 and 0 with selection off warn.
				if ((uiMDA1 == 0 && uiMDA2 == 0 && !bSelectNetById) || (bSelectNetById && string.IsNullOrEmpty(sNetId)))
				{
					string sMessage = Strings.ErrorSetSourceMacID;
					sMessage = masterdevice.DeviceInfo.Name + " : " + sMessage;
					EtherCATMessage message = new EtherCATMessage(sMessage, Severity.Warning, masterdevice.MetaObject.ObjectGuid);
					AddMessage(masterdevice.MetaObject.ObjectGuid, message);
				}

				if (bSetSecond)
				{

					// The same rule for the second adapter, using the two dwords of its parsed MAC
					// address.
					if ((macAddress.FirstDWord == 0 && macAddress.SecondDWord == 0 && !bSelectNetById2) || (bSelectNetById2 && string.IsNullOrEmpty(sNetId2)))
					{
						string sMessage = Strings.ErrorSetSourceMacID;
						sMessage = masterdevice.DeviceInfo.Name + " : " + sMessage;
						EtherCATMessage message = new EtherCATMessage(sMessage, Severity.Warning, masterdevice.MetaObject.ObjectGuid);
						AddMessage(masterdevice.MetaObject.ObjectGuid, message);
					}
				}
			}
		}

		/// <summary>
		/// Get ObjectGuid of the device application in which the host is
		/// </summary>
		/// <param name="hostGuid">Guid of Host device object</param>
		/// <returns>ObjectGuid of the device application</returns>
		static internal Guid GetIoApplication(Guid hostGuid)
		{
			// Works on the primary project regardless of the project the host belongs to.
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				IMetaObjectStub hostStub = GetHostStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, hostGuid);
				if (hostStub != null)
				{
					IMetaObject resultObject = APEnvironment.ObjectMgr.GetObjectToRead(hostStub.ProjectHandle, hostStub.ObjectGuid);
					if (resultObject != null && resultObject.Object is IDeviceObject2)
					{
						IDriverInfo5 driverInfo = (resultObject.Object as IDeviceObject2).DriverInfo as IDriverInfo5;
						if (driverInfo != null)
						{
							Guid ioApplicationGuid = driverInfo.IoApplication;
							// Only the ancestors of the IO application are tested, never the IO
							// application itself.
							if (APEnvironment.ObjectMgr.ExistsObject(hostStub.ProjectHandle, ioApplicationGuid))
							{
								//IO application might be an instance of the device application but also a plc resource, etc.
								IMetaObjectStub deviceApplicationObject = APEnvironment.ObjectMgr.GetMetaObjectStub(hostStub.ProjectHandle, ioApplicationGuid);
								while (deviceApplicationObject != null && deviceApplicationObject.ParentObjectGuid != Guid.Empty)
								{
									deviceApplicationObject = APEnvironment.ObjectMgr.GetMetaObjectStub(hostStub.ProjectHandle, deviceApplicationObject.ParentObjectGuid); //walk up the chain to find the device appplication
									if (typeof(IDeviceApplication).IsAssignableFrom(deviceApplicationObject.ObjectType))
									{
										return deviceApplicationObject.ObjectGuid;
									}
								}
							}
							// When no device application is found above it, or when the IO
							// application does not exist, its GUID is returned unchanged.
							return ioApplicationGuid;
						}
					}
				}
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Add a message
		/// </summary>
		/// <param name="hostGuid">Host device object object guid</param>
		/// <param name="message">Message to add</param>
		static internal void AddMessage(Guid hostGuid, IMessage message)
		{
			// With device-manager message storage, messages are keyed by IO application, host and
			// this class's TypeGuid; otherwise they go to the shared EtherCAT category and the
			// host is not part of the key.
			if (APEnvironment.DeviceMgr is IDeviceManagerMessageStorage)
			{
				(APEnvironment.DeviceMgr as IDeviceManagerMessageStorage).AddMessage(ETCNotification.GetIoApplication(hostGuid), hostGuid, TypeGuid, message);
			}
			else
			{
				// In the fallback storage the host GUID plays no part.
				APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, message);
			}
		}

		/// <summary>
		/// Clear the messages
		/// </summary>
		/// <param name="hostGuid">Host device object object guid</param>
		static internal void ClearMessages(Guid hostGuid)
		{
			// Same routing as AddMessage.
			if (APEnvironment.DeviceMgr is IDeviceManagerMessageStorage)
			{
				(APEnvironment.DeviceMgr as IDeviceManagerMessageStorage).ClearMessages(ETCNotification.GetIoApplication(hostGuid), hostGuid, TypeGuid);
			}
			else
			{
				// In the fallback storage this clears the whole EtherCAT category, i.e. the
				// messages of every master.
				APEnvironment.MessageStorage.ClearMessages(EtherCATMessageCategory.Instance);
			}
		}

		/// <summary>
		/// Checks whether a master device is opened and checks it
		/// </summary>
		public void CheckData()
		{
			// Checks every visible master that sits in the same object tree as the primary
			// project's active application.
			int iProjectHandle = -1;
			if (APEnvironment.Engine.Projects.PrimaryProject != null)	
				iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			if(iProjectHandle >= 0)
			{
				// Nothing is checked when there is no active application, so errors are shown only
				// for devices under it.
				IMetaObjectStub activeStub = GetHostStub(iProjectHandle, APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);
				if (activeStub == null) 
					return; // show errors only for devices in the active application
				foreach (Guid orignalGuid in APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle))
				{
					IMetaObjectStub hostStub = GetHostStub(iProjectHandle, orignalGuid);
					// Objects are compared by the root of their tree, so everything below the
					// active application's root is included.
					if (activeStub.ObjectGuid != hostStub.ObjectGuid) 
						continue;
				
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, orignalGuid);
					// Objects hidden by type or by any hidden-object adorner are skipped.
					if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) && 
							!typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType) &&
							!APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)))
					{
						bool bMaster = true;
						ETCHelper.CheckDeviceProperties(mos, ref bMaster, ETCConstants.MASTER_TYPE);
						if (bMaster)
						{
							IMetaObject resultObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, orignalGuid);
							if (resultObject != null && typeof(IDeviceObject).IsAssignableFrom(resultObject.Object.GetType()))
								CheckData((IDeviceObject)resultObject.Object);
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs before a modification: CheckModuleChange queues with bRequest true, and
		/// CheckSafetyChange remembers mapping targets in _guidLastRequest for the change event
		/// that follows.
		/// </summary>
		private void ObjectMgr_ObjectModificationRequested(object sender, ObjectCancelEventArgs e)
		{
			CheckModuleChange(e.ProjectHandle, e.ObjectGuid, true);
			CheckSafetyChange(e.ProjectHandle, e.ObjectGuid, true);
		}

		/// <summary>
		/// Static switch that suppresses OnObjectModified and structure-change processing for every
		/// instance while set.
		/// </summary>
		internal static bool SkipModifiedEvent
		{
			get { return _bSkipModifiedEvent; }
			set { _bSkipModifiedEvent = value; }
		}
		private static bool _bSkipModifiedEvent = false;

		/// <summary>
		/// After a modification: a device re-checks its master, a task object re-checks all masters
		/// of the active application, and then the modular, slave and safety checks run with
		/// bRequest false.
		/// </summary>
		private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			if (_bSkipModifiedEvent)
				return;
			if (APEnvironment.ObjectMgr.ExistsObject(e.ProjectHandle, e.ObjectGuid))
			{
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
				if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
				{
					IMetaObject masterMetaObject = ETCNotification.GetMaster(e.ProjectHandle, e.ObjectGuid);
					if (masterMetaObject != null)
						CheckData(masterMetaObject.Object as IDeviceObject);
				}
				// Task changes can affect the cycle-time check of every master, hence the full
				// re-check.
				if (typeof(ITaskObject).IsAssignableFrom(metaObjectStub.ObjectType))
				{
					this.CheckData();
				}
				// These run for every existing object; each check filters the object types it
				// cares about.
				CheckModuleChange(e.ProjectHandle, e.ObjectGuid, false);
				this.CheckData(e.ProjectHandle, e.ObjectGuid);
				CheckSafetyChange(e.ProjectHandle, e.ObjectGuid, false);
			}
		}

		/// <summary>
		/// Rebuilds the PDOs and copy descriptors of one safety node. The node's product code picks
		/// the EL69xx variant. When a connector of ModuleType 1067 exists, connection PDOs are
		/// derived from the PDOs of the physical devices mapped to the node's logical devices, plus
		/// standard-variable PDOs and fixed status PDOs. Otherwise byte-array PDOs are built from a
		/// list parameter of each logical device. Finally the result is compared with the node's
		/// stored configuration and written only when it differs.
		/// </summary>
		internal void CalcSafetyNode(int nProjectHandle, Guid objectGuid)
		{
			// Sync manager numbers given to the generated output (RX) and input (TX) PDOs.
			const int OUTPUTSPDO = 2;
			const int INPUTSPDO = 3;

			// Object directories parsed from device XML are cached per device identification, so
			// each description is read at most once per call.
			LDictionary<IDeviceIdentification, ArrayList> dictModuleIdentsToPDO = new LDictionary<IDeviceIdentification, ArrayList>();

			IMetaObjectStub stubSafety = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			if (typeof(IDeviceObject).IsAssignableFrom(stubSafety.ObjectType) && stubSafety != null && _logicalDeviceBuffer != null)
			{
				uint uiSlaveAddress = 0;
				uint uiSlaveConfiguredAddress = 0;
				List<CopyFQuameVikData> listDataCopy = new List<CopyFQuameVikData>();
				ArrayList allPdoItems = new ArrayList();
				LList<long> listPdoIn = new LList<long>();
				LList<long> listPdoOut = new LList<long>();
				uint uiTotalByteSizeTx = 0;
				uint uiTotalByteSizeRx = 0;
				bool bSafetyConnectorFound = false;
				// EL6900 is the default variant when no product code overrides it.
				EL69xx type = EL69xx.EL6900;

				IMetaObject stubSlave = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
				foreach (IConnector connector in (stubSlave.Object as IDeviceObject).Connectors)
				{
					// A connector of ModuleType 1067 selects the connection-PDO path further down.
					if (connector.ModuleType == 1067)
						bSafetyConnectorFound = true;

					if (connector.HostParameterSet.Contains(ETCConstants.ETC_PRODUCTCODESLAVE))
					{
						if (connector.ModuleType == ETCConstants.SLAVE_TYPE)
							(connector as IIoProvider).GetModuleAddress(out uiSlaveAddress, out uiSlaveConfiguredAddress);

						IParameter param = connector.HostParameterSet.GetParameter(ETCConstants.ETC_PRODUCTCODESLAVE);
						uint uiValue;
						// The upper 16 bits of the product code are compared as decimal numbers; a
						// value of (6910 << 16) | 5 selects EL6910.
						if (!string.IsNullOrEmpty(param.Value) && uint.TryParse(param.Value, out uiValue))
						{
							if ((uiValue >> 16) == 6910)
								type = EL69xx.EL6910;
							if ((uiValue >> 16) == 1960)
								type = EL69xx.EK1960;
						}
					}
				}
   
				if (bSafetyConnectorFound)
				{
					Dictionary<Guid, Guid> dictLogicalToDevice = new Dictionary<Guid, Guid>();
					bool bFoundAppplication = false;
					//check new 2.0 logic
					//find application of plcontroller
					foreach (Guid plagueGuid in stubSlave.SubObjectGuids )
					{
						// The safety application is searched under a plc logic child of the node;
						// finding one disables the older lookup through the logical device buffer.
						IMetaObjectStub plagueStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, plagueGuid);
						if (typeof(IPlcLogicObject).IsAssignableFrom(plagueStub.ObjectType))
						{
							foreach (Guid appGuid in plagueStub.SubObjectGuids)
							{
								IMetaObjectStub appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, appGuid);
								if (typeof(IEtherCATSafetyApplication).IsAssignableFrom(appStub.ObjectType))
								{
									bFoundAppplication = true;
									IEtherCATSafetyApplication safetyApp = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle,
										appGuid).Object as IEtherCATSafetyApplication;
									// Each logical IO's mapped devices decide the result: a mapped
									// device object becomes a connection partner, while a mapped
									// logical GVL contributes the logical device's channel bit
									// sizes as standard variables.
									Guid[] logicalDevGuids = safetyApp.GetLogicalIOs();
									if (logicalDevGuids != null && logicalDevGuids.Length > 0)
									{
										#region 2.0
										foreach (Guid guidLogical in logicalDevGuids)
										{
											IMetaObject objectLogical = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidLogical);
											if (objectLogical.Object is ILogicalDevice)
											{
												ILogicalDevice logical = objectLogical.Object as ILogicalDevice;
												if (logical.MappedDevices != null)
												{
													foreach (IMappedDevice mapped in logical.MappedDevices)
													{
														if (mapped.IsMapped)
														{
															IMetaObject objectMapped = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, mapped.GetMappedDevice);
															if (objectMapped.Object is IDeviceObject)
															{
																// Keyed by the logical device, so each logical
																// device supplies one connection partner.
																dictLogicalToDevice.Add(guidLogical, objectMapped.ObjectGuid);
															}
															// Asynchronous inputs become standard out variables;
															// synchronous inputs and outputs become standard in
															// variables.
															if (objectMapped.Object is ILogicalGVLObject)
															{
																foreach (IConnector connector in (objectLogical.Object as IDeviceObject).Connectors)
																{
																	foreach (IParameter param in connector.HostParameterSet)
																	{
																		if (param.ChannelType == ChannelType.AsynchronousInputs)
																		{
																			listPdoIn.Add((param as IDataElement).GetBitSize());
																		}
																		if (param.ChannelType == ChannelType.SynchronousInputs || param.ChannelType == ChannelType.SynchronousOutputs)
																		{
																			listPdoOut.Add((param as IDataElement).GetBitSize());
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
										#endregion
									}
								}
							}
						}
					}

					// Only apply the pre 2.0 logic if plc logic object / application were not found
					if( !bFoundAppplication)
					{
						// Older lookup: logical devices in the buffer whose safety node is this
						// node.
						foreach (Guid guid in _logicalDeviceBuffer.DeviceGuids)
						{
							IMetaObjectStub stubEl6900 = GetMosEL6900(nProjectHandle, guid);
							if (stubEl6900 != null && stubEl6900.ObjectGuid == stubSafety.ObjectGuid)
							{
								IMetaObject object1 = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
								if (object1.Object is ILogicalDevice)
								{
									ILogicalDevice logical = object1.Object as ILogicalDevice;
									if (logical.MappedDevices != null)
									{
										foreach (IMappedDevice mapped in logical.MappedDevices)
										{
											if (mapped.IsMapped)
											{
												IMetaObject objectMapped = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, mapped.GetMappedDevice);
												if (objectMapped.Object is IDeviceObject)
												{
													foreach (IConnector connector in (objectMapped.Object as IDeviceObject).Connectors)
													{
														// A mapped device is recorded once for each of its
														// device-role connectors.
														if (connector.ConnectorRole == ConnectorRole.Device)
														{
															dictLogicalToDevice.Add(guid, objectMapped.ObjectGuid);
														}
													}
												}
												if (objectMapped.Object is ILogicalGVLObject)
												{
													foreach (IConnector connector in (object1.Object as IDeviceObject).Connectors)
													{
														foreach (IParameter param in connector.HostParameterSet)
														{
															if (param.ChannelType == ChannelType.AsynchronousInputs)
															{
																listPdoIn.Add((param as IDataElement).GetBitSize());
															}
															if (param.ChannelType == ChannelType.SynchronousInputs || param.ChannelType == ChannelType.SynchronousOutputs)
															{
																listPdoOut.Add((param as IDataElement).GetBitSize());
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}

					// Connection counters across all mapped devices; each connection adds 0x10 to
					// the entry indexes of its PDOs.
					if (dictLogicalToDevice.Count > 0)
					{
						uint uiRxConnection = 0;
						uint uiTxConnection = 0;
						foreach (KeyValuePair<Guid, Guid> kvp in dictLogicalToDevice)
						{
							IMetaObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, kvp.Value);
							if (deviceObject.Object is ILogicalDevice)
							{
								uint module = 0;
								ILogicalDevice logicalDevice = deviceObject.Object as ILogicalDevice;
								if (logicalDevice.MappedDevices.Count > 0)
								{
									// For a module, its position is found by counting, in
									// connector and adapter order, the preceding modules of its
									// parent that are not excluded and have mapped devices.
									if ((deviceObject.Object as IDeviceObject).DeviceIdentification.Type == ETCConstants.MODULE_TYPE
										&& APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, deviceObject.ParentObjectGuid))
									{
										//Find which connector uses the logical
										deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, deviceObject.ParentObjectGuid);
										IDeviceObject device = deviceObject.Object as IDeviceObject;
										bool bConncetorFound = false;
										foreach (IConnector devconnector in device.Connectors)
										{
											if (devconnector.ConnectorRole == ConnectorRole.Device)
												continue;
											foreach (IAdapter adapter in devconnector.Adapters)
											{
												foreach (Guid modGuid in adapter.Modules)
												{
													if(modGuid == kvp.Value)
													{
														bConncetorFound = true;
														break;
													}

													IMetaObject modObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, modGuid);
													if (IsExcludedFromBuild(modObj))
														continue;
													if(modObj.Object is ILogicalDevice && (modObj.Object as ILogicalDevice).MappedDevices.Count > 0)
													{
														module++;
													}
												}
												if (bConncetorFound)
													break;
											}
											if (bConncetorFound)
												break;
										}
									}
									else
									{
										// Otherwise the position of the logical device in the
										// mapped device list is used as module number.
										for (uint i = 0; i < logicalDevice.MappedDevices.Count; i++)
										{
											if (logicalDevice.MappedDevices[(int)i].GetMappedDevice == kvp.Key)
											{
												module = i;
												break;
											}
										}	
									}
								}
								uint uiModuleAddress;
								uint uiModuleConfiguredAddress;
								// Each connector of the partner is processed separately, with its
								// own address and its own byte counters.
								foreach (IConnector connector in (deviceObject.Object as IDeviceObject).Connectors)
								{
									uint uiByteSizeRx = 0;
									uint uiByteSizeTx = 0;
									uint uiRxPdoCount = 0;
									uint uiTxPdoCount = 0;

									(connector as IIoProvider).GetModuleAddress(out uiModuleAddress,
										out uiModuleConfiguredAddress);

									LoadSavePDOData loadSavePdo = new LoadSavePDOData();
									ArrayList allPdoModuleItems = new ArrayList();
									loadSavePdo.LoadDataFromConfig(allPdoModuleItems, connector);
									ArrayList objectDirectory = null;

									foreach (PDOITEM pdoItem in allPdoModuleItems)
									{
										uint uiPdoBitSize = 0;
										foreach (PDOITEMENTRY entry in pdoItem.Entry)
										{
											// Entry indexes lose their low 9 bits, swap the 0x6000
											// and 0x7000 ranges, and add 0x10 per connection.
											// 0x6001 becomes 0x6000, then 0x7000, then 0x7020 for
											// the third RX connection.
											if (entry.uiIndex != 0)
											{
												entry.uiIndex &= 0xFE00;
												if ((entry.uiIndex & 0xF000) == 0x6000)
													entry.uiIndex =  (entry.uiIndex & 0x0FFF) | 0x7000;
												else
													entry.uiIndex = (entry.uiIndex & 0x0FFF) | 0x6000;

												if (pdoItem.Type == PDOTYPE.RX)
													entry.uiIndex += uiRxConnection * 0x10;
												else
													entry.uiIndex += uiTxConnection * 0x10;
											}
											uiPdoBitSize += entry.uiSize;
										}


										// A PDO counts as safety when its name, an entry name, or
										// a same-index object in the device's object directory
										// contains "fsoe"; other PDOs only advance the byte
										// counters.
										if (!pdoItem.sName.ToLowerInvariant().Contains("fsoe"))
										{
											bool bMandatoryContainsFsoe = false;
											foreach (PDOITEMENTRY pdoEntry in pdoItem.Entry)
											{
												if (pdoEntry.sName.ToLowerInvariant().Contains("fsoe"))
												{
													bMandatoryContainsFsoe = true;
													break;
												}
											}
											if (!bMandatoryContainsFsoe)
											{
												if (objectDirectory == null)
												{
													IDeviceObject5 device5 = deviceObject.Object as IDeviceObject5;
													if (!dictModuleIdentsToPDO.TryGetValue(device5.DeviceIdentificationNoSimulation, out objectDirectory))
													{
														XMLFileHelper helper = new XMLFileHelper(deviceObject.Object as IDeviceObject);
														objectDirectory = helper.CreateObjectDirectoryFromXML();
														dictModuleIdentsToPDO[device5.DeviceIdentificationNoSimulation] = objectDirectory;
													}
												}
												if (objectDirectory != null)
												{
													foreach (ArrayList listObjects in objectDirectory)
													{
														foreach (SDOITEM item in listObjects)
														{
															if (pdoItem.uiIndex == item.uiIndex && item.sName.ToLowerInvariant().Contains("fsoe"))
															{
																bMandatoryContainsFsoe = true;
																break;
															}
														}
														if (bMandatoryContainsFsoe)
															break;
													}
												}
											}
											// A non-safety PDO at 0x16xx adds to the TX counter
											// and one at 0x1Axx to the RX counter, which keeps the
											// destination offsets of later safety PDOs correct.
											if (!bMandatoryContainsFsoe)
											{
												if ((pdoItem.uiIndex & 0xFE00) == 0x1600)
												{
													uiByteSizeTx += uiPdoBitSize;
												}
												if ((pdoItem.uiIndex & 0xFE00) == 0x1A00)
												{
													uiByteSizeRx += uiPdoBitSize;
												}
												continue;
											}
										}

										// Safety PDOs become fixed and mandatory on the node.
										pdoItem.bFixed = true;
										pdoItem.bMandatory = true;

										// The module's RX PDO at position 0x1600 + module
										// (counting RX PDOs seen so far) becomes an RX connection.
										// It is renamed, gets the connection number as its low
										// index bits, and turns into a TX PDO on the input sync
										// manager.
										if (((pdoItem.uiIndex & 0xFE00) + uiRxPdoCount) == (0x1600 + module))
										{
											pdoItem.sName = string.Format("FQuameVik Connection {0} RxPDO", (uiRxConnection + 1).ToString());
											pdoItem.uiIndex = (pdoItem.uiIndex & 0xFE00) | uiRxConnection;
											allPdoItems.Add(pdoItem);

											pdoItem.bIsLogicalParameter = true;
											pdoItem.iSm = INPUTSPDO;
											pdoItem.Type = PDOTYPE.TX;

											CopyFQuameVikData dataCopy = new CopyFQuameVikData();
											dataCopy.uiSrcInstance = uiSlaveConfiguredAddress;
											// Bit counters are rounded up to bytes: 12 bits give
											// offset (12 + 7) / 8 = 2, and a 48-bit PDO gives a
											// length of 6.
											dataCopy.uiSrcOffset = (uiTotalByteSizeRx + 7) / 8;
											dataCopy.uiDstOffset = (uiByteSizeTx + 7 ) / 8;
											dataCopy.uiDstInstance = uiModuleConfiguredAddress;
											dataCopy.uiByteLength = (uiPdoBitSize + 7) / 8;
											listDataCopy.Add(dataCopy);
											uiTotalByteSizeRx += uiPdoBitSize;
											uiRxConnection += 1;

										}
										// TX counterpart: the module's TX PDO becomes an RX PDO of
										// the node, copied from the module to the node.
										if (((pdoItem.uiIndex & 0xFE00) + uiTxPdoCount) == (0x1A00 + module))
										{
											pdoItem.sName = string.Format("FQuameVik Connection {0} TxPDO", (uiTxConnection + 1).ToString());
											pdoItem.uiIndex = (pdoItem.uiIndex & 0xFE00) | uiTxConnection;
											pdoItem.iSm = OUTPUTSPDO;
											pdoItem.Type = PDOTYPE.RX;

											pdoItem.bIsLogicalParameter = true;
											allPdoItems.Add(pdoItem);

											CopyFQuameVikData dataCopy = new CopyFQuameVikData();
											dataCopy.uiSrcInstance = uiModuleConfiguredAddress;
											dataCopy.uiSrcOffset = (uiByteSizeRx + 7) / 8;
											dataCopy.uiDstOffset = (uiTotalByteSizeTx + 7) / 8;
											dataCopy.uiDstInstance = uiSlaveConfiguredAddress;
											dataCopy.uiByteLength = (uiPdoBitSize + 7) / 8;
											listDataCopy.Add(dataCopy);
											uiTotalByteSizeTx += uiPdoBitSize;
											uiTxConnection += 1;


										}
										// Index blocks swap, keeping the low 9 bits: an RX
										// connection 0 ends as 0x1A00 and a TX connection 1 as
										// 0x1601, matching their new directions.
										if ((pdoItem.uiIndex & 0xFE00) == 0x1600)
										{
											uiByteSizeTx += uiPdoBitSize;
											uiRxPdoCount++;
											pdoItem.uiIndex = (pdoItem.uiIndex & 0x1FF) | 0x1A00;
										}
										else if ((pdoItem.uiIndex & 0xFE00) == 0x1A00)
										{
											uiByteSizeRx += uiPdoBitSize;
											uiTxPdoCount++;
											pdoItem.uiIndex = (pdoItem.uiIndex & 0x1FF) | 0x1600;
										}
									}
								}
							}
						}
					}
					// Standard out variables go into TX PDO 0x1BF0 as entries at 0xF101, one
					// subindex each.
					if (listPdoIn.Count > 0)
					{
						uint uiTxOffset = 0;
						PDOITEM pdoSafetyOut = new PDOITEM();
						pdoSafetyOut.bIsLogicalParameter = true;
						pdoSafetyOut.uiIndex = 0x1BF0;
						pdoSafetyOut.bFixed = true;
						pdoSafetyOut.bMandatory = true;
						pdoSafetyOut.sName = "Standard Out Vars TxPDO";
						pdoSafetyOut.iSm = INPUTSPDO;
						pdoSafetyOut.Type = PDOTYPE.TX;
						for (uint i = 0; i < listPdoIn.Count; i++)
						{
							uint uiSize = (uint)listPdoIn[(int)i];
							PDOITEMENTRY entry = new PDOITEMENTRY();
							entry.uiIndex = 0xF101;
							entry.usSubIndex = (ushort)i;
							entry.uiSize = uiSize;
							// Only 1, 8, 16 and 32 bits get a data type; other sizes keep an empty
							// one.
							switch (uiSize)
							{
								case 1: entry.sDataType = "BOOL"; break;
								case 8: entry.sDataType = "BYTE"; break;
								case 16: entry.sDataType = "WORD"; break;
								case 32: entry.sDataType = "DWORD"; break;
							}
							entry.sName = string.Format("Standard Out Var {0}", i + 1);
							pdoSafetyOut.Entry.Add(entry);
							uiTxOffset += uiSize;
						}
						// Pads to a whole byte: sizes [1, 1, 8] give 10 bits and a 6-bit "---"
						// padding entry.
						if (uiTxOffset % 8 != 0)
						{
							PDOITEMENTRY entry = new PDOITEMENTRY();
							entry.uiIndex = 0;
							entry.usSubIndex = 0;
							entry.uiSize = 8 - (uiTxOffset % 8);
							entry.sDataType = "";
							entry.sName = "---";
							pdoSafetyOut.Entry.Add(entry);
						}
						pdoSafetyOut.iPdoEntryCount = pdoSafetyOut.Entry.Count;
						allPdoItems.Add(pdoSafetyOut);

					}
					// Standard in variables go into RX PDO 0x17F0 with entries at 0xF201, padded
					// the same way.
					if (listPdoOut.Count > 0)
					{
						uint uiRxOffset = 0;
						PDOITEM pdoSafetyIn = new PDOITEM();
						pdoSafetyIn.bIsLogicalParameter = true;
						pdoSafetyIn.uiIndex = 0x17F0;
						pdoSafetyIn.bFixed = true;
						pdoSafetyIn.bMandatory = true;
						pdoSafetyIn.sName = "Standard In Vars RxPDO";
						pdoSafetyIn.iSm = OUTPUTSPDO;
						pdoSafetyIn.Type = PDOTYPE.RX;
						for (uint i = 0; i < listPdoOut.Count; i++)
						{
							uint uiSize = (uint)listPdoOut[(int)i];
							PDOITEMENTRY entry = new PDOITEMENTRY();
							entry.uiIndex = 0xF201;
							entry.usSubIndex = (ushort)i;
							entry.uiSize = uiSize;
							switch (uiSize)
							{
								case 1: entry.sDataType = "BOOL"; break;
								case 8: entry.sDataType = "BYTE"; break;
								case 16: entry.sDataType = "WORD"; break;
								case 32: entry.sDataType = "DWORD"; break;
							}
							entry.sName = string.Format("Standard In Var {0}", i);
							pdoSafetyIn.Entry.Add(entry);
							uiRxOffset += uiSize;
						}
						if (uiRxOffset % 8 != 0)
						{
							PDOITEMENTRY entry = new PDOITEMENTRY();
							entry.uiIndex = 0;
							entry.usSubIndex = 0;
							entry.uiSize = 8 - (uiRxOffset % 8);
							entry.sDataType = "";
							entry.sName = "---";
							pdoSafetyIn.Entry.Add(entry);
						}
						pdoSafetyIn.iPdoEntryCount = pdoSafetyIn.Entry.Count;
						allPdoItems.Add(pdoSafetyIn);

					}
					// The default variant also gets a fixed control PDO and a fixed status PDO.
					if (type == EL69xx.EL6900)
					{
						#region EL6900
						PDOITEM item = new PDOITEM();
						item.uiIndex = 0x17FF;
						item.bFixed = true;
						item.bMandatory = true;
						item.sName = "DEVICE Outputs";
						item.iSm = OUTPUTSPDO;
						item.Type = PDOTYPE.RX;

						PDOITEMENTRY entryI = new PDOITEMENTRY();
						entryI.uiIndex = 0xF201;
						entryI.usSubIndex = 1;
						entryI.uiSize = 16;
						entryI.sDataType = "UINT";
						entryI.sName = "Control";
						item.Entry.Add(entryI);

						item.iPdoEntryCount = item.Entry.Count;
						allPdoItems.Add(item);

						item = new PDOITEM();
						// The status entries total 3+4+1+1+1+4+1+1 = 16 bits, so the PDO fills
						// exactly two bytes.
						item.uiIndex = 0x1BFF;
						item.bFixed = true;
						item.bMandatory = true;
						item.sName = "DEVICE Inputs";
						item.iSm = INPUTSPDO;
						item.Type = PDOTYPE.TX;

						entryI = new PDOITEMENTRY();
						entryI.uiIndex = 0xF100;
						entryI.usSubIndex = 1;
						entryI.uiSize = 3;
						entryI.sDataType = "BOOL";
						entryI.sName = "Safety Project State";
						item.Entry.Add(entryI);

						entryI = new PDOITEMENTRY();
						entryI.uiIndex = 0;
						entryI.usSubIndex = 0;
						entryI.uiSize = 4;
						entryI.sDataType = "";
						entryI.sName = "---";
						item.Entry.Add(entryI);

						entryI = new PDOITEMENTRY();
						entryI.uiIndex = 0xF100;
						entryI.usSubIndex = 8;
						entryI.uiSize = 1;
						entryI.sDataType = "BOOL";
						entryI.sName = "Login State";
						item.Entry.Add(entryI);

						entryI = new PDOITEMENTRY();
						entryI.uiIndex = 0xF100;
						entryI.usSubIndex = 9;
						entryI.uiSize = 1;
						entryI.sDataType = "BOOL";
						entryI.sName = "Input Size Mismatch";
						item.Entry.Add(entryI);

						entryI = new PDOITEMENTRY();
						entryI.uiIndex = 0xF100;
						entryI.usSubIndex = 10;
						entryI.uiSize = 1;
						entryI.sDataType = "BOOL";
						entryI.sName = "Output Size Mismatch";
						item.Entry.Add(entryI);

						entryI = new PDOITEMENTRY();
						entryI.uiIndex = 0;
						entryI.usSubIndex = 0;
						entryI.uiSize = 4;
						entryI.sDataType = "";
						entryI.sName = "---";
						item.Entry.Add(entryI);

						entryI = new PDOITEMENTRY();
						entryI.uiIndex = 0x1800;
						entryI.usSubIndex = 7;
						entryI.uiSize = 1;
						entryI.sDataType = "BOOL";
						entryI.sName = "TxPDO Toggle";
						item.Entry.Add(entryI);

						entryI = new PDOITEMENTRY();
						entryI.uiIndex = 0x1800;
						entryI.usSubIndex = 9;
						entryI.uiSize = 1;
						entryI.sDataType = "BOOL";
						entryI.sName = "TxPDO State";
						item.Entry.Add(entryI);
						item.iPdoEntryCount = item.Entry.Count;

						allPdoItems.Add(item);
						#endregion
					}
				}
				else
				{
					// Path without the 1067 connector: connection sizes come from a list parameter
					// of each mapped logical device, sorted by the list's first value.
					SortedDictionary<uint, KeyValuePair<Guid, List<uint>>> dictValues = new SortedDictionary<uint,KeyValuePair<Guid,List<uint>>>();
					foreach (Guid guid in _logicalDeviceBuffer.DeviceGuids)
					{
						IMetaObjectStub stubEl6900 = GetMosEL6900(nProjectHandle, guid);
						if (stubEl6900 != null && stubEl6900.ObjectGuid == stubSafety.ObjectGuid)
						{
							IMetaObject object1 = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
							if (object1.Object is ILogicalDevice)
							{
								ILogicalDevice logical = object1.Object as ILogicalDevice;
								if (logical.MappedDevices != null)
								{
									foreach (IMappedDevice mapped in logical.MappedDevices)
									{
										if (mapped.IsMapped)
										{
											foreach(IConnector con in (object1.Object as IDeviceObject).Connectors)
											{
												// The parameter value is read as a bracketed comma
												// list of unsigned numbers, e.g. "[4,1,16,8]" gives
												// [4, 1, 16, 8]; unparsable items are dropped, and
												// the first list for a given first value wins.
												IParameter param = con.HostParameterSet.GetParameter(1879048216);
												if(param != null)
												{
													string[] splitstrings = param.Value.Replace("[","").Replace("]","").Split(',');
													if(splitstrings.Length > 0)
													{
														List<uint> values = new List<uint>();
														foreach(string str in splitstrings)
														{
															uint val;
															if (uint.TryParse(str, out val))
																values.Add(val);
														}

														if (values.Count > 0 && !dictValues.ContainsKey(values[0]))
															dictValues.Add(values[0], new KeyValuePair<Guid,List<uint>>(mapped.GetMappedDevice, values));
													}
												}
											}
										}
									}
								}
							}
						}
					}
					if (dictValues.Count > 0)
					{
						uint uiTxPdoIndex = 0;
						uint uiRxPdoIndex = 0;
						LDictionary<Guid, long[]> guidCons = new LDictionary<Guid, long[]>(); 
						foreach (KeyValuePair<Guid, List<uint>> kvp in dictValues.Values)
						{
							IMetaObject deviceObject= APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, kvp.Key);

							bool hasChanel = deviceObject.Object is IDeviceObject;
							uint uiSizeRx = 0,uiSizeTx = 0;
							// Values 2 and 3 are bit sizes rounded up to bytes: 16 gives 2 and 12
							// gives 2. Lists shorter than four give size 0.
							if (kvp.Value.Count >= 4)
							{
								uiSizeRx = (kvp.Value[2] + 7) / 8;
								uiSizeTx = (kvp.Value[3] + 7) / 8;
							}
							if (hasChanel)
							{
								uint uiSlaveAddressMdevTX = 0;
								
								uint uiRByteSizeRx = 0, uiRByteSizeTx = 0;

								// With six or more values the partner's offsets are given in bits
								// and divided by 8. Otherwise they are derived from the partner's
								// channel parameters.
								if (kvp.Value.Count >= 6)
								{
									uiRByteSizeTx = kvp.Value[4] / 8;
									uiRByteSizeRx = kvp.Value[5] / 8;
								}
								else
								{
									foreach (IConnector connector in (deviceObject.Object as IDeviceObject).Connectors)
									{
										// The offset is the bit position of the first logical
										// parameter at or after the last position used for this
										// partner; guidCons advances that position so a second
										// connection to the same partner starts after the first.
										if (connector.HostParameterSet.Count > 0)
										{
											long[] values;
											if (!guidCons.TryGetValue(kvp.Key, out values))
												values = new long[2];
											long sumRx = 0;
											long sumTx = 0;
											long lLogicalInputs = -1;
											long lLogicalOutputs = -1;
											foreach (IParameter9 param in connector.HostParameterSet)
											{
												switch (param.ChannelType)
												{
													case ChannelType.AsynchronousInputs:
														long lTmp = (param as IDataElement).GetBitSize();
														if (sumRx >= values[0] && param.LogicalParameter && lLogicalInputs < 0)
														{
															lLogicalInputs = sumRx;
														}
														sumRx += lTmp;
														break;
													case ChannelType.SynchronousInputs:
													case ChannelType.SynchronousOutputs:
														lTmp = (param as IDataElement).GetBitSize();
														if (sumTx >= values[1] && param.LogicalParameter && lLogicalOutputs < 0)
														{
															lLogicalOutputs = sumTx;
														}
														sumTx += lTmp;
														break;
												}
											}
											// The first connector that yields an offset ends the
											// search.
											if (lLogicalOutputs > 0 || lLogicalInputs > 0)
											{
												guidCons[kvp.Key] = new long[] { lLogicalInputs + uiSizeRx * 8, lLogicalOutputs + uiSizeTx * 8 };
												uiRByteSizeTx = (uint)(lLogicalInputs / 8);
												uiRByteSizeRx = (uint)(lLogicalOutputs / 8);
												break;
											}
										}
									}																		
								}

								//find device slave
								foreach (IConnector connector in (deviceObject.Object as IDeviceObject).Connectors)
								{
									if (connector.ConnectorRole == ConnectorRole.Device)
									{
										uint uisa;
										(connector as IIoProvider).GetModuleAddress(out uisa, out uiSlaveAddressMdevTX);
									}
								}

								#region 2.0
								// Two copy descriptors per connection: node to partner for the TX
								// size and partner to node for the RX size; the node offsets on
								// this path are running byte totals.
								CopyFQuameVikData dataCopy = new CopyFQuameVikData();
								dataCopy.uiSrcInstance = uiSlaveConfiguredAddress;
								dataCopy.uiSrcOffset = uiTotalByteSizeRx;
								dataCopy.uiDstOffset = uiRByteSizeRx;
								dataCopy.uiDstInstance = uiSlaveAddressMdevTX;
								dataCopy.uiByteLength = uiSizeTx;
								listDataCopy.Add(dataCopy);

								CopyFQuameVikData dataCopy1 = new CopyFQuameVikData();
								dataCopy1.uiSrcInstance = uiSlaveAddressMdevTX;
								dataCopy1.uiSrcOffset = uiRByteSizeTx;
								dataCopy1.uiDstOffset = uiTotalByteSizeTx;

								dataCopy1.uiDstInstance = uiSlaveConfiguredAddress;
								dataCopy1.uiByteLength = uiSizeRx;
								listDataCopy.Add(dataCopy1);
								#endregion
							}
							// The totals advance even when the partner is not a device, keeping
							// later connections at their positions.
							uiTotalByteSizeRx += uiSizeTx;
							uiTotalByteSizeTx += uiSizeRx;
							// Each nonzero size gets a byte-array PDO. Size 3 at connection index
							// 1 gives PDO 0x1601 with entry 0x7010, 24 bits, ARRAY [0..2] OF BYTE.
							if (uiSizeRx > 0)
							{
								PDOITEM pri = new PDOITEM();
								pri.bIsLogicalParameter = true;
								pri.uiIndex = (uint)(0x1600 + uiRxPdoIndex);
								pri.bFixed = true;
								pri.bMandatory = true;
								pri.sName = "RxPDO " + deviceObject.Name;
								pri.iSm = OUTPUTSPDO;
								pri.Type = PDOTYPE.RX;

								PDOITEMENTRY peri = new PDOITEMENTRY();
								peri.uiIndex = 0x7000 + uiRxPdoIndex * 0x10;
								peri.usSubIndex = 0;
								peri.uiSize = uiSizeRx * 8;
								peri.sDataType = string.Format("ARRAY [0..{0}] OF BYTE", uiSizeRx - 1);
								peri.sName = string.Format("Var Rx {0}", uiRxPdoIndex + 1);
								pri.Entry.Add(peri);
								pri.iPdoEntryCount = pri.Entry.Count;

								allPdoItems.Add(pri);
								uiRxPdoIndex++;
							}
							if (uiSizeTx > 0)
							{
								PDOITEM pro = new PDOITEM();
								pro.bIsLogicalParameter = true;
								pro.uiIndex = (uint)(0x1A00 + uiTxPdoIndex);
								pro.bFixed = true;
								pro.bMandatory = true;
								pro.sName = "TxPDO " + deviceObject.Name;
								pro.iSm = INPUTSPDO;
								pro.Type = PDOTYPE.TX;

								PDOITEMENTRY peri = new PDOITEMENTRY();
								peri.uiIndex = 0x6000 + uiTxPdoIndex * 0x10;
								peri.usSubIndex = 0;
								peri.uiSize = uiSizeTx * 8;
								peri.sDataType = string.Format("ARRAY [0..{0}] OF BYTE", uiSizeTx - 1);
								peri.sName = string.Format("Var Tx {0}", uiTxPdoIndex + 1);
								pro.Entry.Add(peri);
								pro.iPdoEntryCount = pro.Entry.Count;

								allPdoItems.Add(pro);
								uiTxPdoIndex++;
							}
						}
					}
				}

				#region write FQuameVik configuration
				{
					// Loads the node's stored PDOs and compares its stored copy data with the new
					// descriptors.
					LoadSavePDOData loadSavePdoData = new LoadSavePDOData();
					ArrayList listInitCommands = new ArrayList();
					bool bCopyDataChanged = false;
					foreach (IConnector connector in (stubSlave.Object as IDeviceObject).Connectors)
					{
						loadSavePdoData.LoadDataFromConfig(listInitCommands, connector);

						if( connector.HostParameterSet.Contains(ETCConstants.ETC_FSOE_COPYDATA) )
						{
							IParameter param = connector.HostParameterSet.GetParameter(ETCConstants.ETC_FSOE_COPYDATA);
							if( param != null )
							{
								// Copy data is unchanged only when the count matches and all five
								// fields of every element equal the new values as strings; a
								// missing parameter counts as changed.
								if(param.SubElements.Count == listDataCopy.Count )
								{
									for (int iCount = 0; iCount < listDataCopy.Count; iCount++)
									{
										CopyFQuameVikData data = listDataCopy[iCount];
										IDataElement d = (IDataElement)param.SubElements[iCount];
										if (d.SubElements["SrcInstance"].Value != data.uiSrcInstance.ToString() ||
											d.SubElements["DstInstance"].Value != data.uiDstInstance.ToString() ||
											d.SubElements["SrcOffset"].Value != data.uiSrcOffset.ToString() ||
											d.SubElements["DstOffset"].Value != data.uiDstOffset.ToString() ||
											d.SubElements["Length"].Value != data.uiByteLength.ToString() )
										{
											bCopyDataChanged = true;
										}
									}
								}
								else
								{
									bCopyDataChanged = true;
								}
							}
						}
						else
						{
							bCopyDataChanged = true;
						}


						// For EK1960 the node's own non-fsoe PDOs at 0x1601, 0x1BFF and 0x17FF are
						// kept, taken from the first connector that has PDOs.
						if (type == EL69xx.EK1960)
						{
							if (listInitCommands.Count > 0)
							{
								foreach (PDOITEM pdoItemTmp in listInitCommands)
								{
									switch (pdoItemTmp.uiIndex)
									{
										case 0x1601:
										case 0x1BFF:
										case 0x17FF:
											if (!pdoItemTmp.sName.ToLowerInvariant().Contains("fsoe"))
												allPdoItems.Add(pdoItemTmp);
											break;
									}
								}
								break;
							}
						}
						else
						{
							// For the other variants only the first connector with PDOs is used,
							// because the loop ends after it.
							if (listInitCommands.Count <= 0)
								break;

							// The last iNoRxPdo stored RX PDOs are kept and renumbered after the
							// generated ones.
							if (connector.HostParameterSet.Contains(ETCConstants.ETC_NORXPDO))
							{
								int iNoRxPdo;
								int.TryParse(connector.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).DefaultValue, out iNoRxPdo);
								if (iNoRxPdo > 0)
								{
									ArrayList tempPdoArray = new ArrayList();
									uint iRxPdoCount = 0;
									foreach (PDOITEM item in listInitCommands)
									{
										if (item.Type == PDOTYPE.RX)
										{
											tempPdoArray.Add(item);
										}
									}
									foreach (PDOITEM item in allPdoItems)
									{
										if (item.Type == PDOTYPE.RX)
										{
											iRxPdoCount++;
										}

									}
									if (tempPdoArray.Count > 0)
									{
										for (int i = 0; i < iNoRxPdo; i++)
										{
											// With 3 generated RX PDOs and iNoRxPdo 1, the last
											// stored RX PDO 0x1605 becomes 0x1603, and its entry
											// 0x7011 becomes 0x7000 + 4 × 0x10 = 0x7040, since the
											// counter has already advanced.
											PDOITEM item = tempPdoArray[tempPdoArray.Count - (iNoRxPdo - i)] as PDOITEM;
											item.uiIndex &= 0xFE00;
											item.uiIndex += iRxPdoCount++;
											foreach (PDOITEMENTRY entry in item.Entry)
											{
												if (entry.uiIndex != 0)
												{
													entry.uiIndex &= 0xFE00;
													entry.uiIndex += iRxPdoCount * 0x10;
												}
											}
											allPdoItems.Add(item);
										}
									}
								}
							}
							if (connector.HostParameterSet.Contains(ETCConstants.ETC_NOTXPDO))
							{
								int iNoTxPdo;
								int.TryParse(connector.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).DefaultValue, out iNoTxPdo);
								if (iNoTxPdo > 0)
								{
									ArrayList tempPdoArray = new ArrayList();
									uint iTxPdoCount = 0;
									foreach (PDOITEM item in listInitCommands)
									{
										if (item.Type == PDOTYPE.TX)
										{
											tempPdoArray.Add(item);
										}
									}
									foreach (PDOITEM item in allPdoItems)
									{
										if (item.Type == PDOTYPE.TX)
										{
											iTxPdoCount++;
										}

									}
									if (tempPdoArray.Count > 0)
									{
										for (int i = 0; i < iNoTxPdo; i++)
										{
											PDOITEM item = tempPdoArray[tempPdoArray.Count - (iNoTxPdo - i)] as PDOITEM;
											item.uiIndex &= 0xFE00;
											item.uiIndex += iTxPdoCount++;
											foreach (PDOITEMENTRY entry in item.Entry)
											{
												if (entry.uiIndex != 0)
												{
													entry.uiIndex &= 0xFE00;
													entry.uiIndex += iTxPdoCount * 0x10;
												}
											}
											allPdoItems.Add(item);
										}
									}
								}
							}
							break;
						}

					}
					// Compared by index in sorted order; a count difference always means a change.
					bool bPdosChanged = false;
					{
						if (listInitCommands.Count == allPdoItems.Count)
						{
							SortedList<uint, PDOITEM> sameOrder = new SortedList<uint, PDOITEM>();
							SortedList<uint, PDOITEM> sameOrderNew = new SortedList<uint, PDOITEM>();
							foreach (PDOITEM item in listInitCommands)
							{
								sameOrder[item.uiIndex] = item;
								// Config indexes are set to 0 on both lists before comparing, so
								// both sides carry the same value for them.
								item.iConfigIndex = 0;
							}
							foreach (PDOITEM item in allPdoItems)
							{
								sameOrderNew[item.uiIndex] = item;
								item.iConfigIndex = 0;
							}
							for (int i = 0; i < sameOrder.Count && i < sameOrderNew.Count; i++)
							{
								if (!sameOrder.Values[i].IsEqual(sameOrderNew.Values[i]))
									bPdosChanged = true;
							}
						}
						else
							bPdosChanged = true;
					}
					// The node is opened for modification only when PDOs or copy data differ.
					if (bPdosChanged || bCopyDataChanged)
					{
						IMetaObject metaObjectFsoe = null;
						try
						{
							metaObjectFsoe = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, stubSafety.ObjectGuid);
							if (metaObjectFsoe != null)
							{
								foreach (IConnector connector in (metaObjectFsoe.Object as IDeviceObject).Connectors)
								{
									if (connector.HostParameterSet.Count > 0 )
									{
										if (connector.HostParameterSet.Contains(ETCConstants.ETC_FSOE_COPYDATA))
										{
											// Copy data is removed and rebuilt on every connector
											// with parameters, so its array size always matches
											// the descriptor count.
											connector.HostParameterSet.RemoveParameter(ETCConstants.ETC_FSOE_COPYDATA);
										}
										try
										{
											if (listDataCopy.Count > 0)
											{
												IParameterSection2 section = null;
												IParameterSet2 parameterSet = null;
												IStringTable stringTable = null;

												try
												{
													parameterSet = (IParameterSet2)connector.HostParameterSet;
													stringTable = parameterSet.StringTable;
												}
												catch
												{
												}

												// The copy data array lives in the "FQuameVik"
												// section, created when missing, and has one
												// CopyData element per descriptor.
												section = SectionHelper.GetOrCreateSection(parameterSet, null, "FQuameVik");

												if (section != null)
												{
													IStringRef emptyRef = stringTable.CreateStringRef("", "", "");
													IStringRef parameterRef = stringTable.CreateStringRef("", "", "CopyData");
													string strType = string.Format("localTypes:ARRAY[0..{0}] OF CopyData", listDataCopy.Count - 1);
													IParameter param = (IParameter)parameterSet.AddParameter(ETCConstants.ETC_FSOE_COPYDATA, parameterRef, emptyRef,
														AccessRight.Read, AccessRight.Read, ChannelType.Invalid, strType, section);
													if (param != null)
													{
														for (int iCount = 0; iCount < listDataCopy.Count; iCount++)
														{
															CopyFQuameVikData data = listDataCopy[iCount];
															IDataElement d = (IDataElement)param.SubElements[iCount];
															d.SubElements["SrcInstance"].Value = data.uiSrcInstance.ToString();
															d.SubElements["DstInstance"].Value = data.uiDstInstance.ToString();
															d.SubElements["SrcOffset"].Value = data.uiSrcOffset.ToString();
															d.SubElements["DstOffset"].Value = data.uiDstOffset.ToString();
															d.SubElements["Length"].Value = data.uiByteLength.ToString();
														}
													}
												}
											}
										}
										catch
										{
										}

										// PDOs are rewritten only when they changed, replacing all
										// stored ones with the new list.
										if (bPdosChanged)
										{
											loadSavePdoData.DeleteAllPdos(connector, listInitCommands); 
											foreach (PDOITEM item in allPdoItems)
											{
												loadSavePdoData.AddPDOItem(allPdoItems, item, connector);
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
							// The node is committed even when writing threw part-way.
							if (metaObjectFsoe != null && metaObjectFsoe.IsToModify)
							{
								APEnvironment.ObjectMgr.SetObject(metaObjectFsoe, true);
							}
						}
					}
				}
				#endregion
			}

		}

		
		/// <summary>
		/// Finds the safety nodes affected by a change and queues LogicalDeviceChange for them. For
		/// a slave, every safety node below that slave's master is queued. For a logical GVL
		/// device, the node of its mapping target is queued, and a target remembered during the
		/// preceding request stands in when the mapping was removed. For slave or logical devices,
		/// the nodes of their mapped devices, or of the device itself when it is logical, are
		/// queued. With bRequest true most branches only remember the target in _guidLastRequest.
		/// </summary>
		private void CheckSafetyChange(int nProjectHandle, Guid ObjectGuid, bool bRequest)
		{
			if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
			{
				IMetaObjectStub mosObjecttoAdd = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
				if (typeof(IDeviceObject).IsAssignableFrom(mosObjecttoAdd.ObjectType))
				{
					bool bIsSlave = true;
					ETCHelper.CheckDeviceProperties(mosObjecttoAdd, ref bIsSlave, ETCConstants.SLAVE_TYPE);
					if (bIsSlave)
					{
						IIoProvider provider = ETCHelper.GetConnectorMaster(ObjectGuid, nProjectHandle) as IIoProvider;
						if (provider != null)
						{
							Guid masterGuid = provider.GetMetaObject().ObjectGuid;
							if (LogicalDevices != null && LogicalDevices.DeviceGuids != null)
							{
								// Keyed by safety node so each node is queued once.
								Dictionary<Guid, Guid> dictSafety = new Dictionary<Guid, Guid>();
								foreach (Guid logicalGuidType in LogicalDevices.DeviceGuids)
								{
									if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, logicalGuidType))
									{
										IMetaObjectStub phyOrigMos = GetMosEL6900(nProjectHandle, logicalGuidType);
										if (phyOrigMos != null)
										{
											// The walk starts at the node's parent and stops at
											// the object whose parent is the root.
											for(IMetaObjectStub mosMaster = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, phyOrigMos.ParentObjectGuid);
												mosMaster.ParentObjectGuid != Guid.Empty;
												mosMaster = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mosMaster.ParentObjectGuid))
											{
												if (mosMaster.ObjectGuid == masterGuid)
												{
													IMetaObjectStub phyMos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, logicalGuidType);
													if (!dictSafety.ContainsKey(phyOrigMos.ObjectGuid))
													{
														dictSafety.Add(phyOrigMos.ObjectGuid, phyMos.ParentObjectGuid);
													}
												}
											}
										}
									}
								}

								foreach (KeyValuePair<Guid, Guid> kvp in dictSafety)
								{
									this.SetEndCompound(nProjectHandle, kvp.Key, EndCompoundType.LogicalDeviceChange, bRequest);
								}
							}
						}
					}
				}
				// Objects that are both logical GVL and logical device use the mapping-target
				// route; all others check the safety node above themselves.
				if (typeof(ILogicalGVLObject).IsAssignableFrom(mosObjecttoAdd.ObjectType) && typeof(ILogicalDevice).IsAssignableFrom(mosObjecttoAdd.ObjectType))
				{
					ILogicalDevice logicalDevice = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, ObjectGuid).Object as ILogicalDevice;
					if (logicalDevice != null && logicalDevice.MappedDevices.Count > 0)
					{
						Guid logicalDeviceGuidType = logicalDevice.MappedDevices[0].GetMappedDevice;
						// During a request the target is only remembered; the change event that
						// follows queues it.
						if (!bRequest)
						{
							if (Guid.Empty == logicalDeviceGuidType)
							{
								// An empty target after the change means the mapping was removed,
								// so the target remembered at the request is used.
								logicalDeviceGuidType = _guidLastRequest;
							}

							IMetaObjectStub stubEl6900 = GetMosEL6900(nProjectHandle, logicalDeviceGuidType);
							if (stubEl6900 != null)
								this.SetEndCompound(nProjectHandle, stubEl6900.ObjectGuid, EndCompoundType.LogicalDeviceChange, false);
						}
						else
						{
							_guidLastRequest = logicalDeviceGuidType;
						}
					}
				}
				else
				{
					// Queues the safety node above the changed object itself, if any.
					IMetaObjectStub stubEl6900 = GetMosEL6900(nProjectHandle, ObjectGuid);
					if(stubEl6900 != null)
						this.SetEndCompound(nProjectHandle, stubEl6900.ObjectGuid, EndCompoundType.LogicalDeviceChange, false);
				}

				// Accepts devices that CheckDeviceProperties classifies as slave, as LOGICAL_TYPE,
				// or as type 151 or 152.
				if (typeof(IDeviceObject).IsAssignableFrom(mosObjecttoAdd.ObjectType))
				{
					bool bCheck = true;
					ETCHelper.CheckDeviceProperties(mosObjecttoAdd, ref bCheck, ETCConstants.SLAVE_TYPE);
					if (!bCheck)
						ETCHelper.CheckDeviceProperties(mosObjecttoAdd, ref bCheck, ETCConstants.LOGICAL_TYPE);
					if (!bCheck)
						ETCHelper.CheckDeviceProperties(mosObjecttoAdd, ref bCheck, 151);
					if (!bCheck)
						ETCHelper.CheckDeviceProperties(mosObjecttoAdd, ref bCheck, 152);
					if (bCheck)
					{
						IMetaObject resultObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, ObjectGuid);
						if (resultObject != null && typeof(IDeviceObject).IsAssignableFrom(resultObject.Object.GetType()))
						{
							IDeviceObject deviceObject =  (IDeviceObject)resultObject.Object;
							// Proceeds only for identification types SLAVE_TYPE, 150, 151 or 152.
							if (deviceObject.DeviceIdentification.Type == ETCConstants.SLAVE_TYPE || deviceObject.DeviceIdentification.Type == 150 || deviceObject.DeviceIdentification.Type == 151 || deviceObject.DeviceIdentification.Type == 152)
							{
								ILogicalDevice logicalDevice = deviceObject as ILogicalDevice;
								if (logicalDevice != null)
								{
									// Physical logical devices queue the safety nodes of their
									// mapped devices, or remember them when this is a request.
									if (logicalDevice.MappedDevices.Count > 0 && logicalDevice.IsPhysical)
									{
										bool bGuidFound = false;
										foreach (IMappedDevice mapped in logicalDevice.MappedDevices)
										{
											if (mapped.IsMapped)
											{
												bGuidFound = true;
												IMetaObjectStub phyOrigMos = GetMosEL6900(nProjectHandle, mapped.GetMappedDevice);
												if (phyOrigMos != null)
												{
													if (bRequest)
														_guidLastRequest = phyOrigMos.ObjectGuid;
													else
														this.SetEndCompound(nProjectHandle, phyOrigMos.ObjectGuid, EndCompoundType.LogicalDeviceChange, bRequest);
												}
											}
										}
										// When nothing is mapped any more, the node remembered at
										// the request is queued and then forgotten.
										if (!bGuidFound)
										{
											if (_guidLastRequest != Guid.Empty)
											{
												this.SetEndCompound(nProjectHandle, _guidLastRequest, EndCompoundType.LogicalDeviceChange, bRequest);
												_guidLastRequest = Guid.Empty;
											}
										}
									}
									// A logical device queues the safety node above itself once
									// the change is done.
									if (logicalDevice.IsLogical && !bRequest)
									{
										IMetaObjectStub stubEl6900 = GetMosEL6900(nProjectHandle, ObjectGuid);
										if (stubEl6900 != null)
											this.SetEndCompound(nProjectHandle, stubEl6900.ObjectGuid, EndCompoundType.LogicalDeviceChange, bRequest);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Walks from the object up to the root and returns the first device stub whose
		/// non-simulation identification type is 65 and which has a plc logic child. The object
		/// itself is tested first; a nonexistent object or no match gives null.
		/// </summary>
		static internal IMetaObjectStub GetMosEL6900(int nProjectHandle, Guid objectGuid)
		{
			if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				while (mos != null)
				{
					if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
					{
						IMetaObject device = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, mos.ObjectGuid);
						if (device != null)
						{
							IDeviceObject5 deviceObject = device.Object as IDeviceObject5;
							// Simulation is ignored by using DeviceIdentificationNoSimulation.
							if (deviceObject != null && deviceObject.DeviceIdentificationNoSimulation.Type == 65)
							{
								foreach (Guid applGuid in mos.SubObjectGuids)
								{
									IMetaObjectStub app = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, applGuid);
									if (typeof(IPlcLogicObject).IsAssignableFrom(app.ObjectType))
									{
										return mos;
									}
								}
							}
						} 
					}
					// The walk ends after the root.
					if (mos.ParentObjectGuid != Guid.Empty)

						mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid);
					else
						mos = null;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the root of the object's tree, or null for an empty or nonexistent GUID.
		/// </summary>
		static internal IMetaObjectStub GetHostStub(int nProjectHandle, Guid ObjectGuid)
		{
			if (ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
			{
				IMetaObjectStub stSlave = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
				while (stSlave.ParentObjectGuid != Guid.Empty)
				{
					stSlave = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, stSlave.ParentObjectGuid);
				}
				return stSlave;
			}
			return null;
		}

		/// <summary>
		/// Returns the object itself when it is of MASTER_TYPE, else its nearest such ancestor,
		/// else null; every step reads the full object.
		/// </summary>
		static internal IMetaObject GetMaster(int nProjectHandle, Guid ObjectGuid)
		{
			if (ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
			{
				Guid slaveGuid = ObjectGuid;
				do
				{
					IMetaObject master = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, slaveGuid);
					if (typeof(IDeviceObject).IsAssignableFrom(master.Object.GetType()) && (master.Object as IDeviceObject).DeviceIdentification.Type == ETCConstants.MASTER_TYPE)
					{
						return master;
					}
					slaveGuid = master.ParentObjectGuid;
				} while (slaveGuid != Guid.Empty);
			}
			return null;
		}

		/// <summary>
		/// Reports duplicate station aliases, duplicate FQuameVik addresses and duplicate EoE IP
		/// addresses among slaves, limited to those below hostGuid unless it is empty. Only
		/// downloaded values greater than 0 take part. Each duplicate value yields one error
		/// listing all names and pointing at the second object found; aliases 5 on A, B and C give
		/// one error "A, B, C" linked to B. Optional slaves also get a warning when autoconfig is
		/// off.
		/// </summary>
		static internal void CheckAliasFQuameVikAddress(int nProjectHandle, Guid hostGuid, bool bAutoConfig)
		{
			if (_EtcSlaveBuffer == null) return;
			ICollection<Guid> deviceGuids = _EtcSlaveBuffer.DeviceGuids;

			// The first-seen tables are keyed by boxed ushort and the duplicate tables by boxed
			// uint; a Hashtable treats these as different keys, so each table must keep its own
			// key type.
			Hashtable hashAliasAddress = new Hashtable();
			Hashtable hashDoubleGuid = new Hashtable();
			Hashtable hashDoubleGuidGuid = new Hashtable();

			Hashtable hashFQuameVikAddress = new Hashtable();
			Hashtable hashDoubleFQuameVikGuid = new Hashtable();
			Hashtable hashDoubleFQuameVikGuidGuid = new Hashtable();

			Hashtable hashIpAddress = new Hashtable();
			Hashtable hashDoubleIp = new Hashtable();
			Hashtable hashDoubleIpGuid = new Hashtable();
			foreach (Guid guid in deviceGuids)
			{
				IMetaObject resultObject;
				// With a host given, slaves whose nearest master is another device are skipped.
				if (hostGuid != Guid.Empty)
				{
					IMetaObject hMO = GetMaster(nProjectHandle, guid);
					if ((object)hMO == null || hMO.ObjectGuid != hostGuid) continue;
				}
				resultObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
				if (resultObject != null && resultObject.Object is IDeviceObject)
				{
					foreach (IConnector connector in (resultObject.Object as IDeviceObject).Connectors)
					{
						if (connector.HostParameterSet.Contains(ETCConstants.ETC_STATIONALIAS))
						{
							IParameter4 param = connector.HostParameterSet.GetParameter(ETCConstants.ETC_STATIONALIAS) as IParameter4;
							ushort uiValue;
							// The parameter must be an IParameter4 flagged for download and parse
							// as a nonzero ushort.
							if (param != null && param.Download && !string.IsNullOrEmpty(param.Value)
								&& ushort.TryParse(param.Value, out uiValue) && uiValue > 0)
							{
								if (!hashAliasAddress.Contains(uiValue))
								{
									hashAliasAddress.Add(uiValue, resultObject.Name);
								}
								else
								{
									// The first duplicate copies the first owner's name and stores
									// the current object's GUID; later duplicates only append
									// names.
									if (!hashDoubleGuid.ContainsKey((uint)uiValue))
									{
										hashDoubleGuid.Add((uint)uiValue, hashAliasAddress[uiValue]);
										hashDoubleGuidGuid.Add((uint)uiValue, resultObject.ObjectGuid);
									}
									hashDoubleGuid[(uint)uiValue] = hashDoubleGuid[(uint)uiValue] + ", " + resultObject.Name;
								}
							}
						}
						if (connector.HostParameterSet.Contains(ETCConstants.ETC_FSOE_ADDRESS))
						{
							IParameter4 param = connector.HostParameterSet.GetParameter(ETCConstants.ETC_FSOE_ADDRESS) as IParameter4;
							ushort uiValue;
							if (param != null && param.Download && !string.IsNullOrEmpty(param.Value)
								&& ushort.TryParse(param.Value, out uiValue) && uiValue > 0)
							{
								if (!hashFQuameVikAddress.Contains(uiValue))
								{
									hashFQuameVikAddress.Add(uiValue, resultObject.Name);
								}
								else
								{
									if (!hashDoubleFQuameVikGuid.ContainsKey((uint)uiValue))
									{
										hashDoubleFQuameVikGuid.Add((uint)uiValue, hashFQuameVikAddress[uiValue]);
										hashDoubleFQuameVikGuidGuid.Add((uint)uiValue, resultObject.ObjectGuid);
									}
									hashDoubleFQuameVikGuid[(uint)uiValue] = hashDoubleFQuameVikGuid[(uint)uiValue] + ", " + resultObject.Name;
								}
							}
						}
						if (connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_ENABLED))
						{
							IParameter param = (IParameter)connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_ENABLED);
							bool bValue;
							// The non-short-circuit & still requires both a successful parse and a
							// true value.
							if (!string.IsNullOrEmpty(param.Value) && bool.TryParse(param.Value, out bValue) & bValue)
							{
								if (connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_IPPORTENABLED))
								{
									param = (IParameter)connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_IPPORTENABLED);
									bool bIpPortEnabled;
									if (!string.IsNullOrEmpty(param.Value) && bool.TryParse(param.Value, out bIpPortEnabled) & bIpPortEnabled)
									{
										if (connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_IPADDRESS))
										{
											param = (IParameter)connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_IPADDRESS);
											if (!string.IsNullOrEmpty(param.Value))
											{
												// The IP string becomes 4 bytes read as one uint;
												// the report later splits it with GetBytes, which
												// restores the original byte order on the same
												// platform.
												uint uiTmp = BitConverter.ToUInt32(PrmDataUtil.ConvertStringToArray(param.Value, 4), 0);

												if (!hashIpAddress.Contains(uiTmp))
												{
													hashIpAddress.Add(uiTmp, resultObject.Name);
												}
												else
												{
													if (!hashDoubleIp.ContainsKey(uiTmp))
													{
														hashDoubleIp.Add(uiTmp, hashIpAddress[uiTmp]);
														hashDoubleIpGuid.Add(uiTmp, resultObject.ObjectGuid);
													}
													hashDoubleIp[uiTmp] = hashDoubleIp[uiTmp] + ", " + resultObject.Name;
												}
											}
										}
									}
								}
							}							
						}
						// Optional slaves are reported only when the master's autoconfig is off.
						if (!bAutoConfig && connector.HostParameterSet.Contains(ETCConstants.ETC_OPTIONAL))
						{
							IParameter4 param = connector.HostParameterSet.GetParameter(ETCConstants.ETC_OPTIONAL) as IParameter4;
							if (param != null && param.Download && !string.IsNullOrEmpty(param.Value))
							{
								bool bValue;
								bool.TryParse(param.Value, out bValue);
								if (bValue)
								{
									EtherCATMessage message = new EtherCATMessage(string.Format(Strings.ErrorOptionalDevice, resultObject.Name),
											Severity.Warning, resultObject.ObjectGuid);
									AddMessage(hostGuid, message);
								}
							}
						}
						// FQuameVik addresses of devices mapped to a logical slave count under the
						// logical slave's name.
						if (resultObject.Object is ILogicalDevice)
						{
							ILogicalDevice logicalDevice = resultObject.Object as ILogicalDevice;
							if (logicalDevice.MappedDevices != null)
							{
								foreach (IMappedDevice mapped in logicalDevice.MappedDevices)
								{
									Guid moduleGuid = mapped.GetMappedDevice;
									if (Guid.Empty != moduleGuid)
									{
										IMetaObject object1 = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, moduleGuid);
										if (object1 != null && object1.Object is IDeviceObject)
										{
											foreach (IConnector mconnector in (object1.Object as IDeviceObject).Connectors)
											{
												if (mconnector.HostParameterSet.Contains(ETCConstants.ETC_FSOE_ADDRESS))
												{
													IParameter4 param = mconnector.HostParameterSet.GetParameter(ETCConstants.ETC_FSOE_ADDRESS) as IParameter4;
													ushort uiValue;
													if (param != null && param.Download && !string.IsNullOrEmpty(param.Value)
														&& ushort.TryParse(param.Value, out uiValue) && uiValue > 0)
													{
														if (!hashFQuameVikAddress.Contains(uiValue))
														{
															hashFQuameVikAddress.Add(uiValue, resultObject.Name);
														}
														else
														{
															if (!hashDoubleFQuameVikGuid.ContainsKey((uint)uiValue))
															{
																hashDoubleFQuameVikGuid.Add((uint)uiValue, hashFQuameVikAddress[uiValue]);
																hashDoubleFQuameVikGuidGuid.Add((uint)uiValue, resultObject.ObjectGuid);
															}
															hashDoubleFQuameVikGuid[(uint)uiValue] = hashDoubleFQuameVikGuid[(uint)uiValue] + ", " + resultObject.Name;
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// Each report is built inside its own try; a failed message is skipped without
			// stopping the others.
			if (hashDoubleGuid.Count > 0)
			{
				foreach (DictionaryEntry entry in hashDoubleGuid)
				{
					try
					{
						EtherCATMessage message = new EtherCATMessage((string.Format(Strings.ErrorAliasAddressDouble, (uint)entry.Key)) + " : " + entry.Value,
								Severity.Error, (Guid)hashDoubleGuidGuid[(uint)entry.Key]);
						AddMessage(hostGuid, message);
					}
					catch { }
				}
			}
			if (hashDoubleFQuameVikGuid.Count > 0)
			{
				foreach (DictionaryEntry entry in hashDoubleFQuameVikGuid)
				{
					try
					{
						EtherCATMessage message = new EtherCATMessage((string.Format(Strings.ErrorFQuameVikAddressDouble, (uint)entry.Key)) + " : " + entry.Value,
									Severity.Error, (Guid)hashDoubleFQuameVikGuidGuid[(uint)entry.Key], ETCConstants.SAFETYPOSITIONID);
						AddMessage(hostGuid, message);
					}
					catch { }
				}
			}
			if (hashDoubleIp.Count > 0)
			{
				foreach (DictionaryEntry entry in hashDoubleIp)
				{
					try
					{
						// Prints the four bytes in stored order as a dotted address.
						byte[] bArr = BitConverter.GetBytes((uint)entry.Key);
						string sAdr = bArr[0].ToString() + "." + bArr[1].ToString() + "." + bArr[2].ToString() + "." + bArr[3].ToString();

						EtherCATMessage message = new EtherCATMessage((string.Format(Strings.ErrorIPAddressDouble, sAdr)) + " : " + entry.Value,
								Severity.Error, (Guid)hashDoubleIpGuid[(uint)entry.Key], ETCConstants.SAFETYPOSITIONID);
						AddMessage(hostGuid, message);
					}
					catch { }
				}
			}
		}

		/// <summary>
		/// When a master is about to be removed and a task configuration refers to it, queues
		/// RemoveTaskCall for that task configuration and passes the master's stub, which is still
		/// readable at this point.
		/// </summary>
		private void CheckMasterRemoving(int nProjectHandle, Guid ObjectGuid)
		{
			// The stored undo manager is reused when present; a new one is fetched only when none
			// is stored.
			if (_undoMgr == null)
			{
				_undoMgr = APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle) as IUndoManager2;
			}
			if (_undoMgr != null)
			{
				// Removals caused by undo or redo are skipped.
				if (_undoMgr.InRedo || _undoMgr.InUndo)
				{
					return; 
				}
			}
			if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
			{
				IMetaObjectStub mosObjecttoAdd = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
				if (typeof(IDeviceObject).IsAssignableFrom(mosObjecttoAdd.ObjectType))
				{
					bool bIsMaster = true;
					ETCHelper.CheckDeviceProperties(mosObjecttoAdd, ref bIsMaster, ETCConstants.MASTER_TYPE);
					if (bIsMaster)
					{
						IMetaObject metaObject;
						Guid refobjectGuid;

						// GetTaskConfig also returns a referenced object GUID, which this check
						// does not use.
						if ((metaObject = ETCGlobalVariable.GetTaskConfig(ObjectGuid, out refobjectGuid)) != null)
						{
							this.SetEndCompound(nProjectHandle, metaObject.ObjectGuid, EndCompoundType.RemoveTaskCall, false, mosObjecttoAdd);
						}
					}
				}
			}
		}

		#region Helpers
		/// <summary>
		/// -1 means no project is pending; set by SetEndCompound and reset by EndActions.
		/// </summary>
		private int _iProjectHandle = -1;
		/// <summary>
		/// Pending actions per object and action type, with optional data per action (the removed
		/// master's stub for RemoveTaskCall).
		/// </summary>
		System.Collections.Generic.Dictionary<Guid, Dictionary<EndCompoundType, object>> _dictObjects = new System.Collections.Generic.Dictionary<Guid, Dictionary<EndCompoundType, object>>();
		/// <summary>
		/// Mapping target or safety node remembered during a modification request, for the change
		/// event that follows.
		/// </summary>
		Guid _guidLastRequest = Guid.Empty;
		#endregion
		#region Privates
		/// <summary>
		/// Same GUID as the class's TypeGuid attribute; used as the owner key of messages in
		/// device-manager storage.
		/// </summary>
		private static Guid TypeGuid = new Guid("{F23B563B-A52C-4a43-96AC-16A42CD97D58}");
		#endregion Privates
	}
	#endregion ETCNotification
}
