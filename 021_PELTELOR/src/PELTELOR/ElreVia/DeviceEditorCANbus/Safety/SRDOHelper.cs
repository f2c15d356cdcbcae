/*
 * Static helpers for the SRDO configuration of safety remote devices. SRDOs are read either from a
 * connector's parameters (LoadFromConfig) or from an object dictionary (LoadFromOD), at
 * communication object indexes 0x1301 to 0x1340. They can then be updated with EDS values, indexed
 * by COB-ID and counted per direction. GetSRDOConfigSDOs turns one SRDO into an ordered list of
 * SDO writes that disables it, writes its parameters and mapping, and enables it again.
 * GetAllSRDOs collects the SRDOs of every safety remote device under a master, and
 * GetSRDOStatistics builds on it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
	#region SRDOHelper
	public class SRDOHelper
	{
		#region ApplyEDSSettings

		public static void ApplyEDSSettings(SortedList<uint, SRDO> ConfigSRDOs, SortedList<uint, SRDO> EDSSRDOs)
		{
			// Copies EDS values into each configured SRDO that has an EDS SRDO with the same
			// communication object index; SRDOs without a match keep their current values.
			foreach (SRDO ConfigSRDO in ConfigSRDOs.Values)
			{
				SRDO EDSSRDO = null;
				if (EDSSRDOs.TryGetValue(ConfigSRDO.CommObjectIndex, out EDSSRDO))
				{
					ConfigSRDO.CloneEDSValues(EDSSRDO);
				}
			}
        }
        #endregion
        #region CheckSafetyDataType
        
        //returns true if a safe counterpart exists for the passed in data type
        public static bool CheckSafetyDataType(string stUnsafeType, out string stSafeType)
        {
            bool retval = false;
            stSafeType = string.Empty;
            // Parses the type name with the language model. If no type results, false is returned
            // and stSafeType stays empty.
            IScanner stmScanner = APEnvironment.LanguageModelMgr.CreateScanner(stUnsafeType, false, false, false, false);
            ICompiledType type = APEnvironment.LanguageModelMgr.CreateParser(stmScanner).ParseTypeDeclaration();
            if (type != null)
            {
                if(type.IsInteger)
                {
                    // Prefixes the caller's string unchanged, so 'INT' gives 'SAFEINT'.
                    stSafeType = "SAFE" + stUnsafeType;
                    retval = true;
                }
                else if (type.Class == TypeClass.T_REAL)
                {
                    // Floating-point types map to a safe word type of the same width: REAL to
                    // SAFEDWORD here, and LREAL to SAFELWORD below.
                    stSafeType = "SAFEDWORD";
                    retval = true;
                }
                else if (type.Class == TypeClass.T_LREAL)
                {
                    stSafeType = "SAFELWORD";
                    retval = true;
                }
            }
            return retval;
        }

        #endregion
		#region GetSortedSRDOList
		public static SortedList<uint, SRDO> GetSortedSRDOList(List<SRDO> lSRDOs)
		{
			SortedList<uint, SRDO> result = new SortedList<uint, SRDO>();
			foreach (SRDO SRDO in lSRDOs)
			{
				// SortedList.Add throws an ArgumentException if two SRDOs share a communication
				// object index.
				result.Add(SRDO.CommObjectIndex, SRDO);
			}

			return result;
		}

		#endregion
		#region GetSRDOConfigSDOs
		public static List<ODObject> GetSRDOConfigSDOs(ImplicitSDOFactory factory, SRDO srdo)
		{
			IConverterToIEC3 converT = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.IECLanguageDefault) as IConverterToIEC3;
			List<ODObject> conSDOs = new List<ODObject>();
			// Subindex 1 is written with 0 first, which disables the SRDO. All the parameter and
			// mapping writes that follow come before the final enable write. For index 0x1301 the
			// name is 'Disable SRDO1'.
			ODObject od = factory.CreateImplicitSDO(srdo.CommObjectIndex, 1);
			od.uiBitSize = 8;
			od.sName = "Disable SRDO{0}";
			od.sName = string.Format(od.sName, srdo.CommObjectIndex - 0x1300);
			od.sValue = converT.GetInteger((byte)0, TypeClass.T_BYTE);
			conSDOs.Add(od);

			// Subindex 2 holds the refresh time for TX SRDOs and the SCT for RX SRDOs; each is
			// written only if it is not read-only.
			if (srdo.Direction == InformationDirection.TX)
			{
				if (!srdo.IsRefreshTimeReadonly)
				{
					od = factory.CreateImplicitSDO(srdo.CommObjectIndex, 2);
					od.uiBitSize = 16;
					od.sName = "Set Refresh-Time";
					od.sValue = converT.GetInteger(srdo.RefreshTime, TypeClass.T_UINT);
					conSDOs.Add(od);
				}
			}
			else
			{
				if (!srdo.IsSCTReadonly)
				{
					od = factory.CreateImplicitSDO(srdo.CommObjectIndex, 2);
					od.uiBitSize = 16;
					od.sName = "Set SCT";
					od.sValue = converT.GetInteger(srdo.SCT, TypeClass.T_UINT);
					conSDOs.Add(od);
				}
			}
			if (!srdo.IsSRVTReadOnly)
			{
				od = factory.CreateImplicitSDO(srdo.CommObjectIndex, 3);
				od.uiBitSize = 8;
				od.sName = "Set SRVT";
				od.sValue = converT.GetInteger(srdo.SRVT, TypeClass.T_BYTE);
				conSDOs.Add(od);
			}
			if (!srdo.IsCOBID1ReadOnly)
			{
				od = factory.CreateImplicitSDO(srdo.CommObjectIndex, 5);
				od.uiBitSize = 32;
				od.sName = "Set COB-ID 1";
				od.sValue = converT.GetInteger(srdo.COBID1, TypeClass.T_UDINT);
				conSDOs.Add(od);
			}
			if (!srdo.IsCOBID2ReadOnly)
			{
				od = factory.CreateImplicitSDO(srdo.CommObjectIndex, 6);
				od.uiBitSize = 32;
				od.sName = "Set COB-ID 2";
				od.sValue = converT.GetInteger(srdo.COBID2, TypeClass.T_UDINT);
				conSDOs.Add(od);
			}
			if (!srdo.IsMappingReadOnly)
			{
				// The mapping object sits 0x80 above the communication object (0x1301 gives
				// 0x1381). Its count in subindex 0 is cleared before any entry is written and set
				// last; with an empty mapping list it stays 0.
				od = factory.CreateImplicitSDO(srdo.CommObjectIndex + 0x80, 0);
				od.uiBitSize = 8;
				od.sName = "Disable mapping";
				od.sValue = converT.GetInteger(0, TypeClass.T_BYTE);
				conSDOs.Add(od);
				if (srdo.MappingList.Count > 0)
				{

					for (int i = 0; i < srdo.MappingList.Count; i++)
					{
						SRDOMapping mapping = srdo.MappingList[i];
						// Each mapping takes two consecutive subindexes, plain at 2i+1 and inverse
						// at 2i+2. With two mappings these are 1, 2, 3 and 4, and the final count
						// is 4.
						od = factory.CreateImplicitSDO(srdo.CommObjectIndex + 0x80, (ushort)(i * 2 + 1));
						od.uiBitSize = 32;
						od.sName = "Set plain mapping";
						od.sValue = converT.GetInteger(mapping.PlainObject.ODMappingEntry, TypeClass.T_UDINT);
						conSDOs.Add(od);
						od = factory.CreateImplicitSDO(srdo.CommObjectIndex + 0x80, (ushort)(i * 2 + 2));
						od.uiBitSize = 32;
						od.sName = "Set inverse mapping";
						od.sValue = converT.GetInteger(mapping.InverseObject.ODMappingEntry, TypeClass.T_UDINT);
						conSDOs.Add(od);
					}
					od = factory.CreateImplicitSDO(srdo.CommObjectIndex + 0x80, 0);
					od.uiBitSize = 8;
					od.sName = "Enable mapping";
					od.sValue = converT.GetInteger(srdo.MappingList.Count * 2, TypeClass.T_BYTE);
					conSDOs.Add(od);
				}
			}
			// Re-enables the SRDO by writing its direction value to subindex 1. If the SRDO is
			// disabled in the configuration or its direction is read-only, it stays at the 0
			// written first.
			if (srdo.Enabled && !srdo.IsDirectionReadonly)
			{
				od = factory.CreateImplicitSDO(srdo.CommObjectIndex, 1);
				od.uiBitSize = 8;
				od.sName = "Enable SRDO{0} ";

				if (srdo.Direction == InformationDirection.TX)
					od.sName += "(Tx)";
				else
					od.sName += "(Rx)";

				// The placeholder is filled after the direction suffix is appended, giving for
				// example 'Enable SRDO1 (Tx)'.
				od.sName = string.Format(od.sName, srdo.CommObjectIndex - 0x1300);
				od.sValue = converT.GetInteger((byte)srdo.Direction, TypeClass.T_BYTE);
				conSDOs.Add(od);
			}
			return conSDOs;
		}
		#endregion
		#region GetSRDOStatistics
		public static SRDOStatistic GetSRDOStatistics(int nProjectHandle, Guid managerGuid)
		{
			// Both counts start at zero and stay there if no device object is found for the GUID.
			SRDOStatistic statistic;
			statistic.uiRxSRDOCount = 0;
			statistic.uiTxSRDOCount = 0;

			IDeviceObject deviceObject = CANHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, managerGuid));
			if (deviceObject != null)
			{
				SortedList<Guid, List<SRDO>> lSRDOs = GetAllSRDOs(deviceObject);
				foreach (List<SRDO> lsrdo in lSRDOs.Values)
				{
					foreach (SRDO srdo in lsrdo)
					{
						// Only SRDOs whose communication settings are downloaded are counted,
						// split by Type; any other type is skipped.
						if (srdo.DownloadComSettings)
						{
							if (srdo.Type == SRDOType.RX)
							{
								statistic.uiRxSRDOCount++;
							}
							else if (srdo.Type == SRDOType.TX)
							{
								statistic.uiTxSRDOCount++;
							}
						}
					}
				}
			}
			return statistic;
		}
		#endregion
		#region GetAllSRDOs
		public static SortedList<Guid, List<SRDO>> GetAllSRDOs(IDeviceObject master)
		{
			SortedList<Guid, List<SRDO>> SRDOs = new SortedList<Guid, List<SRDO>>();

			// A null master returns null, not an empty list.
			if (master == null)
			{
				return null;
			}

			foreach (Guid subObjGuid in master.MetaObject.SubObjectGuids)
			{
				IDeviceObject subDev = null;
				// Uses the device object from the child's first open editor frame if there is one,
				// otherwise reads the stored object.
				IEditor[] edts = APEnvironment.Engine.EditorManager.GetEditors(master.MetaObject.ProjectHandle, subObjGuid);
				if (edts != null && edts.Length > 0 && edts[0] is IDeviceEditorFrame)
				{
					subDev = (edts[0] as IDeviceEditorFrame).GetDeviceObject(false);
				}
				else
				{
					subDev = CANHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(master.MetaObject.ProjectHandle, subObjGuid));
				}

				// Only safety remote devices contribute, keyed by their object GUID; other
				// children are skipped, so the result can be empty.
				if (subDev != null && subDev.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE)
				{
					List<SRDO> lSubDevSRDOs = SRDOHelper.LoadFromConfig(CANHelper.GetSafetyRemoteDeviceConnector(subDev));
					SRDOs.Add(subDev.MetaObject.ObjectGuid, lSubDevSRDOs);
				}
			}
			return SRDOs;
		} 
		#endregion

		#region GetAllSRDOCobIDs
		public static SortedList<uint, List<SRDO>> GetAllSRDOCobIDs(SortedList<Guid, List<SRDO>> lSRDOs)
		{
			// Builds an index from COB-ID to SRDOs, filing each SRDO under both COBID1 and COBID2.
			// A list with more than one entry means those SRDOs share a COB-ID, and an SRDO whose
			// two IDs are equal appears twice in its list.
			SortedList<uint, List<SRDO>> mapping = new SortedList<uint, List<SRDO>>();
			foreach (List<SRDO> lSafeDeviceSRDOs in lSRDOs.Values)
			{
				foreach (SRDO srdo in lSafeDeviceSRDOs)
				{
					List<SRDO> lSRDOwithSameID;
					if (!mapping.TryGetValue(srdo.COBID1, out lSRDOwithSameID))
					{
						lSRDOwithSameID = new List<SRDO>();
						mapping[srdo.COBID1] = lSRDOwithSameID;
					}
					lSRDOwithSameID.Add(srdo);

					if (!mapping.TryGetValue(srdo.COBID2, out lSRDOwithSameID))
					{
						lSRDOwithSameID = new List<SRDO>();
						mapping[srdo.COBID2] = lSRDOwithSameID;
					}
					lSRDOwithSameID.Add(srdo);
				}
			}
			return mapping;
		}
		#endregion
		#region SetConfigSRDOCount
		public static void SetConfigSRDOCount(IConnector conToModify, byte bySRDOCount)
		{
			IParameter param = conToModify.HostParameterSet.GetParameter(1);
			if (param != null)
			{
				// Stores the count as a decimal string in host parameter 1; nothing happens if the
				// connector lacks that parameter.
				param.Value = bySRDOCount.ToString();
			}
		}
		#endregion
		#region LoadFromConfig
		public static List<SRDO> LoadFromConfig(IConnector con)
		{
			List<SRDO> retval = new List<SRDO>();
			// Probes all 64 communication object indexes from 0x1301 to 0x1340 and keeps every
			// SRDO that LoadSRDOFromConfig returns.
			for (uint index = 0x1301; index <= 0x1340; ++index)
			{
                SRDO srdo = SRDO.LoadSRDOFromConfig(con, index);
				if (srdo != null)
				{
					retval.Add(srdo);
				}
			}
			return retval;
		}

		#endregion
		#region LoadFromOD
		public static List<SRDO> LoadFromOD(ObjectDictionary OD)
		{
			List<SRDO> retval = new List<SRDO>();

			foreach (ArrayList commObjectArray in OD.SortedObjectList)
			{
				// The first entry of each array gives the index that the array's subitems share.
				uint index = ((ODObject)commObjectArray[0]).uiIndex;
				if (index >= 0x1301 && index <= 0x1340)
				{
					ArrayList mappingArray = commObjectArray;
					// For index 0x1305, the mapping comes from object 0x1385 and the COB-ID entry
					// from object 0x13FF subindex 5.
					ArrayList monitoringArray = OD.GetObject((int)(index + 0x80));
					ODObject cobIDOut = OD.GetObject(0x13FF, (byte)(index - 0x1300));
					retval.Add(new SRDO(commObjectArray, monitoringArray, cobIDOut, OD));
				}
				else if (((ODObject)commObjectArray[0]).uiIndex > 0x1340)
				{
					// Stops at the first index above 0x1340, which relies on SortedObjectList
					// being in ascending index order.
					break;
				}
			}
			return retval;
		}
		#endregion

		#region UpdateCRC
		public static void UpdateCRC(List<SRDO> lSRDOs)
		{
			foreach (SRDO srdo in lSRDOs)
			{
				// Recomputes and stores each CRC, so stored CRCs match the SRDO settings as of
				// this call.
				srdo.CRC = srdo.CalcCRC();
			}
		}
		#endregion
	}
	#endregion
}
