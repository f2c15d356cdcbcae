/*
 * Reads a PROFINET IO device tree from the device manager into config objects, checks those
 * objects for consistency, and writes selected settings back into the project. LoadUpdateConfig is
 * the main loader. It walks the master's parent connectors to the child slaves, then each slave's
 * modules, then each module's submodules. At every level only the first child connector that
 * passes CheckChildConnectorUsed is read. The check methods turn mismatches into CompileError
 * lists. The update methods open an object with GetObjectToModify and hand it back through
 * SetObject in a finally block, passing a flag that records whether anything was written.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.IOxS;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config;
using PELTELOR.ElreVia.DeviceEditor.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
	internal partial class ConfigManager
	{
		internal readonly System.Version compilerVersion3410 = new System.Version(3, 4, 1, 0);

		/// <summary>
		/// Set only by the constructor. The child lookups, info creation and parent lookups in the
		/// loaders all go through this instance.
		/// </summary>
		private IDeviceManager _deviceManager;
		public IDeviceManager DeviceManager
		{
			get{
				return _deviceManager;			
			}
			private set{
				_deviceManager = value;			
			}
		}

		internal ConfigManager(IDeviceManager deviceManager)
		{
			_deviceManager = deviceManager;
		}

		#region load update Config

		/// <summary>
		/// Builds one ModuleConfig for every child device on each of the slave's parent-role module
		/// connectors. Results follow connector order and then child order. A module for which
		/// LoadModule finds no used child connector returns null and is left out of the result.
		/// </summary>
		internal List<ModuleConfig> LoadModules(IDeviceManagerInfo slaveInfo)
		{
			List<ModuleConfig> result = new List<ModuleConfig>();

			IList<IConnector> moduleConnectors = slaveInfo.FindConnectors((int)ProfinetConstants.ConnectorType.PNSlaveModuleConnector, ConnectorRole.Parent);
			foreach (IConnector moduleConnector in moduleConnectors)
			{
				IList<IDeviceManagerInfo> childModules = _deviceManager.GetChildDevices(moduleConnector);
				foreach(IDeviceManagerInfo childModule in childModules)
				{
					ModuleConfig config = LoadModule(childModule);
					if(config != null)
					{
						// The index is the module's position under the slave, or -1 when the slave
						// object is not an IOrderedSubObjects. CheckPNConfig uses this index to
						// look up the expected slot number in slaveConfig.slots.
						config.deviceIndex = GetDeviceIndex(slaveInfo, childModule.ObjectGuid);
						result.Add(config);
					}

				}

			}

			return result;
		}

		/// <summary>
		/// Returns a config built from the first child module connector that counts as used.
		/// Returns null when none does. That connector supplies the PNIO2 flag and the module data,
		/// while the submodules are found separately through the module's own parent-role
		/// subconnectors.
		/// </summary>
		internal ModuleConfig LoadModule(IDeviceManagerInfo moduleInfo)
		{
			IList<IConnector> submoduleConnectors = moduleInfo.FindConnectors((int)ProfinetConstants.ConnectorType.PNSlaveModuleConnector, ConnectorRole.Child);
			foreach(IConnector childConnector in submoduleConnectors)
			{
				if(CheckChildConnectorUsed(childConnector))
				{
					ModuleConfig moduleDevice = new ModuleConfig();
					moduleDevice.guid = moduleInfo.ObjectGuid;
					moduleDevice.deviceName = moduleInfo.Object.MetaObject.Name;
					moduleDevice.isPNIO2 = CheckPNIO2Config(childConnector);
					ReloadModuleData(childConnector, moduleDevice);
					ReloadLogicalDeviceInfo(moduleInfo, moduleDevice);
					moduleDevice.submoduleDevices = LoadSubmoduleDevices ( moduleInfo );

					// deviceID is filled only for real device objects; otherwise it keeps its
					// default.
					if(moduleInfo.IsDevice)
					{
						IDeviceObject deviceObj = moduleInfo.Object as IDeviceObject;
						moduleDevice.deviceID = deviceObj.DeviceIdentification;
					}

					return moduleDevice;
				}
			}
			return null;
		}

		/// <summary>
		/// Fills mapping data only when the object implements ILogicalDevice2 and reports itself as
		/// physical. In any other case mappedDevices and mappingPossible keep their earlier values.
		/// A mapping is collected only if IsMapped is true and its guid is not Guid.Empty. The
		/// method takes the PNIODevice base, so the loaders call it for slaves, modules and
		/// submodules alike.
		/// </summary>
		internal void ReloadLogicalDeviceInfo(IDeviceManagerInfo moduleInfo, PNIODevice pnDevice)
		{
			ILogicalDevice2 mapping = moduleInfo.Object as ILogicalDevice2;

			if (mapping != null && ((ILogicalDevice)mapping).IsPhysical)
			{
				List<Guid> mappedDevices = new List<Guid>();
				foreach (IMappedDevice map in ((ILogicalDevice)mapping).MappedDevices)
				{
					if (map.IsMapped)
					{
						Guid mappedDevice = map.GetMappedDevice;
						if (mappedDevice != Guid.Empty)
						{
							mappedDevices.Add(mappedDevice);
						}
					}
				}
				pnDevice.mappedDevices = mappedDevices;
				pnDevice.mappingPossible = mapping.MappingPossible;
			}

		}

		/// <summary>
		/// Reads the module header, then the module's internal submodules through whichever reader
		/// SubModuleDataFactory picks for this connector, then the subslot numbers. CheckPNConfig
		/// later compares those subslot numbers against each submodule device's subslotNumber.
		/// </summary>
		internal void ReloadModuleData(IConnector moduleCon, ModuleConfig moduleDevice)
		{
			moduleDevice.module = ModuleData.LoadModule(moduleCon);
			SubModuleData submoduleData = SubModuleDataFactory.CreateInstance ( moduleCon );
			moduleDevice.internalSubmodules = submoduleData.ReadSubmodules ( moduleCon );
			
			moduleDevice.subslots = ModuleData.LoadSubslots(moduleCon);
		}


		/// <summary>
		/// Same pattern as LoadModules, one level lower. It walks the module's parent-role
		/// subconnectors, and each submodule's deviceIndex is its position under the module, or -1
		/// when the module object is not ordered.
		/// </summary>
		internal List<SubmoduleConfig> LoadSubmoduleDevices ( IDeviceManagerInfo moduleInfo )
		{
			List<SubmoduleConfig> result = new List<SubmoduleConfig>();

			IList<IConnector> submoduleConnectors = moduleInfo.FindConnectors((int)ProfinetConstants.ConnectorType.PNModuleSubConnector, ConnectorRole.Parent);
			foreach(IConnector submoduleConnector in submoduleConnectors)
			{
				IList<IDeviceManagerInfo> childModules = _deviceManager.GetChildDevices(submoduleConnector);
				foreach(IDeviceManagerInfo childModule in childModules)
				{
					SubmoduleConfig config = LoadSubmodule(childModule);
					if(config != null)
					{
						config.deviceIndex = GetDeviceIndex(moduleInfo, childModule.ObjectGuid);
						result.Add(config);
					}

				}

			}

			return result;
		}

		/// <summary>
		/// Returns the first used child subconnector's data as a SubmoduleConfig, or null when no
		/// child connector counts as used.
		/// </summary>
		internal SubmoduleConfig LoadSubmodule(IDeviceManagerInfo submoduleInfo)
		{
			IList<IConnector> submoduleConnectors = submoduleInfo.FindConnectors((int)ProfinetConstants.ConnectorType.PNModuleSubConnector, ConnectorRole.Child);
			foreach(IConnector childConnector in submoduleConnectors)
			{
				if(CheckChildConnectorUsed(childConnector))
				{
					SubmoduleConfig submoduleDevice = new SubmoduleConfig();
					submoduleDevice.guid = submoduleInfo.ObjectGuid;
					submoduleDevice.deviceName = submoduleInfo.Object.MetaObject.Name;
					submoduleDevice.isPNIO2 = CheckPNIO2Config(childConnector);

					if(submoduleInfo.IsDevice)
					{
						IDeviceObject deviceObj = submoduleInfo.Object as IDeviceObject;
						submoduleDevice.deviceID = deviceObj.DeviceIdentification;
					}

					ReloadSubmoduleData(childConnector, submoduleDevice);
					ReloadLogicalDeviceInfo(submoduleInfo, submoduleDevice);
					return submoduleDevice;
				}
			}
			return null;
		}

		/// <summary>
		/// Always reads the submodule through SubModuleData2 with the argument 1, rather than
		/// through the factory used for module and slave submodule lists.
		/// </summary>
		internal void ReloadSubmoduleData(IConnector submoduleCon, SubmoduleConfig submoduleDevice)
		{
			SubModuleData2 submoduleData = new SubModuleData2();
			submoduleDevice.submodule = submoduleData.ReadSubmodule(submoduleCon, 1);
		}

		/// <summary>
		/// Builds the complete configuration for one master: its identity, its PNIO2 flag, and each
		/// slave together with its modules and submodules. The master's own deviceIndex is its
		/// position under its parent object, which is resolved through CreateInfo on
		/// ParentObjectGuid. Each pass over a master connector replaces masterConfig and
		/// slaveDevices, so the result holds the data of the last master connector found.
		/// UpdateIndex runs once, after all slaves are loaded.
		/// </summary>
		internal PNIOConfig LoadUpdateConfig(IDeviceManagerInfo masterInfo)
		{
			PNIOConfig pnioConfig = new PNIOConfig();
			pnioConfig.guid = masterInfo.ObjectGuid;
			pnioConfig.deviceName = masterInfo.Object.MetaObject.Name;
			pnioConfig.isPNIO2 = CheckIsPNIO2Master(masterInfo);

			IDeviceManagerInfo masterInfoParent = DeviceManager.CreateInfo(masterInfo.ProjectHandle, masterInfo.Object.MetaObject.ParentObjectGuid);
			pnioConfig.deviceIndex = GetDeviceIndex(masterInfoParent, masterInfo.ObjectGuid);

			IList<IConnector> masterConnectors = masterInfo.FindConnectors((int)ProfinetConstants.ConnectorType.PNMasterConnector, ConnectorRole.Parent);
			foreach(IConnector masterCon in masterConnectors)
			{
				MasterConfig masterConfig = MasterData.LoadMasterConfig(masterCon);	// for update all configuration settings
				
				List<SlaveConfig> slaveDevices = new List<SlaveConfig>();
				IList<IDeviceManagerInfo> childSlaves = _deviceManager.GetChildDevices(masterCon);
				foreach(IDeviceManagerInfo slaveInfo in childSlaves)
				{
					SlaveConfig config = LoadSlaveConfig(slaveInfo);
					config.deviceIndex = GetDeviceIndex(masterInfo, slaveInfo.ObjectGuid);
					List<ModuleConfig> moduleDevices = LoadModules(slaveInfo);
					config.moduleDevices = moduleDevices;

					slaveDevices.Add(config);
				}
			
				pnioConfig.masterConfig = masterConfig;
				pnioConfig.slaveDevices = slaveDevices;			
			}
			pnioConfig.UpdateIndex();
			
			return pnioConfig;
		}

		/// <summary>
		/// Returns the first non-null MasterConfig found across the master's parent connectors, or
		/// null when none yields one.
		/// </summary>
		internal MasterConfig LoadMasterConfig(IDeviceManagerInfo masterInfo)
		{
			IList<IConnector> masterConnectors = masterInfo.FindConnectors((int)ProfinetConstants.ConnectorType.PNMasterConnector, ConnectorRole.Parent);
			foreach(IConnector masterCon in masterConnectors)
			{
				MasterConfig masterConfig = MasterData.LoadMasterConfig(masterCon);	// for update all configuration settings
				if(masterConfig != null)
				{
					return masterConfig; 
				}
			}
			return null;
		}

		/// <summary>
		/// Loads only the slave configs, without modules. Unlike LoadUpdateConfig, it collects
		/// slaves from every master connector into one list.
		/// </summary>
		internal List<SlaveConfig> LoadSlaves(IDeviceManagerInfo masterInfo)
		{
			List<SlaveConfig> result = new List<SlaveConfig>();

			IList<IConnector> masterConnectors = masterInfo.FindConnectors((int)ProfinetConstants.ConnectorType.PNMasterConnector, ConnectorRole.Parent);
			foreach(IConnector masterCon in masterConnectors)
			{
				IList<IDeviceManagerInfo> childSlaves = _deviceManager.GetChildDevices(masterCon);
				foreach(IDeviceManagerInfo slaveInfo in childSlaves)
				{
					SlaveConfig config = LoadSlaveConfig(slaveInfo);
					config.deviceIndex = GetDeviceIndex(masterInfo, slaveInfo.ObjectGuid);
					result.Add(config);
				}
			}

			return result;
		}

		/// <summary>
		/// Uses the first slave child connector that counts as used. Returns null when none
		/// qualifies, so no slave data is read in that case.
		/// </summary>
		internal SlaveConfig LoadSlaveConfig(IDeviceManagerInfo slaveInfo)
		{
			IList<IConnector> slaveConnectors = slaveInfo.FindConnectors((int)ProfinetConstants.ConnectorType.PNSlaveConnector, ConnectorRole.Child);
			foreach(IConnector childConnector in slaveConnectors)
			{
				if(CheckChildConnectorUsed(childConnector))
				{
					SlaveConfig slaveDevice = new SlaveConfig();
					ReloadSlaveData(slaveInfo, childConnector, slaveDevice);

					return slaveDevice;
				}
			}
			return null;
		}

		/// <summary>
		/// Fills the identity fields first, including isInitialized taken from the meta object. It
		/// then reads the connector data through the static overload, then the logical mapping, and
		/// finally the device identification when the object is a device.
		/// </summary>
		internal void ReloadSlaveData(IDeviceManagerInfo slaveInfo, IConnector slaveCon, SlaveConfig slaveDevice)
		{
			slaveDevice.guid = slaveInfo.ObjectGuid;
			slaveDevice.deviceName = slaveInfo.Object.MetaObject.Name;
			slaveDevice.isPNIO2 = CheckPNIO2Config(slaveCon);
            slaveDevice.isInitialized = DeviceInitStatus.CheckInitialized( slaveInfo.Object.MetaObject );

			ReloadSlaveData(slaveCon, slaveDevice);
			ReloadLogicalDeviceInfo(slaveInfo, slaveDevice);
			if (slaveInfo.IsDevice)
			{
				IDeviceObject deviceObj = slaveInfo.Object as IDeviceObject;
				slaveDevice.deviceID = deviceObj.DeviceIdentification;
			}
			
		}

		/// <summary>
		/// Reads everything a slave carries on its connector: the module header, the identification
		/// (IP address, station name, subnet mask, gateway), the length limits used by the checks,
		/// the slot number table, and the slave's own submodules.
		/// </summary>
		private static void ReloadSlaveData(IConnector slaveCon, SlaveConfig slaveDevice)
		{
			slaveDevice.module = ModuleData.LoadModule(slaveCon);
			slaveDevice.slaveCom = SlaveData.LoadSlaveIdentification(slaveCon);
			slaveDevice.slaveParams = SlaveData.LoadSlaveParameters(slaveCon);
			slaveDevice.slots = SlaveData.LoadSlots(slaveCon);

			SubModuleData submoduleData = SubModuleDataFactory.CreateInstance ( slaveCon );
			slaveDevice.submodules = submoduleData.ReadSubmodules ( slaveCon );
		}

		#endregion

		#region check config

		/// <summary>
		/// Gathers IP-suite and IO-config validation results for the master and every slave. Each
		/// result becomes an Error owned by the master guid and pointing at the result's object and
		/// position. After that it checks schema compatibility, slot numbers and subslot numbers in
		/// a nested pass.
		/// </summary>
		internal List<CompileError> CheckPNConfig(int projectHandle, PNIOConfig config)
		{
			List<CompileError> errors = new List<CompileError>();
			List<ValidationResult> validationResults = new List<ValidationResult>();

			// Each validator gets the guid of the device it reports for, plus the whole config.
			// All results land in one shared list before being converted.
			IPSuiteValidator masterValidator = new IPSuiteValidator(config.guid, config);
			masterValidator.Validate(config.masterConfig, validationResults);

			IPSuiteValidator slaveValidator;
			SlaveIOConfigValidator ioConfigValidator;
			foreach(SlaveConfig slaveConfig in config.slaveDevices)
			{
				slaveValidator = new IPSuiteValidator(slaveConfig.guid, config);
				slaveValidator.Validate(slaveConfig.slaveCom, validationResults);

				ioConfigValidator = new SlaveIOConfigValidator();
				ioConfigValidator.Validate(slaveConfig, validationResults);
			}

			foreach(ValidationResult result in validationResults)
			{
				errors.Add(new CompileError(config.guid, result.message, Severity.Error, result.objectGuid, result.position));
			}

			bool isPNIO2Master = config.isPNIO2;
			List<string> stnNames = new List<string>();
			foreach(SlaveConfig slaveConfig in config.slaveDevices)
			{
				// A slave whose PNIO2 flag differs from the master's gets one error, and its
				// modules are then not checked at all. The message depends on which side is PNIO2:
				// for example, a PNIO2 master with a plain PNIO slave produces the "Please update
				// device" text.
				if(isPNIO2Master != slaveConfig.isPNIO2)
				{
					string msg = (isPNIO2Master)
						? "config-schema PNIO not compatible to master ! Please update device."
						: "device uses incompatible config-schema PNIO2 !";
					errors.Add(new CompileError(config.guid, msg, Severity.Error, slaveConfig.guid, 0));
				}
				else
					foreach(ModuleConfig moduleConfig in slaveConfig.moduleDevices)
					{
						if(isPNIO2Master != moduleConfig.isPNIO2)
						{
							string msg = (isPNIO2Master)
								? "config-schema PNIO not compatible to master ! Please update device."
								: "device uses incompatible config-schema PNIO2 !";
							errors.Add(new CompileError(config.guid, msg, Severity.Error, moduleConfig.guid, 0));
						}
						else
						{
							// When the module's index lies inside the slave's slot table, its slot
							// number must equal the table entry. For example, slots {0, 1, 3} and
							// a module at index 2 with slotNumber 2 yields "should be set to 3".
							// Past the table, the slot number must be index + 1: a module at index
							// 4 must carry slot 5.
							if(moduleConfig.deviceIndex < slaveConfig.slots.Length)
							{
								int slotnumber = slaveConfig.slots[moduleConfig.deviceIndex];
								if(slotnumber != moduleConfig.module.slotNumber)
								{
									string msg = "Error: Slotnumber should be set to " + slotnumber + "!";
									errors.Add(new CompileError(config.guid, msg, Severity.Error, moduleConfig.guid, 0));
								}
							}
							else
							{ // empty module
								int deviceIndex = moduleConfig.module.slotNumber;
								if(deviceIndex != moduleConfig.deviceIndex + 1)
								{
									string msg = "Error: Slotnumber " + moduleConfig.module.slotNumber + " at pos. " + (moduleConfig.deviceIndex + 1) + " !";
									errors.Add(new CompileError(config.guid, msg, Severity.Error, moduleConfig.guid, 0));
								}
							}
							// Only submodules whose index lies inside the module's subslot table
							// are checked. Submodules beyond the table produce no error.
							foreach(SubmoduleConfig submoduleConfig in moduleConfig.submoduleDevices)
							{
								if(submoduleConfig.deviceIndex < moduleConfig.subslots.Length)
								{
									int subslotnumber = moduleConfig.subslots[submoduleConfig.deviceIndex];
									if(subslotnumber != submoduleConfig.submodule.subslotNumber)
									{
										string msg = "Error: Subslotnumber should be set to " + subslotnumber + "!";
										errors.Add(new CompileError(config.guid, msg, Severity.Error, submoduleConfig.guid, 0));
									}
								}
							}
						}
					}
			}

			return errors;
		}

		/// <summary>
		/// A broader check than CheckPNConfig. It covers duplicate and out-of-range IP addresses,
		/// slot numbers, station names, schema compatibility, subslot numbers and IO data lengths
		/// per slave. Here the master's PNIO2 status is read from the device manager rather than
		/// from config.isPNIO2.
		/// </summary>
		internal List<CompileError> CheckPNConfig_old(int projectHandle, PNIOConfig config)
		{
			List<CompileError> errors = new List<CompileError>();

			// Addresses are keyed by their uint form. The master's address goes in first, so a
			// slave using the master's address is reported with the master's device name.
			Dictionary<uint, string> usedIPAddresses = new Dictionary<uint, string>();
			//check masterIP
			uint masterIP = IPTool.ConvertIPBytes(config.masterConfig.IPAddress);
			uint firstIP = IPTool.ConvertIPBytes(config.masterConfig.FirstIPAddress);
			uint lastIP = IPTool.ConvertIPBytes(config.masterConfig.LastIPAddress);
			usedIPAddresses.Add(masterIP, config.deviceName);

			foreach(SlaveConfig slaveConfig in config.slaveDevices)
			{
				uint currentIP = IPTool.ConvertIPBytes(slaveConfig.slaveCom.IPAddress);

				string usedBy = null;

				// The first device to claim an address keeps it, and every later device with the
				// same address gets an error naming the first one. Because usedBy is then
				// non-null, the range check below is skipped for duplicates.
				if(usedIPAddresses.TryGetValue(currentIP, out usedBy))
				{
					string msg = string.Format("Duplicate IP Address ! (used by device '{0}')", usedBy);
					errors.Add(new CompileError(config.guid, msg, Severity.Error, slaveConfig.guid, CompileErrorPos.IP));
				}
				else
				{
					usedIPAddresses[currentIP] = slaveConfig.deviceName;
				}

				if(usedBy == null)
				{
					// The range is inclusive at both ends and is compared on the converted uint
					// values. For example, with firstIP 10 and lastIP 20, the value 20 passes and
					// 21 fails.
					if(currentIP < firstIP || currentIP > lastIP)
					{
						string msg = "IP Address is not within range of First- and Last-IP";
						errors.Add(new CompileError(config.guid, msg, Severity.Error, slaveConfig.guid, CompileErrorPos.IP));
					}
				}

				foreach(ModuleConfig moduleConfig in slaveConfig.moduleDevices)
				{
					if(moduleConfig.deviceIndex < slaveConfig.slots.Length)
					{
						int slotnumber = slaveConfig.slots[moduleConfig.deviceIndex];
						if(slotnumber != moduleConfig.module.slotNumber)
						{
							string msg = "Error: Slotnumber should be set to " + slotnumber + "!";
							errors.Add(new CompileError(config.guid, msg, Severity.Error, moduleConfig.guid, 0));
						}
					}
					else
					{ // empty module
						int deviceIndex = moduleConfig.module.slotNumber;
						if(deviceIndex != moduleConfig.deviceIndex + 1)
						{
							string msg = "Error: Slotnumber " + moduleConfig.module.slotNumber + " at pos. " + (moduleConfig.deviceIndex + 1) + " !";
							errors.Add(new CompileError(config.guid, msg, Severity.Error, moduleConfig.guid, 0));
						}
					}
				}
			}

			IDeviceManagerInfo masterInfo = DeviceManager.CreateInfo(projectHandle, config.guid);
			// The master's PNIO2 status is taken from its connector interfaces here, not from the
			// flag stored in the config.
			bool isPNIO2Master = CheckIsPNIO2Master(masterInfo);

			List<string> stnNames = new List<string>();
			foreach(SlaveConfig slaveConfig in config.slaveDevices)
			{
				// An empty name, or one rejected by CheckStationName, is reported as invalid and
				// is not added to the list. Invalid names therefore never trigger a duplicate
				// error. The duplicate test uses List.Contains, which compares exactly and is
				// case-sensitive.
				if(string.IsNullOrEmpty(slaveConfig.slaveCom.StationName) || !IdentificationModel.CheckStationName(slaveConfig.slaveCom.StationName))
				{
					string msg = "Invalid Stationname !";
					errors.Add(new CompileError(config.guid, msg, Severity.Error, slaveConfig.guid, CompileErrorPos.StationName));
				}
				else if(stnNames.Contains(slaveConfig.slaveCom.StationName))
				{
					string msg = "Duplicate Stationname !";
					errors.Add(new CompileError(config.guid, msg, Severity.Error, slaveConfig.guid, CompileErrorPos.StationName));
				}
				else
				{
					stnNames.Add(slaveConfig.slaveCom.StationName);
				}

				if(isPNIO2Master != slaveConfig.isPNIO2)
				{
					string msg = (isPNIO2Master)
						? "config-schema PNIO not compatible to master ! Please update device."
						: "device uses incompatible config-schema PNIO2 !";
					errors.Add(new CompileError(config.guid, msg, Severity.Error, slaveConfig.guid, 0));
				}
				else
					foreach(ModuleConfig moduleConfig in slaveConfig.moduleDevices)
					{
						if(isPNIO2Master != moduleConfig.isPNIO2)
						{
							string msg = (isPNIO2Master)
								? "config-schema PNIO not compatible to master ! Please update device."
								: "device uses incompatible config-schema PNIO2 !";
							errors.Add(new CompileError(config.guid, msg, Severity.Error, moduleConfig.guid, 0));
						}
						else
						{
							foreach(SubmoduleConfig submoduleConfig in moduleConfig.submoduleDevices)
							{
								if(submoduleConfig.deviceIndex < moduleConfig.subslots.Length)
								{
									int subslotnumber = moduleConfig.subslots[submoduleConfig.deviceIndex];
									if(subslotnumber != submoduleConfig.submodule.subslotNumber)
									{
										string msg = "Error: Subslotnumber should be set to " + subslotnumber + "!";
										errors.Add(new CompileError(config.guid, msg, Severity.Error, submoduleConfig.guid, 0));
									}
								}
							}
						}
					}
			}
			
			// Per slave, the IO length adds up the slave's own submodules, each module's internal
			// submodules, and each submodule device. A submodule device is wrapped in a
			// one-element list so that GetIODataLen can be reused.
			IODataLen totalIOLength = new IODataLen();
			foreach(SlaveConfig slaveConfig in config.slaveDevices)
			{
				int moduleInputLen = 0;
				int moduleOutputLen = 0;

				IODataLen slotIOLength = GetIODataLen(slaveConfig.submodules);
				moduleInputLen += slotIOLength.inputLen;
				moduleOutputLen += slotIOLength.outputLen;
				foreach(ModuleConfig internalModule in slaveConfig.moduleDevices)
				{
					IODataLen internalIOLength = GetIODataLen(internalModule.internalSubmodules);
					moduleInputLen += internalIOLength.inputLen;
					moduleOutputLen += internalIOLength.outputLen;
					foreach(SubmoduleConfig subslotConfig in internalModule.submoduleDevices)
					{
						List<Submodule> submodules = new List<Submodule>();
						submodules.Add ( subslotConfig.submodule );
						IODataLen subslotIOLength = GetIODataLen ( submodules );
						moduleInputLen += subslotIOLength.inputLen;
						moduleOutputLen += subslotIOLength.outputLen;
					}
				}
				bool stopCheck = false;
				// Each direction fails if it exceeds the slave's limit or the fixed cap of 1440.
				// If either direction fails, stopCheck suppresses the combined check. For example,
				// with input 100, output 50, both limits met and MaxDataLength 120, the sum 150 is
				// reported.
				if(moduleInputLen > slaveConfig.slaveParams.MaxInputLength || moduleInputLen > 1440)
				{
					stopCheck = true;
					string msg = string.Format("Lenght of input data exceeds MaxInputLength = {0} !", slaveConfig.slaveParams.MaxInputLength);
					errors.Add(new CompileError(config.guid, msg, Severity.Error, slaveConfig.guid, 0));
				}
				if(moduleOutputLen > slaveConfig.slaveParams.MaxOutputLength || moduleOutputLen > 1440)
				{
					stopCheck = true;
					string msg = string.Format("Lenght of output data exceeds MaxOutputLength = {0} !", slaveConfig.slaveParams.MaxOutputLength);
					errors.Add(new CompileError(config.guid, msg, Severity.Error, slaveConfig.guid, 0));
				}
				if(!stopCheck && (moduleInputLen + moduleOutputLen) > slaveConfig.slaveParams.MaxDataLength)
				{
					string msg = string.Format("Lenght of IO-data exceeds MaxDataLength = {0} !", slaveConfig.slaveParams.MaxDataLength);
					errors.Add(new CompileError(config.guid, msg, Severity.Error, slaveConfig.guid, 0));
				}
				totalIOLength.inputLen += moduleInputLen;
				totalIOLength.outputLen += moduleOutputLen;
			}

			return errors;
		}

		/// <summary>
		/// Sums the byte length of each submodule's channel types, then adds fixed extra bytes. A
		/// submodule with inputs, or with no channels at all, adds 1 to both totals. One with
		/// outputs adds 1 to both again. For example, two INT inputs and one BYTE output give 4 and
		/// 1, then 5 and 2, then 6 and 3; an empty submodule gives 1 and 1.
		/// </summary>
		internal IODataLen GetIODataLen(List<Submodule> submodules)
		{
			int inputLen = 0;
			int outputLen = 0;
			foreach ( Submodule submodule in submodules )
			{
				inputLen += GetIOLength(submodule.inputInfos);
				outputLen += GetIOLength(submodule.outputInfos);

				bool emptySubmodule = (submodule.inputInfos.Count == 0 && submodule.outputInfos.Count == 0);
				if (submodule.inputInfos.Count > 0 || emptySubmodule)
				{
					inputLen++;
					outputLen++;
				}
				if (submodule.outputInfos.Count > 0)
				{
					outputLen++;
					inputLen++;
				}
			}
			return new IODataLen() { inputLen = inputLen, outputLen = outputLen };
		}

		/// <summary>
		/// Plain pair of input and output byte counts, both starting at zero.
		/// </summary>
		internal class IODataLen
		{
			internal int inputLen = 0;
			internal int outputLen = 0;
		}


		/// <summary>
		/// Leaves the slave's own address out of the used list, so its current address can be
		/// offered again. The search itself is done by IPTool within the master's first-to-last
		/// range.
		/// </summary>
		internal bool TryGetUnusedIP(MasterConfig masterConfig, List<SlaveConfig> slaveDevices, Guid slaveGuid, out byte[] unusedIPAddress)
		{
			List<byte[]> usedIpAddresses = new List<byte[]>();
			foreach (var dev in slaveDevices)
			{
				if (dev.guid != slaveGuid)
				{
					usedIpAddresses.Add(dev.slaveCom.IPAddress);
				}
			}
			return IPTool.TryGetUnusedIP(masterConfig.FirstIPAddress, masterConfig.LastIPAddress, usedIpAddresses, out unusedIPAddress);
		}

		/// <summary>
		/// Works on a copy of the slave's identification and writes nothing to the project. Subnet
		/// mask and gateway always come from the master defaults. The IP address is replaced only
		/// when a free one is found. The station name is replaced only when CreateStationName
		/// returns a non-empty name.
		/// </summary>
		internal SlaveIdentification CreateInitialSlaveIdentification(MasterConfig masterConfig, List<SlaveConfig> slaveDevices, SlaveConfig slaveDevice)
		{
			Guid slaveGuid = slaveDevice.guid;

			SlaveIdentification slaveCom = slaveDevice.slaveCom.Copy();
			
			slaveCom.SubnetMask = masterConfig.DefaultSlaveSubnetMask;
			slaveCom.DefaultGateway = masterConfig.DefaultSlaveGateway;

			byte[] unusedIP = new byte[4];
			if ( TryGetUnusedIP(masterConfig, slaveDevices, slaveGuid, out unusedIP) )
			{
				slaveCom.IPAddress = unusedIP;
			}

			// Each SlaveConfig is passed through unchanged as an IPNIODevice, because
			// CreateStationName takes a list typed by the interface.
			string stationName = CreateStationName ( slaveGuid, slaveDevices.ConvertAll<IPNIODevice>(delegate(SlaveConfig from){ return from; }) );
			if ( !string.IsNullOrEmpty(stationName) )
			{
				slaveCom.StationName = stationName;
			}

			return slaveCom;
		}

		/// <summary>
		/// Writes idConfig into every used slave child connector and marks the object as
		/// initialized. SetObject runs in finally, so the object is handed back even when the write
		/// throws, with changed telling it whether anything was written.
		/// </summary>
		internal void InitSlaveIdentification(int projectHandle, Guid slaveGuid, ISlaveIdentification idConfig)
		{
			IMetaObject metaObj = null;
			bool changed = false;
			try
			{
				metaObj = SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, slaveGuid);
				IDeviceManagerInfo slaveInfo = DeviceManager.CreateInfo(metaObj.Object);
				IList<IConnector> slaveConnectors = slaveInfo.FindConnectors((int)ProfinetConstants.ConnectorType.PNSlaveConnector, ConnectorRole.Child);
				foreach (IConnector childConnector in slaveConnectors)
				{
					if (CheckChildConnectorUsed(childConnector))
					{
						SlaveData.UpdateSlaveIdentification(childConnector, idConfig);
						DeviceInitStatus.MarkInitialized ( metaObj );
						changed = true;
					}
				}
			}
			finally
			{
				SystemInstances.ObjectMgr.SetObject(metaObj, changed, null);
			}
		}

		/// <summary>
		/// Collects the station names of all other devices. It keeps the current device's name when
		/// no other name matches it ignoring case, and otherwise appends a counter starting at 1.
		/// For example, current "io" with others "IO" and "io1" tries "io", then "io1", then
		/// returns "io2". Returns null when slaveGuid is not in the list.
		/// </summary>
		internal string CreateStationName(Guid slaveGuid, List<IPNIODevice> devices)
		{
			IPNIODevice currentDevice = null;
			List<string> stnNames = new List<string>();

			foreach(IPNIODevice device in devices)
			{
				if(device.Guid != slaveGuid)
				{
					if(device.PNIODeviceID != null)
					{
						stnNames.Add(device.PNIODeviceID.StationName);
					}
				}
				else
				{
					currentDevice = device;
				}
			}

			string baseName = null;
			int convPos = 0;
			if(currentDevice != null)
			{
				string stationName = currentDevice.PNIODeviceID.StationName;
				baseName = stationName;
				// Different candidates cannot match the same name, so with n other names at most n
				// candidates can clash. A free name is therefore returned by convPos = n at the
				// latest.
				while(convPos <= stnNames.Count)
				{
					bool found = false;
					foreach(string name in stnNames)
					{
						if(name.Equals(baseName, StringComparison.OrdinalIgnoreCase))
						{
							convPos++;
							baseName = stationName + convPos;
							found = true;
							break;
						}
					}
					if(!found)
					{
						return baseName;
					}
				}
			}

			return baseName;
		}

		/// <summary>
		/// Finds the master as the parent of the first slave child connector that counts as used.
		/// Returns null when none does.
		/// </summary>
		internal IDeviceManagerInfo GetMasterForSlave(int projectHandle, Guid slaveGuid)
		{
			IDeviceManagerInfo slaveInfo = DeviceManager.CreateInfo(projectHandle, slaveGuid);

			IList<IConnector> slaveConnectors = slaveInfo.FindConnectors((int)ProfinetConstants.ConnectorType.PNSlaveConnector, ConnectorRole.Child);
			foreach(IConnector slaveConn in slaveConnectors)
			{
				if(CheckChildConnectorUsed(slaveConn))
				{
					IDeviceManagerInfo masterInfo = DeviceManager.GetParent(slaveConn);
					return masterInfo;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns -1 when the parent object does not keep its children in order, meaning it does
		/// not implement IOrderedSubObjects.
		/// </summary>
		internal static int GetDeviceIndex(IDeviceManagerInfo deviceInfo, Guid childGuid)
		{
			IOrderedSubObjects orderedObject = deviceInfo.Object as IOrderedSubObjects;
			if(orderedObject != null)
			{
				return orderedObject.GetChildIndex(childGuid);
			}
			return -1;
		}

		/// <summary>
		/// FindConnectors already filters by type and role. The repeated tests keep the check
		/// self-contained, and the deciding test is the "Common.PNIO2" interface prefix.
		/// </summary>
		internal static bool CheckIsPNIO2Master(IDeviceManagerInfo masterInfo)
		{
			IList<IConnector> masterConnectors = masterInfo.FindConnectors((int)ProfinetConstants.ConnectorType.PNMasterConnector, ConnectorRole.Parent);
			foreach(IConnector masterCon in masterConnectors)
			{
				if(masterCon.ModuleType == (int)ProfinetConstants.ConnectorType.PNMasterConnector && masterCon.ConnectorRole == ConnectorRole.Parent && masterCon.Interface.StartsWith("Common.PNIO2"))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Same test, run against the device description from the repository instead of a project
		/// object. Returns false when the repository instance cannot be obtained.
		/// </summary>
		internal static bool CheckIsPNIO2Master(PELTELOR.ElreVia.Core.Device.IDeviceIdentification iDeviceIdentification)
		{
			IDeviceRepository repo = (IDeviceRepository)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IDeviceRepository).FullName);
			if (repo != null)
			{
				IDeviceDescription dev = repo.GetDevice(iDeviceIdentification);
				foreach (IConnector masterCon in dev.Connectors)
				{
					if (masterCon.ModuleType == (int)ProfinetConstants.ConnectorType.PNMasterConnector && masterCon.ConnectorRole == ConnectorRole.Parent && masterCon.Interface.StartsWith("Common.PNIO2"))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A connector counts as PNIO2 when its interface starts with any of the three listed
		/// prefixes.
		/// </summary>
		internal static bool CheckPNIO2Config(IConnector con)
		{
			return (con.Interface.StartsWith("Common.PNIO2")
				|| con.Interface.StartsWith("PNIO2-Module")
				|| con.Interface.StartsWith("PNIO2-Submodule"));
		}

		/// <summary>
		/// A child connector is used when its device sits below no device or below a device with a
		/// parent connector of the same interface (the connector the device is plugged in by). Other
		/// connectors are always used.
		/// </summary>
		internal static bool CheckChildConnectorUsed(IConnector connector)
		{
			// A null connector counts as unused, so the loops in the getters and loaders simply
			// move on.
			if (connector == null)
				return false;
			if (connector.ConnectorRole != ConnectorRole.Child)
				return true;
			IDeviceObject parent = GetParentDevice(connector);
			if (parent == null)
				return true;
			foreach (IConnector parentCon in parent.Connectors)
			{
				// The interface names are compared with ==, which is exact and case-sensitive.
				if (parentCon.ConnectorRole == ConnectorRole.Parent && parentCon.Interface == connector.Interface)
					return true;
			}
			return false;
		}

		/// <summary>
		/// The device that the connector's device sits below, or null.
		/// </summary>
		internal static IDeviceObject GetParentDevice(IConnector connector)
		{
			IDeviceObject device = connector.GetDeviceObject();
			// Returns null when the connector has no device, the device has no meta object, or the
			// object is top-level with an empty parent guid.
			if (device == null || device.MetaObject == null || device.MetaObject.ParentObjectGuid == Guid.Empty)
				return null;
			IMetaObject parent = SystemInstances.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, device.MetaObject.ParentObjectGuid);
			// The parent is only read, not opened for modification. A parent that is not a device
			// object also gives null.
			return parent == null ? null : parent.Object as IDeviceObject;
		}

		/// <summary>
		/// Returns the first master connector whose IIoProvider parent is itself a connector.
		/// Returns null when no master connector has such a parent.
		/// </summary>
		internal IConnector GetMasterConnector(IDeviceManagerInfo masterInfo)
		{
			IList<IConnector> masterConnectors = masterInfo.FindConnectors((int)ProfinetConstants.ConnectorType.PNMasterConnector, ConnectorRole.Parent);
			foreach(IConnector masterCon in masterConnectors)
			{
				IIoProvider ioProvider = masterCon as IIoProvider;
				if(ioProvider != null)
				{
					IConnector parentCon = ioProvider.Parent as IConnector;
					if(parentCon != null)
					{
						return masterCon;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first used slave child connector, or null when none counts as used.
		/// </summary>
		internal IConnector GetSlaveChildConnector(IDeviceManagerInfo slaveInfo)
		{
			IList<IConnector> slaveConnectors = slaveInfo.FindConnectors((int)ProfinetConstants.ConnectorType.PNSlaveConnector, ConnectorRole.Child);
			foreach(IConnector childConnector in slaveConnectors)
			{
				if(CheckChildConnectorUsed(childConnector))
				{
					return childConnector;
				}
			}
			return null;
		}

		/// <summary>
		/// Same search for module child connectors, returning the first one that counts as used.
		/// </summary>
		internal IConnector GetModuleChildConnector(IDeviceManagerInfo moduleInfo)
		{
			IList<IConnector> slaveConnectors = moduleInfo.FindConnectors((int)ProfinetConstants.ConnectorType.PNSlaveModuleConnector, ConnectorRole.Child);
			foreach(IConnector childConnector in slaveConnectors)
			{
				if(CheckChildConnectorUsed(childConnector))
				{
					return childConnector;
				}
			}
			return null;
		}

		/// <summary>
		/// Same search for submodule child connectors, returning the first one that counts as used.
		/// </summary>
		internal IConnector GetSubmoduleChildConnector(IDeviceManagerInfo moduleInfo)
		{
			IList<IConnector> slaveConnectors = moduleInfo.FindConnectors((int)ProfinetConstants.ConnectorType.PNModuleSubConnector, ConnectorRole.Child);
			foreach(IConnector childConnector in slaveConnectors)
			{
				if(CheckChildConnectorUsed(childConnector))
				{
					return childConnector;
				}
			}
			return null;
		}

		#endregion

		#region update device functions

		/// <summary>
		/// changed becomes true only after the station name write returns normally. SetObject in
		/// finally hands the object back either way.
		/// </summary>
		internal void UpdateMasterStationName(int projectHandle, Guid masterGuid, string stationName)
		{
			IMetaObject metaObj = null;
			bool changed = false;
			try
			{
				metaObj = SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, masterGuid );
				IDeviceManagerInfo masterInfo = DeviceManager.CreateInfo ( metaObj.Object );
				IConnector masterCon = GetMasterConnector ( masterInfo );
				MasterData.UpdateMasterStationName(masterCon, stationName);
				changed = true;
			}
			finally
			{
				SystemInstances.ObjectMgr.SetObject(metaObj, changed, null);
			}
		}

		/// <summary>
		/// Convenience overload that takes the project handle and guid from the info.
		/// </summary>
		internal static Guid GetPLCGuid(IDeviceManagerInfo masterInfo)
		{
			return GetPLCGuid(masterInfo.ProjectHandle, masterInfo.ObjectGuid );
		}

		/// <summary>
		/// Returns the guid of the topmost ancestor of the object, or Guid.Empty when the object
		/// guid is empty or does not exist.
		/// </summary>
		internal static Guid GetPLCGuid(int projectHandle, Guid objectGuid )
		{
			IMetaObjectStub plcObject = GetHostStub(projectHandle, objectGuid);
			if(plcObject != null)
			{
				return plcObject.ObjectGuid;
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Follows ParentObjectGuid upward until it reaches an object with no parent, and returns
		/// that root's stub. The object itself is returned when it has no parent.
		/// </summary>
		internal static IMetaObjectStub GetHostStub(int nProjectHandle, Guid ObjectGuid)
		{
			if( ObjectGuid != System.Guid.Empty && SystemInstances.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
			{
				IMetaObjectStub curObject = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);

				while(curObject.ParentObjectGuid != Guid.Empty)
				{
					curObject = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, curObject.ParentObjectGuid);				
				}
				return curObject;
			}
			return null;
		}

		/// <summary>
		/// Walks upward through parent connectors. Slave connectors are passed through, as are
		/// master connectors that lack the station name parameter. The first master connector that
		/// has that parameter is returned. Any other connector type ends the walk with null.
		/// </summary>
		internal IConnector GetPNMasterConnector(IConnector slaveCon)
		{
			IConnector2 parentCon = this.GetParentConnector(slaveCon) as IConnector2;
			while (parentCon != null)
			{
				if (parentCon.ModuleType == (int)ProfinetConstants.ConnectorType.PNMasterConnector)
				{
					if (parentCon.HostParameterSet.Contains(ProfinetMasterConstants.PARAMETERSTATIONNAME))
					{
						return parentCon;
					}
					else
					{
						parentCon = GetParentConnector(parentCon) as IConnector2;
						continue;
					}
				}
				else if (parentCon.ModuleType == (int)ProfinetConstants.ConnectorType.PNSlaveConnector)
				{
					parentCon = GetParentConnector(parentCon) as IConnector2;
				}
				else
				{
					break;
				} 
			}
			return null;
		}

		/// <summary>
		/// Uses the module iterator of the IConnector5 view to step to the parent node. It returns
		/// that node's connector only when the node is a connector. Both the iterator and the
		/// editor helper are released by their using blocks.
		/// </summary>
		private IConnector GetParentConnector(IConnector connector)
		{
			IConnector5 con5 = connector as IConnector5;
			
			using ( IIoModuleIterator moduleIt = con5.CreateModuleIterator() )
			{
				if ( moduleIt.MoveToParent() && moduleIt.Current.IsConnector )
				{
					using ( IIoModuleEditorHelper parentHelper = moduleIt.Current.CreateEditorHelper() )
					{
						return parentHelper.GetConnector(false);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Updates the slave's own submodules on its slave connector first, then each module's
		/// internal submodules on the module connectors. Every call opens and hands back its own
		/// object.
		/// </summary>
		internal void UpdateIOXS(int projectHandle, SlaveConfig slave, bool enablePS)
		{
			UpdateIOXS(projectHandle, slave.guid, (int)ProfinetConstants.ConnectorType.PNSlaveConnector, slave.submodules, enablePS);
			
			foreach (ModuleConfig m in slave.moduleDevices)
			{
				UpdateIOXS(projectHandle, m.guid, (int)ProfinetConstants.ConnectorType.PNSlaveModuleConnector, m.internalSubmodules, enablePS);
			}
		}

		/// <summary>
		/// Writes the IOxS settings for the whole submodule list into every used child connector of
		/// the given type.
		/// </summary>
		internal void UpdateIOXS(int projectHandle, Guid guid, int moduleType, List<Submodule> submodules, bool enablePS)
		{
			IMetaObject metaObj = null;
			bool changed = false;
			try
			{
				metaObj = SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, guid);
				IDeviceManagerInfo devInfo = DeviceManager.CreateInfo(metaObj.Object);
				IList<IConnector> childConnectors = devInfo.FindConnectors( moduleType, ConnectorRole.Child );
				foreach (IConnector childConnector in childConnectors)
				{
					if (CheckChildConnectorUsed(childConnector))
					{
						SubModuleData2.UpdateIOXS(childConnector, submodules, enablePS);
						changed = true;
					}
				}
			}
			finally
			{
				SystemInstances.ObjectMgr.SetObject(metaObj, changed, null);
			}
		}
		
		/// <summary>
		/// Single-submodule form. Returns true only when at least one used child connector was
		/// updated.
		/// </summary>
		internal bool UpdateIOXS(int projectHandle, Guid guid, int moduleType, Submodule submodule, IOxSNode.IOxSType ioxsType, bool active)
		{
			IMetaObject metaObj = null;
			bool changed = false;
			try
			{
				metaObj = SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, guid);
				IDeviceManagerInfo devInfo = DeviceManager.CreateInfo(metaObj.Object);
				IList<IConnector> childConnectors = devInfo.FindConnectors( moduleType, ConnectorRole.Child );
				foreach (IConnector childConnector in childConnectors)
				{
					if (CheckChildConnectorUsed(childConnector))
					{
						SubModuleData2.UpdateIOXS(childConnector, submodule, ioxsType, active);
						changed = true;
					}
				}
			}
			finally
			{
				SystemInstances.ObjectMgr.SetObject(metaObj, changed, null);
			}
			return changed;
		}

		/// <summary>
		/// Deserializes the XML held in each mapped device's DeviceInfo.Custom into a SafetyConfig.
		/// Only configs whose ConnectorID equals this connector's id are kept. Mapped objects that
		/// are not devices, or that have empty custom text, are skipped.
		/// </summary>
		internal static List<SafetyConfig> LoadSafetyConfigs ( int projectHandle, IConnector connector, List<Guid> mappedDevices )
		{
			List<SafetyConfig> safetyConfigs = new List<SafetyConfig>();
			foreach ( Guid mappedDevice in mappedDevices )
			{
				IDeviceObject safetyDev = SystemInstances.ObjectMgr.GetObjectToRead ( projectHandle, mappedDevice ).Object as IDeviceObject;
				if ( safetyDev != null )
				{
					string safetyConfigXml = safetyDev.DeviceInfo.Custom;
					if ( !string.IsNullOrEmpty ( safetyConfigXml ) )
					{
						System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer ( typeof ( SafetyConfig ) );
						SafetyConfig safetyConfig = serializer.Deserialize ( new System.IO.StringReader(safetyConfigXml) ) 
							as SafetyConfig;
						if ( safetyConfig.ConnectorID == connector.ConnectorId )
						{
							safetyConfigs.Add ( safetyConfig );
						}
					}
				}
			}
			return safetyConfigs;
		}
		
		/// <summary>
		/// Collects the input and output id ranges from the safety configs, stores mappingPossible
		/// on the device, and then sets the access right of every channel parameter found in the
		/// connector's host parameter set. Returns false only when device is null.
		/// </summary>
		internal bool AdjustLogicalMapping ( IDeviceObject device, IConnector con, bool mappingPossible, List<SafetyConfig> safetyConfigs )
		{
			if ( device != null )
			{
				List<IdRange> inputRanges = new List<IdRange>();
				List<IdRange> outputRanges = new List<IdRange>();
				foreach ( SafetyConfig config in safetyConfigs )
				{
					if ( config.MappingParameter != null )
					{
						IdRange inputRange = config.MappingParameter.Inputs;
						if ( inputRange != null )
						{
							inputRanges.Add ( inputRange );
						}
						IdRange outputRange = config.MappingParameter.Outputs;
						if ( outputRange != null )
						{
							outputRanges.Add ( outputRange );
						}
					}
				}

				ILogicalDevice2 log = device as ILogicalDevice2;
				log.MappingPossible = mappingPossible;
				
				List < Submodule > submodules = null;
				SubModuleData2 submoduleData = new SubModuleData2 ();
				submodules = submoduleData.ReadSubmodules ( con );

				foreach ( Submodule sm in submodules )
				{
					// InputInfos
					foreach ( ParamChannelInfo info in sm.inputInfos )
					{
						IParameter8 iparam = con.HostParameterSet.GetParameter ( info.paramID ) as IParameter8;
						if ( iparam != null )
						{
							bool deviceParameter = Contains ( inputRanges, info.paramID );

							// For example, with input range 100..120 and mappingPossible true,
							// parameter 110 gets None and 130 gets Max. With mappingPossible
							// false, every parameter gets Max. Input channels are tested only
							// against input ranges.
							AccessRight right =
								( mappingPossible && deviceParameter ) ? AccessRight.None : AccessRight.Max;
							// The same right is applied through both calls, with false and with
							// true, so the two variants of the access right always match.
							iparam.SetAccessRight ( false, right );
							iparam.SetAccessRight ( true, right );
						}
					}
					// OutputInfos
					foreach ( ParamChannelInfo info in sm.outputInfos )
					{
						IParameter8 iparam = con.HostParameterSet.GetParameter ( info.paramID ) as IParameter8;
						if ( iparam != null )
						{
							bool deviceParameter = Contains ( outputRanges, info.paramID );

							AccessRight right =
								( mappingPossible && deviceParameter ) ? AccessRight.None : AccessRight.Max;
							iparam.SetAccessRight ( false, right );
							iparam.SetAccessRight ( true, right );
						}
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Both range bounds are inclusive, so with range 5..7 the ids 5 and 7 match and 8 does
		/// not.
		/// </summary>
		private bool Contains(List<IdRange> ranges, int paramID)
		{
			foreach ( IdRange range in ranges )
			{
				if ( paramID >= range.StartID && paramID <= range.EndID )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Connectors that are not PNIO2 pass at once. For PNIO2 connectors, the first submodule
		/// that fails the per-submodule check makes the whole result false.
		/// </summary>
		internal bool CheckIOInfo ( IConnector con, bool required ) 
		{
			if ( CheckPNIO2Config ( con ) )
			{
				IParameterSet modulePS = con.HostParameterSet;
				ParameterSetAdapter ioParamSetAdapter = new ParameterSetAdapter ( modulePS as IParameterSet2 );
				
				SubModuleData submoduleData = SubModuleDataFactory.CreateInstance ( con );
				List < Submodule > submodules = submoduleData.ReadSubmodules ( con );
				foreach ( Submodule sm in submodules )
				{
					if ( !CheckIOInfo ( con, sm, required ) )
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Applies the per-submodule update to every submodule, without the PNIO2 test used by the
		/// check.
		/// </summary>
		internal void UpdateIOInfo ( IConnector con, bool create ) 
		{
			SubModuleData submoduleData = SubModuleDataFactory.CreateInstance ( con );
			List < Submodule > submodules = submoduleData.ReadSubmodules ( con );

			IParameterSet modulePS = con.HostParameterSet;
			foreach ( Submodule sm in submodules )
			{
				UpdateIOInfo ( con, sm, create );
			}
		}

		private bool CheckIOInfo ( IConnector con, Submodule submodule, bool required )
		{
			IParameterSet modulePS = con.HostParameterSet;
			ParameterSetAdapter ioParamSetAdapter = new ParameterSetAdapter ( modulePS as IParameterSet2 );

			bool hasInputInfos = submodule.inputInfos.Count > 0;
			// The parameter id is the submodule number shifted left 16 bits plus a fixed offset.
			// For example, submodule 3 gives 196608 + 0x5000 = 217088 for inputs and 196608 +
			// 0x6000 = 221184 for outputs.
			int inputInfoParamID = (submodule.submoduleNr << 16) + 0x5000;
			IParameter inputInfoParam = modulePS.GetParameter ( inputInfoParamID );
			bool hasOutputInfos = submodule.outputInfos.Count > 0;
			int outputInfoParamID = (submodule.submoduleNr << 16) + 0x6000;
			IParameter outputInfoParam = modulePS.GetParameter ( outputInfoParamID );

			// When required, each direction passes if it has no parameter and no channels, or if
			// it has a parameter whose bytes equal the freshly built struct. A parameter that
			// exists without matching channels fails. When not required, both parameters must be
			// absent.
			if ( required )
			{
				bool inputInfo = false;
				if ( inputInfoParam == null )
					inputInfo = !hasInputInfos;
				else if ( hasInputInfos )
				{
					byte[] inputInfoStruct = CreateIOStruct ( submodule.inputInfos );
					byte[] inputInfoValue = (byte[])ioParamSetAdapter.ReadArray<byte> ( inputInfoParamID );
					inputInfo = RecordDataEditor.RecordDataFactory.IsEqual ( inputInfoStruct, inputInfoValue ) && required;
				}
				else
					inputInfo = false;

				bool outputInfo = false;
				if ( outputInfoParam == null )
					outputInfo = !hasOutputInfos;
				else if ( hasOutputInfos )
				{
					byte[] outputInfoStruct = CreateIOStruct ( submodule.outputInfos );
					byte[] outputInfoValue = (byte[])ioParamSetAdapter.ReadArray<byte> ( outputInfoParamID );
					outputInfo = RecordDataEditor.RecordDataFactory.IsEqual ( outputInfoStruct, outputInfoValue ) && required;
				}
				else
					outputInfo = false;

				return inputInfo && outputInfo;
			}
			else
			{
				return inputInfoParam == null && outputInfoParam == null;
			}
		}

		/// <summary>
		/// Any existing info parameters are removed first. With create false this simply clears
		/// them, and with create true it rebuilds them from the current channels. A direction with
		/// no channels ends up with no parameter.
		/// </summary>
		private void UpdateIOInfo ( IConnector con, Submodule submodule, bool create )
		{
			IParameterSet modulePS = con.HostParameterSet;

			bool hasInputInfos = submodule.inputInfos.Count > 0;
			int inputInfoParamID = (submodule.submoduleNr << 16) + 0x5000;
			IParameter inputInfoParam = modulePS.GetParameter ( inputInfoParamID );
			bool hasOutputInfos = submodule.outputInfos.Count > 0;
			int outputInfoParamID = (submodule.submoduleNr << 16) + 0x6000;
			IParameter outputInfoParam = modulePS.GetParameter ( outputInfoParamID );

			if ( inputInfoParam != null )
				modulePS.RemoveParameter ( inputInfoParamID );
			if ( outputInfoParam != null )
				modulePS.RemoveParameter ( outputInfoParamID );

			if ( create )
			{
				if ( hasInputInfos )
				{
					byte[] inputInfoStruct = CreateIOStruct ( submodule.inputInfos );
					IParameter inputInfoPar = modulePS.AddParameter ( inputInfoParamID, //swapInfoInputs
						"swapInfoInputs", AccessRight.Read, AccessRight.Read, ChannelType.None,
						string.Format ( "std:ARRAY[0..{0}] OF BYTE", inputInfoStruct.Length - 1 ) );
					inputInfoPar.Value = FormatUtil.CreateIECArray ( inputInfoStruct );
				}
				if ( hasOutputInfos )
				{
					byte[] outputInfoStruct = CreateIOStruct ( submodule.outputInfos );
					IParameter outputInfoPar = modulePS.AddParameter ( outputInfoParamID, //swapInfoOutputs
						"swapInfoOutputs", AccessRight.Read, AccessRight.Read, ChannelType.None,
						string.Format ( "std:ARRAY[0..{0}] OF BYTE", outputInfoStruct.Length - 1 ) );
					outputInfoPar.Value = FormatUtil.CreateIECArray ( outputInfoStruct );
				}
			}
		}

		/// <summary>
		/// Encodes each run as byte pairs of type value and count, with counts split into chunks of
		/// at most 255. For example, 600 INT channels give 255, 255 and 90, so three pairs and six
		/// bytes.
		/// </summary>
		private byte[] CreateIOStruct ( List < ParamChannelInfo > channelInfos)
		{			
			List < IOStruct > ioStructList = CreateIOStructList ( channelInfos );

			List<byte> ioBuffer = new List<byte>();
			foreach ( IOStruct ioStruct in ioStructList )
			{
				if(ioStruct.count > 0)
				{
					int count = ioStruct.count / 255;
					int rest = ioStruct.count % 255;
					for(int i=0; i < count; i++)
					{
						ioBuffer.Add((byte)ioStruct.type);
						ioBuffer.Add(255);
					}
					if(rest > 0)
					{
						ioBuffer.Add((byte)ioStruct.type);
						ioBuffer.Add((byte)rest);
					}
				}
			}			
            return ioBuffer.ToArray ( );
		}

		/// <summary>
		/// One run of consecutive channels that share the same type class, together with how many
		/// channels are in the run.
		/// </summary>
		private class IOStruct
		{
			internal PELTELOR.ElreVia.Core.LanguageModel.TypeClass type;
			internal int count;
		}

		/// <summary>
		/// Flattens the channels first, expanding any channel with an empty type into its
		/// subchannel types. It then merges neighbours of equal type into runs. For example, INT,
		/// INT, BYTE, INT gives (INT,2), (BYTE,1), (INT,1), because equal types that are not
		/// adjacent stay separate.
		/// </summary>
		private List<IOStruct> CreateIOStructList ( List < ParamChannelInfo > channelInfos )
		{
			List < PELTELOR.ElreVia.Core.LanguageModel.TypeClass > typeClassList =
				new List < PELTELOR.ElreVia.Core.LanguageModel.TypeClass > ( );
			foreach ( ParamChannelInfo channelInfo in channelInfos )
			{
				if ( string.IsNullOrEmpty ( channelInfo.type ) )
				{
					List < PELTELOR.ElreVia.Core.LanguageModel.TypeClass > subTypes = GetTypes ( channelInfo );
					typeClassList.AddRange ( subTypes );
				}
				else
				{
					PELTELOR.ElreVia.Core.LanguageModel.TypeClass typeClass = GetTypeClass ( channelInfo.type );
					typeClassList.Add ( typeClass );
				}
			}
			List<IOStruct> ioStructList = new List<IOStruct>();
			IOStruct ioStruct = null;
			foreach(PELTELOR.ElreVia.Core.LanguageModel.TypeClass typeClass in typeClassList)
			{
				if(ioStruct != null && ioStruct.type == typeClass)
				{
					ioStruct.count ++;
				}
				else
				{
					ioStruct = new IOStruct();
					ioStruct.type = typeClass;
					ioStruct.count = 1;
					ioStructList.Add(ioStruct);
				}
			}
			return ioStructList;
		}

		/// <summary>
		/// Multiplies each run's count by its type's byte size. For example, (INT,2) and (BYTE,1)
		/// give 2×2 + 1 = 5. Types mapped to NONE add nothing.
		/// </summary>
		private int GetIOLength ( List < ParamChannelInfo > channelInfos)
		{
			int iolength = 0;
			List<IOStruct> ioStructList = CreateIOStructList ( channelInfos );
			foreach ( IOStruct ioStruct in ioStructList )
			{
				iolength += ioStruct.count * GetByteLength ( ioStruct.type );
			}
			return iolength;
		}

		/// <summary>
		/// Depth-first expansion that keeps subchannel order. Nested channels with empty types
		/// recurse further.
		/// </summary>
		private List < PELTELOR.ElreVia.Core.LanguageModel.TypeClass > GetTypes ( ChannelInfo channelInfo )
		{
			List < PELTELOR.ElreVia.Core.LanguageModel.TypeClass > typeClassList =
				new List < PELTELOR.ElreVia.Core.LanguageModel.TypeClass > ( );
			foreach ( ChannelInfo subInfo in channelInfo.subChannels )
			{
				if ( string.IsNullOrEmpty ( subInfo.type ) )
				{
					List < PELTELOR.ElreVia.Core.LanguageModel.TypeClass > subTypes = GetTypes ( subInfo );
					typeClassList.AddRange ( subTypes );
				}
				else
				{
					PELTELOR.ElreVia.Core.LanguageModel.TypeClass typeClass = GetTypeClass ( subInfo.type );
					typeClassList.Add ( typeClass );
				}
			}
			return typeClassList;
		}

		/// <summary>
		/// Matches exact, case-sensitive type names. Any other text, for example "int", maps to
		/// NONE.
		/// </summary>
		private PELTELOR.ElreVia.Core.LanguageModel.TypeClass GetTypeClass ( string type )
		{
			switch ( type )
			{
				case "BYTE":
					return PELTELOR.ElreVia.Core.LanguageModel.TypeClass.BYTE;
				case "SINT":
					return PELTELOR.ElreVia.Core.LanguageModel.TypeClass.SINT;
				case "INT":
					return PELTELOR.ElreVia.Core.LanguageModel.TypeClass.INT;
				case "DINT":
					return PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DINT;
				case "LINT":
					return PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LINT;
				case "USINT":
					return PELTELOR.ElreVia.Core.LanguageModel.TypeClass.USINT;
				case "UINT":
					return PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UINT;
				case "UDINT":
					return PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UDINT;
				case "ULINT":
					return PELTELOR.ElreVia.Core.LanguageModel.TypeClass.ULINT;
				case "REAL":
					return PELTELOR.ElreVia.Core.LanguageModel.TypeClass.REAL;
				case "LREAL":
					return PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LREAL;
				default:
					return PELTELOR.ElreVia.Core.LanguageModel.TypeClass.NONE;
			}
		}

		/// <summary>
		/// Byte sizes for the supported elementary types. NONE and any other class count as 0.
		/// </summary>
		private int GetByteLength ( PELTELOR.ElreVia.Core.LanguageModel.TypeClass typeClass )
		{
			switch ( typeClass )
			{
				case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.BYTE:
					return 1;
				case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.SINT:
					return 1;
				case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.INT:
					return 2;
				case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DINT:
					return 4;
				case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LINT:
					return 8;
				case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.USINT:
					return 1;
				case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UINT:
					return 2;
				case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UDINT:
					return 4;
				case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.ULINT:
					return 8;
				case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.REAL:
					return 4;
				case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LREAL:
					return 8;
				default:
					return 0;
			}
		}

		public object cannelInfo { get; set; }

		#region check fb inst

		/// <summary>
		/// When no instance with this name exists, the state is correct only if none is expected.
		/// An existing instance when none is expected fails. Otherwise both the owning library and
		/// the function block's type names and init method must match.
		/// </summary>
		internal static bool CheckFB(IConnector2 con, IRequiredLib4 requiredLib, FBInstance fb, string instanceName)
		{
			IRequiredLib4 reqlib = null;
			IFbInstance inst = FindFB(con, instanceName, out reqlib);
			
			if (inst == null)
			{
				return fb == null;
			}
			if (fb == null)
				return false;
			return CheckLibEqual(requiredLib, reqlib) && CheckFBMatch(fb, inst as IFbInstance3);
		}

		/// <summary>
		/// Searches the required libraries in order and returns the first instance whose variable
		/// name equals instanceName exactly. reqlib is set to that instance's library, and both
		/// results are null when driver info or its library list is missing.
		/// </summary>
		internal static IFbInstance FindFB(IConnector2 con, string instanceName, out IRequiredLib4 reqlib)
		{
			if (con.DriverInfo != null && con.DriverInfo.RequiredLibs != null)
			{
				foreach (IRequiredLib4 lib in con.DriverInfo.RequiredLibs)
				{
					foreach (IFbInstance inst in lib.FbInstances)
					{
						if (inst.Instance.Variable == instanceName)
						{
							reqlib = lib;
							return inst;
						}
					}
				}
			}
			reqlib = null;
			return null;
		}

		/// <summary>
		/// Compares the instance type, diagnostic type and init method name with exact string
		/// equality.
		/// </summary>
		private static bool CheckFBMatch(FBInstance fb, IFbInstance3 inst)
		{
			return fb.instanceType == inst.FbName &&
				fb.instanceTypeDiag == inst.FbNameDiag &&
				fb.initMethodName == inst.InitMethodName;
		}

		/// <summary>
		/// Libraries match when they are the same object, or when name, version, vendor and
		/// placeholder flag are all equal.
		/// </summary>
		private static bool CheckLibEqual(IRequiredLib4 requiredLib, IRequiredLib4 lib)
		{
			return requiredLib == lib ||
				(lib.LibName.Equals(requiredLib.LibName) && lib.Version.Equals(requiredLib.Version) && lib.Vendor.Equals(requiredLib.Vendor) &&
				lib.PlaceHolderLib == requiredLib.PlaceHolderLib);
		}

		/// <summary>
		/// Brings the named instance in line with instanceDef. A missing instance is created. An
		/// instance that is no longer wanted causes its whole owning library to be removed. An
		/// instance in a different library causes that library to be removed and the instance to be
		/// recreated in a matching library. An instance in the right library whose details differ
		/// is replaced there. An instance that already matches is left alone.
		/// </summary>
		internal static void UpdateFB(IConnector2 con, IRequiredLib4 requiredLib, FBInstance instanceDef, string instanceName)
		{
			IRequiredLib4 reqlib = null;
			IFbInstance inst = FindFB(con, instanceName, out reqlib); 
			if (inst == null)
			{
				if (instanceDef != null)
				{
					IRequiredLib4 targetLib = AdjustRequiredLib(con.DriverInfo, requiredLib);
					CreateFB(targetLib, instanceDef, instanceName);
				}
			}
			else
			{
				if (instanceDef == null)
				{
					((IRequiredLibsList2)con.DriverInfo.RequiredLibs).RemoveRequiredLib(reqlib);
				}
				else if (!CheckLibEqual(reqlib, requiredLib))
				{
					((IRequiredLibsList2)con.DriverInfo.RequiredLibs).RemoveRequiredLib(reqlib);
					IRequiredLib4 targetLib = AdjustRequiredLib(con.DriverInfo, requiredLib);
					CreateFB(targetLib, instanceDef, instanceName);
				}
				else
				{
					if (!CheckFBMatch(instanceDef, inst as IFbInstance3))
					{
						IFbInstanceList2 instlist = reqlib.FbInstances as IFbInstanceList2;
						instlist.RemoveFbInstance(inst);
						CreateFB(reqlib, instanceDef, instanceName);
					}
				}
			}
		}

		/// <summary>
		/// Adds the instance with its variable creation flag set, then copies the diagnostic type
		/// name and the init method name from the definition.
		/// </summary>
		private static void CreateFB(IRequiredLib4 targetLib, FBInstance fb, string instanceName)
		{
			IFbInstanceList2 instlist = targetLib.FbInstances as IFbInstanceList2;
			IFbInstance4 instance = (IFbInstance4)instlist.AddFbInstance(fb.instanceType, instanceName);
			instance.Instance.CreateVariable = true;
			instance.FbNameDiag = fb.instanceTypeDiag;
			instance.InitMethodName = fb.initMethodName;
		}

		/// <summary>
		/// Returns the last library in the list that matches, since the loop does not stop early.
		/// When none matches, the library is added and the list is searched again, so the returned
		/// object is the library's entry inside the list.
		/// </summary>
		private static IRequiredLib4 AdjustRequiredLib(IDriverInfo driverInfo, IRequiredLib4 requiredLib)
		{
			IRequiredLib4 targetLib = null;
			foreach (IRequiredLib4 lib in driverInfo.RequiredLibs)
			{
				if (CheckLibEqual(requiredLib, lib))
				{
					targetLib = lib;
				} 
			}
			if (targetLib == null)
			{
				((IRequiredLibsList2)driverInfo.RequiredLibs).AddRequiredLib(requiredLib.LibName, requiredLib.Vendor, requiredLib.Version,
					requiredLib.Identifier, requiredLib.PlaceHolderLib);
				foreach (IRequiredLib4 lib in driverInfo.RequiredLibs)
				{
					if (CheckLibEqual(requiredLib, lib))
					{
						targetLib = lib;
					}
				} 
			}
			return targetLib;
		}

		#endregion

		#endregion
	}
}
