/*
 * Models one CANopen-style safety data object (SRDO): its communication settings (direction,
 * refresh time, SCT, SRVT, COB-ID pair, CRC) and a list of mappings, each pairing a plain entry
 * with an inverse entry. An instance is built in one of two ways: from object-dictionary entries
 * through ReadComObj, ReadMappingObj and ReadCRCObj, or from a connector's host parameter set
 * through LoadSRDOFromConfig. The Save* methods write it back as three parameters keyed by the
 * communication index: communication settings at index << 12, editor info at that ID + 1, and the
 * mapping array at (index + 0x80) << 12. Insert, delete and swap operations renumber the
 * per-mapping IO channel parameters and then rewrite the mapping array, so the list order and the
 * parameter IDs stay in step.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceEditorCANbus.MathFunctions;
    using PELTELOR.ElreVia.DeviceObject;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Keeps every setting in private fields. The COB-IDs are the exception: they live only as a
    /// formula string, which is evaluated against NodeID each time COBID1 is read.
    /// </summary>
    public class SRDO
    {
        /// <summary>
        /// Shared read-only flag for both COB-IDs. It is set if either COB-ID sub-index is
        /// read-only.
        /// </summary>
        private bool _bCOBIDReadOnly;
        private bool _bIgnoreCRCMismatch;
        /// <summary>
        /// Communication object index. It is shifted left by 12 to build parameter IDs, and offset
        /// by 0x1300 to build display names and the CRC sub-index.
        /// </summary>
        private uint _uiCommObjectIndex;
        /// <summary>
        /// Stored CRC, read from the CRC object or the config. CalcCRC never updates it; it only
        /// computes a value to compare against.
        /// </summary>
        private ushort _usCRC;
        private Guid _deviceGuid = Guid.Empty;
        private bool _bEnabled;
        /// <summary>
        /// Cleared by ReadComObj when the communication object list has no sub-index 3 entry.
        /// </summary>
        private bool _bRxSupported = true;
        private bool _bSub1ReadOnly;
        private SRDOType _srdoType;
        /// <summary>
        /// Shared by RefreshTime and SCT; both read-only properties return it.
        /// </summary>
        private bool _bSub2ReadOnly;
        private ushort _usRefreshTime;
        private ushort _usSCT;
        private bool _bSub3ReadOnly;
        private bool _bTxSupported = true;
        private byte _bySRVT;
        /// <summary>
        /// Last COB-ID 1 read from or written to the communication parameter, kept apart from the
        /// live formula.
        /// </summary>
        private uint _uiCOBID1InConfig;
        private byte _byNodeID = 1;
        private string _sName = "no Name";
        private byte _byTransmissionType = 0xfe;
        /// <summary>
        /// COB-ID 1 as an IEC-style formula string; "16#" marks a hex literal. COBID1 evaluates it
        /// with the node ID.
        /// </summary>
        private string _stCOBIDFormula = "16#101";
        private bool _bMappingReadOnly;
        /// <summary>
        /// Mappings in sub-index order. Each entry's position decides its pair of sub-indices in
        /// CalcCRC and in the saved array.
        /// </summary>
        private List<SRDOMapping> _lMapping = new List<SRDOMapping>();
        /// <summary>
        /// Default limit of 64; DeleteOrphanedIoChannels scans IO channel slots up to 63.
        /// </summary>
        private uint _uiMaxPossibleMappings = 64;

        /// <summary>
        /// Used by LoadSRDOFromConfig. It clears the default formula, and
        /// LoadCommSettingsFromConfig then fills the fields from the parameter set.
        /// </summary>
        public SRDO()
        {
            this.COBID1Formula = string.Empty;
        }

        /// <summary>
        /// The communication list must come first, because it sets name, index and type. Both lists
        /// must be non-empty, since element 0 is read directly, and CRCObject must not be null.
        /// </summary>
        public SRDO(ArrayList lComObj, ArrayList lMapObj, ODObject CRCObject, ObjectDictionary OD)
        {
            this.ReadComObj(lComObj);
            this.ReadMappingObj(lMapObj, OD);
            this.ReadCRCObj(CRCObject);
        }

        /// <summary>
        /// Communication settings are downloaded only for an enabled SRDO; SaveCommSettingsToConfig
        /// passes this to SetDownload.
        /// </summary>
        public bool DownloadComSettings => 
            this._bEnabled;

        public uint CommObjectIndex
        {
            get => 
                this._uiCommObjectIndex;
            set => 
                this._uiCommObjectIndex = value;
        }

        public ushort CRC
        {
            get => 
                this._usCRC;
            set => 
                this._usCRC = value;
        }

        public Guid DeviceGuid
        {
            get => 
                this._deviceGuid;
            set => 
                this._deviceGuid = value;
        }

        public bool IgnoreCRCMismatch
        {
            get => 
                this._bIgnoreCRCMismatch;
            set => 
                this._bIgnoreCRCMismatch = value;
        }

        public string Name
        {
            get => 
                this._sName;
            set => 
                this._sName = value;
        }

        /// <summary>
        /// Feeds CRC16 the settings as a byte stream in a fixed order: direction byte, then refresh
        /// time for TX or SCT otherwise (NONE included), then SRVT, COBID1, COBID2, the sub-entry
        /// count, and for each mapping its sub-index byte and entry bytes. Multi-byte values use
        /// BitConverter, so the host byte order applies. Changing the order or the widths changes
        /// every CRC, and Equals compares them.
        /// </summary>
        public ushort CalcCRC()
        {
            CRC16 crc = new CRC16();
            crc.AddData(new byte[] { (byte) this.Direction });
            if (this.Direction == InformationDirection.TX)
            {
                crc.AddData(BitConverter.GetBytes(this._usRefreshTime));
            }
            else
            {
                crc.AddData(BitConverter.GetBytes(this._usSCT));
            }
            crc.AddData(new byte[] { this._bySRVT });
            crc.AddData(BitConverter.GetBytes(this.COBID1));
            crc.AddData(BitConverter.GetBytes(this.COBID2));
            // The count byte is twice the mapping count, one entry for plain and one for inverse.
            // With two mappings it is 4, and the loop then emits sub-indices 1, 2, 3 and 4.
            crc.AddData(new byte[] { (byte) (this._lMapping.Count * 2) });
            for (byte i = 0; i < this._lMapping.Count; i = (byte) (i + 1))
            {
                crc.AddData(new byte[] { (byte) ((i * 2) + 1) });
                crc.AddData(BitConverter.GetBytes(this._lMapping[i].PlainObject.ODMappingEntry));
                crc.AddData(new byte[] { (byte) ((i * 2) + 2) });
                crc.AddData(BitConverter.GetBytes(this._lMapping[i].InverseObject.ODMappingEntry));
            }
            return crc.CRC;
        }

        /// <summary>
        /// Copies only capability and read-only flags, plus the mapping limit, from another SRDO.
        /// Timing, COB-ID and mapping values stay untouched.
        /// </summary>
        public void CloneEDSValues(SRDO fromSRDO)
        {
            this._bSub1ReadOnly = fromSRDO._bSub1ReadOnly;
            this._bSub2ReadOnly = fromSRDO._bSub2ReadOnly;
            this._bSub3ReadOnly = fromSRDO._bSub3ReadOnly;
            this._bCOBIDReadOnly = fromSRDO._bCOBIDReadOnly;
            this._bMappingReadOnly = fromSRDO._bMappingReadOnly;
            this._bTxSupported = fromSRDO._bTxSupported;
            this._uiMaxPossibleMappings = fromSRDO._uiMaxPossibleMappings;
        }

        /// <summary>
        /// Two SRDOs count as equal when they share a communication index and their computed CRCs
        /// match. Their settings can therefore differ only in fields that CalcCRC does not cover,
        /// such as name or stored CRC.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is SRDO))
            {
                return false;
            }
            SRDO srdo = (SRDO) obj;
            return ((srdo.CommObjectIndex == this.CommObjectIndex) && (srdo.CalcCRC() == this.CalcCRC()));
        }

        /// <summary>
        /// Runs only when CheckSRDO reports a COB-ID problem against the shared map of COB-IDs to
        /// SRDOs. It then takes the first odd ID from 0x101 to 0x17F that is not yet a key. For
        /// example, with 0x101 and 0x103 taken, COBID1 becomes 0x105 and COBID2 becomes 0x106. If
        /// no ID is free, nothing changes.
        /// </summary>
        public void FixCOBIDErrors(SortedList<uint, List<SRDO>> lAllCOBIDs)
        {
            CheckSRDO checker = new CheckSRDO(this);
            checker.COBIDs = lAllCOBIDs;
            if (checker.CheckCOBID() != null)
            {
                for (uint i = 0x101; i <= 0x17f; i += 2)
                {
                    if (!lAllCOBIDs.ContainsKey(i))
                    {
                        // This SRDO is unhooked from its old entries before COBID1 changes,
                        // because COBID2 is derived from COBID1 and the old keys could not be
                        // found afterwards. Any list emptied here stays in the map.
                        if (lAllCOBIDs.ContainsKey(this.COBID1))
                        {
                            lAllCOBIDs[this.COBID1].Remove(this);
                        }
                        if (lAllCOBIDs.ContainsKey(this.COBID2))
                        {
                            lAllCOBIDs[this.COBID2].Remove(this);
                        }
                        // The setter stores a literal hex formula, so any node-ID-based formula is
                        // replaced.
                        this.COBID1 = i;
                        List<SRDO> list = new List<SRDO> {
                            this
                        };
                        lAllCOBIDs.Add(this.COBID1, list);
                        list = new List<SRDO> {
                            this
                        };
                        lAllCOBIDs.Add(this.COBID2, list);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Corrects refresh time, SCT and SRVT, in that order, because each later value is derived
        /// from the earlier ones. A zero bus cycle time means no cycle alignment, and plain
        /// defaults are used instead.
        /// </summary>
        public void FixTimingErrors(long lBusTaskCycleTime)
        {
            CheckSRDO checker = new CheckSRDO(this) {
                BusCycleTime = lBusTaskCycleTime
            };
            try
            {
                if (lBusTaskCycleTime != 0L)
                {
                    if (checker.CheckRefreshTime() != null)
                    {
                        // A zero refresh time gets the default of 25 first, so the matcher has a
                        // non-zero start value.
                        if (this.RefreshTime == 0)
                        {
                            this.RefreshTime = 0x19;
                        }
                        // The refresh time is scaled by 1000 into the units of the bus cycle time,
                        // snapped by TimingCorrector, and scaled back. The upper limit 65,535,000
                        // is 0xFFFF × 1000, so the result still fits a ushort.
                        this.RefreshTime = (ushort) (TimingCorrector.GetMatchingTime((long) this.RefreshTime * 0x3e8L, lBusTaskCycleTime, 0x3e7fc18L) / 0x3e8L);
                    }
                }
                else if (checker.CheckRefreshTime() != null)
                {
                    this.RefreshTime = 0x19;
                }
                if (lBusTaskCycleTime != 0L)
                {
                    // SCT must be above the refresh time. For example, a refresh time of 30 with
                    // an SCT of 30 or 0 gives an SCT of 60.
                    if ((this.SCT <= this.RefreshTime) || (this.SCT == 0))
                    {
                        this.SCT = (ushort) Math.Min((int) (2 * this.RefreshTime), 0xffff);
                    }
                    if (checker.CheckSCT() != null)
                    {
                        // If SCT still fails the check, it falls back to twice the bus cycle time
                        // in the same scaled units. For example, a cycle of 10000 gives an SCT of
                        // 20.
                        this.SCT = (ushort) Math.Min((long) (((2L * lBusTaskCycleTime) / 0x3e8L)), (long) 0xffffL);
                    }
                }
                else if (checker.CheckSCT() != null)
                {
                    this.SCT = (ushort) Math.Min((int) (this.RefreshTime * 2), 0xffff);
                }
                if (checker.CheckSRVT() != null)
                {
                    // SRVT becomes 40 % of SCT, truncated and capped at 255. An SCT of 50 gives
                    // 20; an SCT of 1000 gives 400, capped to 255.
                    this.SRVT = (byte) Math.Min(0.4 * this.SCT, 0xff);
                }
            }
            catch
            {
            }
        }

        public override int GetHashCode() => 
            base.GetHashCode();

        /// <summary>
        /// Walks the communication object entries by sub-index. Because sub-index 2 is read
        /// according to the type set by sub-index 1, the list must present sub-index 1 before
        /// sub-index 2.
        /// </summary>
        private void ReadComObj(ArrayList lComObj)
        {
            bool bCOBID1ReadOnly = false;
            bool bCOBID2ReadOnly = false;
            bool bNoSRVT = true;
            // Name and communication index come from element 0, so the list must not be empty.
            this._sName = ((ODObject) lComObj[0]).sGroupName;
            this._uiCommObjectIndex = ((ODObject) lComObj[0]).uiIndex;
            foreach (ODObject odObject in lComObj)
            {
                switch (odObject.usSubIndex)
                {
                    case 0:
                        break;

                    case 1:
                    {
                        // Type code 0 disables the SRDO, 1 makes it TX and 2 makes it RX. Any
                        // other code leaves both enabled state and type as they were.
                        uint uiType = odObject.GetUintValue(0);
                        if (uiType != 0)
                        {
                            if (uiType != 1)
                            {
                                if (uiType == 2)
                                {
                                    this._bEnabled = true;
                                    this._srdoType = SRDOType.RX;
                                }
                            }
                            else
                            {
                                this._bEnabled = true;
                                this._srdoType = SRDOType.TX;
                            }
                        }
                        else
                        {
                            this._bEnabled = false;
                            this._srdoType = SRDOType.NO_TYPE;
                        }
                        this._bSub1ReadOnly = odObject.bReadOnly;
                        break;
                    }
                    case 2:
                    {
                        // One stored time serves both values. TX stores the refresh time and
                        // derives SCT as double; RX stores SCT and derives the refresh time as
                        // half. An RX value of 100 gives SCT 100 and refresh time 50.
                        uint uiTime = odObject.GetUintValue(0);
                        if (this._srdoType == SRDOType.TX)
                        {
                            this._usRefreshTime = (ushort) uiTime;
                            this._usSCT = (ushort) (this._usRefreshTime * 2);
                        }
                        else if (this._srdoType == SRDOType.RX)
                        {
                            this._usSCT = (ushort) uiTime;
                            this._usRefreshTime = (ushort) (this._usSCT / 2);
                        }
                        else
                        {
                            this._usSCT = (ushort) uiTime;
                            this._usRefreshTime = (ushort) uiTime;
                        }
                        this._bSub2ReadOnly = odObject.bReadOnly;
                        break;
                    }
                    case 3:
                    {
                        // Any sub-index 3 entry counts as present, even one without a readable
                        // value. uint.MaxValue is the "no value" default, and in that case the
                        // current SRVT is kept.
                        bNoSRVT = false;
                        uint uiValue = odObject.GetUintValue(uint.MaxValue);
                        if (uiValue != uint.MaxValue)
                        {
                            this._bySRVT = (byte) uiValue;
                        }
                        this._bSub3ReadOnly = odObject.bReadOnly;
                        break;
                    }
                    case 4:
                        this._byTransmissionType = (byte) odObject.GetUintValue(0xfe);
                        break;

                    case 5:
                        // The formula is checked with node ID 1. A formula that does not evaluate
                        // is replaced by "16#0".
                        if (COBIDFormulaParser.CalculateCOBID(1, odObject.sValue, out uint uiCOBID))
                        {
                            this.COBID1Formula = odObject.sValue;
                        }
                        else
                        {
                            this.COBID1Formula = "16#0";
                        }
                        bCOBID1ReadOnly = odObject.bReadOnly;
                        break;

                    case 6:
                        bCOBID2ReadOnly = odObject.bReadOnly;
                        break;
                }
            }
            this._bCOBIDReadOnly = bCOBID1ReadOnly || bCOBID2ReadOnly;
            uint uiCOBID1 = this.COBID1;
            if (uiCOBID1 != 0)
            {
                // An even COB-ID is moved up to the next odd one. The range check below still
                // tests the value read, not the incremented one. Then 0x100 becomes 0x101 both
                // ways, 0x180 becomes 0x181 and is then reset to 0x101, and 0 stays as it is.
                if ((uiCOBID1 % 2) == 0)
                {
                    this.COBID1 = uiCOBID1 + 1;
                }
                if ((uiCOBID1 < 0x101) || (uiCOBID1 > 0x17f))
                {
                    this.COBID1 = 0x101;
                }
            }
            if (bNoSRVT)
            {
                this._bRxSupported = false;
            }
        }

        /// <summary>
        /// Takes the stored CRC from the object's value, or 0 if the object supplies none. No check
        /// against CalcCRC happens here.
        /// </summary>
        private void ReadCRCObj(ODObject CRCObject)
        {
            this.CRC = (ushort) CRCObject.GetUintValue(0);
        }

        /// <summary>
        /// Reads mapping entries as plain/inverse pairs. Sub-index 0 gives the declared entry
        /// count. Only an even count is parsed, since entries come in pairs. Without a sub-index 0
        /// entry the count is 0 and no mappings are read.
        /// </summary>
        private void ReadMappingObj(ArrayList lMapObj, ObjectDictionary OD)
        {
            uint uiCount = 0;
            if (((ODObject) lMapObj[0]).usSubIndex == 0)
            {
                uiCount = ((ODObject) lMapObj[0]).GetUintValue(0);
                this._bMappingReadOnly = ((ODObject) lMapObj[0]).bReadOnly;
            }
            if ((uiCount % 2) == 0)
            {
                List<ODObject> lEntries = new List<ODObject>();
                ushort usLastSubIndex = 0;
                // Collects entries with consecutive sub-indices from 1 and stops at the first gap.
                // With sub-indices 1, 2, 3 and 5, only 1 to 3 are kept.
                foreach (ODObject odEntry in lMapObj)
                {
                    if (odEntry.usSubIndex != 0)
                    {
                        if ((usLastSubIndex + 1) != odEntry.usSubIndex)
                        {
                            break;
                        }
                        usLastSubIndex = odEntry.usSubIndex;
                        lEntries.Add(odEntry);
                    }
                }
                // The usable count is the smaller of the declared and the collected counts. A
                // declared count of 4 with 3 collected gives 3; the pair (1,2) is built, then the
                // loop stops because entry 3 has no inverse partner.
                uiCount = (uint) Math.Min((long) lEntries.Count, (long) ((ulong) uiCount));
                int i = 0;
                while (i < uiCount)
                {
                    if ((i + 1) >= lEntries.Count)
                    {
                        break;
                    }
                    SRDOMapping srdoMapping = new SRDOMapping(this);
                    PDOMapping plainMapping = new PDOMapping {
                        ODMappingEntry = lEntries[i].GetUintValue(0)
                    };
                    // The plain entry's target object gives the name and data type. SRDOHelper may
                    // translate the type to a safety data type. If the object is not in the
                    // dictionary, the data type is left unset.
                    ODObject odObject = OD.GetObject((int) plainMapping.uiIndex, (byte) plainMapping.usSubIndex);
                    if (odObject != null)
                    {
                        plainMapping.stName = odObject.sName;
                        if (SRDOHelper.CheckSafetyDataType(odObject.sDataType, out string sSafetyDataType))
                        {
                            srdoMapping.Datatype = sSafetyDataType;
                        }
                        else
                        {
                            srdoMapping.Datatype = odObject.sDataType;
                        }
                    }
                    else
                    {
                        plainMapping.stName = "Unknown Object";
                    }
                    PDOMapping inverseMapping = new PDOMapping {
                        ODMappingEntry = lEntries[i + 1].GetUintValue(0)
                    };
                    odObject = OD.GetObject((int) inverseMapping.uiIndex, (byte) inverseMapping.usSubIndex);
                    if (odObject != null)
                    {
                        inverseMapping.stName = odObject.sName;
                    }
                    else
                    {
                        inverseMapping.stName = "Unknown Object";
                    }
                    srdoMapping.PlainObject = plainMapping;
                    srdoMapping.InverseObject = inverseMapping;
                    this._lMapping.Add(srdoMapping);
                    i += 2;
                }
            }
            // With no mappings read, the mapping read-only flag is reset so the user can add
            // mappings.
            if (this._lMapping.Count == 0)
            {
                this._bMappingReadOnly = false;
            }
        }

        /// <summary>
        /// Returns null when the connector has no communication parameter for this index. For index
        /// 0x1301 the parameter ID is 0x1301000.
        /// </summary>
        public static SRDO LoadSRDOFromConfig(IConnector con, uint uiCommIndex)
        {
            SRDO srdo = null;
            long lParamID = uiCommIndex << 12;
            if (con.HostParameterSet.Contains(lParamID))
            {
                srdo = new SRDO();
                srdo.LoadCommSettingsFromConfig(lParamID, con);
                srdo.LoadMappingsFromConfig(con);
            }
            return srdo;
        }

        /// <summary>
        /// Removes all three SRDO parameters and every mapping's IO channel parameter. The mapping
        /// ID is built as (index + 0x80) &lt;&lt; 12, because addition binds tighter than the
        /// shift.
        /// </summary>
        public void DeleteFromConfig(IConnector conToModify)
        {
            long lParamID = this._uiCommObjectIndex << 12;
            conToModify.HostParameterSet.RemoveParameter(lParamID);
            conToModify.HostParameterSet.RemoveParameter(lParamID + 1L);
            lParamID = this._uiCommObjectIndex + 0x80 << 12;
            conToModify.HostParameterSet.RemoveParameter(lParamID);
            foreach (SRDOMapping mapping in this._lMapping)
            {
                conToModify.HostParameterSet.RemoveParameter(mapping.IoChannelParamID);
            }
        }

        /// <summary>
        /// Removes the mapping's IO channel parameter first so its ID is free. Each later mapping's
        /// parameter then takes the ID of the one before it: with A, B, C on IDs p0, p1, p2,
        /// deleting A moves B to p0 and C to p1. The list entry is removed afterwards and the array
        /// is rewritten.
        /// </summary>
        public void DeleteMapping(IConnector conToModify, SRDOMapping mapping)
        {
            int index = this._lMapping.IndexOf(mapping);
            if (index != -1)
            {
                int mappingnumber = mapping.SRDOMappingIndex;
                long lParameterId = mapping.IoChannelParamID;
                if (conToModify.HostParameterSet.Contains(lParameterId))
                {
                    conToModify.HostParameterSet.RemoveParameter(lParameterId);
                }
                long lNewParameterId = lParameterId;
                for (index++; index < this._lMapping.Count; index++)
                {
                    long lOldParameterId = this._lMapping[index].IoChannelParamID;
                    IParameter10 parameter = conToModify.HostParameterSet.GetParameter(lOldParameterId) as IParameter10;
                    // Renumbering stops at the first mapping without an IO channel parameter;
                    // later parameters keep their IDs.
                    if (parameter == null)
                    {
                        break;
                    }
                    parameter.SetParameterId(lNewParameterId);
                    lNewParameterId = lOldParameterId;
                }
                this.MappingList.Remove(mapping);
                this.SaveMappingsToConfig(conToModify, this._bMappingReadOnly);
            }
        }

        /// <summary>
        /// Removes IO channel parameters in the slots from the current mapping count upward,
        /// stopping at the first slot that has none. With 3 mappings, slots 3 and 4 are removed if
        /// present, and the scan stops at an empty slot 5.
        /// </summary>
        public void DeleteOrphanedIoChannels(IConnector conToModify)
        {
            long lParamID = 0L;
            for (int i = this._lMapping.Count; i <= 0x3f; i++)
            {
                lParamID = SRDOMapping.GetIoChannelParamID(this.CommObjectIndex, i);
                if (!conToModify.HostParameterSet.Contains(lParamID))
                {
                    break;
                }
                conToModify.HostParameterSet.RemoveParameter(lParamID);
            }
        }

        /// <summary>
        /// A position at or past the end simply appends the mapping. Otherwise the IO channel
        /// parameters are moved up one slot, starting from the last, so each target ID is already
        /// free when it is assigned. The first target is the slot at the current count.
        /// </summary>
        public void InsertMapping(IConnector conToModify, int iPosition, SRDOMapping mapping)
        {
            if (iPosition >= this._lMapping.Count)
            {
                this._lMapping.Add(mapping);
            }
            else
            {
                long lNewParameterId = SRDOMapping.GetIoChannelParamID(this.CommObjectIndex, this._lMapping.Count);
                for (int i = this._lMapping.Count - 1; i >= iPosition; i--)
                {
                    long lOldParameterId = this._lMapping[i].IoChannelParamID;
                    IParameter10 parameter = conToModify.HostParameterSet.GetParameter(lOldParameterId) as IParameter10;
                    // A mapping without a parameter is skipped, but its ID still becomes the
                    // target for the next one down, so the slots stay aligned.
                    if (parameter != null)
                    {
                        parameter.SetParameterId(lNewParameterId);
                    }
                    lNewParameterId = lOldParameterId;
                }
                this._lMapping.Insert(iPosition, mapping);
            }
            this.SaveMappingsToConfig(conToModify, this._bMappingReadOnly);
        }

        /// <summary>
        /// Fills the fields from the communication parameter at lParamID, then from the optional
        /// info parameter at lParamID + 1. NodeID is set first so COBID1 formulas evaluate for this
        /// device.
        /// </summary>
        public void LoadCommSettingsFromConfig(long lParamID, IConnector con)
        {
            object objValue = null;
            TypeClass typeClass = default(TypeClass);
            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            this.NodeID = (byte) CANConfigurationManager.GetNodeID(con.GetDeviceObject());
            IParameter parameter = con.HostParameterSet.GetParameter(lParamID);
            this._sName = parameter.VisibleName;
            this._uiCommObjectIndex = (uint) (lParamID >> 12);
            this._srdoType = SRDOType.NO_TYPE;
            this._deviceGuid = con.GetDeviceObject().MetaObject.ObjectGuid;
            // UserComment holds the type saved by SaveCommSettingsToConfig, so a disabled SRDO
            // keeps its TX/RX type. If both tokens appear, the last one wins.
            foreach (string sToken in parameter.UserComment.Split(new char[] { ',' }))
            {
                string key = sToken;
                if (key == null)
                {
                    continue;
                }
                if (!(key == "TX"))
                {
                    if (key == "RX")
                    {
                        this._srdoType = SRDOType.RX;
                    }
                }
                else
                {
                    this._srdoType = SRDOType.TX;
                }
            }
            foreach (IDataElement8 element in (IEnumerable) parameter.SubElements)
            {
                string identifier = element.Identifier;
                InformationDirection direction = InformationDirection.TX;
                switch (identifier)
                {
                    case "COBID1":
                    {
                        converterFromIEC.GetInteger(element.Value, out objValue, out typeClass);
                        this._uiCOBID1InConfig = Convert.ToUInt32(objValue);
                        // Writes COB-ID 1 as a literal formula. A COBID1Formula in the info
                        // parameter, read later, overrides it.
                        this.COBID1 = this._uiCOBID1InConfig;
                        // The read-only flags below come from the access right of the whole
                        // parameter, not of the single element.
                        this._bCOBIDReadOnly = parameter.GetAccessRight(false) == AccessRight.Read;
                        continue;
                    }
                }
                if (identifier == "RefreshTime")
                {
                    converterFromIEC.GetInteger(element.Value, out objValue, out typeClass);
                    this._usRefreshTime = Convert.ToUInt16(objValue);
                    this._bSub2ReadOnly = parameter.GetAccessRight(false) == AccessRight.Read;
                }
                else if (identifier == "SCT")
                {
                    converterFromIEC.GetInteger(element.Value, out objValue, out typeClass);
                    this._usSCT = Convert.ToUInt16(objValue);
                    // SCT shares the read-only flag with the refresh time, so whichever element is
                    // read last sets it.
                    this._bSub2ReadOnly = parameter.GetAccessRight(false) == AccessRight.Read;
                }
                else if (identifier == "SRVT")
                {
                    converterFromIEC.GetInteger(element.Value, out objValue, out typeClass);
                    this._bySRVT = Convert.ToByte(objValue);
                    this._bSub3ReadOnly = parameter.GetAccessRight(false) == AccessRight.Read;
                }
                else if (identifier == "Direction")
                {
                    converterFromIEC.GetInteger(element.Value, out objValue, out typeClass);
                    direction = (InformationDirection) Convert.ToByte(objValue);
                    // Direction NONE disables the SRDO but leaves the type from UserComment. TX
                    // and RX override it.
                    this._bEnabled = direction != InformationDirection.NONE;
                    if (direction == InformationDirection.TX)
                    {
                        this._srdoType = SRDOType.TX;
                    }
                    else if (direction == InformationDirection.RX)
                    {
                        this._srdoType = SRDOType.RX;
                    }
                    this._bSub1ReadOnly = parameter.GetAccessRight(false) == AccessRight.Read;
                }
                else if (identifier == "CRC")
                {
                    converterFromIEC.GetInteger(element.Value, out objValue, out typeClass);
                    this._usCRC = Convert.ToUInt16(objValue);
                }
            }
            // The info parameter may be absent; the formula and the CRC-mismatch flag then keep
            // their current values.
            parameter = con.HostParameterSet.GetParameter(lParamID + 1L);
            if (parameter != null)
            {
                foreach (IDataElement8 infoElement in (IEnumerable) parameter.SubElements)
                {
                    string sIdentifier = infoElement.Identifier;
                    if (sIdentifier != null)
                    {
                        if (!(sIdentifier == "IgnoreCRCMismatch"))
                        {
                            if (sIdentifier == "COBID1Formula")
                            {
                                this.COBID1Formula = converterFromIEC.GetSingleByteString(infoElement.Value);
                            }
                        }
                        else
                        {
                            this.IgnoreCRCMismatch = converterFromIEC.GetBoolean(infoElement.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The mapping parameter holds sub-elements in pairs: plain at even positions, inverse at
        /// the odd one after. New mappings are appended to the current list without clearing it.
        /// Each one is added before its LoadFromConfig call, so it is already in the list while it
        /// loads.
        /// </summary>
        public void LoadMappingsFromConfig(IConnector con)
        {
            this._bMappingReadOnly = false;
            long lParamID = (this._uiCommObjectIndex + 0x80L) << 12;
            IParameter10 parameter = con.HostParameterSet.GetParameter(lParamID) as IParameter10;
            if (parameter != null)
            {
                this._bMappingReadOnly = parameter.GetAccessRight(false) == AccessRight.Read;
                for (int i = 0; i < parameter.SubElements.Count; i += 2)
                {
                    SRDOMapping item = new SRDOMapping(this);
                    this._lMapping.Add(item);
                    item.LoadFromConfig(con, parameter.SubElements[i] as IDataElement8, parameter.SubElements[i + 1] as IDataElement8);
                }
            }
        }

        /// <summary>
        /// Writes the communication parameter under the section "SRDOs" / "SRDO 0x&lt;index&gt;",
        /// creating the parameter and sections if needed. The integers are written through a
        /// converter set to hexadecimal display.
        /// </summary>
        public void SaveCommSettingsToConfig(IConnector conToModify)
        {
            IParameterSection2 parameterSection = ParameterHelper.GetOrCreateSection(conToModify.HostParameterSet as IParameterSet2, null, "SRDOs");
            string sSectionName = "SRDO 0x" + this.CommObjectIndex.ToString("X");
            parameterSection = ParameterHelper.GetOrCreateSection(conToModify.HostParameterSet as IParameterSet2, parameterSection, sSectionName);
            IConverterToIEC3 converterToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal) as IConverterToIEC3;
            long lParamID = this._uiCommObjectIndex << 12;
            IParameter10 parameter = null;
            parameter = conToModify.HostParameterSet.GetParameter(lParamID) as IParameter10;
            if (parameter == null)
            {
                parameter = conToModify.HostParameterSet.AddParameter(lParamID, this._sName, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "localTypes:Struct_SRDOCommunicationParameter") as IParameter10;
            }
            // The type goes into UserComment as well, because the Direction element alone cannot
            // tell TX from RX when the SRDO is disabled.
            switch (this._srdoType)
            {
                case SRDOType.RX:
                    parameter.UserComment = "RX";
                    break;

                case SRDOType.TX:
                    parameter.UserComment = "TX";
                    break;

                case SRDOType.NO_TYPE:
                    parameter.UserComment = string.Empty;
                    break;
            }
            foreach (IDataElement8 element in (IEnumerable) parameter.SubElements)
            {
                string identifier = element.Identifier;
                switch (identifier)
                {
                    case "CRC":
                        element.SetAccessRight(false, AccessRight.ReadWrite);
                        element.SetAccessRight(true, AccessRight.Read);
                        // Writes the stored CRC, not a freshly calculated one.
                        element.Value = converterToIEC.GetInteger(this.CRC, TypeClass.Word);
                        break;

                    case "CRCSubIndex":
                        element.SetAccessRight(false, AccessRight.Read);
                        element.SetAccessRight(true, AccessRight.Read);
                        // The sub-index is the offset from 0x1300: index 0x1301 gives 1.
                        element.Value = converterToIEC.GetInteger(this.CommObjectIndex - 0x1300, TypeClass.Byte);
                        break;

                    case "COBID1":
                    {
                        AccessRight right;
                        if (this.IsCOBID1ReadOnly)
                        {
                            right = AccessRight.Read;
                        }
                        else
                        {
                            right = AccessRight.ReadWrite;
                        }
                        element.SetAccessRight(false, right);
                        uint uiCOBID1 = this.COBID1;
                        element.Value = converterToIEC.GetInteger(uiCOBID1, TypeClass.DWord);
                        // Caches the written value so COBID1InConfig matches the config after
                        // saving.
                        this._uiCOBID1InConfig = uiCOBID1;
                        break;
                    }
                    case "COBID2":
                        if (this.IsCOBID2ReadOnly)
                        {
                            element.SetAccessRight(false, AccessRight.Read);
                        }
                        else
                        {
                            element.SetAccessRight(false, AccessRight.ReadWrite);
                        }
                        element.Value = converterToIEC.GetInteger(this.COBID2, TypeClass.DWord);
                        break;

                    case "RefreshTime":
                        if (this.IsRefreshTimeReadonly)
                        {
                            element.SetAccessRight(false, AccessRight.Read);
                        }
                        else
                        {
                            element.SetAccessRight(false, AccessRight.ReadWrite);
                        }
                        element.Value = converterToIEC.GetInteger(this.RefreshTime, TypeClass.UInt);
                        break;

                    case "SCT":
                        if (this.IsSCTReadonly)
                        {
                            element.SetAccessRight(false, AccessRight.Read);
                        }
                        else
                        {
                            element.SetAccessRight(false, AccessRight.ReadWrite);
                        }
                        element.Value = converterToIEC.GetInteger(this.SCT, TypeClass.UInt);
                        break;

                    case "SRVT":
                        if (this.IsSRVTReadOnly)
                        {
                            element.SetAccessRight(false, AccessRight.Read);
                        }
                        else
                        {
                            element.SetAccessRight(false, AccessRight.ReadWrite);
                        }
                        element.Value = converterToIEC.GetInteger(this.SRVT, TypeClass.Byte);
                        break;

                    case "Direction":
                        if (this.IsDirectionReadonly)
                        {
                            element.SetAccessRight(false, AccessRight.Read);
                        }
                        else
                        {
                            element.SetAccessRight(false, AccessRight.ReadWrite);
                        }
                        element.Value = converterToIEC.GetInteger((byte) this.Direction, TypeClass.Byte);
                        break;

                    case "Length":
                        element.SetAccessRight(false, AccessRight.Read);
                        element.SetAccessRight(true, AccessRight.Read);
                        // Length is in bytes, rounded up from the mapped bits.
                        element.Value = converterToIEC.GetInteger(this.DataLength, TypeClass.Byte);
                        break;
                }
            }
            parameter.SetDownload(this.DownloadComSettings);
            if (parameterSection != null)
            {
                parameter.MoveToSection(parameterSection);
            }
            // The info parameter at the next ID holds editor-only data (formula and mismatch
            // flag). It is never downloaded.
            lParamID++;
            if ((parameter = conToModify.HostParameterSet.GetParameter(lParamID) as IParameter10) == null)
            {
                parameter = conToModify.HostParameterSet.AddParameter(lParamID, this._sName, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "localTypes:Struct_SRDOInfo") as IParameter10;
            }
            foreach (IDataElement8 infoElement in (IEnumerable) parameter.SubElements)
            {
                string sIdentifier = infoElement.Identifier;
                if (sIdentifier != null)
                {
                    if (!(sIdentifier == "IgnoreCRCMismatch"))
                    {
                        if (sIdentifier == "COBID1Formula")
                        {
                            infoElement.Value = converterToIEC.GetSingleByteString(this.COBID1Formula, true);
                        }
                    }
                    else
                    {
                        infoElement.Value = converterToIEC.GetBoolean(this._bIgnoreCRCMismatch);
                    }
                }
            }
            parameter.SetDownload(false);
            if (parameterSection != null)
            {
                parameter.MoveToSection(parameterSection);
            }
        }

        /// <summary>
        /// Removes the mapping parameter and, when mappings exist, recreates it with an array type
        /// sized to the current list: 3 mappings give ARRAY[0..5]. Each mapping then fills its pair
        /// of elements and saves its IO channel with the current direction. IO channels beyond the
        /// list are removed at the end, and that includes every one when the list is empty.
        /// </summary>
        public void SaveMappingsToConfig(IConnector conToModify, bool bReadOnly)
        {
            IParameterSection2 parameterSection = ParameterHelper.GetOrCreateSection(conToModify.HostParameterSet as IParameterSet2, null, "SRDOs");
            string sSectionName = "SRDO 0x" + this.CommObjectIndex.ToString("X");
            parameterSection = ParameterHelper.GetOrCreateSection(conToModify.HostParameterSet as IParameterSet2, parameterSection, sSectionName);
            IConverterToIEC3 converterToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal) as IConverterToIEC3;
            long lParamID = (this._uiCommObjectIndex + 0x80L) << 12;
            conToModify.HostParameterSet.RemoveParameter(lParamID);
            if (this._lMapping.Count > 0)
            {
                AccessRight accessCode = bReadOnly ? AccessRight.Read : AccessRight.ReadWrite;
                // The display name uses the offset from 0x1300: index 0x1302 gives "SRDO 2
                // Mapping".
                string sName = string.Format("SRDO {0} Mapping", this._uiCommObjectIndex - 0x1300);
                string sType = string.Format("localTypes:ARRAY[0..{0}] of " + CANConstants.CAN_STRUCT_PDO_MAPPING, this._lMapping.Count * 2 - 1);
                IParameter10 parameter = conToModify.HostParameterSet.AddParameter(lParamID, sName, AccessRight.Read, accessCode, ChannelType.None, sType) as IParameter10;
                parameter.SetDownload(false);
                for (uint i = 0; i < this._lMapping.Count; i++)
                {
                    this._lMapping[(int) i].SaveToConfig(conToModify, parameter.SubElements[(int) i * 2], parameter.SubElements[((int) i * 2) + 1]);
                    this._lMapping[(int) i].SaveIoChannel(this.Direction, conToModify);
                }
                parameter.MoveToSection(parameterSection);
            }
            this.DeleteOrphanedIoChannels(conToModify);
        }

        /// <summary>
        /// Saves the communication settings first, then the mappings, using the stored mapping
        /// read-only flag.
        /// </summary>
        public void SaveToConfig(IConnector conToModify)
        {
            this.SaveCommSettingsToConfig(conToModify);
            this.SaveMappingsToConfig(conToModify, this.IsMappingReadOnly);
        }

        /// <summary>
        /// Swaps the two IO channel parameter IDs through the temporary ID lParamID1 + 0x10, so two
        /// parameters never hold the same ID. Both parameters must exist. The list entries are then
        /// swapped at the positions given by SRDOMappingIndex, and the array is rewritten.
        /// </summary>
        public void SwapMappings(IConnector conToModify, SRDOMapping mapping1, SRDOMapping mapping2)
        {
            long lParamID1 = mapping1.IoChannelParamID;
            long lParamID2 = mapping2.IoChannelParamID;
            int iIndex1 = mapping1.SRDOMappingIndex;
            int iIndex2 = mapping2.SRDOMappingIndex;
            long lNewParameterId = lParamID1 + 0x10L;
            IParameter10 parameter = conToModify.HostParameterSet.GetParameter(lParamID1) as IParameter10;
            IParameter10 parameter2 = conToModify.HostParameterSet.GetParameter(lParamID2) as IParameter10;
            parameter.SetParameterId(lNewParameterId);
            parameter2.SetParameterId(lParamID1);
            parameter.SetParameterId(lParamID2);
            this._lMapping[iIndex1] = mapping2;
            this._lMapping[iIndex2] = mapping1;
            this.SaveMappingsToConfig(conToModify, this._bMappingReadOnly);
        }

        /// <summary>
        /// Derived from Type and Enabled: NONE when there is no type or when disabled. Any type
        /// other than RX counts as TX.
        /// </summary>
        public InformationDirection Direction
        {
            get
            {
                if ((this.Type == SRDOType.NO_TYPE) || !this.Enabled)
                {
                    return InformationDirection.NONE;
                }
                if (this.Type == SRDOType.RX)
                {
                    return InformationDirection.RX;
                }
                return InformationDirection.TX;
            }
        }

        public bool Enabled
        {
            get => 
                this._bEnabled;
            set => 
                this._bEnabled = value;
        }

        public bool IsDirectionReadonly =>
            this._bSub1ReadOnly;

        public bool IsRxSupported =>
            this._bRxSupported;

        public bool IsTxSupported =>
            this._bTxSupported;

        public SRDOType Type
        {
            get => 
                this._srdoType;
            set => 
                this._srdoType = value;
        }

        public bool IsRefreshTimeReadonly =>
            this._bSub2ReadOnly;

        public ushort RefreshTime
        {
            get => 
                this._usRefreshTime;
            set => 
                this._usRefreshTime = value;
        }

        /// <summary>
        /// Same flag as IsRefreshTimeReadonly, because both times are kept at the same sub-index.
        /// </summary>
        public bool IsSCTReadonly =>
            this._bSub2ReadOnly;

        public ushort SCT
        {
            get => 
                this._usSCT;
            set => 
                this._usSCT = value;
        }

        public bool IsSRVTReadOnly =>
            this._bSub3ReadOnly;

        public byte SRVT
        {
            get => 
                this._bySRVT;
            set => 
                this._bySRVT = value;
        }

        public byte TransmissionType
        {
            get => 
                this._byTransmissionType;
            set => 
                this._byTransmissionType = value;
        }

        public byte NodeID
        {
            get => 
                this._byNodeID;
            set => 
                this._byNodeID = value;
        }

        /// <summary>
        /// The COB-ID last read from or written to the communication parameter. It can differ from
        /// COBID1 when the formula or the node ID has changed since.
        /// </summary>
        public uint COBID1InConfig =>
            this._uiCOBID1InConfig;

        /// <summary>
        /// Evaluates the formula with the current node ID on each read. If evaluation fails, the
        /// formula is reset to "16#0" and the value CalculateCOBID returned is passed through. The
        /// setter stores a hex literal, so 0x105 becomes "16#105" and any formula is lost.
        /// </summary>
        public uint COBID1
        {
            get
            {
                uint uiCOBID;
                if (!COBIDFormulaParser.CalculateCOBID(this._byNodeID, this.COBID1Formula, out uiCOBID))
                {
                    this.COBID1Formula = "16#0";
                }
                return uiCOBID;
            }
            set => 
                this.COBID1Formula = "16#" + value.ToString("X");
        }

        public string COBID1Formula
        {
            get => 
                this._stCOBIDFormula;
            set => 
                this._stCOBIDFormula = value;
        }

        public bool IsCOBID1ReadOnly =>
            this._bCOBIDReadOnly;

        /// <summary>
        /// Always one above COBID1: 0x101 gives 0x102.
        /// </summary>
        public uint COBID2 =>
            (this.COBID1 + 1);

        public bool IsCOBID2ReadOnly =>
            this._bCOBIDReadOnly;

        /// <summary>
        /// Sums the plain entries' bit lengths only; inverse entries are not counted.
        /// </summary>
        public uint BitDataLength
        {
            get
            {
                uint uiBits = 0;
                foreach (SRDOMapping mapping in this._lMapping)
                {
                    uiBits += mapping.PlainObject.uiLength;
                }
                return uiBits;
            }
        }

        /// <summary>
        /// Rounds up to whole bytes: 12 bits give 2, 16 give 2, 17 give 3.
        /// </summary>
        public uint DataLength =>
            ((this.BitDataLength + 7) / 8);

        public bool IsMappingReadOnly =>
            this._bMappingReadOnly;

        /// <summary>
        /// Setting a new list does not touch the config; the Save* methods must be called to write
        /// it.
        /// </summary>
        public List<SRDOMapping> MappingList
        {
            get => 
                this._lMapping;
            set => 
                this._lMapping = value;
        }

        /// <summary>
        /// 64 unless CloneEDSValues copied another SRDO's limit.
        /// </summary>
        public uint MaxPossibleMappings =>
            this._uiMaxPossibleMappings;
    }
}
