/*
 * Runs a device scan on the single selected device or explicit connector and merges the scanned
 * device tree into the project. ExecuteBatch finds the target object and its module type, picks a
 * matching scanner factory (or hands the work to a custom scanner and returns), then shows the
 * scan form or runs it without a dialog. On OK it calls AddDevices inside one compound undo action
 * and undoes that action when AddDevices reports failure. AddDevices walks the scanned list
 * recursively: it matches each scanned device to an existing child by index, slot or identity,
 * then renames, erases, plugs or creates objects, stores extra parameters and descends into
 * subdevices. With erase enabled it then unplugs or removes children the scan did not cover.
 * ExecuteBatch sets _ProjectHandle, _RootGuid and _slottype before AddDevices runs, and AddDevices
 * and SaveAdditionalDeviceParameters read them.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceScan
{
	/// <summary>
	/// Command for device scan.
	/// </summary>
	[TypeGuid("{73B2CA6F-8B4E-45cb-9533-EAA108AAF7F7}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_scan_for_devices.htm")]
    [AssociatedOnlineHelpTopic("core.DeviceScan.Devices.chm::/Scan_devices.htm")]
    public class DeviceScanner : IStandardCommand
	{
        /// <summary>
        /// Runtime type of a slot device object, assigned in ExecuteBatch just before AddDevices
        /// runs. AddDevices plugs a scanned module into an existing child only when that child's
        /// exact runtime type equals this value.
        /// </summary>
        Type _slottype = null;
        #region public fields
        
        /// <summary>
        /// Command path words returned by BatchCommand.
        /// </summary>
        static readonly string[] BATCH_COMMAND = new string[] { "device", "scan" };

        /// <summary>
        /// The cade device category GUID
        /// </summary>
        public static readonly Guid GUID_DEVICECMDCATEGORY = new Guid("61ACA6D6-F298-47be-972E-99601E7E9410");

        /// <summary>
        /// The add device GUID
        /// </summary>
        public static readonly Guid GUID_ADDEVICECOMMAND = new Guid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}");
        #endregion

        /// <summary>
        /// Project handle and object GUID of the selected node, set in ExecuteBatch before
        /// AddDevices runs. SaveAdditionalDeviceParameters reads the root object through them so it
        /// can pass it to the parameter factory.
        /// </summary>
        private int _ProjectHandle;
        private Guid _RootGuid = Guid.Empty;
        /// <summary>
        /// Created once, when the command object is constructed, and enumerated again on every call
        /// to Enabled and ExecuteBatch.
        /// </summary>
        private IEnumerable<IDeviceScannerFactory> _factories =	APEnvironment.CreateDeviceScannerFactories();

        #region public static methods

        /// <summary>
		/// Builds a valid catalog name from the given string
		/// </summary>
		/// <param name="stBase">Base-string</param>
		/// <returns>Full string</returns>
		public static string BuildIecIdentifier(string stBase)
		{
			// Only ASCII letters and digits are kept. Every run of other characters, including
			// non-ASCII letters, collapses to a single underscore. Example: "3 Axis-Drive" gets
			// "_" for the leading digit, then "3", "_" for the space, "Axis", "_" for the dash and
			// "Drive", giving "_3_Axis_Drive".
			bool bLastCharIsUnderscore = false;
			LStringBuilder stResult = new LStringBuilder();

			// A leading digit is prefixed with an underscore because the identifier must not start
			// with a digit. The flag is set so that a following non-alphanumeric character does
			// not add a second underscore.
			if(stBase.Length > 0 && "0123456789".IndexOf(stBase[0]) >= 0)
			{
				stResult.Append('_');
				bLastCharIsUnderscore = true;
			}
			for(int i=0; i<stBase.Length; i++)
			{
				char c = stBase[i];
				if(c >= '0' && c <= '9'
					|| c >= 'a' && c <= 'z'
					|| c >= 'A' && c <= 'Z')
				{
					stResult.Append(c);
					bLastCharIsUnderscore = false;
				}
				else if(!bLastCharIsUnderscore)
				{
					stResult.Append('_');
					bLastCharIsUnderscore = true;
				}
			}

			string stRet = stResult.ToString();

            IToken Token;
			// If the language scanner reads the result as anything but an identifier (a keyword,
			// for example), an underscore is appended, e.g. "VAR" becomes "VAR_".
			if(APEnvironment.LanguageModelMgr.CreateScanner(stRet, false, false, false, false).GetNext(out Token) != TokenType.Identifier
                )
            {
				return stRet + "_"; 
            }
			return stRet;
		}

		/// <summary>
		/// Checks, if there is no other device object with the given identifier.
		/// </summary>
		/// <param name="nProjectHandle">Project-Handle</param>
		/// <param name="stIdentifier">Identifier to check</param>
		/// <param name="hostStub">Host-Stub, if null, function will return false</param>
		/// <returns></returns>
		public static bool CheckUniqueIdentifier(int nProjectHandle, string stIdentifier, IMetaObjectStub hostStub)
		{
			// An empty identifier is never reported as unique, so CreateUniqueIdentifier keeps
			// trying suffixed names instead of returning it.
			if(stIdentifier == "")
				return false;

			// Only device objects with this name can make the name non-unique. With a null host,
			// any such device blocks the name. Otherwise a device blocks it only when its
			// top-level ancestor is the host itself, or when that ancestor cannot be resolved.
			// Devices under other hosts and all non-device objects are ignored.
			foreach(Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle, stIdentifier))
			{
				IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				if (typeof(IDeviceObject).IsAssignableFrom(objectStub.ObjectType))
				{
					if(hostStub == null)
						return false;

					objectStub = GetHostStub(nProjectHandle, objectGuid);
					if(objectStub == null)
						return false;

					if(hostStub.ObjectGuid == objectStub.ObjectGuid)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Creates a unique identifier from a given identifier
		/// </summary>
		/// <param name="nProjectHandle">Project-Handle</param>
		/// <param name="stBaseName">required identifier</param>
		/// <param name="hostStub">Host-Stub</param>
		/// <returns></returns>
		public static string CreateUniqueIdentifier(int nProjectHandle, string stBaseName, IMetaObjectStub hostStub)
		{
			// The suffix is always added to the original base name, never to the previous attempt.
			// Example: if "Drive" and "Drive_1" are taken, the result is "Drive_2". A base that
			// already ends in "_", such as "Axis_", gets "Axis_1" with no doubled underscore. The
			// loop ends only when CheckUniqueIdentifier returns true.
			int nSuffix = 1;
			string stRet = stBaseName;

			while(!CheckUniqueIdentifier(nProjectHandle, stRet, hostStub))
			{
				if(stBaseName.EndsWith("_"))
					stRet = stBaseName + nSuffix.ToString();
				else
					stRet = stBaseName + "_" + nSuffix.ToString();

				nSuffix++;
			}
			return stRet;
		}

		/// <summary>
		/// Walks ParentObjectGuid links up to the top-level object and returns its stub. An empty
		/// GUID or an object that does not exist returns null.
		/// </summary>
		internal static IMetaObjectStub GetHostStub(int nProjectHandle, Guid ObjectGuid)
		{
			if(ObjectGuid != Guid.Empty)
			{
				if(APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
				{
					IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);

					while(objectStub.ParentObjectGuid != Guid.Empty)
					{
						objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectStub.ParentObjectGuid);
					}

					return objectStub;
				}
			}
			return null;
		}

		/// <summary>
		/// Rebuilds the list of (child GUID, adapter) pairs for a device or explicit connector; the
		/// list is cleared first so callers can reuse one instance. The list order matters, because
		/// CalcSlotIndex and the erase pass in AddDevices use list positions as slot indices.
		/// </summary>
		private void FillChildrenList(IMetaObject metaobject, LList<GuidList> listSubGuids)
		{
			listSubGuids.Clear();

			if(metaobject.Object is IExplicitConnector)
			{
				IExplicitConnector explicitCon = metaobject.Object as IExplicitConnector;
				if (explicitCon != null)
				{
					foreach (IAdapter adap in explicitCon.Adapters)
					{
						for (int i = 0; i < adap.Modules.Length; i++)
						{
							//lands also here in case of null slot adapter for explicit connectors
							if (adap.Modules[i] == Guid.Empty)
								continue;
							// The adapter is stored with each module so that the erase pass can
							// tell slot adapters from var adapters.
							GuidList items = new GuidList(adap.Modules[i], adap);
							listSubGuids.Add( items);
						}
					}
				}
			}

			if(metaobject.Object is IDeviceObject)
			{
				IDeviceObject device = metaobject.Object as IDeviceObject;
				if (device != null)
				{
					foreach (IConnector con in device.Connectors)
					{
						if (con.ConnectorRole == ConnectorRole.apConVar)
						{
							//if connector is explicit, we should find the correct explicit connector in our list
							if (con.IsExplicit)
							{
								// For an explicit connector, every subobject is read and compared
								// by connector id. A match is paired with the connector's first
								// adapter and listed before the connector's own modules.
								for (int i = 0; i < metaobject.SubObjectGuids.Length; i++)
								{
									IMetaObject subMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(metaobject.ProjectHandle, metaobject.SubObjectGuids[i]);
									if ((subMetaObj.Object is IExplicitConnector) && ((IExplicitConnector)subMetaObj.Object).ConnectorId == con.ConnectorId)
									{
										GuidList gl = new GuidList(metaobject.SubObjectGuids[i], con.Adapters[0]);
										listSubGuids.Add(gl);
									}
								}
							}

							//we add direct subobjects of the connector as well, even if they are not (yet) designed for this explicit connector
							foreach (IAdapter adap in con.Adapters)
							{
								for (int i = 0; i < adap.Modules.Length; i++)
								{
									if (adap.Modules[i] == Guid.Empty)
										continue;
									GuidList items = new GuidList(adap.Modules[i], adap);
									listSubGuids.Add(items);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Merges one level of scanned devices under parentGuid and recurses into subdevices.
		/// bWithErase removes position-matched devices that are not adopted and cleans up leftover
		/// children. bBusPositionIndependent lets any child match regardless of position.
		/// bCopyAsLast appends new objects at the end. The result starts true, becomes false where
		/// a rename, removal, plug, add or recursive call fails, and a successful AddObject sets it
		/// back to true.
		/// </summary>
		private bool AddDevices(int nProjectHandle, Guid parentGuid, IDeviceScannerFactory2 deviceScanFactory, LList<ScannedDevice> devices, IProgressCallback callback, bool bWithErase, bool bBusPositionIndependent, bool bCopyAsLast)
		{
	        bool ret = true;
	        IObjectFactory objFactory = APEnvironment.CreateDeviceObjectFactory();    
	        IMetaObject parentMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, parentGuid);
  
	        // Without a readable parent or a device object factory, nothing is changed.
	        if (parentMetaObject == null || objFactory == null)
				return false;
			
			// One list is reused for every scanned device and for the final erase pass;
			// FillChildrenList clears and refills it each time.
			LList<GuidList> listSubGuids = new LList<GuidList>(); 

			//go through complete list of scanned devices (not only selected ones, since this has been handled before)
			foreach (ScannedDevice scanDevice in devices)
			{
				// The destination starts as the given parent and may switch to an explicit
				// connector below.
				Guid destParentGuid = parentGuid;
				IMetaObject destParentMetaObj = parentMetaObject;
				Guid guidNewObj = Guid.Empty;

				if (callback != null)
				{
					callback.TaskProgress(scanDevice.DeviceName);
				}
				// createObject means an existing child was adopted as this scanned device, so no
				// object is created. alreadyInsertedEqual means a child occupies the matching
				// position but was not adopted, and it is erased when bWithErase is set.
				// alreadyInsertedDiffName means the adopted child must be renamed.
				bool createObject = false;
				bool alreadyInsertedEqual = false;
				bool alreadyInsertedDiffName = false;
				LDictionary<IExplicitConnector, Guid> metaObjConTable = new LDictionary<IExplicitConnector, Guid>();

				FillChildrenList(destParentMetaObj, listSubGuids);
                // A scanned device tied to an explicit connector id is placed under the child
                // connector with that id, which becomes the destination. If several connectors
                // match, the last one wins. Its modules replace the candidate list only when it
                // has any; otherwise the parent's children remain the candidates.
                if (scanDevice.iExplicitConnectorID > 0)
                {
                    LList<GuidList> explList = new LList<GuidList>();
                    foreach (GuidList guid in listSubGuids)
                    {
                        Guid objGuid = guid.ObjectGuid;
                        IMetaObject metaObj = null;
                        if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objGuid))
                            metaObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objGuid);

                        if (metaObj != null && metaObj.Object is IExplicitConnector)
                        {
                            IExplicitConnector exCon = metaObj.Object as IExplicitConnector;
                            metaObjConTable.Add(exCon, metaObj.ObjectGuid);

                            if (exCon.ConnectorId == scanDevice.iExplicitConnectorID)
                            {
                                destParentMetaObj = metaObj;
                                destParentGuid = objGuid;
                                FillChildrenList(metaObj, explList);
                            }
                        }
                    }
                    if (explList.Count > 0)
                    {
                        listSubGuids = explList;
                    }
                }

                // Searches the candidate children for the one occupying the scanned device's
                // position and decides whether to adopt it.
                foreach (GuidList guid in listSubGuids)
				{
					Guid objGuid = guid.ObjectGuid;
					IMetaObject metaObj = null;
					if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objGuid))
						metaObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objGuid);
                    if (metaObj != null)
                    {
                        IAdapter adap = null;
                        // For a typed module, a candidate counts only if it is the module at
                        // 1-based slot iSlotnumber of a slot adapter on a non-power connector with
                        // the same module type. Example: with iSlotnumber 3, only the third GUID
                        // in the adapter's Modules can match. Candidates that fail this test are
                        // skipped.
                        if (scanDevice.uiModuleType != 0)
                        {
                            foreach (IConnector connector in (destParentMetaObj.Object as IDeviceObject).Connectors)
                            {
                                if (connector.ConnectorRole != ConnectorRole.apConPower && connector.ModuleType == scanDevice.uiModuleType)
                                {
                                    foreach (IAdapter ada in connector.Adapters)
                                    {
                                        if (ada is ISlotAdapter)
                                        {
                                            int i = 1;
                                            foreach (Guid guid1 in ada.Modules)
                                            {
                                                if (guid1 == objGuid && i == scanDevice.iSlotnumber)
                                                {
                                                    adap = ada;
                                                }
                                                i++;
                                            }
                                        }
                                    }
                                }
                            }
                            if (adap == null)
                                continue;
                        }
                        // In position-independent mode, a scanned device without a configuration
                        // GUID stops the candidate search at once.
                        if (bBusPositionIndependent)
						{
							if (scanDevice.guidConfig == Guid.Empty)
							{
								//there is a warning for this case when dialog is opened
								break;
							}
						}
						
						// calculate the slot index for insert action or for matching with devices already inserted
						int nSlotindex = -1;
						// Slot numbers are 1-based, while CalcSlotIndex yields a 0-based index
						// that counts only slot devices. Example: a candidate at child index 4
						// with two non-slot children before it gets slot index 2 and matches
						// iSlotnumber 3.
						if (scanDevice.iSlotnumber > 0)
						{
							nSlotindex = CalcSlotIndex(nProjectHandle, listSubGuids, metaObj.Index);
						}

						// Check if one of the inserted modules match to current scanned module
						if (
							bBusPositionIndependent || 
							(scanDevice.iIndex == metaObj.Index && scanDevice.iSlotnumber == -1) ||
							(nSlotindex == scanDevice.iSlotnumber - 1 && scanDevice.iSlotnumber > 0) || adap != null)
						{
							// A position match is first marked for erase and then cleared again if
							// the identity checks below adopt it. A scanned device without
							// devIdent is never left marked for erase.
							alreadyInsertedEqual = true;
							guidNewObj = objGuid;

							//some identity check _before_ can help to solve situations mentioned in Mantis-33206 porperly
							if (scanDevice == null || scanDevice.devIdent == null)
							{
								alreadyInsertedEqual = false;
							}
							IDeviceObject insertedDevice = metaObj.Object as IDeviceObject;
							// Identity matches when devIdent equals the inserted device's
							// identification, or when any of several alternative descriptions of
							// the scanned device equals it.
							bool commonMatching = insertedDevice != null && scanDevice != null && scanDevice.devIdent != null 
								&& scanDevice.devIdent.Equals(insertedDevice.DeviceIdentification);

                            //for multi device description in external_devices.xml
                            if (insertedDevice != null && scanDevice.MultiDevDesc.DeviceDescriptions.Count > 1)
                            {
                                foreach (IDeviceDescription desc in scanDevice.MultiDevDesc.DeviceDescriptions)
                                {
                                    if (desc.DeviceIdentification.Equals(insertedDevice.DeviceIdentification))
                                    {
                                        commonMatching = true;
                                    }
                                }
                            }

							// If found module in project has same type ID, device ID, name and there is no other
							// device in device description with considered slot number remove complete list of 
							// scanned devices and rescan it from device; If project already contains the device
							// at the right slot position, but the configuration of its subtree has changed, 
							// it will be appended to the device as new child. The old children will also be removed
							// as god as the one that was added just before.
							// Mantis-33206 and probably others are caused by passages where following if-clause was
							// fulfilled - without having a commonMatching.
							if (
								commonMatching
								||
								(insertedDevice != null && 
								scanDevice.DeviceType == insertedDevice.DeviceInfo.Name &&
								scanDevice.iDeviceType == insertedDevice.DeviceIdentification.Type &&
								scanDevice.DeviceID == insertedDevice.DeviceIdentification.Id)
								)
							{
								//If settings from device differs from settings stored in project and importing
								//the settings is enabled!
								if (scanDevice.DeviceName != metaObj.Name 
									&& scanDevice.bShouldInserted
                                    && !metaObj.Name.Contains(scanDevice.DeviceName + "_"))
								{
									// The rename is skipped when the existing name already
									// contains the scanned name followed by an underscore.
									// Example: scanned "Drive" and existing "Drive_1" keep the
									// existing name.
									alreadyInsertedDiffName = true;
								}
						
								bool idFound = false;

								// The candidate is tied to the scan when any scanned device
								// carries it as configuration GUID, or when this device already
								// recorded it as GuidDevice. Position-dependent scans adopt the
								// candidate without this tie; position-independent scans need it.
								foreach (ScannedDevice modDev in devices)
								{
									if (modDev.guidConfig == objGuid || scanDevice.GuidDevice == objGuid)
									{
										idFound = true;
									}
								}

								if (idFound || !bBusPositionIndependent)
								{
									// Adoption records the child as this device's object, unmarks
									// it for erase and ends the candidate search.
									createObject = true;
									alreadyInsertedEqual = false;
									scanDevice.GuidDevice = objGuid;
									// no need to go any further!
									break;
								}
							}
						}
					}
				}

				// iIndex is advanced until the destination reports insertable interfaces or 1000
				// is reached. The adjusted value is kept and later used as the insert position.
				// Example: if index 0 yields null and index 1 yields an array, iIndex ends at 1.
				string[] stInterfaceGuids = null;
				IDeviceIdentification insertableDeviceIdentification = null;


                if (destParentMetaObj.Object is IDeviceObject)
                {
                    while (stInterfaceGuids == null && scanDevice.iIndex < 1000)
                    {
                        stInterfaceGuids = ((IDeviceObject)destParentMetaObj.Object).GetPossibleInterfacesForInsert(scanDevice.iIndex);
                        if (stInterfaceGuids == null)
                            scanDevice.iIndex++;
                    }
                    // The parent's device identification is later used to ask the repository which
                    // devices can be inserted beneath it. For an explicit connector, the
                    // identification of its owning device is used.
                    insertableDeviceIdentification = ((IDeviceObject)destParentMetaObj.Object).DeviceIdentification;
                }
                if (destParentMetaObj.Object is IExplicitConnector)
                {
                    while (stInterfaceGuids == null && scanDevice.iIndex < 1000)
                    {
                        stInterfaceGuids = ((IExplicitConnector)destParentMetaObj.Object).GetPossibleInterfacesForInsert(scanDevice.iIndex);
                        if (stInterfaceGuids == null)
                            scanDevice.iIndex++;
                    }
                    insertableDeviceIdentification = ((IExplicitConnector)destParentMetaObj.Object).GetDeviceObject().DeviceIdentification;
                }

				// correct name of (probably) already inserted device
				// No correction, if scanned name is empty or existing device was inserted at unknwon position
				if (alreadyInsertedDiffName)
				{
					try
					{
						// The name comes from the factory's import name when that is non-empty,
						// otherwise from the scanned name. It is then turned into an IEC
						// identifier and made unique under the destination's top-level host. A
						// failure only sets the result to false.
						string name = scanDevice.DeviceName;
						if (deviceScanFactory != null)
						{
							// Use scanned device names as basis for IEC indentifier
							ScannerDeviceItem item = scanDevice.ToScannerItem();
							string stImportName = deviceScanFactory.GetImportName(item);
							if (!String.IsNullOrEmpty(stImportName))
								name = stImportName;
						}
						string stIdentifier = BuildIecIdentifier(name);
						string stIdentifierUnique = CreateUniqueIdentifier(nProjectHandle, stIdentifier, GetHostStub(nProjectHandle, destParentGuid));
						APEnvironment.ObjectMgr.RenameObject(nProjectHandle, guidNewObj, stIdentifierUnique);
					}
					catch(Exception) 
					{
						ret = false;
					}
				}

				// if asked (see bWithErase), remove already inserted devices, which have not 
				// been touched by this method (bModuleFound == false);
				if (alreadyInsertedEqual && bWithErase)
				{
					// Without insertable interfaces at this index, the child is removed without a
					// parent check, but slot device objects are left in place. Otherwise it goes
					// through the normal RemoveObject. Both removals apply only to devices marked
					// bShouldInserted.
					if ((stInterfaceGuids == null) || (stInterfaceGuids.Length == 0))
					{
						try
						{
							if (scanDevice.bShouldInserted)
							{
							    IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidNewObj);
							    if (!typeof(ISlotDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
							    {                             
							        APEnvironment.ObjectMgr.RemoveObjectWithoutParentCheck(nProjectHandle, guidNewObj);
							    }
							}
							
						}
						catch(Exception)
						{
							ret = false;
						}
					}
					else
					{
						try
						{
							if (scanDevice.bShouldInserted)
							{
							    APEnvironment.ObjectMgr.RemoveObject(nProjectHandle, guidNewObj);
							}
						}
						catch(Exception) 
						{
							ret = false;
						}
					}
				}

				//if device was not found, add new device at this position
				if (!createObject)
				{
					// No existing child was adopted, so the device is plugged into an empty slot
					// or created as a new object.
					IDeviceIdentification deviceIdentificationToCreate = null;

                    // continue skips everything else for this device, including its additional
                    // parameters and subdevices.
                    if ((stInterfaceGuids == null || stInterfaceGuids.Length == 0) && scanDevice.iDeviceType == 0)
                    {  //new behaviour according to 32360, that we not insert any device driver
						continue;
                    }
						
                    // When devIdent is absent, the first non-module repository description with
                    // the same name and id is used. When devIdent is present, it is used directly.
                    IDeviceCollection deviceColl = APEnvironment.DeviceRepository.GetAllDevices(insertableDeviceIdentification);

                    //try to find matching device if not due to external devices and be happy
                    if (scanDevice.devIdent == null)
					{
						foreach (IDeviceDescription desc in deviceColl)
						{
							if (!(desc.DeviceIdentification is IModuleIdentification) &&
								scanDevice.DeviceType == desc.DeviceInfo.Name &&
								scanDevice.DeviceID == desc.DeviceIdentification.Id)
							{
								deviceIdentificationToCreate = desc.DeviceIdentification;
						        break;
							}
						}
					}
					else
					{
						deviceIdentificationToCreate = scanDevice.devIdent;
					}

					if (deviceIdentificationToCreate == null)
					{	//it appears that devident of external devices is not part of the interface
                        //that could be fetched from driver manager... check it already
                        foreach (IDeviceDescription desc in deviceColl)
                        {
                            // Fallback search: for every description with the scanned id, the
                            // module descriptions beneath it are searched for one with the scanned
                            // type name and an equal identification.
                            if (scanDevice.DeviceID == desc.DeviceIdentification.Id)
                            {
                                IDeviceCollection modColl = APEnvironment.DeviceRepository.GetAllDevices(desc.DeviceIdentification);
                                foreach (IDeviceDescription desc2 in modColl)
                                {
                                    if (desc2.DeviceIdentification is IModuleIdentification)
                                    {
                                        IModuleIdentification ident = (IModuleIdentification)desc2.DeviceIdentification;
                                        if (desc2.DeviceInfo.Name == scanDevice.DeviceType && ident.Equals(scanDevice.devIdent))
                                        {
                                            deviceIdentificationToCreate = desc2.DeviceIdentification;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // A device without a resolvable identification is skipped together with
                        // its parameters and subdevices.
                        if (deviceIdentificationToCreate == null)
                        {
                            continue;
                        }
					}

					#region Rename new inserted devices. If inserted module has same id's and same name, exit while.
					// The name is computed once here and used both by the plug command and by
					// AddObject.
					string name = scanDevice.DeviceName;
					if (deviceScanFactory != null)
					{
						// Use scanned device names as basis for IEC indentifier
						ScannerDeviceItem item = scanDevice.ToScannerItem();
						string stImportName = deviceScanFactory.GetImportName(item);
						if (!String.IsNullOrEmpty(stImportName))
							name = stImportName;
					}
					string stIdentifier = BuildIecIdentifier(name);
					string stIdentifierUnique = CreateUniqueIdentifier(nProjectHandle, stIdentifier, GetHostStub(nProjectHandle, destParentGuid));
					#endregion
					
					// Set once the device has been plugged into an existing slot object, which
					// prevents a second object from being created below.
					bool bCreated = false;

					//if there are no guids, there is no point in checking.
					if (stInterfaceGuids == null || (stInterfaceGuids.Length == 0 && scanDevice.bShouldInserted))
					{
						//test find modules recursively, see also bugreport #26952
						foreach (GuidList guid in listSubGuids)
						{
							Guid objGuid = guid.ObjectGuid;
							IMetaObject metaObj = null;
							if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objGuid))
								metaObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objGuid);

							if (metaObj != null)
							{
								// This repeats the position test of the matching loop without the
								// position-independent case. Here, adapters of every kind on a
								// matching connector are searched, not only slot adapters.
								IAdapter adap = null;
								if (scanDevice.uiModuleType != 0)
								{
									foreach (IConnector connector in (destParentMetaObj.Object as IDeviceObject).Connectors)
									{
										if (connector.ConnectorRole != ConnectorRole.apConPower && connector.ModuleType == scanDevice.uiModuleType)
										{
											foreach (IAdapter ada in connector.Adapters)
											{
												int i = 1;
												foreach (Guid guid1 in ada.Modules)
												{
													if (guid1 == objGuid && i == scanDevice.iSlotnumber)
													{
														adap = ada;
													}
													i++;
												}
											}
										}
									}
									if (adap == null)
										continue;
								}
								// calculate the slot index for insert action or for matching with devices already inserted
								int nSlotindex = -1;
								if (scanDevice.iSlotnumber > 0)
								{
									nSlotindex = CalcSlotIndex(nProjectHandle, listSubGuids, metaObj.Index);
								}

								// Check if one of the inserted modules match to current scanned module
								if (
									(metaObj.Index == scanDevice.iIndex && scanDevice.iSlotnumber == -1) ||
									(nSlotindex == scanDevice.iSlotnumber - 1 && scanDevice.iSlotnumber > 0) || adap != null)
								{
                                     // Only a child whose exact runtime type equals _slottype
                                     // receives the device through the plug command. The arguments
                                     // are project handle, slot GUID, type, id and version, then
                                     // the module id for module identifications, then the unique
                                     // name. The command manager's typed execution is used when
                                     // available, otherwise the command object itself; both get
                                     // the same arguments.
                                     if (metaObj.Object.GetType() == _slottype)
                                     {
                                         ICommand command = APEnvironment.CreatePlugDeviceCmd();
                                         string ModuleId = string.Empty;
                                         ModuleId = (((deviceIdentificationToCreate) is IModuleIdentification)) ? ((IModuleIdentification)(deviceIdentificationToCreate)).ModuleId : string.Empty;

                                         string[] cmdargs = (deviceIdentificationToCreate is IModuleIdentification) ? new string[] {nProjectHandle.ToString(),  objGuid.ToString(), 
                                             deviceIdentificationToCreate.Type.ToString(),
                                             deviceIdentificationToCreate.Id,
                                             deviceIdentificationToCreate.Version,ModuleId, 
                                             stIdentifierUnique } : new string[] {nProjectHandle.ToString(),  objGuid.ToString(), 
                                             deviceIdentificationToCreate.Type.ToString(),
                                             deviceIdentificationToCreate.Id,
                                             deviceIdentificationToCreate.Version,
                                             stIdentifierUnique };
                                         try
                                         {
                                             if (APEnvironment.Engine.CommandManager is ICommandManager2)
                                             {
                                                 ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(APEnvironment.PlugDeviceCmdTypeGuid, cmdargs);
                                             }
                                             else
                                             {
                                                 command.ExecuteBatch(cmdargs);
                                             }
                                             scanDevice.GuidDevice = objGuid;
                                             guidNewObj = objGuid;
                                             bCreated = true;
                                         }
                                         catch (Exception)
                                         {
                                             ret = false;
                                         }
                                     }
								}
							}
						}
					}

					//if not equal/imported device already existing,
					//create new device finally
					if (!bCreated && scanDevice.bShouldInserted)
					{	// Now create a new object
						// In position-independent mode, a device with a configuration GUID is not
						// created. That configured object is used as the result, while GuidDevice
						// is left unchanged.
						if (scanDevice.guidConfig == Guid.Empty || !bBusPositionIndependent)
						{
							IDeviceObject devObj;

							// Module identifications pass their ModuleId and "1" to the factory;
							// other identifications pass an empty module id and "0". The factory
							// receives parentGuid, while AddObject below inserts under
							// destParentGuid.
							if (deviceIdentificationToCreate is IModuleIdentification)
							{
								IModuleIdentification module = (IModuleIdentification)deviceIdentificationToCreate;
								string ModuleId = module.ModuleId;
								devObj = (IDeviceObject)objFactory.Create(
									module.Type.ToString(),
									module.Id,
									module.Version,
									ModuleId,
									"1",
									nProjectHandle.ToString(),
									parentGuid.ToString());
							}
							else
							{
								devObj = (IDeviceObject)objFactory.Create(
									deviceIdentificationToCreate.Type.ToString(),
									deviceIdentificationToCreate.Id,
									deviceIdentificationToCreate.Version,
									"",
									"0",
									nProjectHandle.ToString(),
									parentGuid.ToString());
							}

							try
							{
								//!mantis #28557 not possible to determine in advance, if AddObject() will be successful.
								int nPosition = scanDevice.iIndex;
								if (bCopyAsLast)
								    nPosition = -1;
								// The insert position is the adjusted iIndex, or -1 with
								// bCopyAsLast. A fresh GUID is generated for each new object, and
								// the factory is notified after the object has been added.
								guidNewObj = APEnvironment.ObjectMgr.AddObject(nProjectHandle,
                                    destParentGuid, Guid.NewGuid(), (IObject)devObj, stIdentifierUnique, nPosition);
								objFactory.ObjectCreated(nProjectHandle, guidNewObj);
								scanDevice.GuidDevice = guidNewObj;
								ret = true;
							}
							catch(Exception)
							{
								ret = false;
							}
						}
						else
						{
							guidNewObj = scanDevice.guidConfig;
						}

                        // If neither adoption, plugging nor creation recorded an object, an error
                        // message names the device.
                        if (scanDevice.GuidDevice == Guid.Empty)
                        {
                            APEnvironment.MessageService.Error(string.Format(strings.ErrorAddDevice, scanDevice.DeviceName), "ErrorAddDevice");
                        }
					}
				}

				//store the additional params
				//this should be done in every call, even when the device was already inserted, since there 
				//may have been changes
				if (scanDevice.bShouldInserted && scanDevice.AdditionalParams != null && scanDevice.AdditionalParams.Count > 0 && guidNewObj != Guid.Empty)
				{
					// The object is opened for modification and written back in finally, so the
					// write-back happens even if saving throws. Exceptions here are ignored and do
					// not change the result.
					IMetaObject metaObj = null;
					try 
					{
						if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidNewObj))
							metaObj = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidNewObj);
						if (metaObj != null)
							SaveAdditionalDeviceParameters(metaObj, scanDevice);
					}
					catch (Exception)
					{
						//nothing to do here
					} 
					finally 
					{
						if (metaObj != null && metaObj.IsToModify) 
							APEnvironment.ObjectMgr.SetObject(metaObj, true, null);
					}
				}

				// Subdevices are processed only when the device's recorded object is the one this
				// iteration ended on. They always use erase mode, position-dependent matching and
				// in-place insertion, whatever flags the caller passed. A failure there makes this
				// call return false.
				if (scanDevice.bShouldInserted && scanDevice.GuidDevice == guidNewObj && scanDevice.subDevices != null && scanDevice.subDevices.Count > 0)
				{
					if (guidNewObj != Guid.Empty)
					{
						if (!AddDevices(nProjectHandle, guidNewObj, deviceScanFactory, scanDevice.subDevices, callback, true, false, false))
							ret = false;
					}
				}
			}

			// Delete not found devices (not bus position independent!)
			if (bWithErase)
			{
				// The erase pass works on the original parent's children, not on an explicit
				// connector chosen above. Slot-adapter entries at list position i stay if a typed
				// scanned device has slot number i+1, index i without a slot number, or the
				// entry's GUID as GuidDevice. Other slot entries are unplugged and their errors
				// are ignored. Example: scanned slots 1 and 3 keep entries 0 and 2 and unplug
				// entry 1 unless it matches some GuidDevice.
				FillChildrenList(parentMetaObject, listSubGuids);

				//remove "unused" adapters...; also retest see #26952
				for (int i = 0; i < listSubGuids.Count; i++)
				{
					try
					{
						IAdapter adapter = listSubGuids[i].Adapter;
						if (adapter is ISlotAdapter)
						{
							bool bFound = false;
							for (int j = 0; j < devices.Count; j++)
							{
								if (devices[j].iDeviceType != 0)
								{
									if (devices[j].iSlotnumber != -1)
									{
										// Slot number is given
										if (devices[j].iSlotnumber - 1 == i)
											bFound = true;
									}
									else
									{
										// Find device by given index (void SlotModules are filled automatically)
										if (devices[j].iIndex == i)
											bFound = true;
									}
									// Special case, subdevice could exist at wrong index - here we would have a duplicate then!
									if (listSubGuids[i].ObjectGuid == devices[j].GuidDevice)
										bFound = true;
								}
							}
							if (bFound == false)
							{
								IDeviceObject devObj = parentMetaObject.Object as IDeviceObject;
								if (devObj is IDeviceObject8)
								{
									try
									{
										// Remove the slot module if existing!
										(devObj as IDeviceObject8).UnplugDeviceFromSlot(listSubGuids[i].ObjectGuid);
									}
									catch
									{
									}
								}
							}
						}
					}
					catch
					{
					}
				}

				//remove additional children that are not explicit connectors
				//see also notion in #30902
				for(int i = devices.Count ; i < listSubGuids.Count; i++)
				{
					// Only entries at positions from devices.Count onward are checked. Var-adapter
					// children there are removed unless they are explicit connectors. Example:
					// with 3 scanned devices and 5 entries, entries 3 and 4 are checked. The first
					// failure sets the result to false and stops the loop.
					try
					{
						if (listSubGuids[i].Adapter is IVarAdapter)
						{
							IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, listSubGuids[i].ObjectGuid);
							if (typeof(IExplicitConnector).IsAssignableFrom(metaObjectStub.ObjectType))
							{
								continue;
							}
							APEnvironment.ObjectMgr.RemoveObject(nProjectHandle, listSubGuids[i].ObjectGuid);
						}
					}
					catch(Exception) 
					{
						ret = false;
						break;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Works in two stages. If the first parameter has a factory, the whole list goes to that
		/// factory's SaveData together with the root device, which is the selected object or the
		/// owning device of a selected explicit connector. Then every parameter without a factory
		/// but with a value is written to each connector's host parameter with the same id,
		/// provided it is a data element with a base type.
		/// </summary>
		private void SaveAdditionalDeviceParameters(IMetaObject metaobj, ScannedDevice subdevice)
		{
			if (metaobj.Object is IDeviceObject)
			{
				IDeviceObject devObj = (IDeviceObject) metaobj.Object;

				if (subdevice.AdditionalParams.Count > 0 && subdevice.AdditionalParams[0].factory != null)
				{
				    IDeviceObject rootDevice = null;

                    IMetaObject rootdevice = APEnvironment.ObjectMgr.GetObjectToRead(_ProjectHandle, _RootGuid);
                    if (rootdevice != null)
                    {
                        if (rootdevice.Object is IDeviceObject)
                            rootDevice = (IDeviceObject)rootdevice.Object;
                        if (rootdevice.Object is IExplicitConnector)
                            rootDevice = ((IExplicitConnector)rootdevice.Object).GetDeviceObject();
                    }
                   
                    subdevice.AdditionalParams[0].factory.SaveData(subdevice.AdditionalParams, devObj, rootDevice);
				}

				//parameters without a factory are written directly into the matching host parameter
				foreach (DeviceScanAdditionalParameters param in subdevice.AdditionalParams)
				{
					IParameter par = null;
					if (param.factory == null && param.stValue != null)
					{
						foreach (IConnector connector in devObj.Connectors)
						{
							if (connector.HostParameterSet.Contains(param.lParameterID))
							{
								par = connector.HostParameterSet.GetParameter(param.lParameterID);
								if (par is IDataElement2 && ((IDataElement2)par).HasBaseType)
								{
									try
									{
										// The base type is parsed as a type declaration. STRING
										// values get single quotes and WSTRING values get double
										// quotes, after existing quotes of that kind are trimmed.
										// Example: "'Axis" becomes "'Axis'". Other or unparsable
										// types take the raw value. A failing parameter is skipped
										// silently, so the others are still written.
										IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(((IDataElement)par).BaseType, false, false, false, false);
										ICompiledType ctype = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
										if (ctype != null)
										{
											switch (ctype.Class)
											{
												case TypeClass.apTCString:
													((IDataElement)par).Value = "'" + param.stValue.Trim(new char[]{'\''}) + "'";
													break;
												case TypeClass.apTCWString:
													((IDataElement)par).Value = "\"" + param.stValue.Trim(new char[]{'"'}) + "\"";
													break;
												default:
													((IDataElement)par).Value = param.stValue;
													break;
											}
										}
										else
										{
											((IDataElement)par).Value = param.stValue;
										}
									}
									catch
									{
									}
								}
							}
						}
					}
				}
			} //END IF OBJECT IS IDEVICEOBJECT
		} //end SaveAdditionalDeviceParameters

		/// <summary>
		/// Converts a child position into a position among slot devices only. Each entry before
		/// nMetaIndex whose object exists and is not a slot device lowers the result by one.
		/// Example: index 3 with entries slot, non-slot, slot gives 2. The list needs at least
		/// nMetaIndex entries.
		/// </summary>
		internal int CalcSlotIndex(int nProjectHandle, IList<GuidList> listSubGuids, int nMetaIndex)
		{
			int nSlotIndex = nMetaIndex;
			for(int i=0; i<nMetaIndex; i++)
			{
				if(APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, listSubGuids[i].ObjectGuid))
				{
					IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, listSubGuids[i].ObjectGuid);
					if (!typeof(ISlotDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
					{
						nSlotIndex--;
					}
				}
			}
			return nSlotIndex;
		}


		#endregion

		#region implementation of IStandardCommand
        /// <summary>
        /// Returns the marker argument that ExecuteBatch recognizes as a request to show the
        /// dialog.
        /// </summary>
        public string[] CreateBatchArguments()
		{
            //supports only interactive call
            return new string[] {"<interactive>"};
		}
	
		public void AddedToUI()
		{
			Debug.Assert(APEnvironment.Engine.Frame != null);
		}

		public void RemovedFromUI()
		{
			Debug.Assert(APEnvironment.Engine.Frame != null);
		}
		#endregion
          
        #region implementation of ICommand
        public Guid Category
        {
			// Groups the command with the other device commands.
			get{return DeviceScanner.GUID_DEVICECMDCATEGORY;}
        }
        
        public string Name
        {
            get{return strings.DeviceScanCommandName;}
        }

        public string Description
        {
            get{return strings.DeviceScanCommandDescription;}                
        }

        public string ToolTipText
        {
            // The tooltip repeats the command name, and no icon is provided in either size.
            get{return this.Name;}
        }

        public System.Drawing.Icon SmallIcon
        {
            get{return null;}
        }

        public System.Drawing.Icon LargeIcon
        {
            get{return this.SmallIcon;}                
        }

        public bool Enabled
        {
            get
            {
                // Requires a primary project with exactly one selected node. An explicit connector
                // is enabled when its driver reports scan support. Otherwise the first factory
                // that claims the connector's module type decides. A device object is enabled when
                // its own driver or any non-explicit connector driver supports scanning. Otherwise
                // the first factory that claims the device type decides. Factory exceptions are
                // ignored.
                IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
                if (proj == null)
                   return false;

                ISVNode[] rootNodes = proj.SelectedSVNodes;
                if(rootNodes == null || rootNodes.Length == 0)
                    return false;

                if(rootNodes.Length > 1)
                    return false;

				IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(rootNodes[0].ProjectHandle, rootNodes[0].ObjectGuid);
                Debug.Assert(metaObj != null);

                if (typeof(IExplicitConnector).IsAssignableFrom(metaObj.ObjectType))
                {
                	IMetaObject explicitMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(rootNodes[0].ProjectHandle, rootNodes[0].ObjectGuid);
                	if (explicitMetaObj != null)
                	{
                	    IExplicitConnector explicitCon = (IExplicitConnector) explicitMetaObj.Object;
                	    // A connector driver that is not IDriverInfo3 does not report device scan
                	    // support here.
                	    if (((IConnector2)explicitCon).DriverInfo is IDriverInfo3 driverInfo3 && driverInfo3.DeviceScanSupported)
                	    {
                	        //immediatly return true if driver supports device scan
                	        //main point: if external devices via IDeviceScannerFactory are supported,
                	        //even different device scan factories could be specified that are 
                            //responsible for different module parent ids - the first one interests.
                	        return true;
                	    }
                	    bool hit = false;
                	    // Through hit, a factory reports whether it is responsible for the module
                	    // type. Its result is used only then; otherwise the next factory is asked.
                	    foreach (IDeviceScannerFactory fact in _factories)
                	    {
                	        try
                	        {
                	            bool result = fact.Enabled(explicitCon.ModuleType, out hit);
                	            if (hit)
                	                return result;
                	        }
                	        catch { }
                        }
                	}
                }
                else
                	if(typeof(IDeviceObject2).IsAssignableFrom(metaObj.ObjectType))    
                	{
                		IMetaObject deviceMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(rootNodes[0].ProjectHandle, rootNodes[0].ObjectGuid);
                		if(deviceMetaObj != null)
                		{
                			IDeviceObject2 deviceObj = (IDeviceObject2)deviceMetaObj.Object;
                            //immediatly return true if driver supports device scan                			
               				if (deviceObj.DriverInfo is IDriverInfo3 && ((IDriverInfo3)deviceObj.DriverInfo).DeviceScanSupported)
	    					{
                				return true;
               				}

                			foreach(IConnector2 conn in deviceObj.Connectors)
	    					{
               					if (conn.DriverInfo is IDriverInfo3 && ((IDriverInfo3)conn.DriverInfo).DeviceScanSupported && !conn.IsExplicit)
	    						{
                					return true;		    							
               					}
               				}
                			
							bool hit = false;
	    					foreach(IDeviceScannerFactory fact in _factories)
	    					{
	    						try
	    						{
									bool result = fact.Enabled(deviceObj.DeviceIdentification.Type, out hit);
	    							if (hit)
	    								return result;
						    	}
	    						catch {}
	    					}
                			
		                    return false;
                		}
                	}
                return false;
            }
        }
        
        public bool IsVisible(bool bContextMenu)
        {
           // Outside a context menu the command is always visible. Inside one it is visible only
           // in a navigator view and only while Enabled is true.
           return bContextMenu == false || 
            	(APEnvironment.Engine.Frame.ActiveView is INavigatorControl && this.Enabled == true);
        }

        
        #endregion
        
        #region implementation of IMultiCommand

        /// <summary>Gets the batch command strings.</summary>
        /// <value>The batch command strings.</value>
        public string[] BatchCommand
        {
            get {return BATCH_COMMAND;}
        }

        /// <summary>
        /// Executes the command with the specified batch arguments.
        /// </summary>
        /// <param name="arguments">Unlimited number of strings.</param>
        public void ExecuteBatch(string[] arguments)
        {
            // Only a single "<interactive>" argument shows the dialog; any other arguments run the
            // scan non-interactively.
            bool bInteractive = false;
            if ((arguments != null) && (arguments.Length == 1))
            {
                if (arguments[0] == "<interactive>")
                {
                    bInteractive = true;
                }
            }

            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return;

			ISVNode[] rootNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
			if(rootNodes == null || rootNodes.Length != 1)
				return;

			// The two type checks are independent. For an explicit connector, the owning device
			// and the connector's module type are used. For a device, Type becomes the module type
			// of the first connector whose driver supports scanning or that some factory claims.
			// Type stays 0 when nothing qualifies.
			IMetaObjectStub metaObj = rootNodes[0].GetMetaObjectStub();
			IDeviceObject devObj = null;
			IExplicitConnector explicitCon = null;
			int Type = 0;
			if(typeof(IExplicitConnector).IsAssignableFrom(metaObj.ObjectType))
			{
				IMetaObject objExplicit = APEnvironment.ObjectMgr.GetObjectToRead(rootNodes[0].ProjectHandle, rootNodes[0].ObjectGuid);
				if(objExplicit != null)
				{
					explicitCon = (IExplicitConnector)objExplicit.Object;
					devObj = explicitCon.GetDeviceObject();
					Type = (explicitCon).ModuleType;
				}
			}
			if(typeof(IDeviceObject).IsAssignableFrom(metaObj.ObjectType))
			{
				IMetaObject deviceMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(rootNodes[0].ProjectHandle, rootNodes[0].ObjectGuid);
				if(deviceMetaObj != null)
				{
					devObj = (IDeviceObject) deviceMetaObj.Object;
					foreach (IConnector2 conn in devObj.Connectors)
					{
                        IDriverInfo3 drInfo = conn.DriverInfo as IDriverInfo3;
                        if (drInfo != null && drInfo.DeviceScanSupported)
                        {
                            Type = conn.ModuleType;
                            break;
                        }
						// Only hit counts here; the factory's return value is ignored. The inner
						// break leaves only the factory loop, and the outer loop stops through the
						// Type check below.
						bool hit = false;
						foreach(IDeviceScannerFactory fact in _factories)
						{
							try
							{
								fact.Enabled(conn.ModuleType, out hit);
								if (hit)
								{
									Type = conn.ModuleType;
									break;
								}
							}
							catch {}
						}
						if (Type != 0)
							break;
					}

				}
			}

			if (devObj != null)
			{
				DeviceScanForm oScanForm = new DeviceScanForm();
				// These fields must be set before AddDevices runs, because
				// SaveAdditionalDeviceParameters reads the root object through them.
				_ProjectHandle = rootNodes[0].ProjectHandle;
				_RootGuid = rootNodes[0].ObjectGuid;
				oScanForm.RootDevice = devObj;
				oScanForm.ExplicitCon = explicitCon;
				oScanForm.Type = Type;

				// Every factory that matches Type is assigned as ScanFactory, so the last match
				// wins. Factories of versions 3 and 4 provide their own instance first. A
				// non-matching custom factory that supplies a scanner runs it and leaves the
				// method without showing the form; an exception there also returns. Other factory
				// exceptions are ignored.
				foreach(IDeviceScannerFactory fact in _factories)
				{
					try
					{
						IDeviceScannerFactory sc = fact;
						if(sc.GetMatch(Type))
                        {
                            if (sc is IDeviceScannerFactory4)
                            {
                                sc = ((IDeviceScannerFactory4)sc).GetInstance(_ProjectHandle, _RootGuid, oScanForm);
                            }
                            else if (sc is IDeviceScannerFactory3)
                            {
                                sc = ((IDeviceScannerFactory3)sc).GetInstance(_ProjectHandle, _RootGuid);
                            }
						    oScanForm.ScanFactory = sc;
						}
						else if (sc is ICustomDeviceScannerFactory)
                        {
                            try
                            {
                                ICustomDeviceScanner deviceScan = ((ICustomDeviceScannerFactory)sc).CreateDeviceScanner(devObj);
                                if (deviceScan != null)
                                {
                                    deviceScan.ScanDevice(devObj);
                                    //no more iterations, no more devicescanners
                                    return;
                                }
                            }
                            catch
                            {
                                return;
                            }
                        }
                    }
                catch {}
                }

            	// Non-interactive runs return the form's own result, so a later OK also applies
            	// the scan.
            	DialogResult result = DialogResult.OK;
            	if(bInteractive)
				{
					result = oScanForm.ShowDialog();
				}
            	else
            	{
            		result = oScanForm.ExecuteScanNonInteractive();
            	}

                    if(result == DialogResult.OK)
                    {
                    // The slot type is taken from a freshly created slot object, so AddDevices can
                    // recognize empty slots by their runtime type.
                    IDeviceObject slotDeviceObject = APEnvironment.CreateSlotDeviceObject();
                    _slottype = slotDeviceObject.GetType();
                    bool bSuccess = false;
					IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(metaObj.ProjectHandle);
					IProgressCallback callback = null;
					try
					{
						bool bWithErase = false;
						bool bBusPosIndependent = false;
						if( APEnvironment.Engine.Frame != null )
						{
							APEnvironment.FrameForm.Cursor = Cursors.WaitCursor;
						}
						callback = APEnvironment.Engine.StartLengthyOperation();
				
						// All changes made by AddDevices form one undo step. EndCompoundAction
						// always runs, and the step is undone when AddDevices returns false or
						// throws.
						undoMgr.BeginCompoundAction(this.Name);
						LList<ScannedDevice> scanList =	oScanForm.SelectedDevices;
					    								
						// Without a selection, or with the differences view active, the full scan
						// is applied in erase mode. Otherwise the selected devices are renumbered
						// 0, 1, 2 in selection order, recursively. Example: selecting the first
						// and third scanned devices gives indexes 0 and 1.
						if(scanList == null || oScanForm.ShowDifferencesActive == true)
						{
						    bWithErase = true;
						    scanList = oScanForm.Devices;
						}
						else
						{
                            int nIndex = 0;
                            foreach (ScannedDevice device in scanList)
                            {
                                device.iIndex = nIndex++;
                                UpdateSubdeviceIndex(device);
                            }						    
						}
						if (callback != null)
						{
							callback.Abortable = false;
							// The progress step count covers top-level devices plus their direct
							// subdevices, not deeper levels.
							int nStepCount = scanList.Count;
							foreach(ScannedDevice device in scanList)
							{
								nStepCount += device.subDevices.Count;
							}

							callback.NextTask(string.Empty, nStepCount, string.Empty);
						}

						bool bCopyAsLast = false;
						// A position-independent scanner turns erase mode off, and when applying
						// only the selected devices it appends new objects at the end.
						if (oScanForm.ScanFactory is IScannerBusPositionIndependent)
						{
							bBusPosIndependent = ((IScannerBusPositionIndependent) oScanForm.ScanFactory).BusPositionIndependent;
							if (bBusPosIndependent)
							{
								bWithErase = false;
								if (oScanForm.SelectedDevices != null && ! oScanForm.ShowDifferencesActive)
								{
									bCopyAsLast = true;
								}
							}
						}							
						// Online modification is allowed only while AddDevices runs; finally ends
						// it even if AddDevices throws.
						APEnvironment.OnlineUIMgr.BeginAllowOnlineModification();
						try
						{
							if(AddDevices(metaObj.ProjectHandle, metaObj.ObjectGuid, oScanForm.ScanFactory as IDeviceScannerFactory2, scanList, callback, bWithErase, bBusPosIndependent, bCopyAsLast))
							{
								bSuccess = true;
							}
						}
						finally 
						{
							APEnvironment.OnlineUIMgr.EndAllowOnlineModification();
						}
					}
					finally
					{
						undoMgr.EndCompoundAction();;
						if(!bSuccess)
							undoMgr.Undo();
						if(APEnvironment.Engine.Frame != null)
						{
							APEnvironment.FrameForm.Cursor = Cursors.Default;
						}
						if (callback != null)
						{
							callback.Finish();
						}
					}
				}
				// Reached after OK and after cancel. The early returns from the custom scanner
				// branch above leave this method before this point.
				oScanForm.Dispose();
			}
		}

		/// <summary>
		/// Updates the index of the sub device.
		/// </summary>
		/// <param name="device">The device.</param>
		private static void UpdateSubdeviceIndex(ScannedDevice device)
		{
			// Each level of subdevices is renumbered from 0, depth-first, so indexes reflect list
			// order within each parent.
			int nIndex = 0;
			foreach (ScannedDevice dev in device.subDevices)
			{
			    dev.iIndex = nIndex++;
				UpdateSubdeviceIndex(dev);
			}
		}

        #endregion
    }
}
