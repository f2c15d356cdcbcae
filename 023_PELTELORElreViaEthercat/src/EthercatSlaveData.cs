/*
 * Data holders for the EtherCAT export. EthercatSlaveData keeps one slave's identification,
 * addressing, sync settings, process data, mailbox, init commands, FMMUs, cyclic commands and copy
 * data. EthercatInOutput describes one variable, EthercatCopyInfo describes one bit copy, and
 * EthercatCyclicData and EthercatCyclicFrame describe cyclic commands and frames, each with its
 * own list of copy infos. Collection fields start as empty lists, except pdoitems, which starts
 * null, as do byEEprom, processdata and mailbox.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Ethercat.EtherCATConfigClass;
using PELTELOR.ElreVia.EthercatModularDevice;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{

    /// <summary>
    /// The copy info pass reads objectGuid, uiInstance, dictCyclicCmds, pdoitems and liCopyData.
    /// For each slave it appends entries to the liCopyInfos of its cyclic data.
    /// </summary>
    public class EthercatSlaveData
    {
        public Guid objectGuid = Guid.Empty;
        public int nIndex;
        public uint uiInstance;
        public string stName = string.Empty;
        public int iAutoIncAddr;
        public int iPhysAddr = 1001;
        public string stPhysics = "YY";
        public uint uiVendorID;
        public uint uiProductCode;
        public uint uiRevisionNo;
        public uint uiSerialNo;
        public int iInputBitSize;
        public int iOutputBitSize;
        public bool bDCEnable;
        public bool bSync0Enable;
        public bool bSync1Enable;
        public int iSync0CycleTime;
        public int iSync1CycleTime;
        public int iCalculatedSync1CycleTime;
        public int iSync0ShiftTime;
        public int iSync1ShiftTime;
        public int iLastSlave = -1;
        public int iLastSlavePort = -1;
        public byte byCyclicUnitControl;
        public byte[] byEEprom;
        public bool bIsModularSlave;
        public int iSyncUnit;
        public bool bIsOptional;
        public ushort uiDeviceIdentication;
        public ETCConstants.ETC_IDENTIFICATION IdentificationMode;
        public ushort uiIdentifcationAdo;
        public EtherCATConfigClass.EtherCATConfigConfigSlaveProcessData processdata;
        public EtherCATConfigClass.EtherCATConfigConfigSlaveMailbox mailbox;
        /// <summary>
        /// Untyped list. The copy info pass expects PDOITEM elements and skips it when it is null.
        /// </summary>
        public ArrayList pdoitems;
        public LList<int> liPorts = new LList<int>();
        public List<EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxProtocol> liProtocols =
            new List<EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxProtocol>();
        public List<EthercatInOutput> Inputs = new List<EthercatInOutput>();
        public List<EthercatInOutput> Outputs = new List<EthercatInOutput>();
        public List<ECatCmdType> initcommands = new List<ECatCmdType>();
        public List<ETCStructMMUChannel> liFMMUS = new List<ETCStructMMUChannel>();
        /// <summary>
        /// One list of cyclic commands per Guid key. The copy info pass walks every list of every
        /// key.
        /// </summary>
        public Dictionary<Guid, List<EthercatCyclicData>> dictCyclicCmds = 
            new Dictionary<Guid, List<EthercatCyclicData>>();
        public List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd> liAdditionalCyclicCmds =
            new List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd>();
        public List<Guid> liCycleTimesMicroSecond =
            new List<Guid>();
        public Dictionary<Guid, List<ETCStructMMUChannel>> dictCyclicFmmu = new Dictionary<Guid, List<ETCStructMMUChannel>>();
        // for FQuameVik export store mapping between safety slaves and host device here
        internal List<CopyFQuameVikData> liCopyData = new List<CopyFQuameVikData>();

    }
    public class EthercatInOutput
    {
        public string stName;
        public string stDataType;
        public int iBitSize;
        public int iBitOffs;
    }
    /// <summary>
    /// The offsets are computed by AddCopyInfo as an area start plus an adjustment. uiBitSize is in
    /// bits, taken either from summed PDO entry sizes or from a byte length times 8.
    /// </summary>
    public class EthercatCopyInfo
    {
        public uint uiSrcOffset;
        public uint uiDstOffset;
        public uint uiBitSize;
    }
    public class EthercatCyclicData
    {
        public CyclicDataCmdType cmdType; // Cyclic User Data
        public uint uiStartAddress;
        public uint uiStartBit;
        public uint uiOffset;				// Start des zyklischen Segments in Bit ab der Wurzel des Startoffsets
        public UInt32 uiStartOffset;		// Startoffset des Segments	  i.W.: Verkettung alle Segmente von Anfang bis Start des akt. Segments
        // Start-Offset(Segment x) = Start-Offset(Segment x-1)+Anzahl Bits im Segment x-1
        public bool bSendBitStartSet;
        public UInt64 ulSendBitStartAddress;
        public UInt64 ulSendBitLength;
        public bool bRecvBitStartSet;
        public UInt64 ulRecvBitStartAddress;
        public UInt64 ulRecvBitLength;
        /// <summary>
        /// The copy info pass takes a slave's read offset from commands with inputs and its write
        /// offset from commands with outputs. A command can set both flags.
        /// </summary>
        public bool bHasInputs;                // distinguish type of process data
        public bool bHasOutputs;

        /// <summary>
        /// Filled by AddCopyInfo only for commands whose bHasInputs is set, two entries per host.
        /// </summary>
        public List<EthercatCopyInfo> liCopyInfos = new List<EthercatCopyInfo>();
    }
    public class EthercatCyclicFrame
    {
        public CyclicDataCmdType cmdType;
        public uint uiByteSize;
        public uint uiStartAddress;
        public uint uiExpectedWorkingCounter;
        public uint uiOffset;
        public int iLastSyncUnit;
        public List<EthercatCopyInfo> liCopyInfos = new List<EthercatCopyInfo>();
    }
}
