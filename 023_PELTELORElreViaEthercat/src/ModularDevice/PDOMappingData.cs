/*
 * Rebuilds a connector's I/O channel parameters from the PDO assignment, then adjusts sync manager
 * and FMMU sizes to match. SaveMappingToConfig first records the item's sync manager via
 * SaveSMToConfig. It then handles only the item's direction, RX as output channels and TX as input
 * channels: it walks every assigned PDO of that direction, keeps one parameter per channel at
 * consecutive ids, reuses, renames or recreates existing ones, and deletes leftovers.
 * GetDataTypeString and GetMaxBitCount decide each entry's type and channel count, and PDOSize
 * supplies bit lengths. All results are stored in con.HostParameterSet.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Ethercat.ModularDevice
{
    class PDOMappingData
    {
        #region Methods

        /// <summary>
        /// Only PDOs in PDOItems with iSm &gt;= 0 and the same Type as item produce channels, so
        /// the other direction's channels are left untouched. The sync manager pass sets val and
        /// iIndex, and the FMMU pass after it reads them, so those two passes must stay in this
        /// order. A null connector returns at once.
        /// </summary>
        public void SaveMappingToConfig(ArrayList PDOItems, PDOITEM item, IConnector con)
        {
            if (con == null)
            {
                return;
            }

            IConverterFromIEC typeconv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            // The item's sync manager index goes into its PDO parameter first. The channel loops
            // below read iSm from PDOItems, not from that parameter.
            this.SaveSMToConfig(item, con);

            // This value is copied onto the AlwaysMapping flag of each channel parameter created
            // below; parameters that are reused keep theirs.
            bool alwaysMapping = CheckAlwaysMapping(con);

            IStringTable stringTable = null;
            // If the host parameter set is not an IParameterSet2, the access throws, the exception
            // is swallowed and stringTable stays null. Renamed channels are then recreated instead
            // of renamed in place.
            try
            {
                stringTable = (con.HostParameterSet as IParameterSet2).StringTable;
            }
            catch
            {
            }

            int i = 0;
            // val ends up as the physical start address of the last sync manager that matches the
            // item's direction, and it selects which FMMU is updated.
            UInt32 val;
            // Nach aussen
            if (item.Type == PDOTYPE.RX)
            {
                // This is the previously stored output count. It stays 0 if the parameter is
                // absent or unparsable, since TryParse writes 0 on failure, and it is only used to
                // remove stale channels.
                int iMapMax = 0;
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFOUTPUTS))
                {
                    int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS).Value, out iMapMax);
                }
                // This counts the visible channels so far. Channel n, counted from 0, uses id
                // ETC_OUT + n + 1, so ids stay consecutive without gaps.
                int iMap = 0;
                foreach (PDOITEM pdoItem in PDOItems)
                {
                    // A negative iSm marks a PDO that is not assigned to any sync manager, so it
                    // gets no channels.
                    if (pdoItem.iSm >= 0)
                    {
                        if (pdoItem.Type == item.Type)
                        {
                            foreach (PDOITEMENTRY entry in pdoItem.Entry)
                            {
                                // An entry of type "bool" with uiSize 1 gives "BIT" and one
                                // channel, while "BIT" with uiSize 4 gives four channels.
                                string sDataType = GetDataTypeString(entry);

                                AccessRight ar = AccessRight.rw;
                                int iBitCount = GetMaxBitCount(entry, sDataType);

                                //Map the '@(int)entry.uiBitCount' bits of a value of a padding as single bits
                                if (sDataType == "" || entry.uiIndex == 0)
                                {
                                    // Padding entries (index 0) and untyped entries get channels
                                    // without access rights, typed by uiSize: 1 is BIT, 8 is
                                    // USINT, 16 is INT and 32 is DWORD. Any other size, for
                                    // example 5, becomes 5 single BIT channels.
                                    ar = AccessRight.none;
                                    switch (entry.uiSize)
                                    {
                                        case 1: sDataType = "BIT"; break;
                                        case 8: sDataType = "USINT"; break;
                                        case 16: sDataType = "INT"; break;
                                        case 32: sDataType = "DWORD"; break;
                                        default: sDataType = "BIT"; iBitCount = (int)entry.uiSize; break;
                                    }
                                }
                                // Emits iBitCount channels for the entry, each passing its own bit
                                // index j on to RestoreMapping.
                                for (int j = 0; j < iBitCount; j++)
                                {
                                    // Entries of PDOs whose mapping is hidden create no channel
                                    // and do not advance iMap, so the channels that follow take
                                    // their ids.
                                    if (pdoItem.bIsMappingVisable)
                                    {
                                        // For example, the third visible channel has iMap 2 and id
                                        // ETC_OUT + 3.
                                        long id = ETCConstants.ETC_OUT + iMap + 1;
                                        IParameter10 iParameter = null;
                                        // An existing parameter at this id is kept only while its
                                        // type and access right still fit and its name can be
                                        // updated. Each check below removes it on a mismatch, so
                                        // it is recreated from the current entry.
                                        if (con.HostParameterSet.Contains(id))
                                        {
                                            iParameter = con.HostParameterSet.GetParameter(id) as IParameter10;
                                            // ParamType has the form prefix:type, for example
                                            // "std:USINT". The type part may match either the
                                            // plain name or the form returned by
                                            // BuildIecIdentifier, and without a colon the type
                                            // check is skipped.
                                            string[] a = iParameter.ParamType.Split(':');
                                            string iecIdentifier = EthercatDeviceDescriptionConverter.BuildIecIdentifier(sDataType);
                                            if ((a.Length > 1) &&
                                                (a[1] != sDataType) &&
                                                (a[1] != iecIdentifier))
                                            {
                                                con.HostParameterSet.RemoveParameter(id);
                                                iParameter = null;
                                            }
                                            // A changed entry name is written into the existing
                                            // parameter as both name and description, which keeps
                                            // the parameter itself. Without a string table, the
                                            // parameter is removed instead.
                                            if ((iParameter != null) && (iParameter.VisibleName != entry.sName))
                                            {
                                                if ((iParameter != null) &&
                                                    (stringTable != null))
                                                {
                                                    IStringRef sr = stringTable.CreateStringRef("", "", entry.sName);
                                                    IStringRef srDescr = stringTable.CreateStringRef("", "", entry.sName);
                                                    iParameter.SetName(sr);
                                                    iParameter.SetDescription(srDescr);
                                                }
                                                else
                                                {
                                                    con.HostParameterSet.RemoveParameter(id);
                                                    iParameter = null;
                                                }
                                            }
                                            // The access right must also match; for example, an
                                            // entry that became padding needs none instead of rw.
                                            if ((iParameter != null) && (iParameter.GetAccessRight(false) != ar))
                                            {
                                                con.HostParameterSet.RemoveParameter(id);
                                                iParameter = null;
                                            }
                                        }
                                        // New parameters get the type "std:" plus the chosen type.
                                        // RestoreMapping then receives the entry and this
                                        // channel's bit index j.
                                        if (iParameter == null)
                                        {
                                            iParameter = con.HostParameterSet.AddParameter(id, entry.sName, ar, ar,
                                                ChannelType.output, "std:" + sDataType) as IParameter10;
                                            if (iParameter != null)
                                            {
                                                iParameter.AlwaysMapping = alwaysMapping;
                                            }
                                            LoadSavePDOData.RestoreMapping(con.HostParameterSet as IParameterSet2, iParameter, entry, (int)j);
                                        }
                                        iMap++;
                                    }
                                }
                            }
                        }
                    }
                }

                // Not used PDOs must be removed
                i = iMap;
                // Removes ids from ETC_OUT + iMap + 1 up to ETC_OUT + old count + 1. With an old
                // count of 5 and a new count of 3, ids +4, +5 and +6 are removed if present.
                while (i <= iMapMax)
                {
                    if (con.HostParameterSet.Contains((ETCConstants.ETC_OUT + i + 1)))
                    {
                        con.HostParameterSet.RemoveParameter((ETCConstants.ETC_OUT + i + 1));
                    }
                    i++;
                }
                // The new count goes into both count parameters, which are created as DWORD if
                // missing, so the next call starts its cleanup from this value.
                iMapMax = iMap;
                string strValue = iMapMax.ToString();
                if (!con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFOUTPUTS))
                {
                    con.HostParameterSet.AddParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS, ETCConstants.ETC_NAME_MAPNUMBEROFOUTPUTS, AccessRight.rw, AccessRight.rw, ChannelType.none, "std:DWORD");
                }
                con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS).Value = strValue;
                if (!con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFOUTPUTINFOS))
                {
                    con.HostParameterSet.AddParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTINFOS, ETCConstants.ETC_NAME_NUMBEROFOUTPUTINFO, AccessRight.rw, AccessRight.rw, ChannelType.none, "std:DWORD");
                }
                con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTINFOS).Value = strValue;
            }

            // Buffer/Nach innen
            if (item.Type == PDOTYPE.TX)
            {
                // The input direction follows the same steps as the output branch, but with
                // ETC_INP ids, the ETC_MAPNUMBEROFINPUTS counts and the input channel type.
                int iMapMax = 0;
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFINPUTS))
                {
                    int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS).Value, out iMapMax);
                }
                int iMap = 0;
                foreach (PDOITEM pdoItem in PDOItems)
                {
                    if (pdoItem.iSm >= 0)
                    {
                        if (pdoItem.Type == item.Type)
                        {
                            foreach (PDOITEMENTRY entry in pdoItem.Entry)
                            {
                                // Unlike the output branch, an entry with a null data type creates
                                // no channel here and does not advance iMap.
                                if (entry.sDataType != null)
                                {
                                    string sDataType = GetDataTypeString(entry);
                                    AccessRight ar = AccessRight.rw;
                                    int iBitCount = GetMaxBitCount(entry, sDataType);

                                    //Map the '@(int)entry.uiBitCount' bits of a value of a padding as single bits
                                    if (sDataType == "" || entry.uiIndex == 0)
                                    {
                                        ar = AccessRight.none;
                                        switch (entry.uiSize)
                                        {
                                            case 1: sDataType = "BIT"; break;
                                            case 8: sDataType = "USINT"; break;
                                            case 16: sDataType = "INT"; break;
                                            case 32: sDataType = "DWORD"; break;
                                            default: sDataType = "BIT"; iBitCount = (int)entry.uiSize; break;
                                        }
                                    }
                                    for (int j = 0; j < iBitCount; j++)
                                    {
                                        if (pdoItem.bIsMappingVisable)
                                        {
                                            // For example, the first visible input channel has id
                                            // ETC_INP + 1.
                                            long id = ETCConstants.ETC_INP + iMap + 1;
                                            IParameter10 iParameter = null;
                                            if (con.HostParameterSet.Contains(id))
                                            {
                                                iParameter = con.HostParameterSet.GetParameter(id) as IParameter10;
                                                string[] a = iParameter.ParamType.Split(':');
                                                string iecIdentifier = EthercatDeviceDescriptionConverter.BuildIecIdentifier(sDataType);
                                                if ((a.Length > 1) &&
                                                    (a[1] != sDataType) &&
                                                    (a[1] != iecIdentifier))
                                                {
                                                    con.HostParameterSet.RemoveParameter(id);
                                                    iParameter = null;
                                                }
                                                if ((iParameter != null) && (iParameter.VisibleName != entry.sName))
                                                {
                                                    if ((iParameter != null) &&
                                                        (stringTable != null))
                                                    {
                                                        IStringRef sr = stringTable.CreateStringRef("", "", entry.sName);
                                                        IStringRef srDescr = stringTable.CreateStringRef("", "", entry.sName);
                                                        iParameter.SetName(sr);
                                                        iParameter.SetDescription(srDescr);
                                                    }
                                                    else
                                                    {
                                                        con.HostParameterSet.RemoveParameter(id);
                                                        iParameter = null;
                                                    }
                                                }

                                                if ((iParameter != null) && (iParameter.GetAccessRight(false) != ar))
                                                {
                                                    con.HostParameterSet.RemoveParameter(id);
                                                    iParameter = null;
                                                }

                                            }
                                            if (iParameter == null)
                                            {
                                                iParameter = con.HostParameterSet.AddParameter(id, entry.sName, ar, ar,
                                                ChannelType.input, "std:" + sDataType) as IParameter10;
                                                if (iParameter != null)
                                                {
                                                    iParameter.AlwaysMapping = alwaysMapping;
                                                }
                                                LoadSavePDOData.RestoreMapping(con.HostParameterSet as IParameterSet2, iParameter, entry, (int)j);
                                            }
                                            iMap++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Not used PDOs must be removed
                i = iMap;
                // This is the same stale-channel cleanup as for outputs, reaching one id past the
                // old input count.
                while (i <= iMapMax)
                {
                    if (con.HostParameterSet.Contains((ETCConstants.ETC_INP + i + 1)))
                    {
                        con.HostParameterSet.RemoveParameter((ETCConstants.ETC_INP + i + 1));
                    }
                    i++;
                }
                iMapMax = iMap;
                {
                    string strValue = iMapMax.ToString();
                    if (!con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFINPUTS))
                    {
                        con.HostParameterSet.AddParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS, ETCConstants.ETC_NAME_MAPNUMBEROFINPUTS, AccessRight.rw, AccessRight.rw, ChannelType.none, "std:DWORD");
                    }
                    con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS).Value = strValue;
                    if (!con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFINPUTSINFOS))
                    {
                        con.HostParameterSet.AddParameter(ETCConstants.ETC_MAPNUMBEROFINPUTSINFOS, ETCConstants.ETC_NAME_NUMBEROFINPUTINFO, AccessRight.rw, AccessRight.rw, ChannelType.none, "std:DWORD");
                    }
                    con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTSINFOS).Value = strValue;
                }
            }

            // This starts the sync manager pass. If no sync manager matches the item's direction,
            // val stays 0 and iIndex stays -1.
            val = 0;
            int iIndex = -1;
            if (con.HostParameterSet.Contains(ETCConstants.ETC_SYNCMANPARAADR))
            {
                int slength;
                // The parameter at ETC_SYNCMANPARAADR holds the count n of sync managers, which
                // are described at ETC_SYNCMANPARAADR + 1 to + n. A missing or unparsable count
                // gives 0 and skips the loop.
                int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCMANPARAADR).Value, out slength);
                for (UInt32 j = 1; j <= slength; j++)
                {
                    IParameter iParam = (IParameter)con.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCMANPARAADR + j);

                    ETCStructSyncChannel SyncStruct = new ETCStructSyncChannel();

                    UInt16 read;
                    string strValue = iParam.SubElements[ETCConstants.ETC_PARAMETER_SYNC_PHYSADDR].Value;
                    ConvertHelper.ConvertToUInt16(typeconv, strValue, out read);
                    SyncStruct.uiPhysStartAdr = read;
                    strValue = iParam.SubElements[ETCConstants.ETC_PARAMETER_SYNC_LENGTH].Value;
                    ConvertHelper.ConvertToUInt16(typeconv, strValue, out read);
                    SyncStruct.uiLength = read;

                    strValue = iParam.SubElements[ETCConstants.ETC_PARAMETER_SYNC_TYPE].Value;
                    ConvertHelper.ConvertToByte(typeconv, strValue, out SyncStruct.byType);


                    // Sync managers of type 1 are rewritten for RX items and those of type 0 for
                    // TX items; all others keep their values. With several matches, val ends at
                    // the last one.
                    if (((SyncStruct.byType == 1) && (item.Type == PDOTYPE.RX)) || ((SyncStruct.byType == 0) && (item.Type == PDOTYPE.TX)))
                    {
                        val = SyncStruct.uiPhysStartAdr;

                        UInt32 Length = 0;
                        for (int z = 0; z < PDOItems.Count; z++)
                        {
                            PDOITEM pdoItem = (PDOITEM)PDOItems[z];

                            // Sync manager parameters are numbered from 1 but PDO iSm values from
                            // 0, hence j - 1.
                            if (pdoItem.iSm == (j - 1))
                            {
                                // Length is summed in bits over every PDO assigned to this sync
                                // manager, whatever its Type.
                                Length += PDOSize(PDOItems, z);
                                iIndex = pdoItem.iSm;
                            }
                        }

                        // If no PDOs are assigned, the FLAGCTRL and LENGTH sub-elements are set to
                        // 0. Otherwise the flag is 1 and the length is in whole bytes, so 20 bits
                        // gives (20 + 7) / 8 = 3.
                        if (Length == 0)
                        {
                            int iValue = 0;
                            iParam.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL].Value = iValue.ToString();
                            iParam.SubElements[ETCConstants.ETC_PARAMETER_SYNC_LENGTH].Value = iValue.ToString();
                        }
                        else
                        {
                            int iValue = 1;
                            iParam.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL].Value = iValue.ToString();
                            iParam.SubElements[ETCConstants.ETC_PARAMETER_SYNC_LENGTH].Value = ((Length + 7) / 8).ToString();
                        }
                    }
                }
            }

            // This is the FMMU pass. ETC_FMMUPARAADR holds the count and the entries follow from +
            // 1, but only an FMMU whose physical start address equals val is rewritten, using the
            // bit length of the PDOs on sync manager iIndex.
            if (con.HostParameterSet.Contains(ETCConstants.ETC_FMMUPARAADR))
            {
                int iValue;
                int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_FMMUPARAADR).Value, out iValue);

                for (int j = 1; j <= iValue; j++)
                {

                    IParameter iParam = (IParameter)con.HostParameterSet.GetParameter(ETCConstants.ETC_FMMUPARAADR + j);
                    ETCStructMMUChannel MMUStruct = new ETCStructMMUChannel();
                    if (iParam != null)
                    {
                        UInt16 read;
                        string strValue = iParam.SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH].Value;
                        ConvertHelper.ConvertToUInt16(typeconv, strValue, out read);
                        MMUStruct.uiLength = read;
                        strValue = iParam.SubElements[ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR].Value;
                        ConvertHelper.ConvertToUInt16(typeconv, strValue, out read);
                        MMUStruct.uiPhysStartAdr = read;


                        strValue = iParam.SubElements[ETCConstants.ETC_PARAMETER_MMU_ACCESS].Value;
                        ConvertHelper.ConvertToByte(typeconv, strValue, out MMUStruct.byAccess);
                        strValue = iParam.SubElements[ETCConstants.ETC_PARAMETER_MMU_STARTBIT].Value;
                        ConvertHelper.ConvertToByte(typeconv, strValue, out MMUStruct.byStartBit);
                        strValue = iParam.SubElements[ETCConstants.ETC_PARAMETER_MMU_ENDBIT].Value;
                        ConvertHelper.ConvertToByte(typeconv, strValue, out MMUStruct.byEndBit);

                        // If no sync manager matched, val is 0, so only an FMMU starting at
                        // address 0 would be rewritten.
                        if (val == MMUStruct.uiPhysStartAdr)
                        {
                            UInt32 Length = 0;
                            for (int z = 0; z < PDOItems.Count; z++)
                            {
                                // When no matching sync manager had PDOs, iIndex is -1 and Length
                                // stays 0, which disables the FMMU below.
                                if (((PDOITEM)PDOItems[z]).iSm == iIndex && iIndex != -1)
                                {
                                    Length += PDOSize(PDOItems, z);
                                }
                            }

                            if (Length == 0)
                            {
                                int iValueC = 0;
                                iParam.SubElements[ETCConstants.ETC_PARAMETER_MMU_FLAGS].Value = iValueC.ToString();
                                iParam.SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH].Value = iValueC.ToString();
                                iParam.SubElements[ETCConstants.ETC_PARAMETER_MMU_ENDBIT].Value = iValueC.ToString();
                            }
                            else
                            {
                                int iValueC = 1;
                                iParam.SubElements[ETCConstants.ETC_PARAMETER_MMU_FLAGS].Value = iValueC.ToString();
                                // The length covers the bytes from the start bit through the last
                                // used bit. With start bit 3 and 20 bits, that is (3 + 20 + 7) / 8
                                // = 3 bytes, and the end bit is (3 + 20 - 1) % 8 = 6.
                                iParam.SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH].Value = ((MMUStruct.byStartBit + Length + 7) / 8).ToString();
                                iParam.SubElements[ETCConstants.ETC_PARAMETER_MMU_ENDBIT].Value = ((MMUStruct.byStartBit + Length - 1) % 8).ToString();
                            }

                        }
                    }
                }
            }

        }

        /// <summary>
        /// Returns true when any sub-object of the connector's device is a device object whose
        /// DeviceIdentification.Type is 2051. Sub-objects whose meta object is null are skipped.
        /// </summary>
        private static bool CheckAlwaysMapping (IConnector con)
        {
            bool isOneMDGateway = false;
            IDeviceObject deviceObject = con.GetDeviceObject();
            if (deviceObject != null &&
                deviceObject.MetaObject != null &&
                deviceObject.MetaObject.SubObjectGuids != null)
            {
                foreach (Guid guid in deviceObject.MetaObject.SubObjectGuids)
                {
                    IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(((IObject)(deviceObject)).MetaObject.ProjectHandle,
                                          guid);
                    // The test uses the runtime type of the loaded object, so any class that
                    // implements IDeviceObject qualifies.
                    if (metaObject != null &&
                        typeof(IDeviceObject).IsAssignableFrom(metaObject.Object.GetType()) &&
                        ((IDeviceObject)metaObject.Object).DeviceIdentification.Type == 2051)
                    {
                        isOneMDGateway = true;
                    }
                }
            }
            return isOneMDGateway;
        }

        /// <summary>
        /// Gives the channel count for an entry: uiSize for a BIT type wider than 1 bit, and uiSize
        /// for an empty type whose size is not 1, 8, 16 or 32; otherwise 1. So "BIT" with size 3
        /// gives 3, "" with size 12 gives 12, and "" with size 16 gives 1.
        /// </summary>
        internal static int GetMaxBitCount(PDOITEMENTRY entry, string sDataType)
        {
            int iResult = 1;
            if (sDataType == "BIT" && entry.uiSize > 1)
                iResult = (int)entry.uiSize;

            if (sDataType == "")
            {
                switch (entry.uiSize)
                {
                    case 1: sDataType = "BIT"; break;
                    case 8: sDataType = "USINT"; break;
                    case 16: sDataType = "INT"; break;
                    case 32: sDataType = "DWORD"; break;
                    default: sDataType = "BIT"; iResult = (int)entry.uiSize; break;
                }
            }
            return iResult;
        }

        /// <summary>
        /// Return a type for a data type string read from the device description.
        /// Datatypes defined in the EtherCAT protocol are different from IEC datatypes.
        /// This method does the mapping. If no special treatment is necessary it simply
        /// returns the string read from the device description.
        /// </summary>
        /// <param name="entry">Represents a PDO entry</param>
        /// <returns>An IEC data type that can be returned as string</returns>
        internal static string GetDataTypeString(PDOITEMENTRY entry)
        {
            string sDataType = string.Empty;

            // A null type becomes the empty string, which the output branch treats like padding.
            // Matching ignores case, and unmapped names come back upper-cased, so "uint" gives
            // "UINT".
            if (entry.sDataType != null)
                sDataType = entry.sDataType.ToUpperInvariant();

            switch (sDataType)
            {
                case "BOOL":
                    sDataType = "BIT";
                    break;

                case "FLOAT":       // replaces Inlibrary REAL32
                    sDataType = "REAL";
                    break;

                case "REAL32":
                    sDataType = "REAL";
                    break;

                case "REAL64":
                    sDataType = "LREAL";
                    break;

                default:
                    break;
            }

            return sDataType;
        }

        /// <summary>
        /// Writes item.iSm into the PDO_SM sub-element of the item's PDO parameter, found at the
        /// direction's base id plus iConfigIndex times a fixed stride. If that parameter does not
        /// exist, nothing is written.
        /// </summary>
        public void SaveSMToConfig(PDOITEM item, IConnector con)
        {
            if (con == null)
            {
                return;
            }

            if (item.Type == PDOTYPE.RX)
            {
                if (con.HostParameterSet.Contains(ETCConstants.ETC_RXPDO_ENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT))
                {
                    con.HostParameterSet.GetParameter(ETCConstants.ETC_RXPDO_ENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT).SubElements[ETCConstants.ETC_PARAMETER_PDO_SM].Value = item.iSm.ToString();
                }
            }
            if (item.Type == PDOTYPE.TX)
            {
                if (con.HostParameterSet.Contains(ETCConstants.ETC_TXPDO_ENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT))
                {
                    con.HostParameterSet.GetParameter(ETCConstants.ETC_TXPDO_ENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT).SubElements[ETCConstants.ETC_PARAMETER_PDO_SM].Value = item.iSm.ToString();
                }
            }
        }

        /// <summary>
        /// Gives the bit size of one PDO as the sum of uiSize over its first iPdoEntryCount
        /// entries, capped by the entries actually present. A count of 3 with entries of 8 and 16
        /// bits gives 24.
        /// </summary>
        private uint PDOSize(ArrayList PDOItems, int iIndex)
        {
            uint m = 0;
            PDOITEM item = (PDOITEM)PDOItems[iIndex];
            for (int z = 0; z < item.iPdoEntryCount; z++)
            {
                if (z < item.Entry.Count)
                {
                    PDOITEMENTRY entry = item.Entry[z];
                    m += entry.uiSize;
                }
            }
            return m;
        }
        #endregion

    }
}
