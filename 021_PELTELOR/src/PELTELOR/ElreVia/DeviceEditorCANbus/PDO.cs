using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.EdsFiles;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// One PDO of a CANopen device: its communication parameter object (uiPDOIndex, 16#1400.. for
    /// RPDOs, 16#1800.. for TPDOs), its communication data and its mapping entries.
    /// </summary>
    public class PDO : ICloneable
    {
        public uint uiPDOIndex;
        public string stName = string.Empty;
        public string stDeviceName = string.Empty;
        /// <summary>
        /// RPDO for a communication index 16#1400..16#15FF, else TPDO.
        /// </summary>
        public PDOType Type
        {
            get { return (uiPDOIndex & 0xFE00) == 0x1400 ? PDOType.RPDO : PDOType.TPDO; }
        }
        public PDOData pdodata = new PDOData();
        public List<PDOMapping> pdomapping = new List<PDOMapping>();
        public bool bProcessByCANopenManager;
        /// <summary>
        /// The COB-ID as formula (e.g. "$NODEID+16#180") or value text.
        /// </summary>
        public string stGenericCobID = string.Empty;
        public string stEDSCOBIDDefault = string.Empty;
        public uint uiSuggestedCobID;
        public ushort usNodeId;
        public bool bReadOnly;

        public AccessType eCOBIDAccess = AccessType.RW;
        public AccessType eTransmissionTypeAccess = AccessType.RW;
        public AccessType eInhibitTimeAccess = AccessType.RW;
        public AccessType eEventTimeAccess = AccessType.RW;
        public AccessType ePDOMappingAccessType = AccessType.RW;

        private const uint COBID_INVALID = 0x80000000u;
        private const uint COBID_NO_RTR = 0x40000000u;
        private const uint COBID_ID_MASK = 0x1FFFFFFFu;

        /// <summary>
        /// The CAN identifier of the COB-ID (its low 29 bits); setting it keeps the flag bits.
        /// </summary>
        public uint COBID
        {
            get { return pdodata.uiCobID & COBID_ID_MASK; }
            set { pdodata.uiCobID = (pdodata.uiCobID & ~COBID_ID_MASK) | (value & COBID_ID_MASK); }
        }

        /// <summary>
        /// A PDO is valid while bit 31 of its COB-ID is clear.
        /// </summary>
        public bool Enabled
        {
            get { return (pdodata.uiCobID & COBID_INVALID) == 0; }
            set
            {
                if (value)
                    pdodata.uiCobID &= ~COBID_INVALID;
                else
                    pdodata.uiCobID |= COBID_INVALID;
            }
        }

        /// <summary>
        /// Remote requests are allowed while bit 30 of the COB-ID is clear.
        /// </summary>
        public bool RTR
        {
            get { return (pdodata.uiCobID & COBID_NO_RTR) == 0; }
            set
            {
                if (value)
                    pdodata.uiCobID &= ~COBID_NO_RTR;
                else
                    pdodata.uiCobID |= COBID_NO_RTR;
            }
        }

        /// <summary>
        /// The mapped bits, summed over the mapping entries.
        /// </summary>
        public uint PDOBitLength
        {
            get
            {
                uint uiBits = 0;
                foreach (PDOMapping mapping in pdomapping)
                    uiBits += mapping.uiLength;
                return uiBits;
            }
        }

        /// <summary>
        /// The mapping entries of the PDO.
        /// </summary>
        public uint uiNumberOfPdoMapping
        {
            get { return (uint)pdomapping.Count; }
        }

        public uint PDOLength
        {
            get { return PDOBitLength; }
        }

        public bool IsCOBIDReadonly
        {
            get { return bReadOnly || !IsWritable(eCOBIDAccess); }
        }

        public bool IsTransmissionTypeReadonly
        {
            get { return bReadOnly || !IsWritable(eTransmissionTypeAccess); }
        }

        public bool IsInhibitTimeReadonly
        {
            get { return bReadOnly || !IsWritable(eInhibitTimeAccess); }
        }

        public bool IsEventTimeReadonly
        {
            get { return bReadOnly || !IsWritable(eEventTimeAccess); }
        }

        public bool IsPDOMappingReadonly
        {
            get { return bReadOnly || !IsWritable(ePDOMappingAccessType); }
        }

        private static bool IsWritable(AccessType access)
        {
            return access == AccessType.RW || access == AccessType.RWR || access == AccessType.RWW;
        }

        public static int CompareByPDOIndex(PDO pdo1, PDO pdo2)
        {
            return pdo1.uiPDOIndex.CompareTo(pdo2.uiPDOIndex);
        }

        /// <summary>
        /// A copy with its own communication data and mapping entries.
        /// </summary>
        public object Clone()
        {
            PDO clone = (PDO)MemberwiseClone();
            clone.pdodata = new PDOData
            {
                uiCobID = pdodata.uiCobID,
                bPDOInhibitTimeAvailable = pdodata.bPDOInhibitTimeAvailable,
                bPDOEventTimerAvailable = pdodata.bPDOEventTimerAvailable,
                uiInhibitTime = pdodata.uiInhibitTime,
                uiEventTimer = pdodata.uiEventTimer,
                uiTransmissionMinValue = pdodata.uiTransmissionMinValue,
                usTransmissionType = pdodata.usTransmissionType,
                uiTransmissionMaxValue = pdodata.uiTransmissionMaxValue
            };
            clone.pdomapping = pdomapping.ConvertAll(m => (PDOMapping)m.Clone());
            return clone;
        }
    }
}
