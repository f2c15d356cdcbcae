using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    /// <summary>
    /// Checks the communication settings of one SRDO: its pair of COB-IDs (COBID1 odd in
    /// 16#101..16#17F, COBID2 = COBID1 + 1, neither used by another SRDO) and its timing (refresh
    /// time, safeguard cycle time SCT and SRVT) against the bus cycle. Each check gives null or
    /// the error found.
    /// </summary>
    public class CheckSRDO
    {
        private readonly SRDO _srdo;

        public CheckSRDO(SRDO srdo)
        {
            _srdo = srdo;
        }

        /// <summary>
        /// The COB-IDs in use, each with the SRDOs that use it.
        /// </summary>
        public SortedList<uint, List<SRDO>> COBIDs { get; set; }

        /// <summary>
        /// The bus cycle in µs; 0 when unknown.
        /// </summary>
        public long BusCycleTime { get; set; }

        public CANErrors CheckCOBID()
        {
            uint uiCOBID1 = _srdo.COBID1;
            if (uiCOBID1 < 0x101 || uiCOBID1 > 0x17F || (uiCOBID1 & 1) == 0)
                return COBIDError(uiCOBID1);
            if (COBIDs != null)
            {
                foreach (uint uiCOBID in new uint[] { uiCOBID1, uiCOBID1 + 1 })
                {
                    List<SRDO> users;
                    if (COBIDs.TryGetValue(uiCOBID, out users))
                        foreach (SRDO other in users)
                            if (!ReferenceEquals(other, _srdo) && !(other.DeviceGuid == _srdo.DeviceGuid && other.CommObjectIndex == _srdo.CommObjectIndex))
                                return COBIDError(uiCOBID);
                }
            }
            return null;
        }

        public CANErrors CheckRefreshTime()
        {
            if (_srdo.RefreshTime == 0 || (BusCycleTime > 0 && _srdo.RefreshTime * 1000L < BusCycleTime))
                return new SRDOTimingError(_srdo, "RefreshTime");
            return null;
        }

        public CANErrors CheckSCT()
        {
            if (_srdo.SCT == 0 || _srdo.SCT <= _srdo.RefreshTime || (BusCycleTime > 0 && _srdo.SCT * 1000L < 2 * BusCycleTime))
                return new SRDOTimingError(_srdo, "SCT");
            return null;
        }

        public CANErrors CheckSRVT()
        {
            if (_srdo.SRVT == 0 || _srdo.SRVT >= _srdo.SCT)
                return new SRDOTimingError(_srdo, "SRVT");
            return null;
        }

        private CANErrors COBIDError(uint uiCOBID)
        {
            return new CANErrors(CANErrors.CANErrorType.COBID, _srdo.DeviceGuid, "16#" + uiCOBID.ToString("X"), _srdo.Name);
        }
    }
}
