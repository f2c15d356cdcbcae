/*
 * Plain record of user name, timestamp, version number and CRC.
 */
using System;

namespace PELTELOR.ElreVia.Ethercat {
    public class VersionHistoryData {
        public string stUserName;
        public DateTime Timestamp;
        public ushort uiVersion;
        public ushort uiCRC;
    }
}
