using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class SMPConnection
    {
        public SMPConnection()
        {
        }
        public ushort uiMaxLengthOfContainer { get; set; }

        public ushort uiMinLengthOfContainer { get; set; }

        public IList<uint> liConnections { get; set; }

        public ushort uiLengthOfConnection { get; set; }

        public ushort uiAssignedConnection { get; set; }

        public ushort uiAllowedDataLosses { get; set; }

        public uint uiProducerCycleTime { get; set; }

        public ushort uiConnectionNumber { get; set; }

        public ushort uiConnectionSetup { get; set; }

        public ushort uiConnectionInstance { get; set; }

        public uint uiTelegrampType { get; set; }

        public long lParameterID { get; set; }
    }
}
