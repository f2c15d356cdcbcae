using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// A connection of the Sercos messaging protocol as kept in the slave's connection
    /// parameters: its number, setup, length, the IDNs it carries and its container limits.
    /// </summary>
    public class SMPConnection
    {
        public long lParameterID;
        public ushort uiConnectionNumber;
        public ushort uiConnectionSetup;
        public ushort uiConnectionInstance;
        public ushort uiAssignedConnection;
        public ushort uiAllowedDataLosses;
        public uint uiTelegrampType;
        public uint uiProducerCycleTime;
        public uint uiLengthOfConnection;
        public ushort uiMinLengthOfContainer;
        public ushort uiMaxLengthOfContainer;
        public List<uint> liConnections = new List<uint>();
    }
}
