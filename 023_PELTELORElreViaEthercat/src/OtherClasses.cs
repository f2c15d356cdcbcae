/*
 * Plain data holders with public fields and no behaviour: a module's PDO group settings, slot and
 * slot-group counts and increments, distributed clock settings with per-sync-manager PDO lists,
 * and a byte-copy descriptor between two instances. Fields without an initialiser start at 0,
 * false or null.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.LibManObject;
namespace PELTELOR.ElreVia.Ethercat
{
    public class ModulePdoGroup
    {
        public uint uiAlignment;
        public ushort usRxPdo;
        public ushort usTxPdo;
    }

    #region IDevice specific classes

    public class SlotsData
    {
        public uint uiMaxSlotCount;
        public uint uiMaxSlotGroupCount;
        /// <summary>
        /// Unlike SlotData, whose increments all start at 0, the PDO increment here starts at 1 and
        /// the index increment at 0x10.
        /// </summary>
        public uint uiSlotPdoIncrement = 1;
        public uint uiSlotGroupPdoIncrement;
        public uint uiSlotIndexIncrement = 0x10;
        public uint uiSlotGroupIndexIncrement;
    }

    public class SlotData
    {
        public uint uiMinInstances;
        public uint uiMaxInstances;
        public uint uiSlotPdoIncrement;
        public uint uiSlotGroupPdoIncrement;
        public uint uiSlotIndexIncrement;
        public uint uiSlotGroupIndexIncrement;
        /// <summary>
        /// Starts at uint.MaxValue rather than 0, so an unset value differs from slot group 0.
        /// </summary>
        public uint uiSlotGroup = uint.MaxValue;

    }

    public class DistributedClockItem
    {
        public bool bDCEnabled;
        public bool bSync0Enabled;
        public bool bSync1Enabled;
        public int iSync0Factor;
        public int iSync1Factor;
        public bool bSync0FactorSpecified;
        public bool bSync1FactorSpecified;
        public int iShiftTimeSync0;
        public int iShiftTimeSync1;
        public byte byCyclicUnitControl;
        public bool bShiftTime0FactorSpecified;
        public bool bShiftTime1FactorSpecified;

        public string stName = string.Empty;
        public string stDescription = string.Empty;
        /// <summary>
        /// These factors start at 1, while the sync and shift values themselves start at 0.
        /// </summary>
        public int iCycleTimeSync0Factor = 1;
        public int iCycleTimeSync1Factor = 1;
        public int iShiftTimeSync0Factor = 1;
        public int iShiftTimeSync1Factor = 1;

        public List<DistributedClockSm> liSm = new List<DistributedClockSm>();
    }

    public class DistributedClockSm
    {
        /// <summary>
        /// Starts at -1, so it never equals a non-negative sync manager number until one is
        /// assigned.
        /// </summary>
        public int iNumber = -1;
        public List<DistributedClockSmPdo> liSmPdo = new List<DistributedClockSmPdo>();
    }

    public class DistributedClockSmPdo
    {
        public int iPdoOsMax;
        public int iPdoOsMin;
        /// <summary>
        /// The factor and the PDO start at -1, while the offset bounds start at 0.
        /// </summary>
        public int iPdoOsFac = -1;
        public int iPdo = -1;
    }

    #endregion IDevice

    #region FQuameVik

    internal class CopyFQuameVikData
    {
        public uint uiSrcInstance;
        public uint uiSrcOffset;
        public uint uiDstInstance;
        public uint uiDstOffset;
        /// <summary>
        /// Number of bytes to copy from the source instance and offset to the destination instance
        /// and offset.
        /// </summary>
        public uint uiByteLength;
    }

    #endregion FQuameVik
}
