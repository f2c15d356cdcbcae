/*
 * Writes configuration values back onto project device objects and re-imports device description
 * files. Each master, slave or module object is fetched for modification, its PROFINET connectors
 * are located through DeviceManager, data classes write into them, and the object is handed back
 * with a success flag. RestoreConfig drives the whole tree: master first, then each matching
 * slave, then that slave's modules. DeviceManager must be set before any method that creates
 * device info is called.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProfinetIO
{
	internal class UpdateManager2
	{
		#region Properties
		IDeviceManager _deviceManager;
		public IDeviceManager DeviceManager
		{
			get { return _deviceManager; }
			set { _deviceManager = value; }
		}

		#endregion

		#region LegacyUpdate - CheckHasPNIO2Connector
		/// <summary>
		/// The connector type is passed here as the literal 81. The method is true as soon as one
		/// client connector passes CheckPNIO2Config.
		/// </summary>
		internal bool CheckHasPNIO2Connector(int projectHandle, SlaveConfig slaveDevice)
		{
			IDeviceManagerInfo info = DeviceManager.CreateInfo(projectHandle, slaveDevice.guid);
			IList<IConnector> connectors = info.FindConnectors(81/*PROFINET_IO*/, ConnectorRole.ClientConnector);
			foreach (IConnector connector in connectors)
			{
				if (ConfigManager.CheckPNIO2Config(connector))
					return true;
			}
			return false;
		}

        #endregion

        #region Update Devdesc
        /// <summary>
        /// Looks up a command component by a fixed guid and runs it in batch mode with the project
        /// handle, device type, id, version and object guid as strings. If no such component
        /// exists, nothing happens.
        /// </summary>
        internal static void UpdateDevdesc(int projectHandle, Guid guid, IDeviceIdentification deviceID)
        {
            Guid updateDevdescGuid = new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}");
            IStandardCommand command = ComponentManager.Singleton.CreateInstance(updateDevdescGuid) as IStandardCommand;
            if (command != null)
            {
                command.ExecuteBatch(new string[] { projectHandle.ToString(), deviceID.Type.ToString(), deviceID.Id, deviceID.Version, guid.ToString() });
            }
        }

		#endregion

        #region ReImport
        /// <summary>
        /// The slave object is written and returned before its modules are touched, and each module
        /// is then opened and returned on its own.
        /// </summary>
        internal void UpdateSlaveConfig(int projectHandle, SlaveConfig slaveConfig, IDeviceIdentification iDeviceIdentification)
        {
            Guid slaveGuid = slaveConfig.guid;

            RestoreSlaveData(projectHandle, slaveGuid, slaveConfig);

            //update modules
            RestoreModuleDevices(projectHandle, slaveGuid, slaveConfig);
        }

        internal void UpdateModuleConfig(int projectHandle, ModuleConfig moduleConfig, IDeviceIdentification iDeviceIdentification)
        {
            Guid moduleGuid = moduleConfig.guid;
            RestoreModuleData(projectHandle, moduleGuid, moduleConfig);
        }

		#endregion

		#region Apply CSV

		/// <summary>
		/// The finally block always passes the object back to the object manager, with success
		/// still false if an exception escaped, so no object stays held for modification.
		/// </summary>
		internal void RestoreConfig(int projectHandle, Guid masterGuid, PNIOConfig config)
		{
			//update master
			IMetaObject origObj = null;
			bool success = false;
			try
			{
				origObj = SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, masterGuid);
				IDeviceManagerInfo masterInfo = DeviceManager.CreateInfo(origObj.Object);
				IList<IConnector> masterConnectors = masterInfo.FindConnectors(PNIOConnectorTypes.PROFINET, ConnectorRole.MasterConnector);
				foreach (IConnector connector in masterConnectors)
				{
                    Data.MasterData.UpdateMasterConfig(connector, config.masterConfig);
				}
				success = true;
			}
			finally
			{
				SystemInstances.ObjectMgr.SetObject(origObj, success, null);
			}

			//update slaves
			ConfigManager configMgr = ConfigController.GetInstance().ConfigManager;
			IDeviceManagerInfo currentDevInfo = DeviceManager.CreateInfo(projectHandle, masterGuid);
			List<SlaveConfig> foundSlaves = configMgr.LoadSlaves(currentDevInfo);

			foreach (SlaveConfig slaveDevice in config.slaveDevices)
			{
				SlaveConfig currentSlave = foundSlaves.Find(match => match.guid == slaveDevice.guid);
				if (currentSlave != null && currentSlave.slaveParams.deviceID == slaveDevice.slaveParams.deviceID && currentSlave.slaveParams.vendorID == slaveDevice.slaveParams.vendorID)
				{
					RestoreSlaveData(projectHandle, slaveDevice.guid, slaveDevice);
					RestoreModuleDevices(projectHandle, slaveDevice.guid, slaveDevice);
				}
			}
		}

		/// <summary>
		/// Only connectors that CheckChildConnectorUsed accepts are written, in this order:
		/// identification, parameters, then submodules. The factory picks the submodule writer from
		/// each connector.
		/// </summary>
		internal void RestoreSlaveData(int projectHandle, Guid slaveGuid, SlaveConfig slaveDevice)
		{
			IMetaObject origObj = null;
			bool success = false;
			try
			{
				origObj = SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, slaveGuid);
                IDeviceManagerInfo slaveInfo = DeviceManager.CreateInfo(origObj.Object);
				IList<IConnector> childConnectors = slaveInfo.FindConnectors(PNIOConnectorTypes.PROFINET_IO, ConnectorRole.ClientConnector);
				foreach (IConnector connector in childConnectors)
				{
					if (ConfigManager.CheckChildConnectorUsed(connector))
					{
						SlaveData.UpdateSlaveIdentification(connector, slaveDevice.slaveCom);
						SlaveData.SaveSlaveParamters(connector, slaveDevice.slaveParams);
                        SubModuleData slaveSM = SubModuleDataFactory.CreateInstance(connector);
						slaveSM.SaveSubmodules(connector, slaveDevice.submodules);
					}
				}
				success = true;
			}
			finally
			{
				SystemInstances.ObjectMgr.SetObject(origObj, success, null);
			}
		}

		/// <summary>
		/// Modules are matched by guid against the modules found under the slave, and unmatched
		/// ones are skipped. The module's position under the slave indexes the slave's slot array:
		/// index 2 with slots {0, 1, 5} gives slot 5. An index past the array keeps the slotNumber
		/// already in the config.
		/// </summary>
		internal void RestoreModuleDevices(int projectHandle, Guid slaveGuid, SlaveConfig slaveDevice)
        {
            IDeviceManagerInfo childDevInfo = DeviceManager.CreateInfo(projectHandle, slaveGuid);
            ConfigManager configMgr = ConfigController.GetInstance().ConfigManager;
            List<ModuleConfig> foundModules = configMgr.LoadModules(childDevInfo);
            
            //update modules
            foreach (ModuleConfig moduleDevice in slaveDevice.moduleDevices)
            {
                ModuleConfig currentModule = foundModules.Find(match => match.guid == moduleDevice.guid);
                if (currentModule != null)
                {
                    childDevInfo = DeviceManager.CreateInfo(projectHandle, slaveGuid);
                    moduleDevice.deviceIndex = ConfigManager.GetDeviceIndex(childDevInfo, moduleDevice.guid);
                    if (moduleDevice.deviceIndex < slaveDevice.slots.Length)
                    {
                        moduleDevice.module.slotNumber = slaveDevice.slots[moduleDevice.deviceIndex];
                    }

                    RestoreModuleData(projectHandle, moduleDevice.guid, moduleDevice);
                }
            }
        }

        /// <summary>
        /// Uses PROFINET_IO2 client connectors. The slot number and the submodules are saved before
        /// the IO mappings are created from those same submodules. The mappings are built with the
        /// structured-IO flag taken from the device description.
        /// </summary>
        private void RestoreModuleData(int projectHandle, Guid moduleGuid, ModuleConfig moduleDevice)
        {
            IMetaObject origObj = null;
            bool success = false;
            try
            {
                origObj = SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, moduleGuid);
                IDeviceManagerInfo moduleInfo = DeviceManager.CreateInfo(origObj.Object);
                IList<IConnector> childConnectors = moduleInfo.FindConnectors(PNIOConnectorTypes.PROFINET_IO2, ConnectorRole.ClientConnector);
                foreach (IConnector connector in childConnectors)
                {
                    if (ConfigManager.CheckChildConnectorUsed(connector))
                    {
                        ModuleData.UpdateSlotNumber(connector, moduleDevice.module.slotNumber);

                        SubModuleData2 moduleSM = new SubModuleData2();
                        moduleSM.SaveSubmodules(connector, moduleDevice.internalSubmodules);
                        bool structuredIOEnabled = GetStructuredIOEnabled(moduleDevice.deviceID);
                        moduleSM.CreateIOMappings(connector, moduleDevice.internalSubmodules, (structuredIOEnabled == true));
                    }
                }
                success = true;
            }
            finally
            {
                SystemInstances.ObjectMgr.SetObject(origObj, success, null);
            }
        }

		#endregion

		#region GSDML

		/// <summary>
		/// A module identification is replaced by a plain device identification with the same type,
		/// id and version before the repository lookup.
		/// </summary>
		private bool GetStructuredIOEnabled(IDeviceIdentification iDeviceID)
		{
			IDeviceRepository devRep = GetDeviceRepository();
			IDeviceIdentification searchID = iDeviceID;
			if (searchID is IModuleIdentification)
			{
				searchID = devRep.CreateDeviceIdentification(searchID.Type, searchID.Id, searchID.Version);
			}
			IDeviceDescription6 devDesc = devRep.GetDevice(searchID) as IDeviceDescription6;
			if (devDesc != null)
			{
				// The StructuredIO setting from the GSDML is used only when the description is an
				// IDeviceDescription6 with non-empty custom info. Every other path returns true.
				bool structuredIOEnabled = true;
				if (!string.IsNullOrEmpty(devDesc.DeviceInfo.Custom))
				{
					GsdmlImport GSDML = GsdmlImport.Read(devDesc.DeviceInfo.Custom);
					structuredIOEnabled = GSDML.StructuredIO;
					return structuredIOEnabled;
				}
			}
			return true;
		}

        #endregion

        #region GetOrderedSubGuids
        
        /// <summary>
        /// Places each sub-object guid at the index that GetChildIndex reports for it. Each index
        /// must lie within 0..Length-1 and be distinct, or a slot is overwritten or an exception is
        /// thrown. Without IOrderedSubObjects the array stays filled with default guids.
        /// </summary>
        private static Guid[] GetOrderedSubGuids(IDeviceManagerInfo info)
        {
            Guid[] guids = info.Object.MetaObject.SubObjectGuids;
            Guid[] ordered = new Guid[guids.Length];
            IOrderedSubObjects orderedGuids = info.Object as IOrderedSubObjects;
            if (orderedGuids != null)
            {
                foreach (Guid g in guids)
                {
                    int index = orderedGuids.GetChildIndex(g);
                    ordered[index] = g;
                }
            }
            return ordered;
        }
        
        #endregion

        #region Private Methods
        internal static IDeviceRepository GetDeviceRepository()
		{
			return (IDeviceRepository)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IDeviceRepository).FullName);
		}

		/// <summary>
		/// For a module identification, PROFINET_IO2 client connectors are checked; for a device,
		/// PROFINET_IO ones. The result is true on the first connector that passes
		/// CheckPNIO2Config.
		/// </summary>
		internal bool CheckIsPNIO2Devdesc(IDeviceIdentification deviceID, PELTELOR.ElreVia.DeviceObject.IDeviceDescription devdesc)
		{
			if (deviceID is IModuleIdentification)
			{
				//pruefen, ob GSDML PROFINET_IO2
				foreach (IConnector conn in devdesc.Connectors)
				{
					if (conn.ModuleType == PNIOConnectorTypes.PROFINET_IO2 && conn.ConnectorRole == ConnectorRole.ClientConnector)
					{
						if (ConfigManager.CheckPNIO2Config(conn))
						{
							return true;
						}
					}
				}
			}
			else
			{
				//pruefen, ob GSDML PROFINET_IO2
				foreach (IConnector conn in devdesc.Connectors)
				{
					if (conn.ModuleType == PNIOConnectorTypes.PROFINET_IO && conn.ConnectorRole == ConnectorRole.ClientConnector)
					{
						if (ConfigManager.CheckPNIO2Config(conn))
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		#endregion

		#region Reimport Methoden

		/// <summary>
		/// Methode ruft ein TryReImport mit Abfrage auf.
		/// </summary>
		internal bool TryReImport(int projectHandle, SlaveConfig slaveConfig, bool withPrompt)
		{
			IDeviceManagerInfo devInfo = DeviceManager.CreateInfo(projectHandle, slaveConfig.guid);
			PELTELOR.ElreVia.DeviceObject.IDeviceObject obj = devInfo.Object as PELTELOR.ElreVia.DeviceObject.IDeviceObject;
			if (obj != null)
			{
				IRepositoryFileReference fileRef = GsdmlBuffer.GetFileRef(obj);
				if (fileRef != null)
				{
					string stFileName = string.Empty;
					// The stream is opened only to read the file's path from its Name and is
					// closed at once.
					using (FileStream readStream = fileRef.OpenFileStream() as FileStream)
					{
						stFileName = readStream.Name;
					}
					PromptResult promptResult = PromptResult.OK;
					// Without a prompt, the import runs directly; with one, only OK continues, and
					// Cancel returns false.
					if (withPrompt)
					{
						string stPrompt = string.Format("Need to reimport GSDML: {0}", Path.GetFileName(stFileName));
						promptResult = SystemInstances.MessageService.Prompt(stPrompt, PromptChoice.OKCancel, PromptResult.OK, "LegacyUpdate.PromptImportGSDML");
					}
					if (!withPrompt || promptResult == PromptResult.OK)
						return ImportGSDML(stFileName, fileRef);
				}
				else
					SystemInstances.MessageService.Error(string.Format("GSDML file for slave {0} not found !", slaveConfig.deviceID), "LegacyUpdate.ExceptionImportGSDML");
			}
			return false;
		}

		private bool ImportGSDML(string stFileName, IRepositoryFileReference fileRef)
		{
			GsdmlDeviceDescriptionConverter gsdmlConverter = new GsdmlDeviceDescriptionConverter();
			try
			{
				//copy to temp-Directory, because GsdmlDeviceDescriptionConverter cannot import files with special characters in path
				string tempDir = Path.GetTempPath();
				string tempFile = Path.Combine(tempDir, Path.GetFileName(stFileName));
				// An existing file with the same name in the temp folder is overwritten.
				File.Copy(stFileName, tempFile, true);

				bool bResult = false;
				using (FileStream readStream = File.OpenRead(tempFile))
				{
					bResult = gsdmlConverter.Import(readStream, tempFile);
				}
				if (!bResult)
				{
					SystemInstances.MessageService.Error(string.Format("Could not import device file '{0}'", stFileName), "LegacyUpdate.ExceptionImportGSDML");
					return false;
				}

				// The static flag affects every converter instance. It is on only while
				// descriptions are pushed into the repository, and the finally block resets it
				// even if an import throws.
				GsdmlDeviceDescriptionConverter.createPNIO = true;
				try
				{
					IDeviceRepository deviceRep = GetDeviceRepository();
					for (int i = 0; i < gsdmlConverter.DeviceDescriptionCount; i++)
					{
						MemoryStream readStream = new MemoryStream();
						gsdmlConverter.GetDeviceDescription(i, readStream);
						// Writing leaves the memory stream positioned at its end, so it is rewound
						// for ImportDevice to read from the start.
						readStream.Position = 0;
						string source_path = Path.GetDirectoryName(tempFile);
						// Every description goes into the repository's first source, with the temp
						// folder given as the source path for related files.
						deviceRep.ImportDevice(readStream, deviceRep.Sources[0], source_path);
					}
				}
				finally
				{
					GsdmlDeviceDescriptionConverter.createPNIO = false;
				}
				return true;
			}
			catch (Exception ex)
			{
				// Any exception from the copy, conversion or repository import is reported with
				// its message and turned into false.
				SystemInstances.MessageService.Error(string.Format("Could not import device file '{0}': {1}", stFileName, ex.Message), "LegacyUpdate.ExceptionImportGSDML");
				return false;
			}
		}

		#endregion

	}
}
