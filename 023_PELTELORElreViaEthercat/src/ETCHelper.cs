/*
 * Lays out the process image of an EtherCAT master's slaves, fills in per-slave address and
 * distributed-clock parameters, and offers lookups used by these steps. The top-level
 * CalcManualConfig reads the master's start addresses and mapping options and opens one compound
 * undo action. Inside it, CollectSlavesRecursively gathers the included slaves into a list keyed
 * by sync unit and discovery order. Then CalcSlaveData handles each slave in turn through
 * CheckParameters and CalcParameters, threading running input, output and mailbox bit addresses by
 * ref. Each slave starts where the previous one ended, so the walk order decides every address.
 */
namespace PELTELOR.ElreVia.Ethercat
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Text;
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.TargetSettings;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Utilities;
	
	public static partial class ETCHelper
	{
		#region determine address counter identifier / counter value below current slave

		/// <summary>
		/// Counts the enabled, build-included slave connectors that come before the given object in
		/// a depth-first, pre-order walk below its master connector. It skips slaves that IsEL9010
		/// accepts. It returns 0 when the object or its master is missing. If the object is never
		/// met, the result is the count of every such slave. CalcParameters derives the slave's
		/// auto-increment and physical addresses from this value.
		/// </summary>
		internal static Int32 CalculateAutoAddress(Guid guidObject, Int32 nProjectHandle)
		{
			Int32 iCounter = 0;

			// get the current object
			IMetaObject currentObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject);

			// no current object, use zero
			if (currentObject == null)
				return iCounter;

			IConnector currentConnector = GetConnectorMaster(guidObject, nProjectHandle);

			// no connector available
			if (currentConnector == null)
				return iCounter;

			// The iterator starts at the master connector; the walk only runs if the master has at
			// least one child module.
			IIoModuleIterator slaveIterator = (currentConnector as IConnector5).CreateModuleIterator();

			// search for slaves in the topology
			if (slaveIterator.MoveToFirstChild())
			{
				// nDepth counts levels below the master. The loop ends when climbing back brings
				// it to 0, which means the whole subtree has been visited.
				Int32 nDepth = 1;

				do // want to find index below current position
				{
					// element is a device that can contain slaves
					if (slaveIterator.Current.IsConnector)
					{
						IIoModuleEditorHelper editorHelper = slaveIterator.Current.CreateEditorHelper();
						IConnector connectorDevice = editorHelper.GetConnector(false);

						// connector is a slave
						if (connectorDevice.ModuleType == ETCConstants.SLAVE_TYPE
							&& connectorDevice.ConnectorRole == ConnectorRole.Child
							&& !IsEL9010(connectorDevice))
						{
							// found current position
							if ((editorHelper as IIoModuleReference).ObjectGuid == guidObject)
								return iCounter;

							// A slave with no device object or meta object still counts; only an
							// explicit Disable flag or exclusion from build stops it from
							// counting.
							IDeviceObject slaveDevice = connectorDevice.GetDeviceObject();
							IMetaObject slaveMetaObject = (connectorDevice as IIoProvider).GetMetaObject();

							// only count active modules which are not excluded from build
							if (null == slaveDevice || false == slaveDevice.Disable)
							{
								if (null == slaveMetaObject || false == IsExcludedFromBuild(slaveMetaObject))
								{
									iCounter++;
								}
							}
						}
					}

					// Descends first, so children are counted before later siblings. This matches
					// the order in which CollectSlavesRecursively numbers slaves.
					if (slaveIterator.MoveToFirstChild() == true)
					{
						nDepth++;
						continue;
					}

					// When there is no further sibling, climbs until an ancestor has one.
					// MoveToNextSibling is tried before the depth test, so at depth 0 one last
					// sibling attempt is made before the outer loop ends.
					while (slaveIterator.MoveToNextSibling() == false && nDepth > 0)
					{
						slaveIterator.MoveToParent();
						nDepth--;
					}
				} while (nDepth > 0);
			}

			return iCounter;
		}

		#endregion

		/// <summary>
		/// Returns the EtherCAT master connector of the object: its own master connector, else the
		/// nearest master above one of its connectors; null when the object is no device or has no
		/// master.
		/// </summary>
		internal static IConnector GetConnectorMaster(Guid guidObject, Int32 nProjectHandle)
		{
			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject);
			IDeviceObject device = metaObject != null ? metaObject.Object as IDeviceObject : null;
			if (device == null)
				return null;
			foreach (IConnector connector in device.Connectors)
			{
				if (connector.ModuleType == ETCConstants.MASTER_TYPE)
					return connector;
				// Walks the whole Parent chain of each connector. Connectors are tried in
				// collection order, and the first master found wins, whether it is the connector
				// itself or an ancestor.
				for (IIoProvider provider = (connector as IIoProvider) != null ? (connector as IIoProvider).Parent : null; provider != null; provider = provider.Parent)
				{
					if (provider is IConnector && (provider as IConnector).ModuleType == ETCConstants.MASTER_TYPE)
						return provider as IConnector;
				}
			}
			return null;
		}

		#region Check functions
		/// <summary>
		/// Searches the non-excluded subtree depth-first and returns true on the first slave that
		/// has distributed clocks enabled and whose TX PDOs, taken together, map entries
		/// 0x10F4:0x11, 0x12 and 0x13. An excluded child is skipped along with everything below it.
		/// </summary>
		internal static Boolean CheckExternalSyncMode(IIoProvider ioprovider)
		{
			foreach (IIoProvider child in ioprovider.Children)
			{
				if (!child.Excluded)
				{
					if (child is IConnector)
					{
						IConnector con = child as IConnector;

						// slave
						if (con.ModuleType == ETCConstants.SLAVE_TYPE
							&& con.ConnectorRole == ConnectorRole.Child
							&& con.HostParameterSet.Contains(ETCConstants.ETC_DC_ENABLE))
						{
							string strValue = (con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_ENABLE) as IDataElement).Value;

							if (!String.IsNullOrEmpty(strValue))
							{
								// activate DC
								if (strValue == "1" || strValue.ToLowerInvariant() == "true")
								{
									// PDO data is loaded from the connector's stored configuration
									// each time. Only TX PDOs assigned to a sync manager (iSm
									// above 0) are examined.
									ArrayList PdoData = new ArrayList();
									LoadSavePDOData lsData = new LoadSavePDOData();

									lsData.LoadDataFromConfig(PdoData, con);

									Boolean bFoundSync0 = false;
									Boolean bFoundSync1 = false;
									Boolean bFoundManual = false;

									foreach (PDOITEM pdo in PdoData)
									{
										if (pdo.Type == PDOTYPE.TX && pdo.iSm > 0)
										{
											foreach (PDOITEMENTRY pdoEntry in pdo.Entry)
											{
												if (pdoEntry.uiIndex == 0x10F4)
												{
													if (pdoEntry.usSubIndex == 0x11)
													{
														bFoundSync0 = true;
													}

													if (pdoEntry.usSubIndex == 0x12)
													{
														bFoundSync1 = true;
													}

													if (pdoEntry.usSubIndex == 0x13)
													{
														bFoundManual = true;
													}
												}
											}
										}
									}

									// The three flags accumulate across all TX PDOs of this slave,
									// so the three entries may sit in different PDOs.
									if (bFoundSync0 && bFoundSync1 && bFoundManual)
									{
										return true;
									}
								}
							}
						}
					}

					// Recurses into every non-excluded child, whether or not it is a slave, so
					// slaves nested under other modules are found too.
					if (CheckExternalSyncMode(child))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// The first property that is either an IDeviceProperty with an identification or an
		/// IExplicitConProperty decides the answer. bIsType is set to whether its type equals
		/// iType, and the method returns true. When no such property exists, it returns false and
		/// leaves bIsType unchanged.
		/// </summary>
		public static Boolean CheckDeviceProperties(IMetaObjectStub mos, ref Boolean bIsType, Int32 iType)
		{
			foreach (IObjectProperty prop in mos.Properties)
			{
				if (prop is IDeviceProperty && (prop as IDeviceProperty).DeviceIdentification != null)
				{
					bIsType = ((prop as IDeviceProperty).DeviceIdentification.Type == iType);
					return true;
				}

				if (prop is IExplicitConProperty)
				{
					bIsType = ((prop as IExplicitConProperty).ModuleType == iType);
					return true;
				}
			}

			return false;
		}


		// returns true, if the device is a user device
		public static Boolean CheckUserDeviceProperties(IMetaObjectStub mos, ref Boolean bIsType)
		{
			// Uses the same first-match rule as CheckDeviceProperties, but bIsType becomes true
			// for any type of 0x8000 or above; for example, 0x8001 gives true and 0x7FFF gives
			// false.
			foreach (IObjectProperty prop in mos.Properties)
			{
				if (prop is IDeviceProperty && (prop as IDeviceProperty).DeviceIdentification != null)
				{
					// For XML file based devices (not exactly user devices, but anyway...) type >= 0x8000
					bIsType = ((prop as IDeviceProperty).DeviceIdentification.Type >= 0x8000);
					return true;
				}

				if (prop is IExplicitConProperty)
				{
					// For XML file based devices (not exactly user devices, but anyway...) type >= 0x8000
					bIsType = ((prop as IExplicitConProperty).ModuleType >= 0x8000);
					return true;
				}
			}

			return false;
		}
		#endregion

		#region Calculate functions

		internal static void CalcManualConfig(IMetaObject master, Boolean bForceRecalc)
		{
			// Mailbox channels draw one bit each from this counter, which runs independently of
			// the input and output counters.
			UInt32 uiMailboxBitAddress = 0x400000; // Is the same for all devices
			UInt32 uiInStartBitAddress = 0x84000;
			UInt32 uiOutStartBitAddress = 0x80000;
			// The last-address trackers start at the input start. CalcSlaveData then moves them to
			// the start of each slave that is not configured as CC.
			UInt32 uiLastInAddress = uiInStartBitAddress;
			UInt32 uiLastOutAddress = uiOutStartBitAddress;
			Boolean bUseLRW = false; // do not useLRW by default
			Boolean bUseSyncUnits = false; // do not use Sync-Units by default

			if (master == null
				|| !(master.Object is IDeviceObject)
				|| master.SubObjectGuids.Length == 0)
			{
				return;
			}

			IDeviceObject devObject = master.Object as IDeviceObject;

			foreach (IConnector connector in devObject.Connectors)
			{
				// master
				if (connector.ModuleType == ETCConstants.MASTER_TYPE)
				{
					if (connector.HostParameterSet.Contains(ETCConstants.ETC_PIMAGEOUTADR))
					{
						// The master parameters hold byte addresses, so they are multiplied by 8
						// to get bit addresses. If TryParse fails, it writes 0, which replaces the
						// default with 0.
						UInt32.TryParse(
							(connector.HostParameterSet.GetParameter(ETCConstants.ETC_PIMAGEOUTADR) as IDataElement).Value, out uiOutStartBitAddress);
						uiOutStartBitAddress *= 8;
					}
					if (connector.HostParameterSet.Contains(ETCConstants.ETC_PIMAGEINADR))
					{
						UInt32.TryParse((connector.HostParameterSet.GetParameter(ETCConstants.ETC_PIMAGEINADR) as IDataElement).Value, out uiInStartBitAddress);
						uiInStartBitAddress *= 8;
					}
					if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_USELRW))
					{
						Boolean.TryParse(
							(connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_USELRW) as IDataElement).Value, out bUseLRW);
					}
					if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_ENABLESYNCUNITS))
					{
						Boolean.TryParse(
							(connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_ENABLESYNCUNITS) as IDataElement).Value, out bUseSyncUnits);
					}

					// we want all actions to be undone at once if an error occurs
					IUndoManager undoMgr = null;
					try
					{
						// The manager is cast to IUndoManager2, so grouping into one compound
						// action only happens when that interface is present. Exceptions from the
						// calculation are swallowed, and the finally block still closes the
						// action.
						undoMgr = APEnvironment.ObjectMgr.GetUndoManager(master.ProjectHandle) as IUndoManager2;

						if (undoMgr != null)
						{
							undoMgr.BeginCompoundAction("CalcManualAddresses");
						}

						// uiInStartBitAddress and uiOutStartBitAddress go in twice. The by-value
						// copies keep the fixed start of the image, while the ref arguments are
						// advanced as the running addresses.
						CalcManualConfig(connector as IIoProvider, bForceRecalc, uiInStartBitAddress, uiOutStartBitAddress,
							ref uiInStartBitAddress, ref uiOutStartBitAddress, ref uiMailboxBitAddress, bUseLRW, bUseSyncUnits,
							ref uiLastInAddress, ref uiLastOutAddress);
					}
					catch
					{
					}
					finally
					{
						// resume undo actions
						if (undoMgr != null)
						{
							undoMgr.EndCompoundAction();
						}
					}
				}
			}
		}

		private static Boolean IsExcludedFromBuild(IMetaObject metaObject)
		{

			return APEnvironment.LanguageModelMgr.IsExcludedFromBuild(
																		(metaObject).ProjectHandle,
																		(metaObject).ObjectGuid);
		}

		/// <summary>
		/// Fills dictSlaves with every included slave below ioprovider. It returns the slave to be
		/// recorded as LastSlave for the next sibling. Normally that is the last slave seen before
		/// this subtree; when a child at port 2 switched the subtree to sub-device mode on a
		/// provider that is not an IExplicitConnector, it is the last slave inside the subtree.
		/// </summary>
		internal static IIoProvider CollectSlavesRecursively(LSortedList<Int64, SlaveInfo> dictSlaves,
			Boolean bUseSyncUnits, IIoProvider ioprovider, IIoProvider parent, IIoProvider lastSlave, ref Int32 iIndex, Boolean bParentUseSubDevice, ref Boolean bFirstDevice)
		{
			Boolean bCurrentUseSubDevice = bParentUseSubDevice;

			// if the provider is a slave
			if (ioprovider.TypeId == ETCConstants.SLAVE_TYPE
				&& ioprovider.ParameterSet.Contains(ETCConstants.ETC_VENDORIDSLAVE)
				&& !IsEL9010(ioprovider as IConnector))
			{
				IMetaObject provider = ioprovider.GetMetaObject();
				IDeviceObject deviceObject = provider.Object as IDeviceObject;

				// A slave that is excluded, disabled or excluded from build stops the recursion
				// here. Its children are not collected, and lastSlave passes through unchanged.
				Boolean bExcludeDevice = ioprovider.Excluded || ioprovider.Disabled;

				if (IsExcludedFromBuild(provider))
				{
					bExcludeDevice = true;
				}

				// if not excluded
				if (!bExcludeDevice)
				{
					// store sync unit number if one is available and option is deactivated
					Int32 iSyncUnit = -1;

					// Sync-unit grouping only applies when the master enables it. A missing value
					// keeps -1, an unparsable one becomes 0, and both leave the slave in group 0.
					if (bUseSyncUnits && ioprovider.ParameterSet.Contains(ETCConstants.ETC_SYNCUNIT))
					{
						IParameter syncunitpara = ioprovider.ParameterSet.GetParameter(ETCConstants.ETC_SYNCUNIT);

						if (!String.IsNullOrEmpty((syncunitpara as IDataElement).Value))
						{
							Int32.TryParse((syncunitpara as IDataElement).Value, out iSyncUnit);
						}
					}

					// The key puts the sync unit in the high 32 bits and the running index in the
					// low 32 bits. For example, index 3 in sync unit 2 gives 0x200000003. Ordering
					// by key therefore groups slaves by sync unit and keeps discovery order within
					// a group. Because the index grows with every collected slave, keys never
					// collide.
					Int64 iKey = iIndex & 0xFFFFFFFF;

					if (iSyncUnit > 0)
					{
						iKey |= (iSyncUnit & 0xFFFFFFFF) << 32;
					}

					SlaveInfo slaveinfo = new SlaveInfo(deviceObject, ioprovider);
					slaveinfo.Parent = parent;
					slaveinfo.LastSlave = lastSlave;
					// Only the first slave collected after bFirstDevice was set to true gets
					// FirstSubDevice. The shared ref flag is cleared at once, so later slaves do
					// not get it.
					slaveinfo.FirstSubDevice = bFirstDevice;
					bFirstDevice = false;

					dictSlaves.Add(iKey, slaveinfo);

					iIndex++;

					lastSlave = ioprovider;

					// we add the device to the i/o process image
					bCurrentUseSubDevice = false;
				}
				else
				{
					return lastSlave;
				}
			}

			IIoProvider prov = lastSlave;

			// Each provider that recurses resets the flag, so the first included slave below it
			// becomes a first sub-device.
			bFirstDevice = true;

			foreach (IIoProvider child in ioprovider.Children)
			{
				// A child on port 2 switches sub-device mode on for itself and for every later
				// child of this provider. The mode is passed down and affects which slave this
				// call returns.
				if (child.ParameterSet.Contains(ETCConstants.ETC_PORTNUMBER))
				{
					String strPortnumber = (child.ParameterSet.GetParameter(ETCConstants.ETC_PORTNUMBER) as IDataElement).Value;

					if (!String.IsNullOrEmpty(strPortnumber))
					{
						Int32 iPortnumber;
						Int32.TryParse(strPortnumber, out iPortnumber);
						if (iPortnumber == 2)
						{
							bCurrentUseSubDevice = true;
						}
					}
				}

				lastSlave = CollectSlavesRecursively(dictSlaves, bUseSyncUnits, child, ioprovider, lastSlave, ref iIndex, bCurrentUseSubDevice, ref bFirstDevice);

			}

			if (bCurrentUseSubDevice && !(ioprovider is IExplicitConnector))
			{
				prov = lastSlave;
			}

			return prov;
		}

		private static void CalcManualConfig(IIoProvider masterprovider, Boolean bForceRecalc,
			UInt32 uiInStartBitAddress, UInt32 uiOutStartBitAddress, ref UInt32 uiInBitAddress, ref UInt32 uiOutBitAddress,
			ref UInt32 uiMailboxBitAddress, Boolean bUseLRW, Boolean bUseSyncUnits, ref UInt32 uiLastInAddress, ref UInt32 uiLastOutAddress)
		{
			Int32 iIndex = 0;

			// was done iteratively before, which could lead to skipping PDO based devices which were placed as subdevices
			LSortedList<Int64, SlaveInfo> dictSlaves = new LSortedList<long, SlaveInfo>();

			try
			{
				Boolean bFirstDevice = true;

				// The recursion starts at the master with no parent and no previous slave, and
				// iIndex numbers slaves from 0 in walk order.
				CollectSlavesRecursively(dictSlaves, bUseSyncUnits, masterprovider, null, null, ref iIndex, false, ref bFirstDevice);

				// loop through all slaves in order
				Int32 iLastGroup = 0;
				foreach (KeyValuePair<Int64, SlaveInfo> deviceInfo in dictSlaves)
				{
					Int32 iGroup = (Int32)(deviceInfo.Key >> 32);

					// When the sync-unit group changes, both running addresses are rounded up to a
					// byte boundary so each group starts on a whole byte. For example, bit address
					// 11 becomes 16, and 16 stays 16.
					if (iLastGroup != iGroup)
					{
						uiInBitAddress = (uiInBitAddress + 7) / 8 * 8;
						uiOutBitAddress = (uiOutBitAddress + 7) / 8 * 8;
					}

					// Each slave continues from the running addresses left by the previous one, so
					// the order of this loop fixes every address.
					CalcSlaveData(deviceInfo.Value.Device, bForceRecalc, uiInStartBitAddress, uiOutStartBitAddress, ref uiInBitAddress,
						ref uiOutBitAddress, ref uiMailboxBitAddress, bUseLRW, ref uiLastInAddress, ref uiLastOutAddress);

					iLastGroup = iGroup;
				}
			}
			catch {}
		}
		
		
		/// <summary>
		/// Recomputes one slave's address parameters and FMMU channels in place on metasave and
		/// advances the running bit addresses by the space it takes. When the master uses LRW and
		/// the slave does not use separate LRD/LWR, inputs and outputs share offsets in the output
		/// area. uiLastIn is the start used for channels on a sync manager of type 5, and hitting
		/// such a channel sets bCCConfigured.
		/// </summary>
		internal static void CalcParameters(IMetaObject metasave, Boolean bUseLRW,
			ref Boolean bCCConfigured, UInt32 uiLastIn, UInt32 uiInStartBitAddress, UInt32 uiOutStartBitAddress, ref UInt32 uiInBitAddress,
			ref UInt32 uiOutBitAddress, ref UInt32 uiMailboxBitAddress)
		{
			if (metasave != null)
			{
				Int32 iCounter = CalculateAutoAddress(metasave.ObjectGuid, metasave.ProjectHandle);
				
				foreach (IConnector connector in (metasave.Object as IDeviceObject).Connectors)
				{

					// auto inc parameter
					if (connector.HostParameterSet.Contains(ETCConstants.ETC_AUTOINCPARAADR))
					{
						// The auto-increment address is the negated slave position, wrapped to
						// unsigned; for example, counter 3 gives 4294967293 (0xFFFFFFFD), and the
						// first slave gets 0.
						UInt32 value = (UInt32)(-iCounter);

						(connector.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOINCPARAADR) as IDataElement).Value = value.ToString();
					}

					// physical address parameter
					if (connector.HostParameterSet.Contains(ETCConstants.ETC_PHYSADRPARAADR))
					{
						IParameter paraEdit = connector.HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR);
						// For example, the first slave (counter 0) gets 1001 and the third gets
						// 1003.
						Int32 value = iCounter + 1001;

						(paraEdit as IDataElement).Value = value.ToString();
					}

					// fmmus
					if (FMMU.GetNumberofFMMUs(connector) > 0)
					{
						ETCStructMMUChannel[] mmuChannels = FMMU.GetFMMUsFromDevice(connector);

						// syncmanagers for LRW mapping
						ETCStructSyncChannel[] syncChannels = SyncManager.GetSyncManagersFromDevice(connector);

						Int32 iNumInputs = 0;
						Int32 iNumOutputs = 0;
						UInt32 uiMapInSize = 0;
						UInt32 uiMapOutSize = 0;

						Boolean bUseModularDevice = false;
						Boolean bUseLRD_LWR = false;

						if (connector.HostParameterSet.Contains(ETCConstants.ETC_MODULARDEVICE))
						{
							Boolean.TryParse((connector.HostParameterSet.GetParameter(ETCConstants.ETC_MODULARDEVICE) as IDataElement).Value, out bUseModularDevice);
						}
						if (connector.HostParameterSet.Contains(ETCConstants.ETC_USELRDLWR))
						{
							Boolean.TryParse(
								(connector.HostParameterSet.GetParameter(ETCConstants.ETC_USELRDLWR) as IDataElement).Value, out bUseLRD_LWR);
						}
						// The mapped input and output sizes come from the stored PDO configuration
						// for modular devices and from the numbered ETC_INP/ETC_OUT parameters
						// otherwise. Any entry whose size is a whole number of bytes first aligns
						// the matching running address to a byte boundary.
						if (bUseModularDevice)
						{
							LoadSavePDOData lsData = new LoadSavePDOData();
							ArrayList PdoData = new ArrayList();

							lsData.LoadDataFromConfig(PdoData, connector);

							// no pdo based module aligned yet
							if (0 == PdoData.Count)
							{
								// A modular device with no PDOs yet still starts on a byte
								// boundary for both directions.
								uiInBitAddress = (uiInBitAddress + 7) / 8 * 8;
								uiOutBitAddress = (uiOutBitAddress + 7) / 8 * 8;
							}

							foreach (PDOITEM pdo in PdoData)
							{
								foreach (PDOITEMENTRY pdoEntry in pdo.Entry)
								{
									if (pdo.Type == PDOTYPE.TX)
									{
										// TX entries add to the input size, and every other PDO
										// type adds to the output size. In shared LRW mode, a
										// byte-sized input also aligns the output address, so both
										// stay in step.
										uiMapInSize += pdoEntry.uiSize;
										if ((pdoEntry.uiSize % 8) == 0)
										{
											uiInBitAddress = (uiInBitAddress + 7) / 8 * 8;

											if (bUseLRW && !bUseLRD_LWR)
											{
												uiOutBitAddress = (uiOutBitAddress + 7) / 8 * 8;
											}
										}
									}
									else
									{
										uiMapOutSize += pdoEntry.uiSize;
										if ((pdoEntry.uiSize % 8) == 0)
										{
											uiOutBitAddress = (uiOutBitAddress + 7) / 8 * 8;
										}
									}
								}
							}
						}
						else
						{
							if (connector.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFINPUTS))
							{
								Int32.TryParse(
									(connector.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS) as IDataElement).Value, out iNumInputs);
							}
							if (connector.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFOUTPUTS))
							{
								Int32.TryParse(
									(connector.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS) as IDataElement).Value, out iNumOutputs);
							}

							// size for input or outputs separate
							for (Int32 i = 0; i < iNumInputs; i++)
							{
								if (connector.HostParameterSet.Contains(ETCConstants.ETC_INP + i + 1))
								{
									// Parameters are looked up as ETC_INP + 1 up to ETC_INP +
									// iNumInputs. A missing number is skipped, adds no size and
									// causes no alignment.
									Int32 iBitSize = (Int32)(connector.HostParameterSet.GetParameter(ETCConstants.ETC_INP + i + 1) as IDataElement).GetBitSize();

									if ((iBitSize % 8) == 0)
									{
										uiInBitAddress = (uiInBitAddress + 7) / 8 * 8;

										if (bUseLRW && !bUseLRD_LWR)
										{
											uiOutBitAddress = (uiOutBitAddress + 7) / 8 * 8;
										}
									}
									uiMapInSize += (UInt32)iBitSize;
								}
							}

							// size for input or outputs separate
							for (Int32 i = 0; i < iNumOutputs; i++)
							{
								if (connector.HostParameterSet.Contains(ETCConstants.ETC_OUT + i + 1))
								{
									Int32 iBitSize = (Int32)(connector.HostParameterSet.GetParameter(ETCConstants.ETC_OUT + i + 1) as IDataElement).GetBitSize();

									if ((iBitSize % 8) == 0)
									{
										uiOutBitAddress = (uiOutBitAddress + 7) / 8 * 8;
									}
									uiMapOutSize += (UInt32)iBitSize;
								}
							}
						}

						// align bit addresses for sized devices
						if (bUseLRW && !bUseLRD_LWR)
						{
							// In shared LRW mode, the direction that has used less space is moved
							// up to the other's offset. For example, with 24 input bits and 16
							// output bits used, the output address becomes outStart + 24, so the
							// next slave starts at the same offset in both.
							UInt32 uiSizeInputs = uiInBitAddress - uiInStartBitAddress;
							UInt32 uiSizeOutputs = uiOutBitAddress - uiOutStartBitAddress;

							// align addresses
							if (uiSizeInputs > uiSizeOutputs)
							{
								uiOutBitAddress = uiOutStartBitAddress + uiSizeInputs;
							}
							else
							{
								uiInBitAddress = uiInStartBitAddress + uiSizeOutputs;
							}
						}

						UInt32 uiOutputLeft = 0;
						UInt32 uiInputLeft = 0;

						// count number of inputs for one mmu or outputs for one mmu in one fmmu
						for (Int32 i = 0; i < mmuChannels.Length; i++)
						{
							// These counts feed the single-channel cases below. When only one
							// channel of a given access exists, the mapped PDO size is used as its
							// area instead of its stored length.
							ETCStructMMUChannel currentChannel = mmuChannels[i];

							if (0x02 == currentChannel.byAccess)
							{
								uiInputLeft++;
							}

							if (0x01 == currentChannel.byAccess)
							{
								if (currentChannel.uiPhysStartAdr < 0x800 || currentChannel.uiPhysStartAdr >= 0x900)
								{
									uiOutputLeft++;
								}
							}
						}

						// calc address
						for (Int32 i = 0; i < mmuChannels.Length; i++)
						{
							ETCStructMMUChannel currentChannel = mmuChannels[i];

							// checks the type of the syncmanager for the corresponding channel
							Byte bSMType = 0xFF;

							// The sync manager is matched by physical start address. With no
							// match, bSMType stays 0xFF, so a process-data channel keeps address 0
							// and is not rewritten.
							UInt32 uiLength = 0;

							if (syncChannels != null)
							{
								foreach (ETCStructSyncChannel sync_channel in syncChannels)
								{
									// checks the type of the syncmanager for the corresponding channel
									if (sync_channel.uiPhysStartAdr == currentChannel.uiPhysStartAdr)
									{
										bSMType = sync_channel.byType;
										uiLength = sync_channel.uiLength;
										break;
									}
								}
							}

							// Converts the channel's stored byte length and bit range to bits. For
							// example, length 2 with bits 0 to 7 gives 8 + 8 = 16, and length 1
							// with bits 3 to 5 gives 3.
							UInt32 uiMapAreaBitSize = (UInt32)((currentChannel.uiLength - 1) * 8 + (currentChannel.byEndBit - currentChannel.byStartBit + 1));

							// calc address
							UInt32 uiStartBitAddress = 0;

							// process data outside of the mailbox area
							if (currentChannel.uiPhysStartAdr < 0x800 || currentChannel.uiPhysStartAdr >= 0x900)
							{
								// output
								if (0x02 == currentChannel.byAccess)
								{
									// output syncmanager
									if (1 == bSMType)
									{
										// Don't alter Start address if in modular device
										uiStartBitAddress = uiOutBitAddress;

										// align if input map only in modular device
										if (0x01 == uiInputLeft)
										{
											// If no output entries were mapped, the sync manager
											// length in bytes times 8 is used instead.
											uiMapAreaBitSize = uiMapOutSize;
											if (0 == uiMapAreaBitSize)
											{
												uiMapAreaBitSize = uiLength * 8;
											}
										}
										uiOutBitAddress += uiMapAreaBitSize;
									}
									// use already procedured addresses
									else if (5 == bSMType)
									{
										// The channel reuses the input start of the previous
										// non-CC slave and does not move any running address.
										bCCConfigured = true;
										uiStartBitAddress = uiLastIn;
									}
								}
								// input
								if (0x01 == currentChannel.byAccess && 0 == bSMType)
								{
									// Don't alter Start address if in modular device
									uiStartBitAddress = uiInBitAddress;

									if (bUseLRW && !bUseLRD_LWR)
									{
										// In shared LRW mode, the input is placed at the same
										// offset in the output area. For example, with inStart
										// 800, outStart 0 and a running input address of 816, the
										// channel starts at bit 16.
										uiStartBitAddress = uiStartBitAddress - uiInStartBitAddress + uiOutStartBitAddress;
									}

									// align if output map only in modular device
									if (0x01 == uiOutputLeft)
									{
										uiMapAreaBitSize = uiMapInSize;
										if (0 == uiMapAreaBitSize)
										{
											uiMapAreaBitSize = uiLength * 8;
										}

									}
									uiInBitAddress += uiMapAreaBitSize;
								}
							}
							// mailbox
							else
							{
								// Channels inside the 0x800 to 0x900 range each take the next
								// single mailbox bit.
								uiStartBitAddress = uiMailboxBitAddress;
								uiMailboxBitAddress += 0x01;
							}

							// store start bit address
							if (uiStartBitAddress != 0)
							{
								// Splits the bit address into a byte address and start bit, and
								// computes the end bit. For example, start bit address 524293 with
								// 6 bits gives byte 65536, start bit 5 and end bit 2. The length
								// is (6 + 7) / 8 = 1, plus one because the range crosses a byte,
								// so 2 bytes. A start of 0 means the channel was not placed, and
								// it is left unchanged.
								currentChannel.dwGlobStartAdr = uiStartBitAddress / 8;
								currentChannel.byStartBit = (Byte)(uiStartBitAddress % 8);
								currentChannel.byEndBit = (Byte)((uiStartBitAddress + uiMapAreaBitSize - 1) % 8);

								// must be updated, because home excluded region is not supported
								UInt32 uiChannelLength = (uiMapAreaBitSize + 7) / 8;

								if (currentChannel.byStartBit > currentChannel.byEndBit)
								{
									uiChannelLength++;
								}

								currentChannel.uiLength = uiChannelLength;

								FMMU.EditFMMUInDevice(currentChannel, i, connector);
							}
						}

						// Realigns the two directions after the channels have advanced them, so
						// the next slave again starts at a common offset.
						if (bUseLRW && !bUseLRD_LWR)
						{
							UInt32 uiSizeInputs = uiInBitAddress - uiInStartBitAddress;
							UInt32 uiSizeOutputs = uiOutBitAddress - uiOutStartBitAddress;

							// align addresses
							if (uiSizeInputs > uiSizeOutputs)
							{
								uiOutBitAddress = uiOutStartBitAddress + uiSizeInputs;
							}
							else
							{
								uiInBitAddress = uiInStartBitAddress + uiSizeOutputs;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs CalcParameters on a clone of the slave and hands the clone back through
		/// newDeviceObject. The running addresses advance whatever the result. It returns true when
		/// any connector's host parameters differ from the original in count, identifier, bit size
		/// or value, and also when the comparison throws, for example if the clone has fewer
		/// connectors.
		/// </summary>
		internal static Boolean CheckParameters(IDeviceObject slaveDevice, out IDeviceObject newDeviceObject, Boolean bUseLRW, 
			ref Boolean bCCConfigured, UInt32 uiLastIn, UInt32 uiInStartBitAddress, UInt32 uiOutStartBitAddress, ref UInt32 uiInBitAddress,
			ref UInt32 uiOutBitAddress, ref UInt32 uiMailboxBitAddress)
		{
			Boolean bRetVal = false;

			newDeviceObject = null;

			// Cloning keeps the recalculation off the stored object, so the project is only
			// changed when the caller replaces it.
			IMetaObject metaObj = slaveDevice.MetaObject.Clone() as IMetaObject;

			if (metaObj != null && metaObj.Object is IDeviceObject)
			{
				newDeviceObject = metaObj.Object as IDeviceObject;

				CalcParameters(metaObj, bUseLRW, ref bCCConfigured, uiLastIn, uiInStartBitAddress,
					uiOutStartBitAddress, ref uiInBitAddress, ref uiOutBitAddress, ref uiMailboxBitAddress);

				// check strategy: we compare all parameters
				try
				{
					for (Int32 i = 0; i < slaveDevice.Connectors.Count; i++)
					{
						IConnector con = slaveDevice.Connectors[i];
						IConnector dataCon = newDeviceObject.Connectors[i];

						// Parameters are compared by position, so the same set in a different
						// order also counts as a change.
						if (con.HostParameterSet.Count == dataCon.HostParameterSet.Count)
						{
							for (Int32 j = 0; j < con.HostParameterSet.Count; j++)
							{
								IDataElement de = con.HostParameterSet[j];
								IDataElement deData = dataCon.HostParameterSet[j];

								if (de.Identifier != deData.Identifier
									|| de.GetBitSize() != deData.GetBitSize()
									|| de.Value != deData.Value)
								{
									bRetVal = true;
									break;
								}
							}
						}
						else
						{
							bRetVal = true;
							break;
						}
					}

					return bRetVal;
				}
				catch
				{
					bRetVal = true;
				}
			}

			return bRetVal;
		}

		/// <summary>
		/// Decides whether a slave needs new addresses, recalculates them on a clone and writes the
		/// clone back only if something changed. Recalculation is skipped unless it is forced or a
		/// connector's physical address is "0". When it is skipped, the running in, out and mailbox
		/// addresses are not advanced for this slave.
		/// </summary>
		private static void CalcSlaveData(IDeviceObject device, Boolean bForceRecalc,
			UInt32 uiInStartBitAddress, UInt32 uiOutStartBitAddress, ref UInt32 uiInBitAddress, ref UInt32 uiOutBitAddress,
			ref UInt32 uiMailboxBitAddress, Boolean bUseLRW, ref UInt32 uiLastInAddress, ref UInt32 uiLastOutAddress)
		{
			// The input start of the previous non-CC slave is captured before it is updated below,
			// so type-5 sync-manager channels of this slave refer back to it.
			UInt32 uiInputAdr = uiLastInAddress;
			UInt32 uiInAddressOldValue = uiInBitAddress;
			UInt32 uiOutAddressOldValue = uiOutBitAddress;
			Boolean bCCConfigured = false;

			Boolean bRecalculate = bForceRecalc;

			if (!bForceRecalc)
			{
				foreach (IConnector connector in device.Connectors)
				{
					// this checks if there are any devices with physical address parameter set to 0, then this device ignores
					// the forceRecalc parameter and recalculates addresses
					if (connector.HostParameterSet.Contains(ETCConstants.ETC_PHYSADRPARAADR))
					{
						if ((connector.HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR) as IDataElement).Value == "0")
						{
							bRecalculate = true;
						}
					}
				}
			}

			IDeviceObject newObject;

			// Short-circuit evaluation means CheckParameters, and with it all address arithmetic
			// for this slave, only runs when bRecalculate is true.
			if (bRecalculate && CheckParameters(device as IDeviceObject, out newObject, bUseLRW, ref bCCConfigured, uiLastIn: uiInputAdr, uiInStartBitAddress: uiInStartBitAddress,
				uiOutStartBitAddress: uiOutStartBitAddress, uiInBitAddress: ref uiInBitAddress,
				uiOutBitAddress: ref uiOutBitAddress, uiMailboxBitAddress: ref uiMailboxBitAddress))
			{
				IMetaObject tmpMeta = null;

				try
				{
					// The object is opened for modification and replaced with the recalculated
					// clone. The finally block commits through SetObject whenever it was opened,
					// even after a failed replace.
					tmpMeta = APEnvironment.ObjectMgr.GetObjectToModify(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);

					if (tmpMeta is IMetaObject2)
					{
						(tmpMeta as IMetaObject2).ReplaceObject(newObject);
					}
				}
				catch
				{
				}
				finally
				{
					if (tmpMeta != null && tmpMeta.IsToModify)
					{
						APEnvironment.ObjectMgr.SetObject(tmpMeta, true, null);
					}
				}
			}

			// count address only if not configured as CC
			if (!bCCConfigured)
			{
				// A non-CC slave records the addresses it started at, and the next slave reads
				// them as its last input address. A CC slave leaves the previous values in place.
				uiLastInAddress = uiInAddressOldValue;
				uiLastOutAddress = uiOutAddressOldValue;
			}
		}

		/// <summary>
		/// Derives the distributed-clock times in a fixed chain: Sync0 cycle from the master cycle,
		/// Sync1 cycle from Sync0, Sync0 shift from Sync0, and Sync1 shift from Sync1. Each result
		/// feeds the next step, so the order of the blocks must stay as it is. With bCheckOnly it
		/// returns false at the first stored value that differs from the computed one and writes
		/// nothing; otherwise it writes each value and returns true.
		/// </summary>
		internal static Boolean CalcSyncSettings(IConnector con, Int32 iMasterCycleTime, Boolean bCheckOnly)
		{
			Int32 iCalcCycleTime = 0;
			Int32 iCalcShiftTime = 0;

			// Now calculate Sync0 parameters.
			// First, get the sync0 cycle time and actualize it.
			if (con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC0CYCLETIME))
			{
				String strCalcSync0CycleTime = iMasterCycleTime.ToString();

				String strSync0Factor = String.Empty;

				// get sync0 cycle factor
				if (con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC0CYCLEFACTOR))
				{
					// A factor has the form of an operator, a space and a number, with apostrophes
					// removed. For example, with a master cycle of 1000, "x 2" gives 2000 and "/
					// 4" gives 250. Any first token other than "x" divides.
					strSync0Factor =
						(con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC0CYCLEFACTOR) as IDataElement).Value.Replace("'", "");
				}
				else
				{
					// Without a factor parameter the cycle follows the master one to one.
					strSync0Factor = "x 1";
				}

				// calculate cycle time if factor is defined
				if (strSync0Factor != "")
				{
					Char[] cSplitChar = {' '};

					String[] strSplitFactor = null;

					strSplitFactor = strSync0Factor.Split(cSplitChar, 2);

					if (strSplitFactor != null)
					{
						Int32 iSplitFactor = 0;
						// An unparsable number gives 0, so "x" yields 0 and a divide keeps the
						// previous value.
						Int32.TryParse(strSplitFactor[1], out iSplitFactor);

						// multiply
						if (strSplitFactor[0] == "x")
						{
							strCalcSync0CycleTime = (iMasterCycleTime * iSplitFactor).ToString();
						}

							// divide (if not zero)
						else if (iSplitFactor != 0)
						{
							strCalcSync0CycleTime = (iMasterCycleTime / iSplitFactor).ToString();
						}
					}

					// store for next sync cycle time
					Int32.TryParse(strCalcSync0CycleTime, out iCalcCycleTime);

					// check if values are correct
					if (bCheckOnly)
					{
						if ((con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC0CYCLETIME) as IDataElement).Value != strCalcSync0CycleTime)
						{
							return false;
						}
					}
					else
					{
						(con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC0CYCLETIME) as IDataElement).Value = strCalcSync0CycleTime;
					}
				}
				else
					// use cycle time as value
				{
					// With an empty factor, the stored Sync0 cycle time becomes the base for the
					// later steps, and nothing is written.
					if (con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC0CYCLETIME))
					{
						String strTemp = (con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC0CYCLETIME) as IDataElement).Value;

						if (!String.IsNullOrEmpty(strTemp))
						{
							Int32.TryParse(strTemp, out iCalcCycleTime);
						}
					}
				}
			}


			// actualize Sync1 cycle time
			if (con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC1CYCLETIME))
			{
				// check for dependency of sync0 and sync1 cycle time
				String strCalcSync1CycleTime = iCalcCycleTime.ToString();
				// The Sync1 result is kept in iCalcShiftTime and later serves as the base for the
				// Sync1 shift. For example, Sync0 1000 with "x 2" gives 2000.
				String strSync1Factor = String.Empty;

				// get sync1 cycle factor
				if (con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC1CYCLEFACTOR))
				{
					strSync1Factor =
						(con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC1CYCLEFACTOR) as IDataElement).Value.Replace("'", "");
				}
				else
				{
					strSync1Factor = "x 1";
				}

				if (strSync1Factor != "")
				{
					Char[] cSplitChar = {' '};

					String[] strSplitFactor = null;
					strSplitFactor = strSync1Factor.Split(cSplitChar, 2);

					if (strSplitFactor != null)
					{
						Int32 iSplitFactor = 0;
						Int32.TryParse(strSplitFactor[1], out iSplitFactor);

						// multiply
						if (strSplitFactor[0] == "x")
						{
							strCalcSync1CycleTime = (iCalcCycleTime * iSplitFactor).ToString();
						}
						else
							// divide (if not zero)
						{
							if (iSplitFactor != 0)
							{
								strCalcSync1CycleTime = (iCalcCycleTime / iSplitFactor).ToString();
							}
						}
					}

					Int32.TryParse(strCalcSync1CycleTime, out iCalcShiftTime);

					// check if values are correct
					if (bCheckOnly)
					{
						if ((con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC1CYCLETIME) as IDataElement).Value != strCalcSync1CycleTime)
						{
							return false;
						}
					}
					else
					{
						(con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC1CYCLETIME) as IDataElement).Value = strCalcSync1CycleTime;
					}
				}
			}

			// Now calculate Sync0 shift time
			if (con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC0SHIFTTIME)
				&& con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC0SHIFTFACTOR))
			{
				// Unlike the cycle steps, a divide by 0 leaves this result empty, and the empty
				// string is then compared or written.
				String strCalcShiftTime = String.Empty;

				// get sync0 shift factor
				String strShift0Factor = (con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC0SHIFTFACTOR) as IDataElement).Value.Replace
					("'", "");

				// calculate cycle time if factor is defined
				if (strShift0Factor != "")
				{
					Char[] cSplitChar = {' '};
					String[] strSplitFactor = null;
					strSplitFactor = strShift0Factor.Split(cSplitChar, 2);

					if (strSplitFactor != null)
					{
						Int32 iSplitFactor = 0;
						Int32.TryParse(strSplitFactor[1], out iSplitFactor);

						// multiply
						if (strSplitFactor[0] == "x")
						{
							strCalcShiftTime = (iCalcCycleTime * iSplitFactor).ToString();
						}
						else
							// divide (if not zero)
						{
							if (iSplitFactor != 0)
							{
								strCalcShiftTime = (iCalcCycleTime / iSplitFactor).ToString();
							}
						}
					}

					// check if values are correct
					if (bCheckOnly)
					{
						if ((con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC0SHIFTTIME) as IDataElement).Value != strCalcShiftTime)
						{
							return false;
						}
					}
					else
					{
						(con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC0SHIFTTIME) as IDataElement).Value = strCalcShiftTime;
					}
				}
				else if (con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC1CYCLETIME))
				{
					// With an empty Sync0 shift factor, the stored Sync1 cycle time replaces the
					// base for the Sync1 shift.
					String strTemp = (con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC1CYCLETIME) as IDataElement).Value;

					if (!String.IsNullOrEmpty(strTemp))
					{
						Int32.TryParse(strTemp, out iCalcShiftTime);
					}
				}
			}

			// now calculate Sync1 Shift time
			if (con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC1SHIFTTIME)
				&& con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC1SHIFTFACTOR))
			{
				String strCalcShiftTime = String.Empty;

				// get sync1 shift factor
				String strShift0Factor = (con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC1SHIFTFACTOR) as IDataElement).Value.Replace
					("'", "");

				// calculate cycle time if factor is defined
				if (strShift0Factor != "")
				{
					Char[] cSplitChar = {' '};
					String[] strSplitFactor = null;
					strSplitFactor = strShift0Factor.Split(cSplitChar, 2);

					if (strSplitFactor != null)
					{
						Int32 iSplitFactor = 0;
						Int32.TryParse(strSplitFactor[1], out iSplitFactor);

						// multiply
						if (strSplitFactor[0] == "x")
						{
							// For example, a base of 2000 with "/ 4" gives a Sync1 shift of 500.
							strCalcShiftTime = (iCalcShiftTime * iSplitFactor).ToString();
						}
						else
							// divide (if not zero)
						{
							if (iSplitFactor != 0)
							{
								strCalcShiftTime = (iCalcShiftTime / iSplitFactor).ToString();
							}
						}
					}

					// check if values are correct
					if (bCheckOnly)
					{
						if ((con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC1SHIFTTIME) as IDataElement).Value != strCalcShiftTime)
						{
							return false;
						}
					}
					else
					{
						(con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC1SHIFTTIME) as IDataElement).Value = strCalcShiftTime;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Brings a slave's cycle-dependent parameters into line with the master cycle time. It
		/// writes the sync settings, then updates user SDO and IDN entries that carry cycle values.
		/// Each entry is handled in its own try block, so a malformed one is skipped without
		/// stopping the rest.
		/// </summary>
		internal static void UpdateSlaveData(IConnector con, Int32 iMasterCycleTime)
		{
			Int32 iMaxSdoIndex = 0;
			Int32 iMaxIdnIndex = 0;

			UInt32 uiIndex = 0;
			UInt16 uiSubIndex = 0;

			IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

			// The converter is fetched before this check; a null connector returns without any
			// change.
			if (null == con)
			{
				return;
			}
			// calculate sync addresses
			CalcSyncSettings(con, iMasterCycleTime, false);

			// update CAN user SDO's
			// get maximal SDO numbers
			if (con.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS))
			{
				String strMaxNum = (con.HostParameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS) as IDataElement).Value;

				if (strMaxNum != null && strMaxNum != "")
				{
					Int32.TryParse(strMaxNum, out iMaxSdoIndex);
				}
			}

			IParameter paraCanCycleTime = null;

			// SDO entries are read from consecutive parameter ids starting at
			// ETC_SDO_START_ADDRESS. Ids that are absent are passed over.
			for (Int32 index = 0; index < iMaxSdoIndex; index++)
			{
				Int64 parameter = ETCConstants.ETC_SDO_START_ADDRESS + index;
				IParameter paraEdit = con.HostParameterSet.GetParameter(parameter);

				try
				{
					if (paraEdit != null)
					{
						uiIndex = 0;
						uiSubIndex = 0;
						String strValue =
							(paraEdit as IDataElement).SubElements[ETCConstants.CAN_PARAMETER_SDO_INDEX].Value;

						if (null != strValue && "" != strValue)
						{
							ConvertHelper.ConvertToUInt32(converter, strValue, out uiIndex);
						}

						strValue = (paraEdit as IDataElement).SubElements[ETCConstants.CAN_PARAMETER_SDO_SUBINDEX].Value;

						if (null != strValue && "" != strValue)
						{
							ConvertHelper.ConvertToUInt16(converter, strValue, out uiSubIndex);
						}

						// Subindex 1 is remembered so that a later subindex-2 entry can write into
						// it. Subindex 1 therefore has to appear earlier in the list.
						if (uiIndex == 0x60C2 && uiSubIndex == 1)
						{
							paraCanCycleTime = paraEdit;
						}

						// Computed value in milliseconds if the time unit is set to milliseconds
						if (uiIndex == 0x60C2 && uiSubIndex == 2
							&& paraCanCycleTime != null &&
							(paraEdit as IDataElement).SubElements[ETCConstants.CAN_PARAMETER_SDO_VALUE].Value ==
							"253")
						{
							// Integer division by 1000 truncates; for example, 4000 gives 4 and
							// 1500 gives 1.
							Int32 iCalcCanCycleTime = iMasterCycleTime / 1000;
							(paraCanCycleTime as IDataElement).SubElements[ETCConstants.CAN_PARAMETER_SDO_VALUE].Value =
								iCalcCanCycleTime.ToString();
						}
					}
				}
				catch
				{
				}
			}

			// update SERCOS user IDN's
			// get maximal IDN numbers
			if (con.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS))
			{
				String strMaxNum = (con.HostParameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS) as IDataElement).Value;

				if (!String.IsNullOrEmpty(strMaxNum))
				{
					Int32.TryParse(strMaxNum, out iMaxIdnIndex);
				}
			}

			for (Int32 index = 0; index < iMaxIdnIndex; index++)
			{
				// IDN entries likewise use consecutive parameter ids starting at
				// ETC_IDN_START_ADDRESS.
				Int64 parameter = ETCConstants.ETC_IDN_START_ADDRESS + index;
				IParameter paraEdit = con.HostParameterSet.GetParameter(parameter);

				// if current IDN is S-0-0001 or S-0-0002:
				try
				{
					if (paraEdit != null)
					{
						uiIndex = 0;
						String strValue =
							(paraEdit as IDataElement).SubElements[ETCConstants.SERCOS_PARAMETER_QUAMEVIK_IDN].Value;

						if (!String.IsNullOrEmpty(strValue))
						{
							ConvertHelper.ConvertToUInt32(converter, strValue, out uiIndex);

							if (uiIndex == 1 ||
								uiIndex == 2)
							{
								(paraEdit as IDataElement).SubElements[ETCConstants.SERCOS_PARAMETER_QUAMEVIK_VALUE].Value =
									iMasterCycleTime.ToString();
							}
						}
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Climbs from the master's parent to the root object of its tree and reads the microsecond
		/// flag from that device's target settings. It returns true when the root cannot be found
		/// or is not an IDeviceObject5.
		/// </summary>
		internal static Boolean SupportsMicroSeconds(IDeviceObject masterDevice)
		{
			Boolean bSupportsMicroseconds = true;

			// Check Master Target Configuration
			IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(
				(masterDevice).MetaObject.ProjectHandle,
				(masterDevice).MetaObject.ParentObjectGuid);
			while (parentStub != null && parentStub.ParentObjectGuid != Guid.Empty)
			{
				parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(parentStub.ProjectHandle, parentStub.ParentObjectGuid);
			}

			if (parentStub != null)
			{
				// The root is reached by following parents until one has an empty parent guid.
				// That object is then read in full.
				IMetaObject deviceStub = APEnvironment.ObjectMgr.GetObjectToRead(parentStub.ProjectHandle, parentStub.ObjectGuid);

				// only available in devices
				if (deviceStub.Object is IDeviceObject5)
				{
					IDeviceIdentification di = (deviceStub.Object as IDeviceObject5).DeviceIdentificationNoSimulation;
					ITargetSettings targetSetting = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(di);
					bSupportsMicroseconds = LocalTargetSettings.SupportMicroseconds.GetBoolValue(targetSetting);
				}
			}

			return bSupportsMicroseconds;
		}

		/// <summary>
		/// Checks if the parameter set is a beckhoff EL9010 link module.
		/// </summary>
		/// <param name="con"></param>
		/// <returns></returns>
		internal static Boolean IsEL9010(IConnector con)
		{
			Int32 iNum;
			Int32 iVendor;
			if (con.HostParameterSet.Contains(ETCConstants.ETC_PRODUCTCODESLAVE) &&
				con.HostParameterSet.Contains(ETCConstants.ETC_VENDORIDSLAVE))
			{
				// A non-numeric product code or vendor id parses as 0.
				Int32.TryParse((con.HostParameterSet.GetParameter(ETCConstants.ETC_PRODUCTCODESLAVE) as IDataElement).Value, out iNum);
				Int32.TryParse((con.HostParameterSet.GetParameter(ETCConstants.ETC_VENDORIDSLAVE) as IDataElement).Value, out iVendor);
				if (iNum == 0 && iVendor == 2)
				{
					return true;
				}
			}
			// EL9010 had wrongly entered profile number, but it is set to invisible, so check for this
			Boolean bInvisible;
			// Any connector whose invisible parameter parses as true is treated the same way,
			// whatever its ids are.
			if (con.HostParameterSet.Contains(ETCConstants.ETC_INVISIBLE) 
				&& Boolean.TryParse((con.HostParameterSet.GetParameter(ETCConstants.ETC_INVISIBLE) as IDataElement).Value, out bInvisible) && bInvisible)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Get the length with CompleteAccess data
		/// </summary>
		/// <param name="liData"></param>
		/// <returns></returns>
		internal static String GetCompleteAccessData(List<Byte> liData, Int32 iDivisor, out Int32 iBitSize)
		{
			// Builds a comma-separated list of decimal byte values. It starts with liData.Count /
			// iDivisor as a two-byte unsigned count in BitConverter's byte order, followed by
			// every data byte. For example, 6 bytes with divisor 2 on a little-endian machine give
			// "3,0," and then the six values. The reported bit size is (6 + 2) * 8 = 64. Counts
			// above 65535 wrap in the cast to UInt16.
			StringBuilder strBuilder = new StringBuilder();

			// is converted to an 61131 USINT(BYTE) array
			Byte[] converted = BitConverter.GetBytes((UInt16) (liData.Count/iDivisor));

			strBuilder.Append(converted[0].ToString());
			strBuilder.Append(',');
			strBuilder.Append(converted[1].ToString());

			foreach (Byte data in liData)
			{
				// The count prefix is always present, so this holds for every byte and each one is
				// preceded by a comma.
				if (strBuilder.Length > 0)
				{
					strBuilder.Append(',');
				}

				strBuilder.Append(data.ToString());
			}

			// plus 2 bytes length
			iBitSize = (liData.Count + 2) * 8;

			return strBuilder.ToString();
		}
		#endregion Calculate functions

		#region Differences in paste

		/// <summary>
		/// Holds one collected slave for CalcManualConfig. Device and IoProvider are fixed at
		/// construction. Parent, LastSlave and FirstSubDevice are filled in afterwards by
		/// CollectSlavesRecursively from its walk state.
		/// </summary>
		internal class SlaveInfo
		{
			private readonly IDeviceObject _device;
			private readonly IIoProvider _ioProvider;
			private IIoProvider _parent;
			private IIoProvider _lastSlave;
			private Boolean _bFirstSubDevice;

			public SlaveInfo(IDeviceObject device, IIoProvider ioProvider)
			{
				_device = device;
				_ioProvider = ioProvider;
			}

			public IDeviceObject Device { get { return _device; } }

			public IIoProvider IoProvider { get { return _ioProvider; } }

			public IIoProvider Parent { get { return _parent; } set { _parent = value; } }

			public IIoProvider LastSlave { get { return _lastSlave; } set { _lastSlave = value; } }

			public bool FirstSubDevice { get { return _bFirstSubDevice; } set { _bFirstSubDevice = value; } }


		}

		#endregion
	}
}
